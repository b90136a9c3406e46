/*
 * Copies a file through LongFile.Copy, passing true as its third argument.
 */
namespace Zalnovel.Platform
{
    public static class Document
    {
        public static void Copy(string source, string target)
        {
            LongFile.Copy(source, target, true);

        }
    }
}
