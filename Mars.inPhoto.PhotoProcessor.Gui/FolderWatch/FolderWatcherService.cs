/*
 * Watches one configured folder, without its subfolders, for new or resized files in supported
 * image formats and passes them to an image sender made fresh on each Start. A file still locked
 * by its writer is parked in a shared set. A background loop polls that set every 500 ms until
 * each file opens for read-write, then sends it. Access to the set goes through lockObj; Stop
 * clears the set and drops the sender.
 */
namespace Mars.inPhoto.PhotoProcessor.Gui.FolderWatch
{
    using Core;
    using Core.Processing;
    using Core.Services;
    using Common;
    using Common.Logging;
    using Properties;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;

    internal class FolderWatcherService : IFolderWatcherService
    {
        /// <summary>
        /// A factory, so each Start gets a new sender after Stop has discarded the old one.
        /// </summary>
        private readonly Func<IImageSenderService> createImageSender;
        private readonly IMessagingService messaging;
        private IImageSenderService imageSender;
        private readonly FileSystemWatcher watcher = new FileSystemWatcher();
        private readonly HashSet<string> blockedFiles = new HashSet<string>();
        private readonly object lockObj = new object();

        public FolderWatcherService(Func<IImageSenderService> createImageSender, IMessagingService messaging)
        {
            this.createImageSender = createImageSender;
            this.messaging = messaging;
            // Size and creation-time changes raise events while a file is being written, so one
            // file can trigger several callbacks and reach SendImage more than once.
            this.watcher.NotifyFilter = NotifyFilters.Size | NotifyFilters.CreationTime;
            this.watcher.IncludeSubdirectories = false;
            this.watcher.Created += this.WatcherCallback;
            this.watcher.Changed += this.WatcherCallback;
        }

        public bool IsRunning => this.watcher.EnableRaisingEvents;

        public int FilesInQueue
        {
            get
            {
                lock (this.lockObj)
                {
                    // Counts files still waiting for access plus files the sender has queued; the
                    // sender's share is zero while stopped.
                    return this.blockedFiles.Count + (this.imageSender?.FilesInQueue ?? 0);
                }
            }
        }

        public void Initialize()
        {
            if (Settings.Default.FileWatcherAutoStart && !AppInfo.IsCli)
            {
                this.Start();
            }
        }

        public void Start()
        {
            try
            {
                // The sender is created before the path is set, so an invalid path still leaves a
                // sender for Stop to shut down.
                this.imageSender = this.createImageSender();
                Log.InfoFormat("WATCHER: Watching for new files in {0}", Settings.Default.FileWatcherPath);
                this.watcher.Path = Settings.Default.FileWatcherPath;
                this.watcher.EnableRaisingEvents = true;
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("WATCHER: Error: {0}", ex.ToString());
                var message = "Watched folder path unavailable or doesn't exist.\r\nPlease start watching again in Folder Watcher after checking following folder:\r\n" + this.watcher.Path;
                this.messaging.Error(message);
                this.Stop();
            }
        }

        public void Stop()
        {
            this.watcher.EnableRaisingEvents = false;
            this.imageSender?.Stop();
            this.imageSender = null;

            lock (this.lockObj)
            {
                this.blockedFiles.Clear();
            }

            Log.Info("WATCHER: Stopped watching");
        }

        private void WatcherCallback(object sender, FileSystemEventArgs e)
        {
            Log.DebugFormat("WATCHER: Event: {0}, Path: {1}", e.ChangeType, e.FullPath);
            if (e.ChangeType != WatcherChangeTypes.Created && e.ChangeType != WatcherChangeTypes.Changed)
            {
                return;
            }

            if (Directory.Exists(e.FullPath))
            {
                Log.DebugFormat("WATCHER: {0} is directory. Ignoring.", e.FullPath);
                return;
            }

            if (!ImageFormatConverter.IsSourceSupported(e.FullPath))
            {
                Log.DebugFormat("WATCHER: File extension '{0}' isn't supported. Skipping.", Path.GetExtension(e.FullPath));
                return;
            }

            // A file still open for writing by its producer fails this check and waits in
            // blockedFiles.
            if (! IsFileAccessible(e.FullPath))
            {
                bool startBlockedFilesCheck = false;
                lock (lockObj)
                {
                    // Only the add that finds the set empty starts a polling loop; while the set
                    // is not empty, the running loop keeps polling.
                    startBlockedFilesCheck = blockedFiles.Count == 0;
                    blockedFiles.Add(e.FullPath);
                    Log.WarnFormat("WATCHER: Cann't get write access to file {0}. Waiting. (Now for {1} files)", e.FullPath, blockedFiles.Count);
                }
                if (startBlockedFilesCheck)
                {
                    Task.Factory.StartNew(CheckBlockedFiles);
                }
            }
            else
            {
                GotAccess(e.FullPath);
            }
        }

        private Task CheckBlockedFiles()
        {
            // Each round waits 500 ms, sends every file that has become accessible and schedules
            // another round while any remain. For example, two blocked files freed at different
            // times are sent in separate rounds.
            return Task.Delay(500).ContinueWith(_ =>
            {
                var allDone = false;
                lock (lockObj)
                {
                    // ToList copies the matches first because GotAccess removes them from the set
                    // being enumerated.
                    foreach (var f in blockedFiles.Where(IsFileAccessible).ToList())
                    {
                        // GotAccess takes lockObj again; Monitor locks are reentrant, so this
                        // nested lock succeeds on the same thread.
                        GotAccess(f);
                    }

                    allDone = blockedFiles.Count == 0;
                }
                if (!allDone)
                {
                    Task.Factory.StartNew(CheckBlockedFiles);
                }
            });
        }

        private void GotAccess(string filepath)
        {
            lock (lockObj)
            {
                blockedFiles.Remove(filepath);
                Log.InfoFormat("WATCHER: Got access to file {0}. Sending to process. (Waiting: {1} files)", filepath, blockedFiles.Count);
            }

            // The null check drops the file when Stop has already cleared the sender.
            imageSender?.SendImage(filepath);
        }

        private static bool IsFileAccessible(string filepath)
        {
            try
            {
                // Opening for read-write while letting others only read fails while another
                // process holds write access or an exclusive lock; any exception counts as not
                // accessible.
                using (new FileStream(filepath, FileMode.Open, FileAccess.ReadWrite, FileShare.Read))
                { }
                return true;
            }
            catch {  return false; }
        }

        public void Dispose()
        {
            this.Stop();
            this.watcher.Dispose();
        }
    }
}
