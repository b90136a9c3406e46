/*
 * Product record whose Requirements holds the key names under "Requirements" and whose ProductName
 * is read from a same-named child.
 */
using System.Collections.Generic;

namespace Zalnovel.Model
{
    /// <summary>
    /// Product descriptor
    /// </summary>
    public class ProductDescriptor : Descriptor
    {
        [SubKeyChildNamesSelector("Requirements")]
        public HashSet<string> Requirements { get; set; }

        public string ProductName { get; set; }

        public ProductDescriptor ()
        {

        }
    }
}
