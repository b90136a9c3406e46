/*
 * Buffers diagnostics in memory so they can be replayed later into another reporter. Each
 * RegisterMessage overload, RegisterMarker and RegisterRegion appends a record to its own list,
 * stamped with the FileName current at that moment, so FileName must be set before reporting for a
 * given file. Upload walks the lists in a fixed order and re-issues every record to the target,
 * restoring the target's FileName per record; Clear empties all lists. Upload does not clear, so
 * uploading twice delivers everything twice.
 */
using System;
using System.Collections.Generic;
using Zalnovel.Meta;

namespace Zalnovel.Model
{
    /// <summary>
    /// Record for a report tied to a MetaTextLine and a selection mode.
    /// </summary>
    internal class LoggingStreamMetaTextRecord
    {
        public Severity Severity { get; set; }
        public MetaTextSelectionMode Mode { get; set; }
        public MetaTextLine Node { get; set; }
        public string Message { get; set; }
        public IQuickFixAction[] QuickFix { get; set; }
        public string FileName { get; set; }

        public LoggingStreamMetaTextRecord(string fname, Severity s, MetaTextSelectionMode mode,
            MetaTextLine node,
            string message, params IQuickFixAction[] quickFix)
        {
            FileName = fname;
            Severity = s;
            Mode = mode;
            Node = node;
            Message = message;
            QuickFix = quickFix;
        }
    }

    /// <summary>
    /// Shared by markers and regions; only the list holding it tells them apart.
    /// </summary>
    internal class MarkerRecord
    {
        public int Line { get; set; }
        public string Message { get; set; }
        public string FileName { get; set; }

        public MarkerRecord(string fname, int l, string m)
        {
            Line = l;
            Message = m;
            FileName = fname;
        }
    }

    /// <summary>
    /// Record for a report located by line and start and stop positions.
    /// </summary>
    internal class LoggingStreamRecord
    {
        public Severity Severity { get; set; }
        public int Line { get; set; }
        public int Start { get; set; }
        public int Stop { get; set; }
        public string Message { get; set; }
        public IQuickFixAction[] QuickFix { get; set; }
        public string FileName { get; set; }

        public LoggingStreamRecord(string fname, Severity s,
            int line, int start, int stop,
            string message, params IQuickFixAction[] quickFix)
        {
            FileName = fname;
            Severity = s;
            Start = start;
            Stop = stop;
            Line = line;
            Message = message;
            QuickFix = quickFix;
        }
    }

    /// <summary>
    /// Record for a report with no location.
    /// </summary>
    internal class LoggingStreamGlobalRecord
    {
        public Severity Severity { get; set; }
        public string Message { get; set; }
        public IQuickFixAction[] QuickFix { get; set; }
        public string FileName { get; set; }

        public LoggingStreamGlobalRecord(string fname, Severity s, string message, params IQuickFixAction[] quickFix)
        {
            FileName = fname;
            Severity = s;
            Message = message;
            QuickFix = quickFix;
        }
    }

    public class MemoryLoggingStream : IMetaTextLoggingStream
    {
        /// <summary>
        /// One list per record kind; each keeps registration order within its kind.
        /// </summary>
        private readonly List<LoggingStreamMetaTextRecord> FMetaTextRecords = new List<LoggingStreamMetaTextRecord>();
        private readonly List<LoggingStreamRecord> FRecords = new List<LoggingStreamRecord>();
        private readonly List<MarkerRecord> FMarkers = new List<MarkerRecord>();
        private readonly List<MarkerRecord> FRegions = new List<MarkerRecord>();
        private readonly List<LoggingStreamGlobalRecord> FGlobalRecords = new List<LoggingStreamGlobalRecord>();

        public void RegisterMessage(Severity s, MetaTextSelectionMode mode, MetaTextLine node, string message,
            params IQuickFixAction[] quickFix)
        {
            // FileName is read now, not at upload, so later changes to it do not relabel this
            // record.
            FMetaTextRecords.Add(new LoggingStreamMetaTextRecord(FileName, s, mode, node, message, quickFix));
        }

        public void RegisterMessage(Severity s, int line, int start, int stop, string message,
            params IQuickFixAction[] quickFix)
        {
            FRecords.Add(new LoggingStreamRecord(FileName, s, line, start, stop, message, quickFix));
        }

        public void RegisterMessage(Severity s, string message,
            params IQuickFixAction[] quickFix)
        {
            FGlobalRecords.Add(new LoggingStreamGlobalRecord(FileName, s, message, quickFix));
        }

        public void RegisterMarker(int line, string message)
        {
            FMarkers.Add(new MarkerRecord(FileName, line, message));
        }

        public void RegisterRegion(int line, string message)
        {
            FRegions.Add(new MarkerRecord(FileName, line, message));
        }

        public string FileName { get; set; }
        /// <summary>
        /// LastChangeTime and ValidationRequired are only stored; nothing in this class reads or
        /// sets them.
        /// </summary>
        public DateTime LastChangeTime { get; set; }
        public bool ValidationRequired { get; set; }

        /// <summary>
        /// Replays node reports, then line reports, markers, regions and finally global reports, so
        /// records come out grouped by kind rather than in the order they arrived. After the call
        /// the target's FileName is that of the last record replayed, or unchanged if nothing was
        /// buffered.
        /// </summary>
        public void Upload(IMetaTextLoggingStream stream)
        {
            foreach (var record in FMetaTextRecords)
            {
                // Set before each call because reporters such as ConsoleLoggingStream read
                // FileName while writing.
                stream.FileName = record.FileName;
                stream.RegisterMessage(record.Severity, record.Mode, record.Node, record.Message, record.QuickFix);
            }

            foreach (var record in FRecords)
            {
                stream.FileName = record.FileName;
                stream.RegisterMessage(record.Severity, record.Line, record.Start, record.Stop, record.Message, record.QuickFix);
            }

            foreach (var record in FMarkers)
            {
                stream.FileName = record.FileName;
                stream.RegisterMarker(record.Line, record.Message);
            }

            foreach (var record in FRegions)
            {
                stream.FileName = record.FileName;
                stream.RegisterRegion(record.Line, record.Message);
            }

            foreach (var record in FGlobalRecords)
            {
                stream.FileName = record.FileName;
                stream.RegisterMessage(record.Severity, record.Message, record.QuickFix);
            }
        }

        /// <summary>
        /// Empties every list; FileName and the other properties are kept.
        /// </summary>
        public void Clear()
        {
            FMetaTextRecords.Clear();
            FRecords.Clear();
            FMarkers.Clear();
            FRegions.Clear();
            FGlobalRecords.Clear();
        }
    }
}
