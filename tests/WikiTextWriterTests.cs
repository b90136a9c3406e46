/*
 * Writes each wiki markup element into a memory stream and compares the resulting lines: page
 * break, section include without edit button, top-level headers with an optional id prefix, and
 * bold text.
 */
using System.IO;
using System.Text;
using Xunit;
using Zalnovel.Io;

namespace Zalnovel.Tests
{
    public class WikiTextWriterTests
    {
        [Fact]
        public void WritesDokuWikiMarkup()
        {
            var stream = new MemoryStream();
            // UTF-8 without a byte-order mark lets the decoded text start directly with the first
            // tag, and disposing the writer flushes it before the stream is read.
            using (var writer = new WikiTextWriter(stream, new UTF8Encoding(false)))
            {
                writer.PageBreak();
                writer.WriteSection("req:001");
                writer.WriteHeader("Title");
                writer.WriteHeader("REQ-001", "Title");
                writer.WriteBoldLine("Bold");
            }

            Assert.Equal(new[]
            {
                "<pagebreak>",
                "{{section>req:001&noeditbtn}}",
                "====== Title ======",
                "====== REQ-001 : Title ======",
                "**Bold**"
            }, Encoding.UTF8.GetString(stream.ToArray()).TrimEnd().Split('\n'));
        }
    }
}
