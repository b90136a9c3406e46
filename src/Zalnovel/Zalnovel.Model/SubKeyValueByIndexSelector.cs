/*
 * Selector that reads a named key from under the root's child at position Index and converts its
 * value to the property type.
 */
using System;
using System.Collections.Generic;
using Zalnovel.Meta;


namespace Zalnovel.Model
{
    public class SubKeyValueByIndexSelector : IMetaTextSelector
    {
        public object Select(Type t, MetaTextLine root, IMetaTextLoggingStream reporter)
        {
			// An Index at or beyond the child count skips the lookup and goes straight to the
			// root-level report.
			if (Index < root.Nodes.Count) {
				var node = root.Nodes[Index].QueryNode(Name);
				if (node != null)
					return MetaTextTypeConverter.Convert(t, node.KeyValue);
				// List-typed properties get an empty List<string> instead of null, with no report.
				if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
					return new List<string>();
				}
				if (IsMandatory != null)
					reporter.RegisterMessage(MetaTextSelectionMode.Key, root.Nodes[Index], IsMandatory);
			}
			if (IsMandatory != null)
				reporter.RegisterMessage(MetaTextSelectionMode.Key, root, IsMandatory);
			return null;
        }

		public SubKeyValueByIndexSelector(int index, string name, Inspection ismandatory) {
            Index = index;
            Name = name;
            IsMandatory = ismandatory;
        }
        /// <summary>
        /// Name-only form used by the attribute; nothing is reported.
        /// </summary>
        public SubKeyValueByIndexSelector(int index, string name) {
            Index = index;
            Name = name;
        }

        public int Index { get; set; }
        public string Name { get; set; }
        public Inspection IsMandatory { get; set; }

    }
}
