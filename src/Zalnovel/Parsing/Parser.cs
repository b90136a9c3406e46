/*
 * Extracts delimited fragments from a string, such as the text inside parentheses or quotes.
 * CheckTokenInPosition tests for a token at an index and advances past it on a match.
 * SelectBalancedToken first matches an opening token from a BalancedSelectorOptions list, then
 * scans to the matching closing token. While scanning it counts nested openings of the same bundle
 * when stacking is allowed, jumps over embedded bundles of numerically higher priority by
 * recursing, and skips the character after a mask token. Each result pairs the fragment, without
 * delimiters, with the index just past the closing token.
 */
using System;

namespace Zalnovel.Parsing
{
    public class Parser
    {

        public static bool CheckTokenInPosition(string source, ref int start, string token)
        {
            // Compares on a copy and writes back to start only on a full match; a token running
            // past the end of source fails, and an empty token matches without moving start.
            int local = start;
            int targetEnd = start + token.Length;
            if (targetEnd > source.Length) return false;
            int index = 0;
            while (local < targetEnd && source[local] == token[index])
            {
                local++; index++;
            }
            if (local == targetEnd) { start = local; return true; }
            return false;
        }

        public static Tuple<string, int> SelectBalancedToken(string source, int start, int border,
                                                             BalancedSelectorOptions options)
        {
            // Takes the first bundle in options whose opening token sits at start, whatever its
            // priority; with no match the result is an empty fragment and the unchanged start.
            var bundle = options.MatchBundle(source, start);
            if (bundle!=null)
                return SelectBalancedToken(source, start + bundle.OpeningToken.Length, border, options, bundle);
            else
                return new Tuple<string, int>("", start);
        }

        /// <summary>
        ///  Выбирает из строки сбалансированный фрагмент, по его началу и концу. Вкладывающиеся друг
        ///  в друга фрагменты не проверяются. Конечный пробел не исключается.
        /// </summary>
        /// <param name="source">Источник</param>
        /// <param name="start">Индекс начала</param>
        /// <param name="border">Верхняя граница</param>
        /// <param name="options">Опции</param>
        /// <param name="activeBundle">Активный набор токенов</param>
        /// <returns>Кортеж, содержащий выбранный фрагмент и конечную позицию</returns>
        public static Tuple<string, int> SelectBalancedToken(string source, int start, int border, BalancedSelectorOptions options, TokenBundle activeBundle)
        {

            int current = start;
            if (activeBundle.StackAllowed)
            {
                // Starts at 1 for the opening token the caller already consumed.
                int counter = 1;
                if (String.IsNullOrEmpty(activeBundle.MaskToken))
                    while (current < border)
                    {

                        // Checked before the active bundle's own tokens: a bundle with a greater
                        // Priority is consumed whole by recursion, so its closing tokens never
                        // touch counter. An example is a quoted string (priority 10) inside
                        // brackets (priority 0) when both are in options.
                        TokenBundle checker = options.MatchBundle(source, current, activeBundle.Priority);
                        if (checker != null)
                        {
                            var r = SelectBalancedToken(source, current + checker.OpeningToken.Length, border, options, checker);
                            current = r.Item2;
                        }
                        else if (CheckTokenInPosition(source, ref current, activeBundle.OpeningToken))
                        {
                            counter++;
                        }
                        else if (CheckTokenInPosition(source, ref current, activeBundle.ClosingToken))
                        {
                            counter--;
                            // Example: for "(a(b)c)d" scanned from index 1, the inner ( raises
                            // counter to 2 and its ) lowers it to 1. The ) at index 6 brings
                            // counter to 0 with current at 7, returning "a(b)c" and 7.
                            if (counter == 0)
                                return new Tuple<string, int>(source.Substring(start, current - start - activeBundle.ClosingToken.Length), current);
                        }
                        else
                            current++;
                    }
                else
                    while (current < border)
                    {
                        TokenBundle checker = options.MatchBundle(source, current, activeBundle.Priority);
                        if (checker!=null)
                        {
                            var r = SelectBalancedToken(source, current + checker.OpeningToken.Length, border, options, checker);
                            current = r.Item2;
                        }
                        else if (CheckTokenInPosition(source, ref current, activeBundle.MaskToken))
                        {
                            // The character after a mask token is skipped, so an escaped closing
                            // token does not count; the border check keeps current from stepping
                            // past border here.
                            if (current < border) current++;
                        }
                        else if (CheckTokenInPosition(source, ref current, activeBundle.OpeningToken))
                        {
                            counter++;
                        }
                        else if (CheckTokenInPosition(source, ref current, activeBundle.ClosingToken))
                        {
                            counter--;
                            if (counter == 0)
                                return new Tuple<string, int>(source.Substring(start, current - start - activeBundle.ClosingToken.Length), current);
                        }
                        else
                            current++;
                    }
            }
            else
            {
                // Without stacking, nested bundles and opening tokens are ignored and the first
                // unmasked closing token ends the fragment. Example: with StringBundle on a\"b"
                // scanned after its opening quote, the backslash skips the escaped quote, and the
                // next quote returns a\"b with the escape kept.
                if (String.IsNullOrEmpty(activeBundle.MaskToken))
                    while (current < border)
                    {
                        if (CheckTokenInPosition(source, ref current, activeBundle.ClosingToken))
                        {
                            return new Tuple<string, int>(source.Substring(start, current - start - activeBundle.ClosingToken.Length), current);
                        }
                        current++;
                    }
                else
                    while (current < border)
                    {
                        if (CheckTokenInPosition(source, ref current, activeBundle.MaskToken))
                        {
                            if (current < border) current++;
                        }
                        else
                        {
                            if (CheckTokenInPosition(source, ref current, activeBundle.ClosingToken))
                            {
                                return new Tuple<string, int>(source.Substring(start, current - start - activeBundle.ClosingToken.Length), current);
                            }

                            current++;
                        }
                    }
            }
            // Reached only when border comes first: everything from start to current is returned
            // unbalanced. current can end past border, since token matches are bounded by the
            // string's length, not by border.
            return new Tuple<string, int>(source.Substring(start, current - start), current);


        }
    }
}
