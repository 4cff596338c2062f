using System.Collections.Concurrent;
using System.Reflection;
using System.Threading;
using Mars.Common.Logging;
using Mars.inPhoto.Core;
using Mars.inPhoto.Core.Services;

namespace Mars.inPhoto.PhotoProcessor.Gui.FolderWatch
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;

    /// <summary>
    /// Queues image paths and passes them to the command-line processor one at a time on a single
    /// long-running task.
    /// </summary>
    internal class ImageSender : IImageSenderService
    {
        private readonly BlockingCollection<string> queue = new BlockingCollection<string>();
        private readonly CancellationTokenSource cts = new CancellationTokenSource();

        private Task currentTask = Task.FromResult(0);

        public int FilesInQueue => this.queue.Count;

        public void SendImage(string path)
        {
            // Only items still waiting are checked, so a path already taken off the queue can be
            // queued again.
            if (this.queue.ToArray().Contains(path))
            {
                Log.WarnFormat("WATCHER: Duplicated item received: {0}. Ignoring...", path);
                return;
            }

            Log.DebugFormat("WATCHER: Queued for processing: {0}", path);
            // A consumer starts only when this add made the queue non-empty and no earlier
            // consumer is running; otherwise the running loop picks the item up. Two senders at
            // once take turns, so one of them sees the count of one.
            lock (this.queue)
            {
                this.queue.Add(path, this.cts.Token);
                if (this.queue.Count == 1 && this.currentTask.IsCompleted)
                {
                    this.currentTask = Task.Factory.StartNew(this.ProcessQueue, TaskCreationOptions.LongRunning);
                }
            }
        }

        private void ProcessQueue()
        {
            // Waits with no timeout; after Stop, the token makes TryTake throw
            // OperationCanceledException, which ends the task.
            while (this.queue.TryTake(out string item, -1, this.cts.Token))
            {
                Log.InfoFormat("WATCHER: Dequeued for processing: {0}", item);
                ProcessImage(item);
                Log.InfoFormat("WATCHER: Processing complete: {0}", item);
            }
        }

        private static void ProcessImage(string path)
        {
            var cliPath = GetCliPath();
            if (!File.Exists(cliPath))
            {
                Log.ErrorFormat("CLI exe not found at '{0}'", cliPath);
                return;
            }

            // Embedded quotes are backslash-escaped so the path stays one argument, e.g.
            // C:\a"b.jpg becomes /source="C:\a\"b.jpg".
            var argument = "/process /source=\"" + (path ?? string.Empty).Replace("\"", "\\\"") + "\"";
            var info = new System.Diagnostics.ProcessStartInfo(cliPath, argument) { UseShellExecute = false };
            // Blocking until the CLI exits is what keeps processing to one image at a time.
            using (var process = System.Diagnostics.Process.Start(info))
                process.WaitForExit();
        }

        private static string GetCliPath()
        {
            // The CLI is expected beside this assembly with "_CLI" added to its name, e.g.
            // inphoto.exe gives inphoto_CLI.exe. The path is taken as it is: file systems that
            // tell case apart find no lowercased name, and Mono's Uri refuses "file:/..." paths.
            var abspath = System.Reflection.Assembly.GetExecutingAssembly().Location;
            return new Uri(Path.Combine(Path.GetDirectoryName(abspath), Path.GetFileNameWithoutExtension(abspath) + "_CLI" + Path.GetExtension(abspath))).LocalPath;
        }

        public void Dispose()
        {
            Stop();
        }

        /// <summary>
        /// A cancelled token source cannot be reset, so this sender cannot be restarted; the
        /// watcher creates a new one on each Start.
        /// </summary>
        public void Stop()
        {
            this.cts.Cancel();
        }
    }
}
