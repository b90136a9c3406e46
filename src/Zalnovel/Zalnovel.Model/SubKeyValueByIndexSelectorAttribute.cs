/*
 * Attribute form that binds a property to a key under the root's child at a given position.
 */
namespace Zalnovel.Model
{
    public class SubKeyValueByIndexSelectorAttribute : MetaTextSelectAttribute
    {
        public SubKeyValueByIndexSelectorAttribute(int index, string key) : 
            base(new SubKeyValueByIndexSelector(index, key))
        {
        }        
    }
}
