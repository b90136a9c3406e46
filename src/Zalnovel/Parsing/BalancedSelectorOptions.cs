/*
 * Holds the ordered list of token bundles that the balanced-fragment scanner may open, and finds
 * which bundle's opening token begins at a given index. The first matching bundle in list order
 * wins. The priority overload only considers bundles with a numerically greater Priority, which is
 * how the scanner finds embedded fragments. BracketSelectorOptions is one shared static instance
 * holding only the bracket bundle, so adding bundles to it affects every user of that property.
 */
using System.Collections.Generic;

namespace Zalnovel.Parsing
{
    public class BalancedSelectorOptions
    {
        public BalancedSelectorOptions()
        {

        }

        public BalancedSelectorOptions(TokenBundle bundle)
        {
            AddBundle(bundle);
        }

        public static BalancedSelectorOptions BracketSelectorOptions => FBracketSelectorOptions;

        public List<TokenBundle> Bundles => FBundles;

        private readonly List<TokenBundle> FBundles = new List<TokenBundle>();

        private static readonly BalancedSelectorOptions FBracketSelectorOptions = new BalancedSelectorOptions(Zalnovel.Parsing.Bundles.BracketsBundle);

        public void AddBundle(TokenBundle value)
        {
            FBundles.Add(value);
        }

        internal TokenBundle MatchBundle(string source, int start)
        {
            foreach (var bundle in Bundles)
            {
                // The length check comes first so Substring never reads past the end of source.
                if (source.Length - start >= bundle.OpeningToken.Length && source.Substring(start, bundle.OpeningToken.Length) == bundle.OpeningToken) return bundle;
            }
            return null;
        }

        internal TokenBundle MatchBundle(string source, int start, int priority)
        {            
            foreach (var bundle in Bundles)
            {
                if (bundle.Priority > priority && source.Length - start >= bundle.OpeningToken.Length && source.Substring(start, bundle.OpeningToken.Length) == bundle.OpeningToken) return bundle;
            }
            return null;
        }

    }
}
