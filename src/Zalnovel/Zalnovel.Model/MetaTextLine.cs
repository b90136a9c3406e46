/*
 * Holds one line of an indented key/value text as a tree node. The raw text in FValue is the only
 * stored form. Key, KeyValue and Documentation are parsed from it by scans that skip quoted text
 * and angle-bracket groups, and the key and value stay cached until the next write through Value.
 * Each such write also moves the line's entry in its parent's key index, so QueryNode stays in
 * step with the text. Serialize writes a tree back out as indented text, and static helpers
 * compare trees structurally.
 */
using System;
using System.Collections.Generic;

namespace Zalnovel.Model
{
	public class MetaTextLine : Node<string, MetaTextLine>, IComparable<MetaTextLine>
	{
		private string FValue;
		/// <summary>
		/// Parse caches: an empty string means not parsed yet, so Key and KeyValue recompute from
		/// FValue.
		/// </summary>
		private string FKeyName;
		private string FKeyValue;

		public int Index { get; private set; }
		public override string Value {
			get => FValue;
			set {
				// The old key must be read before the text changes. Once the cache is cleared, the
				// parent's index entry moves from the old key to the newly parsed one.
				var oldKey = Key;
				FValue = value;
				FKeyName = string.Empty;
				FKeyValue = string.Empty;
				Parent?.RenameKey(oldKey, Key, this);
			}
		}
		private void RenameKey(string oldKey, string newKey, MetaTextLine l)
		{
			NodesIndex.Remove(oldKey);
			NodesIndex[newKey] = l;
		}

		public MetaTextLine(int index, string data)
		{
			Index = index;
			FValue = data;
		}
		public MetaTextLine(string key)
		{
			Index = 0;
			FKeyName = key;
			FKeyValue = "";
			FValue = key;
		}
		/// <summary>
		/// Builds "key : value" and presets the caches; for example (0, "Size", "4") gives "Size :
		/// 4".
		/// </summary>
		public MetaTextLine(int index, string key, string value)
		{
			Index = index;
			FValue = key + " : " + value;
			FKeyName = key;
			FKeyValue = value;
		}
		public MetaTextLine(int index, string key, string value, string documentation)
		{
			Index = index;
			FValue = key + " : " + value + " | " + documentation;
			FKeyName = key;
			FKeyValue = value;
		}
		/// <summary>
		/// The parent indexes the line by key unless the parent has NonUtx set; Parent is assigned
		/// only afterwards.
		/// </summary>
		public MetaTextLine(string key, string value, MetaTextLine parent)
		{
			Index = 0;
			FValue = key + " : " + value;
			FKeyName = key;
			FKeyValue = value;
			parent.AddChild(this);
			Parent = parent;
		}
		public MetaTextLine(int index, string data, MetaTextLine parent)
		{
			Index = index;
			FValue = data;
			parent.AddChild(this);
			Parent = parent;
		}
		public MetaTextLine(string data, MetaTextLine parent)
		{
			Index = 0;
			FValue = data;
			parent.AddChild(this);
			Parent = parent;
		}
		public MetaTextLine GetNext() {
			var idx = Parent.FNodes.IndexOf(this) + 1;
			return Parent.FNodes.Count > idx ? Parent.FNodes[idx] : null;
		}
		/// <summary>
		/// Overwrites any index entry with the same key, skips the index when this node has NonUtx
		/// set, and leaves Parent for the caller to set.
		/// </summary>
		public void AddChild(MetaTextLine l)
		{
			if (!NonUtx)
			{
				NodesIndex[l.Key] = l;
			}
			FNodes.Add(l);
		}

		public int DividerPosition => FindDivider(FValue);
		/// <summary>
		/// The comment search starts at the divider itself, so a divider that is ';' or '|' is also
		/// the comment start.
		/// </summary>
		public int CommentPosition
		{
			get
			{
				var s = FValue;
				return FindComment(s, FindDivider(s));
			}
		}

