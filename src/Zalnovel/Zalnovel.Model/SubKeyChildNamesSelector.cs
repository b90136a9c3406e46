/*
 * Selector that returns the key names of the children under one named key as a HashSet, so
 * repeated names collapse. It sends any configured inspections to the reporter when the key is
 * missing, empty or has children.
 */
using System;
using System.Collections.Generic;
using Zalnovel.Meta;

namespace Zalnovel.Model
{
	/// <summary>
	/// Select child keys names from specified parent key.
	/// No selection perfomed if parent key not found.
	/// </summary>
	public class SubKeyChildNamesSelector : IMetaTextSelector
	{
		public object Select(Type t, MetaTextLine root, IMetaTextLoggingStream reporter) {
			var node = root.QueryNode(Name);
			if (node != null) {
				// An empty key still returns an empty set after the report.
				if (node.Nodes.Count == 0) {
					if (ShouldNotBeEmpty != null)
						reporter.RegisterMessage(MetaTextSelectionMode.Key, node, ShouldNotBeEmpty);
				}
				var result = new HashSet<string>();
				if (ShouldSubKeysSealed != null) {
					foreach (var child in node.Nodes) {
						result.Add(child.Key);
						reporter.RegisterErrorOnAllChildNodes(child, ShouldSubKeysSealed);
					}
				} else {
					foreach (var child in node.Nodes) {
						result.Add(child.Key);
					}
				}
				return result;
			}
			// A missing key is reported against root and yields null.
			if (IsMandatory != null)
				reporter.RegisterMessage(MetaTextSelectionMode.Key, root, IsMandatory);
			return null;
		}

		public SubKeyChildNamesSelector(string name, Inspection ismandatory, Inspection shouldnotbeempty, Inspection shouldsubkeyssealed) {
			Name = name;
			IsMandatory = ismandatory;
			ShouldNotBeEmpty = shouldnotbeempty;
			ShouldSubKeysSealed = shouldsubkeyssealed;
		}
		/// <summary>
		/// Used by SubKeyChildNamesSelectorAttribute; all inspections stay null, so nothing is
		/// reported.
		/// </summary>
		public SubKeyChildNamesSelector(string name) {
			Name = name;
		}

		public string Name { get; set; }
		public Inspection IsMandatory { get; set; }
		public Inspection ShouldNotBeEmpty { get; set; }
		public Inspection ShouldSubKeysSealed { get; set; }
	}
}
