/*
 * Pair splits "key : value" text at the first colon, without regard to quotes. Node is the base
 * for tree nodes: children are kept in a list, which fixes their order, and in a dictionary keyed
 * by Name for QueryNode. Adding, removing and clearing update both, while swapping and moving only
 * reorder the list because names do not change.
 */
using System.Collections;
using System.Collections.Generic;

namespace Zalnovel.Model
{
	public static class Pair
	{
		public static void Split(string source, out string key, out string value)
		{
			// For "a : b:c" the key is "a" and the value is "b:c"; with no colon the untrimmed
			// source becomes the key.
			var index = source.IndexOf(':');
			if (index >= 0) {
				key = source.Substring(0, index).Trim();
				value = source.Substring(index + 1).Trim();
			} else {
				key = source;
				value = string.Empty;
			}
		}

		public static string GetValue(string source)
		{
			var index = source.IndexOf(':');
			if (index >= 0) {
				return source.Substring(index + 1).Trim();
			}
			return "";
		}
		public static string GetKey(string source) {
			var index = source.IndexOf(':');
			if (index >= 0) {
				return source.Substring(0, index).Trim();
			}
			return source;
		}
	}

	public abstract class Node<TValue, TInterface> : INode<TValue, TInterface>, IEntity where TInterface : INode<TValue, TInterface>
	{
		protected readonly Dictionary<string, TInterface> NodesIndex = new Dictionary<string, TInterface>();
		protected readonly List<TInterface> FNodes = new List<TInterface>();
		public abstract string Name { get; set; }
		public abstract TValue Value { get; set; }

		public TInterface Parent { get; set; }

		public int NodesCount => FNodes.Count;

		/// <summary>
		/// Returns null for reference types when the name is not indexed.
		/// </summary>
		public TInterface QueryNode(string index)
		{
			TInterface result;
			return NodesIndex.TryGetValue(index, out result) ? result : default(TInterface);
		}

	    public bool IsNodeExists(string index)
	    {
	        return NodesIndex.ContainsKey(index);
	    }

	    public void AddNode(TInterface item)
		{
			// The index is written first, so a duplicate Name makes Dictionary.Add throw
			// ArgumentException before the list grows.
			NodesIndex.Add(item.Name, item);
			FNodes.Add(item);
		}


		public bool RemoveNode(TInterface item)
		{
			var result = FNodes.Remove(item);
			NodesIndex.Remove(item.Name);
			return result;
		}

		public bool RemoveNode(string index)
		{
			TInterface entry;
			if (NodesIndex.TryGetValue(index, out entry)) {
				NodesIndex.Remove(index);
				return FNodes.Remove(entry);
			}
			return false;
		}

		public void RemoveNodes(IEnumerable<string> indexes) {
			foreach (var index in indexes)
				RemoveNode(index);
		}
		public void RemoveNodes(IEnumerable<TInterface> items)
		{
			foreach (var item in items)
				RemoveNode(item);
		}

		public TInterface QueryNode(int i) {
			return FNodes[i];
		}
		public IList<TInterface> Nodes => FNodes;
		public int IndexOfNode(TInterface item) {
			return FNodes.IndexOf(item);
		}

		public void SwapNodes(int x, int y)
		{
			var l = FNodes[y];
			FNodes[y] = FNodes[x];
			FNodes[x] = l;
		}

		/// <summary>
		/// Removal shifts later items left, hence the decrement. With a,b,c,d,e, moving 1 to 4
		/// gives a,c,d,b,e, which puts b before the item that was at 4.
		/// </summary>
		public void MoveNodeTo(int item, int position)
		{
			var t = FNodes[item];
			FNodes.RemoveAt(item);
			if (position > item)
				position--;
			FNodes.Insert(position, t);
		}

		public void DeleteNodeAt(int x)
		{
			var t = FNodes[x];
			NodesIndex.Remove(t.Name);
			FNodes.RemoveAt(x);
		}
		public void ClearNodes()
		{
			FNodes.Clear();
			NodesIndex.Clear();
		}
	}
}
