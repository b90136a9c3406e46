/*
 * Drives the text parser from strings, line arrays, files in two encodings and an embedded
 * resource. It checks indentation nesting, comments and raw @nonutx blocks, and the diagnostics
 * for bad indentation, markers, regions and duplicate keys. Diagnostics are buffered in a memory
 * stream and then replayed into a recorder, so both input forms can be compared line by line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xunit;
using Zalnovel.Diagnostics;
using Zalnovel.Model;
using Zalnovel.Parsing;

namespace Zalnovel.Tests
{
    public class ParsingTests
    {
        private static string[] Keys(MetaTextLine l)
        {
            return l.Nodes.Select(n => n.Key).ToArray();
        }

        [Fact]
        public void ParsesTreeCommentsAndRawBlockFromString()
        {
            // Semicolons start comments, either on a whole line or trailing. A value of @nonutx
            // turns the deeper lines below it into raw text, kept with their indentation and not
            // parsed as keys.
            var root = MetaTextParser.Parse(
                "; comment\n" +
                "Root : value ; trailing\n" +
                "  Child : 1\n" +
                "  Raw : @nonutx\n" +
                "    free: text\n" +
                "    second\n" +
                "  After : 2\n" +
                "Next\n", Terminator.Instance);

            Assert.Equal(new[] { "Root", "Next" }, Keys(root));
            var node = root.QueryNode("Root");
            Assert.Equal("value", node.KeyValue);
            Assert.Equal(new[] { "Child", "Raw", "After" }, Keys(node));
            var raw = node.QueryNode("Raw");
            Assert.Equal(new[] { "    free: text", "    second" }, raw.Nodes.Select(n => n.Value));
            Assert.Null(raw.QueryNode("free"));
        }

        [Fact]
        public void ParsesLinesUpToRawBlockOnLastLine()
        {
            // The raw block is the last thing in the input, so it ends with the array rather than
            // at a shallower line.
            var root = MetaTextParser.Parse(new[] { "A", "  B : 1", "F : @nonutx", "  raw1", "  raw2" }, Terminator.Instance);

            Assert.Equal("1", root.Select("A\\B").KeyValue);
            Assert.Equal(new[] { "  raw1", "  raw2" }, root.QueryNode("F").Nodes.Select(n => n.Value));
        }

        [Fact]
        public void ParsesFilesAndEmbeddedResource()
        {
            using (var folder = new TempFolder())
            {
                var cp1251 = folder.Write("cp1251.utx", "Ключ : Значение\n", TempFolder.Cp1251);
                var utf8 = folder.Write("utf8.utx", "Ключ : Значение\n", Encoding.UTF8);

                // With no encoding given, the Windows-1251 file decodes correctly; the UTF-8 file
                // is read with its encoding passed explicitly.
                Assert.Equal("Значение", MetaTextParser.ParseFile(cp1251, null).GetSubkeyValue("Ключ"));
                Assert.Equal("Значение", MetaTextParser.ParseFile(utf8, null, Encoding.UTF8).GetSubkeyValue("Ключ"));
                // A missing file returns null rather than throwing.
                Assert.Null(MetaTextParser.ParseFile(folder.Path + "/missing.utx", null));
            }

            var resource = MetaTextParser.Parse(typeof(ParsingTests).Assembly, "sample.utx", Terminator.Instance);
            Assert.Equal("3", resource.Select("Product\\Generation").KeyValue);
        }

        /// <summary>
        /// Input with bad indentation, pipe-prefixed marker and region lines, and a blank line,
        /// ending without a newline.
        /// </summary>
        private const string Diagnosed =
            "A : 1\n" +
            "   B : odd\n" +
            "    C : deep\n" +
            "| Marker: here\n" +
            "| Region: part\n" +
            "D : 2\n" +
            "\n" +
            "E : 3";

        [Fact]
        public void ReportsFormatErrorsMarkersAndRegionsWithTheirLines()
        {
            var parsers = new Func<IMetaTextLoggingStream, MetaTextLine>[]
            {
                r => MetaTextParser.Parse(Diagnosed, r),
                r => MetaTextParser.Parse(Diagnosed.Split('\n'), r)
            };
            foreach (var parse in parsers)
            {
                var memory = new MemoryLoggingStream { FileName = "doc.utx" };
                parse(memory);
                var recorder = new RecordingStream();
                // Upload replays the buffered reports into the recorder, which is how the test
                // reads them back.
                memory.Upload(recorder);

                Assert.Equal(new[]
                {
                    "doc.utx: Error 1 E0000001",
                    "doc.utx: Error 2 E0000002",
                    "doc.utx: Error 6 E0000007",
                    "doc.utx: marker 3 here",
                    "doc.utx: region 4 part"
                }, recorder.Lines);
            }
            // Parsing with a null stream still yields a tree, and D keeps its value despite the
            // earlier errors.
            Assert.Equal("2", MetaTextParser.Parse(Diagnosed, null).GetSubkeyValue("D"));
        }

        [Fact]
        public void ValidateKeyNamesReportsDuplicatesUnlessSuppressed()
        {
            // Duplicates are counted per parent: A twice at top level and C twice under B, while
            // the A under B doesn't clash with the top-level A.
            var root = MetaTextParser.Parse("A : 1\nA : 2\nB\n  C : 1\n  C : 2\n  A : 3\n", Terminator.Instance);
            var recorder = new RecordingStream();

            Assert.False(MetaTextParser.ValidateKeyNames(root, recorder));
            Assert.Equal(new[] { ": Error A E0000032", ": Error C E0000032" }, recorder.Lines);

            recorder.Lines.Clear();
            // Names in the set are exempt, so the same tree passes with nothing reported.
            Assert.True(MetaTextParser.ValidateKeyNames(root, recorder, new HashSet<string> { "A", "C" }));
            Assert.Empty(recorder.Lines);
        }
    }
}
