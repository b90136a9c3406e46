/*
 * Attribute form that attaches a name-only SubKeyChildNamesSelector to a property.
 */
namespace Zalnovel.Model
{
    public class SubKeyChildNamesSelectorAttribute : MetaTextSelectAttribute
    {
        public SubKeyChildNamesSelectorAttribute(string name) : 
            base(new SubKeyChildNamesSelector(name))
        {
        }        
    }
}
