/*
 * Holds the shared round-bracket bundle: stackable, unmasked, priority 0.
 */
namespace Zalnovel.Parsing
{
    public static class Bundles
    {
        public static TokenBundle BracketsBundle => FBracketsBundle;

        private static readonly TokenBundle FBracketsBundle = new TokenBundle("(", ")", "", true, 0);
    }
}
