/*
 * Declares the three positional command-line arguments of the requirement-to-wiki tool: input
 * group file at position 0, output file at 1, and requirement identifier at 2.
 */
using Zalnovel.Platform;

namespace Zalnovel.Transformators.RequirementToWiki
{
    public class CommandLineArguments
    {
        [CommandLineArgument(0, @"путь к файлу с группой требований")]
        public string RequirementGroup { get; set; }

        [CommandLineArgument(1, @"путь к файлу для записи результата переобразования")]
        public string OutputFile { get; set; }

        [CommandLineArgument(2, @"идентификатор требования")]
        public string RequirementId { get; set; }
    }
}
