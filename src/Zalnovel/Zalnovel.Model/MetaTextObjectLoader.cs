/*
 * Builds a T from a line tree by running the shared MetaTextStructureSelector on it and casting
 * the result.
 */
namespace Zalnovel.Model
{
    public static class MetaTextObjectLoader
    {
        public static T Deserialize<T>(MetaTextLine root, IMetaTextLoggingStream reporter) where T : new()
        {
            return (T)MetaTextStructureSelector.Instance.Select(typeof(T), root, reporter);
        }
    }
}
