/*
 * Fills a new T from command-line arguments by reflection and prints usage help for the same type.
 * ParseArguments visits every public property of T. One carrying a single
 * CommandLineArgumentAttribute is read by position or by option name under that attribute's rules;
 * any other property is treated as a mandatory option named exactly like the property. Values are
 * always assigned as strings, and the first argument that cannot be resolved makes the whole parse
 * return default(T). PrintDocumentation walks the same properties to build a usage line, then
 * lists mandatory arguments before optional ones.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Zalnovel.Platform
{
    public class CommandLineArgumentsParser
    {
        private static bool RecognizeOption(CommandLineArgumentAttribute attribute, IReadOnlyList<String> args, out String value)
        {

            // A set OptionName wins over OptionIndex. The first argument equal to it counts as
            // found, and the value is the one after it, or an empty string when the option is
            // last.
            if (!String.IsNullOrEmpty(attribute.OptionName))
            {


                for (int j = 0; j < args.Count; j++)
                {
                    if (args[j] == attribute.OptionName)
                    {
                        if (j + 1 < args.Count)
                        {
                            value = args[j + 1];

                        }
                        else
                            value = "";
                        return true;
                    }

                }
                // An absent named option resolves to DefaultValue when optional; a mandatory one
                // fails the parse.
                if (!attribute.IsMandatory)
                {
                    value = attribute.DefaultValue;
                    return true;
                }
                else
                {
                    value = "";
                    return false;
                }



            }
            // Positional indexes count every entry of args, option names and their values
            // included: with args in.txt, -o, out, index 0 gives in.txt and index 2 gives out.
            if (attribute.OptionIndex < args.Count)
            {
                value = args[attribute.OptionIndex];
                return true;
            }
            else if (!attribute.IsMandatory)
            {
                value = attribute.DefaultValue;
                return true;
            }
            else
            {
                value = "";
                return false;
            }
        }

        /// <summary>
        /// Used for properties without the attribute; same lookup as a mandatory named option,
        /// where the first match wins.
        /// </summary>
        private static bool RecognizeOption(String option, IReadOnlyList<String> args, out String value)
        {
            for (int j = 0; j < args.Count; j++)
            {
                if (args[j] == option)
                {
                    if (j + 1 < args.Count)
                    {
                        value = args[j + 1];

                    }
                    else
                        value = "";
                    return true;
                }

            }
            value = "";
            return false;

        }

        public static T ParseArguments<T>(String[] args) where T: new()
        {

            T rv = new T();
            Type type = typeof (T);

            foreach (PropertyInfo propertyInfo in type.GetProperties())
            {
                object[] attributes =
                    propertyInfo.GetCustomAttributes(typeof (CommandLineArgumentAttribute), false);
                // A property with the attribute follows its rules; every other public property
                // must appear as an option named after it, or the parse fails.
                if (attributes.Length == 1)
                {
                    CommandLineArgumentAttribute attribute = (CommandLineArgumentAttribute) attributes[0];
                    // An ignored property keeps whatever value new T() gave it.
                    if (attribute.Ignore) continue;
                    String value;
                    // One unresolved argument abandons the partly filled object and returns
                    // default(T), which is null when T is a class.
                    if (
                        !RecognizeOption(attribute, args,
                                         out value))
                        return default(T);
                    // SetValue receives a string, so an attributed property of another type makes
                    // it throw.
                    propertyInfo.SetValue(rv, value);


                }
                else
                {
                    String value;
                    if (
                        !RecognizeOption(propertyInfo.Name, args,
                                         out value))
                        return default(T);
                    propertyInfo.SetValue(rv, value);
                    
                }

            }
            return rv;

        }

        /// <summary>
        /// Indents by two spaces and pads to width so descriptions line up; a name already at least
        /// width long is printed unpadded.
        /// </summary>
        private static String PrettyPrint(String propname, int width)
        {
            if (propname.Length < width) return "  " + propname.PadRight(width, ' ');
            else return "  " + propname;
        }
        /// <summary>
        /// A positional argument prints as its property name in angle brackets, and a named option
        /// as its option name without one leading dash; optional entries get a second line with the
        /// default value.
        /// </summary>
        private static void PrintConsoleOption(String propname, int width, CommandLineArgumentAttribute attribute)
        {

            if (String.IsNullOrEmpty(attribute.OptionName))
            {
                if (attribute.IsMandatory)
                {
                    Console.WriteLine(PrettyPrint("<" + propname + ">", width) + " - " +
                                           attribute.Documentation);
                }
                else
                {
                    Console.WriteLine(PrettyPrint("<" + propname + ">", width) + " - опциональная настройка, " +
                                               attribute.Documentation);
                    Console.WriteLine(PrettyPrint("", width) + "   значение по-умолчанию:" +
                                               attribute.DefaultValue);
                }
            }
            else
                if (attribute.IsMandatory)
                {
                    Console.WriteLine(PrettyPrint("<" + MakeValueName(attribute.OptionName) + ">", width) +
                                           " - обязательная настройка, " + attribute.Documentation);
                }
                else
                {
                    Console.WriteLine(PrettyPrint("<" + MakeValueName(attribute.OptionName) + ">", width) +
                                               " - опциональная настройка, " + attribute.Documentation);
                    Console.WriteLine(PrettyPrint("", width) + "   значение по-умолчанию:" +
                                               attribute.DefaultValue);
                }
        }

        /// <summary>
        /// Entry for a property without the attribute, which ParseArguments always treats as
        /// mandatory.
        /// </summary>
        private static void PrintConsoleOption(String propname, int width)
        {
            Console.WriteLine(PrettyPrint("<" + propname + ">", width) + " - обязательная настройка, ");
        }

        /// <summary>
        /// Usage fragments: for a property Input, &lt;Input&gt; or [&lt;Input&gt;]; for option -o,
        /// -o &lt;o&gt; or [-o &lt;o&gt;], where the brackets mark optional entries.
        /// </summary>
        private static String MakeOptionName(String propname, CommandLineArgumentAttribute attribute)
        {
            if (String.IsNullOrEmpty(attribute.OptionName))
            {
                if (attribute.IsMandatory)
                    return "<" + propname + ">";
                else return "[<" + propname + ">]";
            }
            if (attribute.IsMandatory)
                return attribute.OptionName + " <" + MakeValueName(attribute.OptionName) + ">";
            return "[" + attribute.OptionName + " <" + MakeValueName(attribute.OptionName) + ">]";
        }

        /// <summary>
        /// Strips one leading dash: -out gives out, --out gives -out.
        /// </summary>
        private static string MakeValueName(String p)
        {
            if (p.StartsWith("-")) return p.Substring(1);
            return p;
        }

        /// <summary>
        /// Makes three passes over the properties. The first builds the usage line after program
        /// and sets width to the longest property name plus 2 for the angle brackets. The second
        /// prints mandatory and unattributed entries, and the third prints the optional ones.
        /// </summary>
        public static void PrintDocumentation<T>(String program)
        {
            Type type = typeof (T);
            Console.WriteLine("Использование:");
            String parameters = "";
            int width = 0;

            foreach (PropertyInfo propertyInfo in type.GetProperties())
            {
                object[] attributes =
                    propertyInfo.GetCustomAttributes(
                        typeof (CommandLineArgumentAttribute), false);
                if (attributes.Length == 1)
                {
                    CommandLineArgumentAttribute attribute = (CommandLineArgumentAttribute) attributes[0];
                    if (attribute.Ignore) continue;
                    parameters += " ";
                    parameters += MakeOptionName(propertyInfo.Name, attribute);
                    // width follows property names, so a longer value name derived from an option
                    // name prints without padding.
                    if (width < propertyInfo.Name.Length + 2)
                        width = propertyInfo.Name.Length + 2;
                }
                else
                {
                    parameters += " ";
                    // Shown as Name <Name>, matching how ParseArguments looks these properties up.
                    parameters += propertyInfo.Name + " <" + propertyInfo.Name + ">";
                    if (width < propertyInfo.Name.Length + 2)
                        width = propertyInfo.Name.Length + 2;
                }

            }
            Console.WriteLine(program + parameters);
            Console.WriteLine("Где:");
            foreach (PropertyInfo propertyInfo in type.GetProperties())
            {
                object[] attributes =
                    propertyInfo.GetCustomAttributes(typeof (CommandLineArgumentAttribute), false);
                if (attributes.Length == 1)
                {
                    CommandLineArgumentAttribute attribute = (CommandLineArgumentAttribute) attributes[0];
                    if (attribute.Ignore) continue;
                    if (attribute.IsMandatory)
                        PrintConsoleOption(propertyInfo.Name, width, attribute);
                }
                else PrintConsoleOption(propertyInfo.Name, width);
            }
                
            foreach (PropertyInfo propertyInfo in type.GetProperties())
            {
                object[] attributes =
                    propertyInfo.GetCustomAttributes(
                        typeof (CommandLineArgumentAttribute), false);
                if (attributes.Length == 1)
                {
                    CommandLineArgumentAttribute attribute = (CommandLineArgumentAttribute) attributes[0];
                    if (attribute.Ignore) continue;
                    if (!attribute.IsMandatory)
                        PrintConsoleOption(propertyInfo.Name, width, attribute);
                }
            }
        }
    }
}
