using System.Collections.Generic;

namespace Zalnovel.Model
{
    /// <summary>
    /// Class that represents information about Test extracted from *.test files 
    /// </summary>
    public class TestDescriptor : IEntity
    {
        /// <summary>
        /// Deserializing replaces both lists. They come back null when root has no first child.
        /// </summary>
        public TestDescriptor()
        {
            Tags = new List<string>();
            Requirements = new List<string>();
        }

        public bool HasRequirement(string s)
        {
            // Exact, case-sensitive match.
            return Requirements.Contains(s);
        }

        /// <summary>
        /// Variants, Stage and Configuration carry no attribute, so they are read from root's
        /// direct children of the same names. Variants gets the node itself.
        /// </summary>
        [KeyNameByIndexSelector(0)]
        public string Id { get; set; }
        /// <summary>
        /// List of tags 
        /// </summary>
        [SubKeyValueByIndexSelector(0, "Tags")]
        public List<string> Tags { get; set; }
        /// <summary>
        /// Test requirements
        /// </summary>
        [SubKeyValueByIndexSelector(0, "Requirements")]
        public List<string> Requirements { get; set; }
        /// <summary>
        /// Medium name
        /// </summary>
        [KeyValueByIndexSelector(0)]
        public string Name { get; set; }

        /// <summary>
        /// Multiple requirements 
        /// </summary>
        public MetaTextLine Variants { get; set; }

        /// <summary>
        ///  Task release stage
        /// </summary>
        public string Stage { get; set; }

        /// <summary>
        /// Used for identifying 'power' blocks in a test task and combining
        /// tests / benches into a 'light' bench with that identification.
        /// Only tests / benches from the same configuration can produce
        /// a 'light' bench.
        /// </summary>
        public string Configuration { get; set; }

    }
}
