/*
 * Covers the balanced-token selector, which returns the text between an opener and its matching
 * closer plus the index just past that closer. It also covers path splitting and the cached regex
 * match.
 */
using System;
using Xunit;
using Zalnovel.Meta;
using Zalnovel.Parsing;

namespace Zalnovel.Tests
{
    public class TextHelpersTests
    {
        [Fact]
        public void SelectBalancedTokenSkipsNestedAndQuotedBrackets()
        {
            // Start 1 is the bracket in f(, the inner (b) is skipped, and 8 is the index after the
            // matching ')' at 7.
            Assert.Equal(Tuple.Create("a(b)c", 8),
                Parser.SelectBalancedToken("f(a(b)c)d", 1, 9, BalancedSelectorOptions.BracketSelectorOptions));

            var options = new BalancedSelectorOptions(Bundles.BracketsBundle);
            options.AddBundle(TokenBundle.StringBundle);
            // With strings enabled, a ')' inside quotes doesn't close the token, and a
            // backslash-escaped quote doesn't end the string.
            Assert.Equal(Tuple.Create("a \")\" b", 9), Parser.SelectBalancedToken("(a \")\" b)x", 0, 10, options));
            Assert.Equal(Tuple.Create("a \"\\\")\" b", 11), Parser.SelectBalancedToken("(a \"\\\")\" b)x", 0, 12, options));
            // Unterminated input returns what was read plus the end index: ab and 3 here, and
            // empty text at 2 for f( with nothing after it.
            Assert.Equal(Tuple.Create("ab", 3), Parser.SelectBalancedToken("\"ab", 0, 3, options));
            Assert.Equal(Tuple.Create("", 2), Parser.SelectBalancedToken("f(", 1, 2, options));
            Assert.Equal(Tuple.Create("", 0), Parser.SelectBalancedToken("", 0, 0, options));

            var comments = new BalancedSelectorOptions(new TokenBundle("/*", "*/", "", true));
            comments.AddBundle(new TokenBundle("[[", "]]", "", false, 5));
            Assert.Equal(Tuple.Create("a[[*/]]", 11), Parser.SelectBalancedToken("/*a[[*/]]*/x", 0, 12, comments));
            Assert.Equal(Tuple.Create("a", 3), Parser.SelectBalancedToken("/*a", 0, 3, comments));
        }

        [Fact]
        public void PathStringSplitsAtFirstBackslash()
        {
            string root, relative;
            PathString.Split(@"root\a\b", out root, out relative);
            Assert.Equal(("root", @"a\b"), (root, relative));

            PathString.Split("single", out root, out relative);
            Assert.Equal(("single", ""), (root, relative));
        }

        [Fact]
        public void RegexCacheMatches()
        {
            Assert.True(RegexCache.Match(@"^REQ-\d+$", "REQ-001"));
            Assert.False(RegexCache.Match(@"^REQ-\d+$", "TST-001"));
        }
    }
}
