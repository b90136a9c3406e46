/*
 * Checks the attribute-driven argument parser on a sample options class that has a positional
 * slot, a required named switch and an optional switch with a default. It covers both parsing and
 * printing usage.
 */
using Xunit;
using Zalnovel.Platform;

namespace Zalnovel.Tests
{
    public class CommandLineTests
    {
        public class Options
        {
            [CommandLineArgument(0, "input file")]
            public string Input { get; set; }

            [CommandLineArgument("-o", "output file")]
            public string Output { get; set; }

            /// <summary>
            /// The third argument is the default, so Mode reads fast when -m is absent.
            /// </summary>
            [CommandLineArgument("-m", "mode", "fast")]
            public string Mode { get; set; }
        }

        [Fact]
        public void ParsesPositionalNamedAndDefaultOptions()
        {
            var options = CommandLineArgumentsParser.ParseArguments<Options>(new[] { "in.txt", "-o", "out.txt" });

            Assert.Equal(("in.txt", "out.txt", "fast"), (options.Input, options.Output, options.Mode));
            // Leaving out the required -o switch makes parsing return null rather than a partly
            // filled object.
            Assert.Null(CommandLineArgumentsParser.ParseArguments<Options>(new[] { "in.txt", "-m", "slow" }));
        }

        [Fact]
        public void PrintsDocumentation()
        {
            var output = TempFolder.CaptureConsole(() => CommandLineArgumentsParser.PrintDocumentation<Options>("tool"));

            // Required switches appear bare and optional ones in brackets, and the default value
            // is listed on its own line under the description.
            Assert.Equal(new[]
            {
                "Использование:",
                "tool <Input> -o <o> [-m <m>]",
                "Где:",
                "  <Input>  - input file",
                "  <o>      - обязательная настройка, output file",
                "  <m>      - опциональная настройка, mode",
                "             значение по-умолчанию:fast"
            }, output.TrimEnd().Split('\n'));
        }
    }
}
