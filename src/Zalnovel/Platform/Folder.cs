/*
 * Ensures an empty directory exists at the given path: an existing one is deleted recursively with
 * its contents, then recreated.
 */
using System.IO;

namespace Zalnovel.Platform
{
    public static class Folder
    {
        public static void Clear(string temp)
        {
            if (Directory.Exists(temp))
            {
                Directory.Delete(temp, true);
            }
            Directory.CreateDirectory(temp);
        }
    }
}
