/*
 * Attribute form that attaches a name-only SubKeySelector to a property.
 */
namespace Zalnovel.Model
{
    public class SubKeySelectorAttribute : MetaTextSelectAttribute
    {
        public SubKeySelectorAttribute(string name) : 
            base(new SubKeySelector(name))
        {
        }        
    }
}