		/// <summary>
		/// Each double quote toggles quoting. '&lt;' opens a bracket level and '&gt;' closes one,
		/// except right after '-' or within the first two positions, so "-&gt;" inside brackets
		/// does not end the group. With no comment the result is the text length.
		/// </summary>
		private static int FindComment(string v, int startPos)
		{
			var inQuote = false;
			var c = 0;
			var end = v.Length;
			while (startPos < end)
			{
				switch (v[startPos])
				{
					case '\"':
						inQuote = !inQuote;
						break;
					case ';':
					case '|':
						if (!inQuote && c == 0)
							return startPos;
						break;
					case '<':
						c++;
						break;
					case '>':
						if (startPos > 1 && v[startPos-1] != '-')
							c--;
						break;
					case '=':
						break;
				}
				startPos++;
			}
			return end;
		}

		/// <summary>
		/// Returns the first ':', ';' or '|' outside quotes and brackets, or else the length; for
		/// "&lt;a:b&gt; : x" it returns 6.
		/// </summary>
		private static int FindDivider(string v)
		{
			var inQuote = false;
			var c = 0;
			var i = 0;
			var j = v.Length;
			while (i < j)
			{
				switch (v[i])
				{
					case ':':
					case ';':
					case '|':
						if (!inQuote && c == 0)
							return i;
						break;
					case '\"':
						inQuote = !inQuote;
						break;
					case '<':
						c++;
						break;
					case '>':
						c--;
						break;
					case '=':
						break;
				}
				i++;
			}
			return j;
		}
		private static int FindDivider(string v, int start)
		{
			var inQuote = false;
			var c = 0;
			var j = v.Length;
			while (start < j)
			{
				switch (v[start])
				{
					case ':':
					case ';':
					case '|':
						if (!inQuote && c == 0)
							return start;
						break;
					case '\"':
						inQuote = !inQuote;
						break;
					case '<':
						c++;
						break;
					case '>':
						c--;
						break;
					case '=':
						break;
				}
				start++;
			}
			return j;
		}

		public int IdentSize
		{
			get
			{
				var i = 0;
				var len = FValue.Length;
				while (i < len && FValue[i] <= ' ')
					i++;
				return i;
			}
		}
		/// <summary>
		/// Name mirrors Key, so the base class indexes children under the same string QueryNode is
		/// given; the setter does nothing.
		/// </summary>
		public override string Name
		{
			get => Key;
			set { }
		}

