/*
 * Declares a sink that takes one message text together with a severity.
 */
namespace Zalnovel.Meta
{
    public interface ILoggingStream
    {
        void RegisterMessage(Severity s, string message);
    }
}
