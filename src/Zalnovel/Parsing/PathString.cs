/*
 * Splits a path at its first backslash: a\b\c gives root a and relative b\c; without a backslash
 * the whole path is the root and relative is empty.
 */
using System;

namespace Zalnovel.Parsing
{
    public static class PathString
    {
        public static void Split(string path, out string root, out string relative)
        {
            int ind = path.IndexOf('\\');
            if (ind>-1)
            {
                root = path.Substring(0, ind);
                relative = path.Substring(ind + 1);
            }
            else
            {
                root = path;
                relative = string.Empty;
            }
        }
    }
}
