/*
 * Shared test plumbing. A temporary folder per test writes files in a chosen encoding and captures
 * console output, and a logging stream turns each report into one comparable string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Xunit;
using Zalnovel.Meta;
using Zalnovel.Model;

// Several tests redirect the console, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Zalnovel.Tests
{
    /// <summary>
    /// A folder of its own for one test; the Windows-1251 code page is registered as rcl does it.
    /// </summary>
    public sealed class TempFolder : IDisposable
    {
        public static readonly Encoding Cp1251;

        static TempFolder()
        {
            // The code-pages provider must be registered before code page 1251 can be obtained on
            // .NET Core.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            Cp1251 = Encoding.GetEncoding(1251);
        }

        public TempFolder()
        {
            // CreateTempSubdirectory gives each instance a new, uniquely named folder under the
            // system temp path, starting with rcl-tests.
            Path = Directory.CreateTempSubdirectory("rcl-tests").FullName;
        }

        public string Path { get; }

        public string Write(string name, string text, Encoding encoding)
        {
            // Path here is the property, so System.IO.Path is named in full.
            var file = System.IO.Path.Combine(Path, name);
            File.WriteAllText(file, text, encoding);
            return file;
        }

        public static string CaptureConsole(Action action)
        {
            var saved = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                // The writer is restored in finally, so a failing action doesn't leave the console
                // redirected for later tests.
                Console.SetOut(saved);
            }
            return output.ToString();
        }

        public void Dispose()
        {
            // Deletes recursively, removing every file the test wrote.
            Directory.Delete(Path, true);
        }
    }

    /// <summary>
    /// Keeps each report as one line: file name, severity, where, and the message's code (its first word).
    /// </summary>
    public class RecordingStream : IMetaTextLoggingStream
    {
        public readonly List<string> Lines = new List<string>();

        public string FileName { get; set; }

        private void Add(string text)
        {
            // With FileName unset, lines start with a bare colon.
            Lines.Add(FileName + ": " + text);
        }

        private static string Code(string message)
        {
            // For example, E9 no goal is recorded as E9, which is what the selector test expects.
            return message.Split(' ')[0];
        }

        public void RegisterMessage(Severity s, MetaTextSelectionMode mode, MetaTextLine node, string message, params IQuickFixAction[] quickFix)
        {
            Add($"{s} {node.Key} {Code(message)}");
        }

        public void RegisterMessage(Severity s, int line, int start, int stop, string error, params IQuickFixAction[] quickFix)
        {
            Add($"{s} {line} {Code(error)}");
        }

        public void RegisterMessage(Severity s, string error, params IQuickFixAction[] quickFix)
        {
            Add($"{s} {Code(error)}");
        }

        public void RegisterMarker(int line, string message)
        {
            Add($"marker {line} {message}");
        }

        public void RegisterRegion(int line, string message)
        {
            Add($"region {line} {message}");
        }
    }
}
