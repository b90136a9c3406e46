/*
 * Renders one requirement from a requirement-group file as a wiki page. Main registers code-page
 * encodings, prints a banner, parses the three positional arguments and hands them to Run. Run
 * loads the file, finds the Requirements node and the requirement child under it, then writes
 * header, author and details to the output file. Each failure in Run goes through Fail, which
 * prints a message and returns the matching exit code.
 */
using System;
using System.IO;
using System.Text;

using Zalnovel.Parsing;
using Zalnovel.Platform;
using Zalnovel.Io;
using Zalnovel.Model;

namespace Zalnovel.Transformators.RequirementToWiki
{
    public class Program
    {
        #region Trees queries
        private static string GetAuthor(MetaTextLine l)
        {
            var r = l.QueryNode("Author");
            // A missing Author node gives an empty string.
            return r != null ? r.KeyValue : "";
        }

        private static string GetDetails(MetaTextLine l)
        {
            var r = l.QueryNode("Details");
            if (r != null)
            {
                var result = "";
                // Each child's Value is left-trimmed and followed by a newline; the final TrimEnd
                // drops the last one, so children "  a" and " b" give "a", a newline, "b".
                foreach (var i in r.Nodes)
                    result += i.Value.TrimStart() + Environment.NewLine;
                return result.TrimEnd();
            }

            return "";
        }
        #endregion
        #region Misc

        private static string GetId(string p)
        {
            // Only the part after the first dash is kept: "REQ-12" gives "12", "A-B-C" gives
            // "B-C", and with no dash IndexOf is -1 so Substring(0) keeps the whole string.
            var i = p.IndexOf("-", StringComparison.Ordinal);
            return p.Substring(i + 1);
        }
        #endregion

        private static int Run(CommandLineArguments args)
        {
            var load = MetaTextParser.ParseFile(args.RequirementGroup, null);
            if (load == null)
                return Fail(ExitCodes.InvalidPath);

            // Deleting first lets File.Open with CreateNew succeed below; the old output is
            // removed even if a later lookup fails.
            if (File.Exists(args.OutputFile))
                File.Delete(args.OutputFile);

            var id = args.RequirementId;

            var requirements = load.QueryNode("Requirements");
            if (requirements == null)
                return Fail(ExitCodes.InvalidGroup);

            // The child is looked up by the shortened id, while the header below uses the full id.
            var r = requirements.QueryNode(GetId(id));
            if (r == null)
                return Fail(ExitCodes.RequirementNotFound);

            using (var writer = new WikiTextWriter(
                File.Open(args.OutputFile, 
                    FileMode.CreateNew), 
                    Encoding.GetEncoding(1251)))
            {
                // The header is the upper-cased full id, with the requirement's KeyValue as
                // description.
                writer.WriteHeader(id.ToUpper(), r.KeyValue);
                writer.WriteLine(@"**Автор:** {0}\\", GetAuthor(r));
                writer.WriteLine(@"**Суть:**");

                // Write, not WriteLine, so the page ends without a trailing newline.
                writer.Write(GetDetails(r));
            }

            return (int)ExitCodes.Ok;
        }

        static int Main(string[] args)
        {
            // Code page 1251, used for the output file, needs this provider registered before
            // GetEncoding is called.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            ConsoleExtensions.SetConsoleFont("Lucida Console");

            Console.WriteLine(@"[ZALNOVEL] Генератор страницы требований");
            Console.WriteLine(@"Версия: " + BuildInfo.BuildId);
            Console.WriteLine(@"© 2000-2016, Zalnovel Softworks");
            Console.WriteLine();

            Console.WriteLine(@"Анализ параметров командной строки:");

            var parameters = CommandLineArgumentsParser.ParseArguments<CommandLineArguments>(args);
            // On a parse failure the argument documentation is printed and a fixed code is
            // returned without going through Fail.
            if (parameters == null)
            {
                Console.WriteLine(@"[ERROR] Ошибка разбора параметров командной строки");
                CommandLineArgumentsParser.PrintDocumentation<CommandLineArguments>("rcl.exe");
                return 0x70000001;
            }

            return Run(parameters);
        }

        private static int Fail(ExitCodes code)
        {
            // Ok returns silently; an unlisted code prints a generic error and returns
            // ExitCodes.Fail.
            switch (code)
            {
                case ExitCodes.InvalidPath:
                    Console.WriteLine(@"[ERROR] {0}", @"Загрузить дескриптор не удалось");
                    return (int)ExitCodes.InvalidPath;

                case ExitCodes.InvalidGroup:
                    Console.WriteLine(@"[ERROR] {0}", @"Ошибка формата дескриптора");
                    return (int)ExitCodes.InvalidGroup;

                case ExitCodes.RequirementNotFound:
                    Console.WriteLine(@"[ERROR] {0}", @"Указанное требование не содержится в группе");
                    return (int)ExitCodes.RequirementNotFound;

                case ExitCodes.Ok:
                    return (int)ExitCodes.Ok;

                default:
                    Console.WriteLine(@"[ERROR] Неизвестная ошибка");
                    return (int)ExitCodes.Fail;
            }
        }
    }
}
