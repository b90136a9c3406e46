/*
 * Checks the two concrete logging streams. The console one prints one line per visible message,
 * and the file one writes tagged lines that read back in Windows-1251.
 */
using System.IO;
using Xunit;
using Zalnovel.Diagnostics;
using Zalnovel.Meta;
using Zalnovel.Model;

namespace Zalnovel.Tests
{
    public class LoggingTests
    {
        [Fact]
        public void ConsoleLoggingStreamWritesOneLineEachReport()
        {
            var stream = new ConsoleLoggingStream { FileName = "a.utx" };
            var output = TempFolder.CaptureConsole(() =>
            {
                stream.RegisterMessage(Severity.Warning, 3, 0, 1, "W1");
                stream.RegisterMessage(Severity.Fatal, "F1");
                stream.RegisterMessage(Severity.Suggestion, MetaTextSelectionMode.Key, new MetaTextLine(5, "K : v"), "S1");
                // Regular and Debug messages produce no console output, so only three lines come
                // out.
                stream.RegisterMessage(Severity.Regular, "hidden");
                stream.RegisterMessage(Severity.Debug, 1, 0, 1, "hidden");
            });

            // Each line is the file name, then the line number in parentheses when one is known,
            // then a lowercase word. Fatal prints as error and Suggestion as style.
            Assert.Equal(new[] { "a.utx (3): warning W1", "a.utx: error F1", "a.utx (5): style S1" },
                output.TrimEnd().Split('\n'));
        }

        [Fact]
        public void FileLoggingStreamTagsEachSeverity()
        {
            using (var folder = new TempFolder())
            {
                var file = Path.Combine(folder.Path, "log.txt");
                var stream = new FileLoggingStream(file);
                stream.RegisterMessage(Severity.Warning, "Предупреждение");
                stream.RegisterMessage(Severity.Fatal, "F1");

                string[] lines;
                // The file is opened with FileShare.ReadWrite, so it can be read while another
                // handle may still have it open for writing.
                using (var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite), TempFolder.Cp1251))
                    lines = reader.ReadToEnd().TrimEnd().Split('\n');

                Assert.Equal(2, lines.Length);
                // Each line ends with a one-letter severity tag in brackets; the text before it
                // isn't checked.
                Assert.EndsWith(" [W] Предупреждение", lines[0]);
                Assert.EndsWith(" [F] F1", lines[1]);
            }
        }
    }
}
