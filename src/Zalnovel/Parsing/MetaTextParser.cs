/*
 * Turns indented UniText text into a tree of MetaTextLine nodes hanging from an unnamed root, and
 * checks that tree's keys. The resource, file and Load entry points read text, using code page
 * 1251 unless an encoding is given, and hand it to the string parser. That parser scans characters
 * and builds nodes by two-space indent steps; a list-of-lines variant applies the same indent
 * rules line by line. Both report indent errors, blank-line breaks, regions and markers to an
 * IMetaTextLoggingStream, and both treat a line ending in @nonutx as opening a block whose deeper
 * lines are stored raw. ValidateKeyNames then walks a finished tree for duplicate sibling keys.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Zalnovel.Diagnostics;
using Zalnovel.Model;
using System.Reflection;
using Zalnovel.Meta;
using Zalnovel.Platform;
using Zalnovel.Refactoring;
using Math = Zalnovel.Platform.Math;

namespace Zalnovel.Parsing
{
    public static class MetaTextParser
    {
        public static MetaTextLine Parse(Assembly assembly, String resource, IMetaTextLoggingStream reporter)
        {
            using (var resourcestream = assembly.GetManifestResourceStream(resource))
            {
                // A missing resource yields an empty root instead of null, unlike the file
                // loaders, which return null on failure.
                if (resourcestream == null) return new MetaTextLine(0, "");
                // Decodes with Windows code page 1251 (Cyrillic); the reporter is passed on as is,
                // and the string parser substitutes Terminator.Instance when it is null.
                using (var resourcereader = new StreamReader(resourcestream, Encoding.GetEncoding(1251)))
                {
                    return Parse(resourcereader.ReadToEnd(), reporter);
                }
            }
        }

        public static MetaTextLine ParseFile(String file, IMetaTextLoggingStream reporter)
        {
            if (reporter == null) reporter = Terminator.Instance;
            // Any exception from opening, reading or parsing is caught and turned into a null
            // result, which Load maps to default(T).
            try
            {
                // FileShare.ReadWrite lets the file be read while another process holds it open
                // for writing.
                using (TextReader tr = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite), Encoding.GetEncoding(1251)))
                {
                    // An empty stream (Peek returns -1) yields a bare root node without calling
                    // the parser.
                    if (tr.Peek() != -1)
                        return MetaTextParser.Parse(tr.ReadToEnd(), reporter);
                }
                return new MetaTextLine(0, "");
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Same as the overload above, except that the caller chooses the decoding instead of code
        /// page 1251.
        /// </summary>
        public static MetaTextLine ParseFile(String file, IMetaTextLoggingStream reporter, Encoding enc)
        {
            if (reporter == null) reporter = Terminator.Instance;
            try
            {
                using (TextReader tr = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite), enc))
                {
                    if (tr.Peek() != -1)
                        return MetaTextParser.Parse(tr.ReadToEnd(), reporter);
                }
                return new MetaTextLine(0, "");
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Builds the tree from pre-split lines, where indent is the count of leading spaces only;
        /// a tab stops the count, unlike the string parser, which counts it as 2.
        /// </summary>
        public static MetaTextLine Parse(IList<string> data, IMetaTextLoggingStream reporter)
        {
            MetaTextLine root = new MetaTextLine(0, "") { Parent = null };
            // The root is temporarily its own parent, so climbing past the top during a dedent, or
            // taking current.Parent for a top-level sibling, lands back on the root instead of
            // null; the link is cleared before returning.
            root.Parent = root;

            var current = root;

            int c, t, n, hl, i;
            //number of lines
            c = data.Count;

            // Set by a blank line; the next non-blank line, comment or not, then reports E0000007
            // against line n - 1.
            bool dataContinues = false;
            //previous indent level
            int PrevInd = 0;
            for (n = 0; n < c; n++)
            {
                string s = data[n];
                //Удаляем пробелы в начале и конце строки
                string trimmedString = s.Trim();
                //Проверим, не пустая ли строка
                if (string.IsNullOrEmpty(trimmedString))
                {
                    dataContinues = true;
                    continue;
                }

                if (dataContinues)
                {
                    if (reporter != null)
                        reporter.
                            RegisterMessage(Severity.Error, n - 1, 0, 1,
                                    "E0000007 Нарушение формата UniText (разрыв в теле скрипта. Инструкции далее исполняться не будут).");
                }
                dataContinues = false;
                //Количество пробелов в начале строки
                hl = s.Length;

                t = 0;
                while (t < hl && s[t] == ' ') t++;

                //Пропускаем комментарии
                if (!trimmedString.StartsWith(";", StringComparison.Ordinal) && !trimmedString.StartsWith("|", StringComparison.Ordinal))
                {
                    // Deeper line: only a step of exactly 2 creates a child of current. Any other
                    // step reports E0000001 (odd) or E0000002 (too deep) with an indent quick fix,
                    // and the line is dropped, leaving current and PrevInd unchanged.
                    if (t > PrevInd)
                    {
                        if (t != PrevInd + 2)
                        {
                            if (reporter != null)
                                reporter.
                                    RegisterMessage(Severity.Error, n, 0, t,
                                                    Math.IsOdd(t)
                                                    ? "E0000001 Нарушение формата UniText (нечетный отступ)."
                                                    : "E0000002 Нарушение формата UniText (ошибка в иерархии - слишком большой отступ).",
                                                    new IQuickFixAction[] { new QuickFixIdent(new MetaTextLine(n, s)) });
                        }
                        else
                        {
                            PrevInd = t;
                            // The third argument acts as the parent, here the previous line one
                            // level up.
                            current = new MetaTextLine(n, s, current);
                        }
                    }
                    else if (t < PrevInd)
                    {
                        // An odd dedent is reported and the line dropped, with current and PrevInd
                        // kept.
                        if (Math.IsOdd(t) && t != 0)
                        {
                            if (reporter != null)
                                reporter.
                                    RegisterMessage(Severity.Error, n, 0, t,
                                                    "E0000001 Нарушение формата UniText (нечетный отступ).",
                                                    new IQuickFixAction[] { new QuickFixIdent(new MetaTextLine(n, s)) });
                        }
                        else
                        {
                            // Each 2 spaces of dedent is one level, and one more step reaches the
                            // parent of the target level's node. Example: lines at 0, 2 and 4
                            // followed by one at 0 give b = 2, so three steps climb from the
                            // indent-4 node to the root, and the new line becomes a sibling of the
                            // first.
                            int b = (PrevInd - t) / 2;
                            PrevInd = t;
                            for (i = 0; i <= b; i++) current = current.Parent;


                            current = new MetaTextLine(n, s, current);
                        }
                    }
                    else
                    {
                        // Same indent gives a sibling under current's parent, which is the root
                        // for top-level lines through the self-parent link.
                        current = new MetaTextLine(n, s, current.Parent);

                    }
                }
                else
                {
                    // Tags are read only when a reporter exists. After the | and following spaces,
                    // Substring(8) skips the 7-character tag plus one more character, so "|
                    // Region: Intro" registers "Intro". A tag with nothing after that extra
                    // character is ignored.
                    if (reporter != null && trimmedString.StartsWith("|"))
                    {
                        trimmedString = trimmedString.Substring(1).TrimStart();
                        if (trimmedString.StartsWith("Region:"))
                        {
                            if (trimmedString.Length > 8)
                                reporter.RegisterRegion(n, trimmedString.Substring(8));
                        }
                        else if (trimmedString.StartsWith("Marker:"))
                        {
                            if (trimmedString.Length > 8)
                                reporter.
                                    RegisterMarker(n, trimmedString.Substring(8));
                        }
                    }
                }
                // Every following line indented deeper than t becomes a raw, untrimmed child of
                // current, which is the node just built for this line when its indent was
                // accepted; such lines skip indent checks and comment handling.
                if (trimmedString.EndsWith("@nonutx"))
                {
                    int hl2 = 0;
                    int irel = n;
                    if (n + 1 < c)
                    {
                        // The first pass only steps past the @nonutx line itself; each later pass
                        // adds the line read on the previous pass, then reads the next, until a
                        // line is no deeper than t or the data ends.
                        do
                        {
                            if (n != irel)
                                current.AddChild(new MetaTextLine(n, s));
                            //set next line
                            n = n + 1;
                            s = data[n];
                            hl = s.Length;
                            hl2 = 0;
                            while (hl2 < hl && s[hl2] == ' ') hl2++;

                        } while (n + 1 < c && hl2 > t);
                    }
                    // If the block stopped at a shallower line, n steps back so the outer loop's
                    // n++ processes that line normally; if the data ended on a deeper line, that
                    // last line is still added.
                    if (n > irel && hl2 <= t)
                        n = n - 1;
                    else if (hl2 > t)
                        current.AddChild(new MetaTextLine(n, s));
                }
            }

            //Первым идет рутовый объект - у него ссылка на родителя равна null
            root.Parent = null;
            return root;
        }

        /// <summary>
        /// Character scanner that builds the tree directly from text with the same indent rules as
        /// the list overload. A space adds 1 to the column and a tab adds 2, so one tab is one
        /// indent level, and \r is ignored. Line numbers count from 0.
        /// </summary>
        public static MetaTextLine Parse(String source, IMetaTextLoggingStream reporter)
        {
            if (reporter == null) reporter = Terminator.Instance;
            MetaTextLine root = new MetaTextLine(0, "") { Parent = null };
            // As in the list overload, the root is its own parent until the scan ends.
            root.Parent = root;

            MetaTextLine current = root;

            int len = source.Length;
            // ind is the indent of the line current was built from; start is the index where the
            // line being scanned begins.
            int ind = 0, start = 0;
            // While areasExtended is set, lines whose column exceeds nonUtxAreaEnds (the @nonutx
            // line's column) go into current raw.
            bool areasExtended = false;

            int pos = 0;
            int column = 0;
            int line = 0;

            bool dataContinues = false;
            int nonUtxAreaEnds = 0;

            while (pos < len)
                switch (source[pos])
                {
                    case ' ': column++; pos++; break;
                    case '\t': column += 2; pos++; break;
                    case '\r': pos++; break;
                    // Only a whitespace-only line reaches this case, because every other branch
                    // consumes its own line's newline; so a blank line sets dataContinues and the
                    // next content line reports E0000007.
                    case '\n':

                        dataContinues = true;
                        line++;
                        pos++;
                        column = 0;
                        start = pos;
                        break;
                    // ; and | arrive here only as the first non-whitespace character of a line,
                    // because content lines are read to their end; the comment and its newline are
                    // skipped and nothing joins the tree.
                    case ';':

                        while (pos < len && source[pos] != '\n') pos++;
                        pos++;
                        line++;
                        start = pos;
                        column = 0;
                        break;
                    case '|':
                        pos++;
                        while (pos < len && source[pos] == ' ') pos++;
                        int tp = pos;
                        while (pos < len && source[pos] != '\n') pos++;
                        // At least 8 characters must follow the | and spaces: the 7 of the tag and
                        // one more that is skipped. So "|Region: Intro" followed by CR LF
                        // registers "Intro" once Trim removes the CR.
                        if (pos - tp >= 8 && String.Compare(source, tp, "Region:", 0, 7,
                                           StringComparison.InvariantCulture) ==
                            0)
                        {
                            reporter.RegisterRegion(line,
                                                    source.Substring(tp + 8,
                                                                     pos - tp - 8).Trim());
                        }
                        else if (pos - tp >= 8 && String.Compare(source, tp, "Marker:", 0, 7,
                                                StringComparison.InvariantCulture) == 0)
                        {
                            reporter.RegisterMarker(line,
                                                    source.Substring(tp + 8,
                                                                     pos - tp - 8).Trim());
                        }

                        pos++;
                        line++;
                        start = pos;
                        column = 0;
                        break;

                    // A content line: pos runs to its newline or the end of text, and column
                    // already holds its leading whitespace width.
                    default:

                        while (pos < len && source[pos] != '\n') pos++;

                        // Inside a @nonutx area, deeper lines keep their leading whitespace (only
                        // TrimEnd) and skip the indent rules and the E0000007 check. The first
                        // line at or left of the @nonutx column ends the area and falls through to
                        // normal handling.
                        if (areasExtended)
                        {
                            
                            if (column > nonUtxAreaEnds)
                            {
                                current.AddChild(new MetaTextLine(line, source.Substring(start, pos - start).TrimEnd()));
                                pos++; line++;
                                start = pos;
                                column = 0;
                                break;
                            }
                            else
                            {
                                areasExtended = false;
                            }
                        }

                        // Reported against line - 1, the last blank line before this one, and then
                        // cleared.
                        if (dataContinues)
                        {
                            reporter.
                                RegisterMessage(Severity.Error, line - 1, 0, 1,
                                    "E0000007 Нарушение формата UniText (разрыв в теле скрипта. Инструкции далее исполняться не будут).");
                            dataContinues = false;
                        }
                        string strg = source.Substring(start, pos - start).Trim();
                        // A step of exactly 2 opens a child; any other increase reports E0000001
                        // or E0000002 and drops the line, leaving current and ind unchanged.
                        if (column > ind)
                        {
                            if (column != ind + 2)
                            {
                                reporter.
                                    RegisterMessage(Severity.Error, line, 0, column,
                                                    Math.IsOdd(column)
                                                    ? "E0000001 Нарушение формата UniText (нечетный отступ)."
                                                    : "E0000002 Нарушение формата UniText (ошибка в иерархии - слишком большой отступ).",
                                                    new IQuickFixAction[] { new QuickFixIdent(new MetaTextLine(line, strg)) });
                            }
                            else
                            {
                                ind = column;
                                current = new MetaTextLine(line, strg, current);
                            }
                        }
                        else if (column < ind)
                        {
                            if (Math.IsOdd(column) && column != 0)
                            {
                                reporter.
                                    RegisterMessage(Severity.Error, line, 0, column,
                                                    "E0000001 Нарушение формата UniText (нечетный отступ).",
                                                    new IQuickFixAction[] { new QuickFixIdent(new MetaTextLine(line, strg)) });

                            }
                            else
                            {
                                // Example: ind 6 and column 2 give c = 2. Three Parent steps go
                                // from the indent-6 node to its indent-0 ancestor, and the new
                                // line becomes that node's child, a sibling of the old indent-2
                                // node.
                                int c = (ind - column) / 2;
                                ind = column;
                                for (int i = 0; i <= c; i++) current = current.Parent;
                                

                                current = new MetaTextLine(line, strg, current);
                            }
                        }
                        else
                        {
                            // Same column gives a sibling under current's parent.
                            current = new MetaTextLine(line, strg, current.Parent);

                        }
                        pos++; line++;
                        start = pos;

                        // The test uses strg, the trimmed text, so @nonutx must end the line;
                        // NonUtx is set on current, and nonUtxAreaEnds records this column so the
                        // deeper lines that follow are stored raw.
                        if (strg.EndsWith("@nonutx"))
                        {
                            areasExtended = true;
                            nonUtxAreaEnds = column;
                            current.NonUtx = true;
                        }

                        column = 0;
                        break;

                }


            //Первым идет рутовый объект - у него ссылка на родителя равна null
            root.Parent = null;
            return root;
        }

        /// <summary>
        /// Валидирует имена ключей в заданном объекте MetaText, регистрируя все брыки в резистрируемом потоке.
        /// </summary>
        /// <param name="i">Объект</param>
        /// <param name="reporter">Репортер, для сообщений.</param>
        /// <param name="supressed">Множество ключей, дублирование которых не надо проверять.</param>
        /// <returns>True, если нет ошибок; в остальных случаях - false.</returns>
        public static bool ValidateKeyNames(MetaTextLine i, IMetaTextLoggingStream reporter, HashSet<string> supressed = null)
        {
            bool r = true;
            HashSet<string> keys = new HashSet<string>();
            // Depth-first walk with an explicit stack; keys holds the keys seen among the children
            // of the node being visited and is cleared after each one, so only siblings can clash.
            Stack<MetaTextLine> iterator = new Stack<MetaTextLine>();
            iterator.Push(i);
            while (iterator.Count > 0)
            {
                i = iterator.Pop();
                // Children of a node whose KeyValue is exactly @nonutx are neither checked nor
                // descended into.
                if (i.KeyValue != "@nonutx")
                    foreach (var mt in i.Nodes)
                    {
                        string key = mt.Key;
                        // Children whose Key and KeyValue are both empty are skipped.
                        if (string.IsNullOrEmpty(key) && string.IsNullOrEmpty(mt.KeyValue)) continue;
                        if (keys.Contains(key))
                        {
                            // A suppressed key still counts as seen but never reports; for any
                            // other key, each later repeat gets its own E0000032 with a
                            // delete-line quick fix.
                            if (supressed == null || !supressed.Contains(key))
                            {
                                reporter.RegisterMessage(Severity.Error, MetaTextSelectionMode.Key, mt,
                                                         $"E0000032 Нарушение формата UniText (дублирование ключа \"{key}\").",
                                                         new QuickFixDeleteLine(mt));
                                r = false;
                            }
                        }
                        else keys.Add(key);

                        // Only nodes that have children are pushed.
                        if (mt.Nodes.Count > 0) iterator.Push(mt);
                    }
                keys.Clear();
            }
            return r;
        }

        /// <summary>
        /// A file that fails to open or read gives default(T), while an empty file still reaches
        /// the deserializer as a bare root.
        /// </summary>
        public static T Load<T>(String file, IMetaTextLoggingStream stream) where T: new()
        {
            var mtl = ParseFile(file, stream);
            if (mtl == null) return default(T);
            return MetaTextObjectLoader.Deserialize<T>(mtl, stream);
        }

		/// <summary>
		/// Same as the overload above, reporting to Terminator.Instance.
		/// </summary>
		public static T Load<T>(String file) where T : new()
		{
			var stream = Terminator.Instance;
			var mtl = ParseFile(file, stream);
			if (mtl == null) return default(T);
			return MetaTextObjectLoader.Deserialize<T>(mtl, stream);
		}
    }
}
