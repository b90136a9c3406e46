/*
 * Checks platform helpers: running a child process for its exit code, copying one file over
 * another, and clearing folders whether or not they exist.
 */
using System.IO;
using Xunit;
using Zalnovel.Platform;

namespace Zalnovel.Tests
{
    public class PlatformTests
    {
        [Fact]
        public void ExecuteAndWaitReturnsExitCode()
        {
            // This runs sh, so the test needs a POSIX shell; the command exits with code 3.
            var process = new BackgroundProcess { StartInfo = { FileName = "sh", Arguments = "-c \"exit 3\"" } };

            Assert.Equal(3, process.ExecuteAndWait());
        }

        [Fact]
        public void DocumentCopyOverwritesTarget()
        {
            using (var folder = new TempFolder())
            {
                var source = folder.Write("source.txt", "new", TempFolder.Cp1251);
                var target = folder.Write("target.txt", "old", TempFolder.Cp1251);

                // The target already exists, so the copy has to overwrite it.
                Document.Copy(source, target);

                Assert.Equal("new", File.ReadAllText(target));
            }
        }

        [Fact]
        public void FolderClearLeavesEmptyFolder()
        {
            using (var folder = new TempFolder())
            {
                var existing = Path.Combine(folder.Path, "existing");
                Directory.CreateDirectory(existing);
                File.WriteAllText(Path.Combine(existing, "file.txt"), "x");
                var missing = Path.Combine(folder.Path, "missing");

                Folder.Clear(existing);
                // Clearing a missing folder leaves an empty folder in its place, as the assertion
                // on missing shows.
                Folder.Clear(missing);

                Assert.Empty(Directory.GetFileSystemEntries(existing));
                Assert.Empty(Directory.GetFileSystemEntries(missing));
            }
        }
    }
}
