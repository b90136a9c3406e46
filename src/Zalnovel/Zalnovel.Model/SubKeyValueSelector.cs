/*
 * Selector that finds the named child and converts its value to the property type through
 * MetaTextTypeConverter.
 */
using System;
using System.Collections.Generic;
using Zalnovel.Meta;

namespace Zalnovel.Model
{
    /// <summary>
    /// Select subkey data by name
    /// </summary>
    public class SubKeyValueSelector : IMetaTextSelector
    {
        public object Select(Type t, MetaTextLine root, IMetaTextLoggingStream reporter)
        {
            var node = root.QueryNode(Name);
            if (node != null)
                return MetaTextTypeConverter.Convert(t, node.KeyValue);
            // A missing key gives list-typed properties an empty List<string> without a report, so
            // lists never come back null. Other types report IsMandatory if it is set and return
            // null.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return new List<string>();
            if (IsMandatory != null)
                reporter.RegisterMessage(MetaTextSelectionMode.Key, root, IsMandatory);
            return null;
        }

		public SubKeyValueSelector(string name, Inspection ismandatory) {
            Name = name;
            IsMandatory = ismandatory;
        }
        /// <summary>
        /// Name-only form, so nothing is reported.
        /// </summary>
        public SubKeyValueSelector(string name) {
            Name = name;
        }

        public string Name { get; set; }
        public Inspection IsMandatory { get; set; }

    }
}