		public string Key
		{
			get
			{
				// For example "  Size : 4" gives "Size"; an empty line gives "" without caching
				// it.
				if (string.IsNullOrEmpty(FKeyName))
				{
					var s = FValue;
					if (string.IsNullOrEmpty(s))
						return "";
					var i = FindDivider(s);
					FKeyName = s.Substring(0, i).Trim();
				}
				return FKeyName;
			}
			set
			{
				var v = FValue;
				if (string.IsNullOrEmpty(v)) {
					Value = value;
					FKeyName = value.Trim();
				} else {
					// Keeps the text from the divider on, so "Old : 5" with key "New" becomes
					// "New: 5". A line that starts with a divider becomes the key alone.
					var i = FindDivider(v);
					if (i > 0) {
						var tail = v.Substring(i);
						Value = value + tail;
					} else
						Value = value;
					FKeyName = value;
				}
			}
		}
		public string KeyValue
		{
			get
			{
				if (!string.IsNullOrEmpty(FKeyValue)) return FKeyValue;
				var v = FValue;
				// For "Key : val ; c" the divider is at 4 and the comment at 10, giving "val".
				// With no divider, or with one that is ';' or '|', the result is "" and is not
				// cached.
				var i = FindDivider(v); 
				var kvEnd = FindComment(v, i);
				if (kvEnd > i) {
					i++;
					FKeyValue = v.Substring(i, kvEnd - i).Trim();
					return FKeyValue;
				}
				return "";
			}
			set {
				FKeyValue = value;
				var v = FValue;
				var i = FindDivider(v);
				// Writes FValue directly because the key stays the same. Everything after the
				// divider, comments included, is dropped, so "Name : old ; c" set to "new" becomes
				// "Name : new". An empty value cuts the text at the divider.
				if (string.IsNullOrEmpty(value)) {
					FValue = i > 0 ? v.Substring(0, i) : FValue.TrimEnd();
				} else {
					FValue = (i > 0 ? v.Substring(0, i).TrimEnd() : FValue.TrimEnd()) + " : " + value;
				}
			}
		}
		/// <summary>
		/// Finds the colon by plain search, unlike FindDivider, and without one cuts at the first
		/// ';' or '|'. Otherwise it skips whitespace, runs of quoted strings and nested &lt;...&gt;
		/// groups, then cuts at the next ';' or '|'. A quote or bracket after a backslash does not
		/// count, so for k : "a;b" ; c the quoted ';' is kept.
		/// </summary>
		public static string RemoveComments(string s)
		{
			var pos = s.IndexOf(":", StringComparison.Ordinal);
			if (pos < 0) {
				// try find end of line, finding the comment
				var ec = s.IndexOf(";", StringComparison.Ordinal);
				if (ec < 0)
					ec = s.Length;
				var efnc = s.IndexOf("|", StringComparison.Ordinal);
				if (efnc < 0)
					efnc = s.Length;
				var ecc = Math.Min(ec, efnc);
				return s.Substring(0, ecc);
			}
			pos++;
			while (pos < s.Length && s[pos] <= ' ')
				pos++;

			while (pos < s.Length && s[pos] == '\"') {
				pos++;
				var b = 1;
				while (pos < s.Length && b > 0) {
					if (s[pos - 1] != '\\' && s[pos] == '\"')
						b--;
					pos++;
				}
			}

			while (pos < s.Length && s[pos] == '<') {
				pos++;
				var b = 1;
				while (pos < s.Length && b > 0) {
					if (s[pos - 1] != '\\' && s[pos] == '>')
						b--;
					if (s[pos - 1] != '\\' && s[pos] == '<')
						b++;
					var remember = pos;
					while (pos < s.Length && s[pos] == '\"') {
						pos++;
						var c = 1;
						while (pos < s.Length && c > 0) {
							if (s[pos - 1] != '\\' && s[pos] == '\"')
								c--;
							pos++;
						}
					}
					// Steps one character when no quoted string was consumed, so the loop always
					// advances.
					if (remember == pos) pos++;
				}
			}

			var lastCommentPos = s.IndexOf(";", pos, StringComparison.Ordinal);
			if (lastCommentPos < 0)
				lastCommentPos = s.Length;

			var lastFunctionCommentPos = s.IndexOf("|", pos, StringComparison.Ordinal);
			if (lastFunctionCommentPos < 0)
				lastFunctionCommentPos = s.Length;

			var lastPos = Math.Min(lastCommentPos, lastFunctionCommentPos);

			return s.Substring(0, lastPos);
		}

		/// <summary>
		/// Rebuilds each line from Key and KeyValue, so comments are not written. Children go two
		/// spaces deeper, except under "&lt;root&gt;" or an empty line: "&lt;root&gt;" with child
		/// "A : 1" holding "B" yields "&lt;root&gt;", "A : 1", "  B".
		/// </summary>
		public string Serialize(string ident = "") {
			var sb = ident;
			string selfident;
			if (!string.IsNullOrEmpty(FValue)) {
				if (string.IsNullOrEmpty(KeyValue))
					sb += Key;
				else 
					sb += Key + " : " + KeyValue;
				selfident = Key == "<root>" ? "" : "  ";
			} else {
				selfident = "";
			}
			sb += Environment.NewLine;
			// Children of a line valued "@nonutx" are written as raw text ended by "\n", with no
			// added indentation and no recursion.
			if (KeyValue == "@nonutx") {
				foreach (var node in FNodes) {
					sb += node.Value;
					sb += "\n";
				}
			} else {
				foreach (var node in FNodes) {
					sb += node.Serialize(ident + selfident);
				}
			}
			return sb;
		}

		public string Documentation
		{
			get {
				// Moves to the first '|' at or after the comment start and keeps that '|'. So "Key
				// : 5 ; c | d" gives "| d", "Key : 5 | a | b" gives "| a | b", and a line with no
				// comment gives "".
				var pos = CommentPosition;
				var s = FValue;
				// strip rest of line
				if (pos > 0)
					pos = s.IndexOf("|", pos, StringComparison.Ordinal);
				if (pos < 0) 
					pos = s.Length;
				var lastcomment = s.LastIndexOf("|", StringComparison.Ordinal);
				var startcomment = lastcomment >= 0 && pos >= lastcomment ? lastcomment : pos;
				return s.Substring(startcomment).Trim();
			}
		}

