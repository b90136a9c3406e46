namespace Zalnovel.Model
{
    /// <summary>
    /// Selects the name of the sub-node using index of the node
    /// </summary>
    public class KeyNameByIndexSelectorAttribute : MetaTextSelectAttribute
    {
        /// <summary>
        /// Always builds the optional selector, so a missing child is never reported.
        /// </summary>
        public KeyNameByIndexSelectorAttribute(int index) 
            : base(new KeyNameByIndexSelector(index))
        {
        }
    }
}
