/*
 * Four selection modes, so by declaration order Key is 0 and Ident is 3.
 */
namespace Zalnovel.Model
{
    public enum MetaTextSelectionMode
    {
        Key,
        Value,
        AllText,
        Ident
    }
}
