/*
 * Runs the program's private static Main by reflection with command-line arguments. It checks the
 * page written for one requirement and the exit code for each kind of failure.
 */
using System.IO;
using System.Reflection;
using Xunit;
using Zalnovel.Transformators.RequirementToWiki;

namespace Zalnovel.Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// Group file in Windows-1251: requirements keyed by number, each with an Author and an
        /// optional Details block of free lines.
        /// </summary>
        private const string Group =
            "; Группа требований\n" +
            "Requirements\n" +
            "  001 : Генерация страницы\n" +
            "    Author : Иванов И.И.\n" +
            "    Details\n" +
            "      Первая строка\n" +
            "      Вторая строка\n" +
            "  002 : Другое требование\n" +
            "    Author : Петров П.П.\n";

        private static int RunMain(params string[] args)
        {
            // Main isn't public, so it is looked up with the NonPublic and Static binding flags
            // and invoked with the argument array as its single parameter.
            var main = typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            return (int)main.Invoke(null, new object[] { args });
        }

        [Fact]
        public void WritesThePageOfOneRequirement()
        {
            using (var folder = new TempFolder())
            {
                var group = folder.Write("group.utx", Group, TempFolder.Cp1251);
                var page = Path.Combine(folder.Path, "REQ-001.txt");

                // Lowercase req-001 still selects requirement 001, and the page title shows it as
                // REQ-001.
                Assert.Equal(0, RunMain(group, page, "req-001"));

                Assert.Equal(new[]
                {
                    "====== REQ-001 : Генерация страницы ======",
                    @"**Автор:** Иванов И.И.\\",
                    "**Суть:**",
                    "Первая строка",
                    "Вторая строка"
                }, File.ReadAllLines(page, TempFolder.Cp1251));
            }
        }

        [Fact]
        public void ErrorsReturnTheirExitCodes()
        {
            using (var folder = new TempFolder())
            {
                var group = folder.Write("group.utx", Group, TempFolder.Cp1251);
                var other = folder.Write("other.utx", "Tests\n  001 : x\n", TempFolder.Cp1251);
                var page = Path.Combine(folder.Path, "page.txt");

                // The exit codes are 0x70000001 for too few arguments (usage is printed),
                // 0x70000002 for a missing group file, 0x70000003 for a file without Requirements,
                // and 0x70000004 for an unknown id.
                var output = TempFolder.CaptureConsole(() => Assert.Equal(0x70000001, RunMain(group, page)));
                Assert.Contains("rcl.exe <RequirementGroup> <OutputFile> <RequirementId>", output);

                Assert.Equal(0x70000002, RunMain(Path.Combine(folder.Path, "missing.utx"), page, "REQ-001"));
                Assert.Equal(0x70000003, RunMain(other, page, "REQ-001"));
                Assert.Equal(0x70000004, RunMain(group, page, "REQ-003"));
                // None of the failing runs leaves the output page behind.
                Assert.False(File.Exists(page));
            }
        }
    }
}
