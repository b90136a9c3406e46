/*
 * Selector that returns the named child node itself. When the child is absent it returns null,
 * first reporting IsMandatory against root if that inspection is set.
 */
using System;
using Zalnovel.Meta;

namespace Zalnovel.Model
{
    /// <summary>
    /// Select subkey by name
    /// </summary>
    public class SubKeySelector : IMetaTextSelector
    {
        public object Select(Type t, MetaTextLine root, IMetaTextLoggingStream reporter)
        {
            var node = root.QueryNode(Name);
			if (node != null)
				return node;
            if (IsMandatory != null)
                reporter.RegisterMessage(MetaTextSelectionMode.Key, root, IsMandatory);
            return null;
        }

		public SubKeySelector(string name, Inspection ismandatory) {
            Name = name;
            IsMandatory = ismandatory;
        }
        /// <summary>
        /// Name-only form used by SubKeySelectorAttribute, so a missing key is not reported.
        /// </summary>
        public SubKeySelector(string name) {
            Name = name;
        }

        public string Name { get; set; }
        public Inspection IsMandatory { get; set; }

    }
}
