/*
 * A contract that returns an object of a requested type, starting from a root line and writing
 * messages to a reporter.
 */
using System;

namespace Zalnovel.Model
{
    public interface IMetaTextSelector
    {
        object Select(Type t, MetaTextLine root, IMetaTextLoggingStream reporter);
    }
}
