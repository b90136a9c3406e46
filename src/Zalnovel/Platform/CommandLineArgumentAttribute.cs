/*
 * Configures how CommandLineArgumentsParser fills a property. Constructors taking an index declare
 * a positional argument; those taking a name declare a named option whose value is the following
 * argument. Constructors with a default value make the argument optional; the others make it
 * mandatory. OptionIndex is 0 for named options and is not consulted while OptionName is set.
 * Ignore can be set to skip the property, and Name is left unset by every constructor.
 */
using System;

namespace Zalnovel.Platform
{
    public class CommandLineArgumentAttribute:Attribute
    {
        public CommandLineArgumentAttribute(int index, String doc)
        {
            Ignore = false;
            Documentation = doc;
            IsMandatory = true;
            OptionIndex = index;
        }

        public CommandLineArgumentAttribute(String name, String doc)
        {
            Ignore = false;
            Documentation = doc;
            IsMandatory = true;
            OptionIndex = 0;
            OptionName = name;
        }

        public CommandLineArgumentAttribute(String name, String doc, String dflt)
        {
            Ignore = false;
            Documentation = doc;
            IsMandatory = false;
            OptionIndex = 0;
            OptionName = name;
            DefaultValue = dflt;
        }

        public CommandLineArgumentAttribute(int index, String doc, String dflt)
        {
            Ignore = false;
            Documentation = doc;
            IsMandatory = false;
            OptionIndex = index;
            DefaultValue = dflt;
        }

        public bool Ignore { get; set; }
        public String Name { get; set; }
        public String Documentation { get; set; }
        public String OptionName { get; set; }
        public int OptionIndex { get; set; }
        public bool IsMandatory { get; set; }
        public String DefaultValue { get; set; }

    }
}
