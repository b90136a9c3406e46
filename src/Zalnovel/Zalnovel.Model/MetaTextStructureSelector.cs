/*
 * Fills a new object of a given type from a MetaTextLine by reflection, one property at a time. A
 * property carrying exactly one MetaTextSelectAttribute, derived attributes included, gets
 * whatever that attribute's selector returns, null included. Any other property is matched to the
 * child whose key equals the property name. That child is taken as the node itself for
 * MetaTextLine properties, or otherwise converted from its value by MetaTextTypeConverter.
 */
using System;
using System.Reflection;

namespace Zalnovel.Model
{
    public class MetaTextStructureSelector : IMetaTextSelector
    {
        public object Select(Type t, MetaTextLine root, IMetaTextLoggingStream reporter)
        {
            // The type needs a parameterless constructor; properties with no match keep their
            // default values.
            var result = Activator.CreateInstance(t);
            var properties = t.GetProperties();
            foreach (var propertyInfo in properties)
            {
                var attrs = propertyInfo.GetCustomAttributes(typeof(MetaTextSelectAttribute), false);
                if (attrs.Length == 1)
                {
                    var attr = (MetaTextSelectAttribute)attrs[0];
                    if (attr.Selector != null)
                    {
                        var attrval = attr.Selector.Select(propertyInfo.PropertyType, root, reporter);
                        propertyInfo.SetValue(result, attrval);
                    }
                }
                else
                {
                    var node = root.QueryNode(propertyInfo.Name);
                    if (node != null)
                    {
                        if (propertyInfo.PropertyType == typeof(MetaTextLine))
                            propertyInfo.SetValue(result, node);
                        else
                            propertyInfo.SetValue(result, MetaTextTypeConverter.Convert(propertyInfo.PropertyType, node.KeyValue));
                    }
                }
            }
            return result;
        }

        public MetaTextStructureSelector()
        {
        }

        private static readonly MetaTextStructureSelector FInstance = new MetaTextStructureSelector();

        public static MetaTextStructureSelector Instance => FInstance;
    }
}
