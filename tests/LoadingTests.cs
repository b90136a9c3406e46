/*
 * Loads descriptor types straight from indented key : value files written in Windows-1251. The
 * tests check that top-level keys, comma lists and child blocks land in the right properties. One
 * test drives a selector directly to show that a missing subkey is reported through the logging
 * stream at the inspection's severity.
 */
using System.Linq;
using Xunit;
using Zalnovel.Diagnostics;
using Zalnovel.Meta;
using Zalnovel.Model;
using Zalnovel.Parsing;

namespace Zalnovel.Tests
{
    public class LoadingTests
    {
        [Fact]
        public void LoadsTestDescriptor()
        {
            using (var folder = new TempFolder())
            {
                // The first line holds both id and name, split at the colon into T-001 and Login
                // test. Its indented Tags and Requirements lines become comma-separated lists.
                var file = folder.Write("login.test",
                    "T-001 : Login test\n" +
                    "  Tags : smoke, ui\n" +
                    "  Requirements : REQ-001, REQ-002\n" +
                    "Stage : Release\n" +
                    "Variants\n" +
                    "  Fast : 1\n" +
                    "  Slow : 2\n", TempFolder.Cp1251);

                var test = MetaTextParser.Load<TestDescriptor>(file);

                Assert.Equal(("T-001", "Login test", "Release"), (test.Id, test.Name, test.Stage));
                Assert.Equal(new[] { "smoke", "ui" }, test.Tags);
                Assert.Equal(new[] { "REQ-001", "REQ-002" }, test.Requirements);
                // Variants stays a node, and only its child key names are compared.
                Assert.Equal(new[] { "Fast", "Slow" }, test.Variants.GetChildKeyNames());
            }
        }

        [Fact]
        public void LoadsProductDescriptor()
        {
            using (var folder = new TempFolder())
            {
                var file = folder.Write("rcl.product",
                    "Name : rcl\n" +
                    "Goal : Pages\n" +
                    "ProductName : Requirement page generator\n" +
                    "Generation : 3\n" +
                    "Requirements\n" +
                    "  REQ-001 : First\n" +
                    "  REQ-002 : Second\n", TempFolder.Cp1251);
                var recorder = new RecordingStream();

                // Passing the recorder lets the test assert at the end that a well-formed file
                // produces no diagnostics.
                var product = MetaTextParser.Load<ProductDescriptor>(file, recorder);

                // The text 3 under Generation arrives as an int.
                Assert.Equal(("rcl", "Pages", "Requirement page generator", 3),
                    (product.Name, product.Goal, product.ProductName, product.Generation));
                // Requirements are sorted before comparing, so their stored order doesn't affect
                // the check.
                Assert.Equal(new[] { "REQ-001", "REQ-002" }, product.Requirements.OrderBy(r => r));
                Assert.Empty(recorder.Lines);
            }
        }

        [Fact]
        public void LoadsRequirementsDescriptor()
        {
            using (var folder = new TempFolder())
            {
                var file = folder.Write("group.utx",
                    "Prefix : REQ\n" +
                    "Group : Generator\n" +
                    "Requirements\n" +
                    "  001 : Title\n", TempFolder.Cp1251);

                var group = MetaTextParser.Load<RequirementsDescriptor>(file);

                Assert.Equal(("REQ", "Generator"), (group.Prefix, group.Group));
                // The Requirements block is exposed as RequirementsList, a node read by subkey.
                Assert.Equal("Title", group.RequirementsList.GetSubkeyValue("001"));
            }
        }

        [Fact]
        public void SelectorWithInspectionReportsMissingKey()
        {
            var product = MetaTextParser.Parse("Product\n  Name : x\n", Terminator.Instance).QueryNode("Product");
            var selector = new SubKeyValueSelector("Goal", new Inspection { Severity = Severity.Warning, Error = "E9 no goal" });
            var recorder = new RecordingStream();

            Assert.Null(selector.Select(typeof(string), product, recorder));
            // The recorded line holds the empty FileName, the inspection's Warning severity, the
            // node key Product and only the first word of the error text.
            Assert.Equal(new[] { ": Warning Product E9" }, recorder.Lines);
        }
    }
}