		/// <summary>
		/// Goes through Value so each changed key is re-indexed in its parent, then recurses into
		/// every child.
		/// </summary>
		public void Replace(string token, string value) {
			Value = FValue.Replace(token, value);
			foreach (var node in FNodes)
				node.Replace(token, value);
		}
		public IList<string> GetChildKeyNames() {
			var r = new List<string>(FNodes.Count);
			foreach (var node in FNodes)
				r.Add(node.Key);
			return r;
		}
		/// <summary>
		/// Ignores child order and comments. Key, value and child count must match, and each child
		/// of h1 is found in h2 by key; IsEqualInternal skips the key check because the lookup
		/// already made it.
		/// </summary>
		public static bool IsEqual(MetaTextLine h1, MetaTextLine h2)
		{
			if (h1.Key != h2.Key || h1.KeyValue != h2.KeyValue || h1.Nodes.Count != h2.Nodes.Count)
				return false;
			foreach (var hn1 in h1.Nodes) {
				var hn2 = h2.QueryNode(hn1.Key);
				if (hn2 == null || !IsEqualInternal(hn1, hn2))
					return false;
			}
			return true;
		}

		public static bool IsEqualInternal(MetaTextLine h1, MetaTextLine h2)
		{
			if (h1.KeyValue != h2.KeyValue || h1.Nodes.Count != h2.Nodes.Count)
				return false;
			foreach (var hn1 in h1.Nodes) {
				var hn2 = h2.QueryNode(hn1.Key);
				if (hn2 == null || !IsEqualInternal(hn1, hn2))
					return false;
			}
			return true;
		}

		public string GetSubkeyValue(string name, string dflt = "")
		{
			var node = QueryNode(name);
			return node == null ? dflt : node.KeyValue;
		}
		/// <summary>
		/// Variant.CastTo handles string, int (unparsable text gives 0) and bool (true only for
		/// "True"); other types throw NotSupportedException.
		/// </summary>
		public T GetSubkeyValue<T>(string name, T dflt = default(T))
		{
			var node = QueryNode(name);
			return node == null ? dflt : Variant.CastTo<T, string>(node.KeyValue);
		}

		/// <summary>
		/// Indexes the line only if its key is free, so an earlier child with that key stays the
		/// one QueryNode returns.
		/// </summary>
		public void Insert(int p, MetaTextLine l)
		{
			FNodes.Insert(p, l);
			l.Parent = this;
			if (NodesIndex != null) {
				if (!NodesIndex.ContainsKey(l.Key))
					NodesIndex.Add(l.Key, l);
			}
		}

		public void SetChildren(IEnumerable<MetaTextLine> list)
		{
			Clear();
			foreach (var node in list) {
				AddChild(node);
				node.Parent = this;
			}
		}
		public MetaTextLine AddNode(string p) {
			var newLine = new MetaTextLine(0, p);
			AddChildren(newLine);
			return newLine;
		}

		public MetaTextLine AddChildren<T>(string key, T value)
		{
			var newLine = new MetaTextLine(0, key, value.ToString());
			AddChildren(newLine);
			return newLine;
		}
		
		public MetaTextLine AddChildren<T>(string key, T value, string documentation)
		{
			var newLine = new MetaTextLine(0, key, value.ToString(), documentation);
			AddChildren(newLine);
			return newLine;
		}
		
		/// <summary>
		/// The base AddNode uses Dictionary.Add, so a key that is already present throws
		/// ArgumentException before the list changes.
		/// </summary>
		public void AddChildren(MetaTextLine l)
		{
			AddNode(l);
			l.Parent = this;
		}

		public void AddRange(IEnumerable<MetaTextLine> list)
		{
			foreach (var node in list) AddChildren(node);
		}
		
