/*
 * Exercises the parsed tree node: renaming keys while the parent's lookup keeps in step, selecting
 * by backslash path, and typed subkey reads with defaults. It also covers cloning, structural
 * comparison, merging, serializing, and the Pair and Place helpers.
 */
using System;
using Xunit;
using Zalnovel.Diagnostics;
using Zalnovel.Model;
using Zalnovel.Parsing;

namespace Zalnovel.Tests
{
    public class MetaTextLineTests
    {
        private static MetaTextLine Parse(string text)
        {
            return MetaTextParser.Parse(text, Terminator.Instance);
        }

        [Fact]
        public void SettingKeyAndValueKeepsParentIndex()
        {
            var root = Parse("A : 1\nB : 2\n");
            var node = root.QueryNode("A");

            // Renaming must update the parent's lookup, so QueryNode finds the node under C and no
            // longer under A.
            node.Key = "C";
            node.KeyValue = "9";

            Assert.Same(node, root.QueryNode("C"));
            Assert.Null(root.QueryNode("A"));
            Assert.Equal("C : 9", node.Value);

            var b = root.QueryNode("B");
            // Assigning the whole line text reparses key and value. Two children are now named C,
            // and the lookup returns b, the one renamed last.
            b.Value = "C : 1";
            Assert.Same(b, root.QueryNode("C"));

            var moved = Parse("X : 1\n").QueryNode("X");
            var inserted = Parse("Z\n").QueryNode("Z");
            // Nodes taken from other trees are adopted: after SetChildren and Insert, renaming
            // works through root and Parent points to root.
            root.SetChildren(new[] { moved });
            root.Insert(0, inserted);
            moved.Key = "Y";
            Assert.Same(moved, root.QueryNode("Y"));
            Assert.Same(root, inserted.Parent);
        }

        [Fact]
        public void SelectsByPathAndReadsTypedSubkeys()
        {
            var root = Parse("Settings\n  Limits\n    Count : 12\n    Strict : True\n");
            var limits = root.Select(@"Settings\Limits");

            Assert.Equal(12, limits.GetSubkeyValue<int>("Count"));
            Assert.True(limits.GetSubkeyValue<bool>("Strict"));
            // A missing key returns the given default, 5.
            Assert.Equal(5, limits.GetSubkeyValue("Missing", 5));
            Assert.Null(root.Select(@"Settings\None\Count"));
        }

        [Fact]
        public void ClonesComparesMergesAndSerializes()
        {
            var tree = Parse("A : 1\n  B : 2\nC\n");
            var changed = tree.Clone();
            Assert.True(MetaTextLine.IsEqual(tree, changed));

            changed.Select(@"A\B").KeyValue = "3";
            Assert.False(MetaTextLine.IsEqual(tree, changed));
            // The tree and its fresh clone compare equal, so only two unique nodes remain out of
            // three.
            Assert.Equal(2, MetaTextLine.FindUniqueNodes(new[] { tree, changed, tree.Clone() }).Count);

            // Merging A adds D under the existing A instead of creating a second A, while merging
            // E adds a new child.
            tree.AddOrMergeChildren(Parse("A\n  D : 4\n").QueryNode("A"));
            tree.AddOrMergeChildren(new MetaTextLine(0, "E", "5"));
            Assert.Equal("A : 1|  B : 2|  D : 4|", tree.QueryNode("A").Serialize().Replace(Environment.NewLine, "|"));
            Assert.Equal("5", tree.GetSubkeyValue("E"));
        }

        [Fact]
        public void PairSplitsAndPlacesOrderByLineThenColumn()
        {
            string key, value;
            Pair.Split("Key : Value", out key, out value);
            Assert.Equal(("Key", "Value"), (key, value));
            Pair.Split("Alone", out key, out value);
            Assert.Equal(("Alone", ""), (key, value));

            // The second argument is compared first: (5,1) < (0,2) because 1 < 2. When the second
            // arguments are equal, (1,2) > (0,2).
            Assert.True(new Place(5, 1) < new Place(0, 2));
            Assert.True(new Place(1, 2) >= new Place(0, 2));
            Assert.False(new Place(1, 2) <= new Place(0, 2));
        }
    }
}
