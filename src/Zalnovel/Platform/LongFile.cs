/*
 * Copies a file by passing all arguments straight to File.Copy.
 */
using System.IO;

namespace Zalnovel.Platform
{
    public static class LongFile
    {
        public static void Copy(string source, string target, bool overwrite)
        {
            // With overwrite false, File.Copy throws an IOException if the target already exists.
            File.Copy(source, target, overwrite);
        }
    }
}
