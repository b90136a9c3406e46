/*
 * Dispatches conversions by type pair. VariantCast<TX,TY>.P is computed once per pair: it is the
 * shared VariantCast when that implements the pair, and otherwise an instance that throws
 * NotSupportedException. The pairs handled are string to string, bool to string, string to bool
 * and string to int.
 */
namespace Zalnovel.Model
{
    /// <summary>
    /// Variant cast between a source and a target type.
    /// </summary>
    /// <typeparam name="TX">target type</typeparam>
    /// <typeparam name="TY">source type</typeparam>
    interface IVariantCast<TX, TY>
    {
        TX CastTo(TY value);
    }

    class VariantCast :
        IVariantCast<string, string>,
        IVariantCast<string, bool>,
        IVariantCast<bool, string>,
        IVariantCast<int, string>
    {
        public static VariantCast P = new VariantCast();

        public string CastTo(string value)
        {
            return value;
        }
        public string CastTo(bool value)
        {
            return value ? "True" : "False";
        }
        int IVariantCast<int, string>.CastTo(string value)
        {
            int result;
            // "12" gives 12, while unparsable text such as "x" gives 0.
            return int.TryParse(value, out result) ? result : 0;
        }
        bool IVariantCast<bool, string>.CastTo(string value)
        {
            // Only the exact text "True" is true, so "true" gives false.
            return value == "True";
        }
    }

    public class VariantCast<TX, TY> : IVariantCast<TX, TY>
    {
        internal static readonly IVariantCast<TX, TY> P = VariantCast.P as IVariantCast<TX, TY> ?? new VariantCast<TX, TY>();

        TX IVariantCast<TX, TY>.CastTo(TY value)
        {
            throw new System.NotSupportedException();
        }
    }

    public static class Variant
    {
        public static TX CastTo<TX, TY>(TY value) { return VariantCast<TX, TY>.P.CastTo(value); }
    }
}
