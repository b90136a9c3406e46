/*
 * Declares a contract that builds a single string from a category and a message.
 */
namespace Zalnovel.Meta
{
    public interface IMessageDecoder
    {
        string FormatMessage(string category, string message);
    }
}
