/*
 * Turns a key's text value into a property value of a requested type, supporting lists, bool, int
 * and string.
 */
using System;
using System.Collections.Generic;

namespace Zalnovel.Model
{
    public static class MetaTextTypeConverter
    {
        public static object Convert(Type t, string value)
        {
            object result;
            // Any List<> type yields a List<string>, whatever its element type. "a, b,,c" gives a,
            // b and c, while text without a comma gives one trimmed item, even if that item is
            // empty.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            { // only string supported
                var accumulator = new List<string>();
                if (value.Contains(",")) { // separated maybe
                    var lv = value.Split(',');
                    foreach (var v in lv)
                        if (!string.IsNullOrEmpty(v.Trim()))
                            accumulator.Add(v.Trim());
                } else {
                    accumulator.Add(value.Trim());
                }
                result = accumulator;
            } else {
                switch (Type.GetTypeCode(t)) {
                    // Only the exact text "True" is true. int.Parse throws FormatException on bad
                    // text, and any other type throws InvalidCastException.
                    case TypeCode.Boolean:
                        result = value == "True";
                        break;
                    case TypeCode.Int32:
                        result = int.Parse(value);
                        break;
                    case TypeCode.String:
                        result = value;
                        break;
                    default:
                        throw new InvalidCastException();
                }
            }
            return result;
        }
    }
}
