/*
 * Small static helpers that test integers for oddness and test text for integer form.
 */
namespace Zalnovel.Platform
{
    public static class Math
    {
        public static bool IsOdd(int value)
        {
            // Comparing with != 0 keeps negative odd values correct, since -3 % 2 is -1.
            return value % 2 != 0;
        }

        public static bool IsNumber(string value)
        {
            int result;
            // The parsed value is thrown away, because only the parse outcome is returned.
            return int.TryParse(value, out result);
        }
    }
}
