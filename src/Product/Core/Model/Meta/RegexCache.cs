/*
 * Keeps one Regex per pattern string for the whole process, so repeated matches reuse the already
 * parsed expression.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Zalnovel.Meta
{
    public static class RegexCache
    {
        private static readonly Dictionary<string, Regex> FExpressions = new Dictionary<string, Regex>();

        public static Regex QueryExpression(string expr)
        {
            Regex expression;

            // On a miss the pattern is parsed and stored; an invalid pattern throws from the Regex
            // constructor before anything is added.
            if (!FExpressions.TryGetValue(expr, out expression))
            {
                expression = new Regex(expr);
                FExpressions.Add(expr, expression);
            }

            return expression;
        }

        public static bool Match(string expr, string data)
        {
            var expression = QueryExpression(expr);
            // For example Match("^a", "abc") is true and leaves "^a" cached for later calls.
            return expression.IsMatch(data);
        }
    }
}
