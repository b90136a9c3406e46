namespace Zalnovel.Model
{
    /// <summary>
    /// Selects the key value of the subnode using the index
    /// </summary>
    public class KeyValueByIndexSelectorAttribute : MetaTextSelectAttribute
    {
        /// <summary>
        /// Always uses the optional selector, so a missing child yields null without a report.
        /// </summary>
        public KeyValueByIndexSelectorAttribute(int index) 
            : base(new KeyValueByIndexSelector(index))
        {
        }
    }
}
