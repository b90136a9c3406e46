/*
 * Helpers that report errors through an IMetaTextLoggingStream: fanning one message over a line's
 * children, reporting a line whose key value is blank or which has no children, and short forms
 * that fix the severity. Everything here reports at Error severity except RegisterWarning. With a
 * quick-fix factory each child gets its own action created from that child, while a single action
 * is passed on as is.
 */
using System;
using System.Runtime.CompilerServices;
using Zalnovel.Meta;

namespace Zalnovel.Model
{
    /// <summary>
    /// Different utility extensions for coding and debugging
    /// </summary>
    public static class LoggingStreamExtensions
    {
        public static void RegisterErrorOnAllChildren(this IMetaTextLoggingStream reporter,
            MetaTextLine l, MetaTextSelectionMode mode, string error, IQuickFixActionFactory action = null)
        {
            // The factory is called once per child; without one, messages carry no quick fix. A
            // line with no children reports nothing.
            if (action != null)
            {
                foreach (var node in l.Nodes)
                    reporter.RegisterMessage(Severity.Error, mode, node, error, action.Create(node));
            }
            else
            {
                foreach (var node in l.Nodes)
                    reporter.RegisterMessage(Severity.Error, mode, node, error);
            }
        }

        public static void RegisterErrorIfKeyValueEmpty(this IMetaTextLoggingStream reporter, MetaTextLine l,
            string error, IQuickFixAction action = null)
        {
            // Whitespace-only key values count as empty. When action is null, the quick-fix array
            // passed on holds one null element rather than none.
            if (string.IsNullOrEmpty(l.KeyValue.Trim()))
                reporter.RegisterMessage(Severity.Error, MetaTextSelectionMode.Key, l, error, action);
        }

        public static void RegisterWarning(this IMetaTextLoggingStream obj, string message)
        {
            obj.RegisterMessage(Severity.Warning, message);
        }

        public static void RegisterError(this IMetaTextLoggingStream obj, string message)
        {
            obj.RegisterMessage(Severity.Error, message);
        }
    }

    public static class MetaTextLoggingStreamExtansions
    {
        /// <summary>
        /// AggressiveInlining only hints the JIT; the behaviour equals calling RegisterMessage with
        /// Severity.Error.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void Error(this IMetaTextLoggingStream stream, MetaTextSelectionMode mode,
            MetaTextLine node, string message, params IQuickFixAction[] quickFix)
        {
            stream.RegisterMessage(Severity.Error, mode, node, message, quickFix);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void AssertHaveNodes(this IMetaTextLoggingStream reporter, MetaTextLine l,
            IMessageDecoder decoder, string error, IQuickFixAction action = null)
        {
            // Reports only when the line has no children; the text comes from
            // decoder.FormatMessage with "Error" and the given error.
            if (l.Nodes.Count == 0)
                reporter.RegisterMessage(Severity.Error, MetaTextSelectionMode.Key, l,
                    decoder.FormatMessage("Error", error), action);
        }

        /// <summary>
        /// Same behaviour as RegisterErrorOnAllChildren.
        /// </summary>
        public static void ReportErrorOnAllNodes(this IMetaTextLoggingStream reporter,
            MetaTextLine l, MetaTextSelectionMode mode, string error, IQuickFixActionFactory action = null)
        {
            if (action != null)
            {
                foreach (var node in l.Nodes)
                    reporter.RegisterMessage(Severity.Error, mode, node, error, action.Create(node));
            }
            else
            {
                foreach (var node in l.Nodes)
                    reporter.RegisterMessage(Severity.Error, mode, node, error);
            }
        }

        public static void ReportErrorOnNodesFrom(this IMetaTextLoggingStream reporter, MetaTextLine l,
            int start, string error)
        {
            // Reports children from index start to the end in AllText mode: with five children and
            // start 2, children 2, 3 and 4 are reported; start at or past the count reports
            // nothing.
            if (l.Nodes.Count > start)
            {
                for (var i = start; i < l.Nodes.Count; i++)
                    reporter.RegisterMessage(Severity.Error,
                        MetaTextSelectionMode.AllText, l.Nodes[i], error);
            }
        }
    }
}
