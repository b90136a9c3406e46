/*
 * Appends timestamped diagnostic lines to a text file that stays open for the object's lifetime.
 * The constructor opens the file once, and each RegisterMessage writes one line with a one-letter
 * severity tag and then flushes it.
 */
using System;
using System.IO;
using System.Text;
using Zalnovel.Meta;

namespace Zalnovel.Diagnostics
{
    public class FileLoggingStream : ILoggingStream
    {
        private StreamWriter FOutput;

        public FileLoggingStream(string source)
        {
            // Append mode creates the file if missing and writes after existing content;
            // FileShare.Read lets other processes read it meanwhile. Text is encoded in code page
            // 1251.
            FOutput = new StreamWriter(File.Open(source, FileMode.Append, FileAccess.Write, FileShare.Read), Encoding.GetEncoding(1251));
        }

        public void RegisterMessage(Severity s, String message)
        {
            switch (s)
            {
                case Severity.Regular:
                    // Each line is the local time with six fractional-second digits, a bracketed
                    // tag (M, W, E, F, D, S, or ? for an unlisted severity), then the message,
                    // ended by a bare \n on every platform.
                    FOutput.Write(String.Format("{0:yyyy.MM.dd hh:mm:ss.ffffff} [M] {1}\n", DateTime.Now, message));
                    break;
                case Severity.Warning:
                    FOutput.Write(String.Format("{0:yyyy.MM.dd hh:mm:ss.ffffff} [W] {1}\n", DateTime.Now, message));
                    break;
                case Severity.Error:
                    FOutput.Write(String.Format("{0:yyyy.MM.dd hh:mm:ss.ffffff} [E] {1}\n", DateTime.Now, message));
                    break;
                case Severity.Fatal:
                    FOutput.Write(String.Format("{0:yyyy.MM.dd hh:mm:ss.ffffff} [F] {1}\n", DateTime.Now, message));
                    break;
                case Severity.Debug:
                    FOutput.Write(String.Format("{0:yyyy.MM.dd hh:mm:ss.ffffff} [D] {1}\n", DateTime.Now, message));
                    break;
                case Severity.Suggestion: 
                    FOutput.Write(String.Format("{0:yyyy.MM.dd hh:mm:ss.ffffff} [S] {1}\n", DateTime.Now, message));
                    break;
                default:
                    FOutput.Write(String.Format("{0:yyyy.MM.dd hh:mm:ss.ffffff} [?] {1}\n", DateTime.Now, message));
                    break;
            }
            // Flushing after every entry puts it in the file before the call returns.
            FOutput.Flush();
        }
    }
}