		/// <summary>
		/// The copy has Index 0 and no Parent, and does not carry over Parameter, HasTimeOut,
		/// TimeOut or NonUtx.
		/// </summary>
		public MetaTextLine Clone() {
			var result = new MetaTextLine(0, FValue);
			foreach (var node in Nodes) {
				var clone = node.Clone();
				result.AddChildren(clone);
			}
			return result;
		}
		/// <summary>
		/// On a key match only l's children are merged, recursively; l's own value is not applied.
		/// </summary>
		public void AddOrMergeChildren(MetaTextLine l)
		{
			var child = QueryNode(l.Key);
			if (child != null) {
				foreach (var node in l.Nodes)
					child.AddOrMergeChildren(node);
			} else {
				AddChildren(l);
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public string SelectPart(MetaTextSelectionMode mode)
		{
			switch (mode)
			{
				case MetaTextSelectionMode.Key:
					return Key;
				case MetaTextSelectionMode.Value:
					return KeyValue;
				case MetaTextSelectionMode.AllText:
					return Value;
				case MetaTextSelectionMode.Ident:
					return new String(' ', IdentSize);
			}
			return "";
		}
		public string Parameter { get; set; }
		public bool HasTimeOut { get; set; }
		public string TimeOut { get; set; }
		public bool NonUtx { get; set; }

		/// <summary>
		/// Rebuilds from the current keys in list order, so with duplicate keys the last child
		/// wins.
		/// </summary>
		public void RebuildIndex()
		{
			NodesIndex.Clear();
			foreach (var l in FNodes)
				NodesIndex[l.Key] = l;
		}

		public static bool IsEqual(IList<MetaTextLine> nodes)
		{
			var c = nodes.Count;
			if (nodes.Count > 1) {
				var first = nodes[0];
				for (var i = 1; i < c; i++)
					if (!IsEqual(first, nodes[i]))
						return false;
			}
			return true;
		}
		public static IList<MetaTextLine> FindUniqueNodes(IList<MetaTextLine> nodes)
		{
			var r = new List<MetaTextLine>(nodes.Count);
			foreach (var node in nodes) {
				if (!Contains(r, node))
					r.Add(node);
			}
			return r;
		}
		public static bool Contains(IEnumerable<MetaTextLine> nodes, MetaTextLine node)
		{
			foreach (var t in nodes) {
				if (IsEqual(t, node))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Select node by path
		/// </summary>
		/// <param name="var">part of path</param>
		/// <returns>selected node</returns>
		public MetaTextLine Select(string var)
		{
			// For example "A\B\C" resolves A, then B under it, then C; a missing segment gives
			// null.
			var slash = var.IndexOf("\\", StringComparison.Ordinal);
			if (slash > 0) {
				var newroot = QueryNode(var.Substring(0, slash));
				return newroot == null ? null : newroot.Select(var.Substring(slash + 1));
			}
			return QueryNode(var);
		}

		/// <summary>
		/// Search or create child node
		/// </summary>
		/// <param name="name">name of node</param>
		/// <returns>selected node</returns>
		public MetaTextLine QueryOrCreateNode(string name)
		{
			var result = QueryNode(name);
			if (result != null)
				return result;
			return AddChildren<string>(name, "");
		}

		public void SortChildren()
		{
			FNodes.Sort();
		}

		public void Clear()
		{
			ClearNodes();
		}

		public int Length => FValue.Length;

		public int CompareTo(MetaTextLine other)
		{
			return string.CompareOrdinal(Key, other.Key);
		}

		public static MetaTextLine FindNodeWithKey(MetaTextLine node, string key)
		{
			if (node.Key == key)
				return node;
			foreach (var child in node.Nodes)
			{
				var ret = FindNodeWithKey(child, key);
				if (ret != null)
					return ret;
			}
			return null;
		}

		public List<MetaTextLine> FilterNodes(Func<MetaTextLine, bool> predicate) {
			var hl = new List<MetaTextLine>();
			foreach (var l in Nodes) {
				if (predicate(l)) hl.Add(l);
			}
			return hl;
		}

		public void InvokeOnNodes(Action<MetaTextLine> f)
		{
			foreach (var l in Nodes) {
				f(l);
			}
		}

		/// <summary>
		/// Searches pre-order over the whole subtree and stops at the first true; FilterNodes and
		/// InvokeOnNodes see direct children only.
		/// </summary>
		public bool CheckOnTree(Func<MetaTextLine, bool> f)
		{
			if (f(this)) return true;
			foreach (var l in Nodes)
				if (l.CheckOnTree(f)) return true;
			return false;
		}

		public void InvokeOnNodes<T>(Action<MetaTextLine, T> f, T arg)
		{
			foreach (var l in Nodes) {
				f(l, arg);
			}
		}
		public bool IsNumericKey => Platform.Math.IsNumber(Key);
	}
}
