/*
 * Keeps one process-wide preview log, created lazily on first access to Instance. Each event is
 * turned into a timestamped entry. The entry is written to the debug log with a "PREVIEWS:" prefix
 * and is also placed in a thread-safe first-in, first-out queue. Export later drains that queue
 * into a text file. Images passed to the event methods are not kept by the entries. NullPreviewLog
 * accepts the same calls and discards them.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.IO;
using Mars.Common.Logging;

namespace Mars.inPhoto.PhotoProcessor.Gui.Browser
{
    public class PreviewLog
    {
        /// <summary>
        /// Lazy defaults to thread-safe initialization, so the factory runs once even when several
        /// threads touch Instance at the same time.
        /// </summary>
        private static readonly Lazy<IPreviewLog> instance = new Lazy<IPreviewLog>(PreviewLogFactory);

        private const string EnablePreviewLogKeyName = "EnablePreviewLog";

        public static IPreviewLog Instance => instance.Value;
        /// <summary>
        /// Reading IsEnabled also forces the instance to be created.
        /// </summary>
        public static bool IsEnabled => Instance is PreviewLogImpl;

        private static IPreviewLog PreviewLogFactory()
        {
            return new PreviewLogImpl();
        }

        private class PreviewLogImpl : IPreviewLog
        {
            /// <summary>
            /// The ConcurrentQueue keeps entries in the order they were added, and no capacity is
            /// given, so Add never waits for space.
            /// </summary>
            private readonly BlockingCollection<LogEntry> entries = new BlockingCollection<LogEntry>(new ConcurrentQueue<LogEntry>());

            private class LogEntry
            {
                private readonly string message;
                private readonly string key;
                private readonly int index;
                /// <summary>
                /// Local time, captured when the entry is constructed, which is when the event is
                /// logged.
                /// </summary>
                private readonly DateTime timestamp = DateTime.Now;

                public LogEntry(string message)
                {
                    this.message = message;
                }

                public LogEntry(string message, string key, int index, Image image)
                    : this(message)
                {
                    this.key = key;
                    this.index = index;
                }

                public void WriteTo(TextWriter writer)
                {
                    writer.WriteLine(ToString());
                }

                /// <summary>
                /// "O" is the round-trip date format; keyed entries add the index padded to four
                /// digits, so index 7 with key "a" prints "... 0007 a".
                /// </summary>
                public override string ToString()
                {
                    if (key == null)
                        return string.Format("{0:O} {1}", timestamp, message);
                    return string.Format("{0:O} {1} {2:D4} {3}", timestamp, message, index, key);
                }

                public void SaveImage(string directory)
                {
                }
            }



            public void IconAddedToCache(string key, int index, Icon icon)
            {
                // ToBitmap creates a new bitmap for each call; the entry does not keep it, so it is
                // released here.
                using (var bitmap = icon.ToBitmap())
                    AddEntry(new LogEntry("Icon added to cache", key, index, bitmap));
            }

            private void AddEntry(LogEntry entry)
            {
                Log.DebugFormat("PREVIEWS: {0}", entry.ToString());
                entries.Add(entry);
            }

            public void ImageAddedToCache(string key, int index, Image image)
            {
                AddEntry(new LogEntry("Image added to cache", key, index, image));
            }

            public void ThumbnailCached(string key, int index, Image image)
            {
                AddEntry(new LogEntry("Image thumbnail cached", key, index, image));
            }

            public void ThumbnailRejected(string key, int index, Image image, int rejectedIndex)
            {
                // The rejected index goes into the message text, while index fills the entry's
                // usual index field.
                AddEntry(new LogEntry(string.Format("WARN: Image thumbnail rejected index: {0}", rejectedIndex), key, index, image));
            }

            public void Warning(string format, params object[] args)
            {
                // The prefix is joined to the format before formatting, so placeholders in format
                // still refer to args.
                AddEntry(new LogEntry(string.Format("WARN: " + format, args)));
            }

            public void Info(string format, params object[] args)
            {
                AddEntry(new LogEntry(string.Format(format, args)));
            }

            public void Export(string fileName)
            {
                // File.CreateText replaces any existing file with that name.
                using (var w = File.CreateText(fileName))
                {
                    var directory = Path.GetDirectoryName(fileName);
                    // Each exported entry is taken out of the queue, so a later Export writes only
                    // entries added after this one; the loop ends once the queue is seen empty.
                    while (entries.Count > 0)
                    {
                        var entry = entries.Take();
                        entry.WriteTo(w);
                        entry.SaveImage(directory);
                    }
                }
            }
        }

        /// <summary>
        /// Every member is empty: calls are ignored, and Export creates no file.
        /// </summary>
        private class NullPreviewLog : IPreviewLog
        {
            public void IconAddedToCache(string key, int index, Icon icon)
            {
            }

            public void ImageAddedToCache(string key, int index, Image image)
            {
            }

            public void ThumbnailCached(string key, int index, Image image)
            {
            }

            public void ThumbnailRejected(string key, int index, Image image, int rejectedIndex)
            {
            }

            public void Warning(string format, params object[] args)
            {
            }

            public void Info(string format, params object[] args)
            {
            }

            public void Export(string fileName)
            {
            }
        }
    }
}
