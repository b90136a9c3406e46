/*
 * Switches the Windows console to UTF-8 output and a chosen TrueType face through kernel32 calls.
 * SetConsoleFont fills a CONSOLE_FONT_INFO_EX with the face name and hands it to
 * SetCurrentConsoleFontEx for the standard output handle; where the library or entry point is
 * missing, nothing further happens.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

namespace Zalnovel.Platform
{
    public static class ConsoleExtensions
    {
        private static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);
        private const Int32 STD_OUTPUT_HANDLE = -11;
        private const Int32 TMPF_TRUETYPE = 4;
        private const Int32 LF_FACESIZE = 32;

        /// <summary>
        /// Sequential layout mirrors the Win32 COORD structure so it can be marshalled in place.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct COORD
        {
            internal Int16 X;
            internal Int16 Y;

            internal COORD(Int16 x, Int16 y)
            {
                X = x;
                Y = y;
            }
        }

        /// <summary>
        /// FaceName is a fixed inline buffer of LF_FACESIZE UTF-16 characters, which needs unsafe
        /// code and the Unicode character set.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal struct CONSOLE_FONT_INFO_EX
        {
            internal UInt32 cbSize;
            internal UInt32 nFont;
            internal COORD dwFontSize;
            internal Int32 FontFamily;
            internal Int32 FontWeight;
            internal unsafe fixed char FaceName[LF_FACESIZE];
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool SetCurrentConsoleFontEx(IntPtr consoleOutput, bool maximumWindow,
            ref CONSOLE_FONT_INFO_EX consoleCurrentFontEx);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern IntPtr GetStdHandle(Int32 dwType);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern Int32 SetConsoleFont(IntPtr hOut, UInt32 dwFontNum);


        public static unsafe void SetConsoleFont(string fontName = "Lucida Console")
        {
            try
            {
                Console.OutputEncoding = Encoding.UTF8;
                IntPtr hnd = GetStdHandle(STD_OUTPUT_HANDLE);
                if (hnd != INVALID_HANDLE_VALUE)
                {
                    CONSOLE_FONT_INFO_EX info = new CONSOLE_FONT_INFO_EX();
                    // The Win32 call requires cbSize to hold the structure's size.
                    info.cbSize = (UInt32) Marshal.SizeOf(info);

                    CONSOLE_FONT_INFO_EX newInfo = new CONSOLE_FONT_INFO_EX();
                    newInfo.cbSize = (UInt32) Marshal.SizeOf(newInfo);
                    newInfo.FontFamily = TMPF_TRUETYPE;
                    // The buffer starts zeroed in the new struct, so a name shorter than
                    // LF_FACESIZE ends with a null character.
                    IntPtr ptr = new IntPtr(newInfo.FaceName);
                    Marshal.Copy(fontName.ToCharArray(), 0, ptr, fontName.Length);

                    newInfo.dwFontSize = new COORD(info.dwFontSize.X, info.dwFontSize.Y);
                    newInfo.FontWeight = info.FontWeight;
                    // The result of this call is not checked; only missing-library and
                    // missing-entry-point exceptions are caught below.
                    SetCurrentConsoleFontEx(hnd, false, ref newInfo);
                }
            }
            catch (EntryPointNotFoundException)
            {
            }
            catch (DllNotFoundException)
            {
            }
        }
    }
    
    }
