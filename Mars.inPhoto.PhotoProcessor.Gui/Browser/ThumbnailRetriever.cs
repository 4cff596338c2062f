/*
 * Runs one background worker that drains a queue of list-view items, builds each thumbnail off the
 * UI thread and passes the result through the invoke delegate, so the image list and the item are
 * updated wherever that delegate runs them. Enqueue adds an item and signals an auto-reset event;
 * the worker takes items under syncRoot and, when it finds the queue empty, calls completed and
 * waits for the next signal. Reset switches the thumbnail mode and empties the queue. Stop clears
 * the running flag, wakes the worker and joins it; items enqueued before Start simply wait in the
 * queue.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Threading;
using Mars.Common.Logging;
using Mars.Common.Tools;
using System.Collections.Generic;
using System.Linq;
using Mars.inPhoto.Core.Processing;
using Mars.inPhoto.PhotoProcessor.Gui.Properties;

namespace Mars.inPhoto.PhotoProcessor.Gui.Browser
{
    public class ThumbnailRetriever
    {
        /// <summary>
        /// A ConcurrentQueue underneath makes items come out in the order they were enqueued.
        /// </summary>
        private readonly BlockingCollection<FileViewItem> pendingPreviews = new BlockingCollection<FileViewItem>(new ConcurrentQueue<FileViewItem>());
        private readonly object syncRoot = new object();
        /// <summary>
        /// Several Set calls made while the worker is busy collapse into one signal; no item is
        /// lost, because the worker keeps taking items until the queue is empty before it waits.
        /// </summary>
        private readonly AutoResetEvent ready = new AutoResetEvent(false);
        private readonly SyncedImageList imageList;

        private readonly Action completed;
        private readonly Action<Action> invoke;

        /// <summary>
        /// Kept as an int so it can be written with Interlocked.Exchange; 1 means running.
        /// </summary>
        private int running;
        private Thread thread;

        public ThumbnailRetriever(SyncedImageList imageList, Action<Action> invoke, Action completed)
        {
            this.completed = completed;
            this.imageList = imageList;
            this.invoke = invoke;
        }

        /// <summary>
        /// Written by Reset under syncRoot and read by Enqueue and by the worker without the lock;
        /// until Reset is first called it holds the enum's default value.
        /// </summary>
        private ThumbnailMode thumbnailMode;

        public Size ImageSize
        {
            get
            {
                return this.imageList.ImageSize;
            }
        }

        public bool IsRunning
        {
            get
            {
                return running == 1;
            }
            set
            {
                Interlocked.Exchange(ref running, value ? 1 : 0);
            }
        }

        #region public

        /// <summary>
        /// The flag is set before the thread starts so the worker loop does not exit on its first
        /// check.
        /// </summary>
        public void Start()
        {
            IsRunning = true;

            thread = new Thread(InitThumbnails);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Set wakes a waiting worker so it can see the cleared flag; Join then blocks until the
        /// item being processed is finished.
        /// </summary>
        public void Stop()
        {
            Log.Info("Stopping ThumbnailRetriever...");
            IsRunning = false;
            ready.Set();
            if (thread != null)
            {
                thread.Join();
                thread = null;
            }
            else
                Log.Warn("ThumbnailRetriever.Stop() : thread is null. Possible re-enter or was not started.");
        }

        /// <summary>
        /// In TextOnly mode items are dropped here and never reach the queue.
        /// </summary>
        public void Enqueue(FileViewItem fileViewItem)
        {
            if (thumbnailMode == ThumbnailMode.TextOnly)
                return;
            
            // The same lock as Reset, so an add cannot interleave with the clearing of the queue.
            lock (syncRoot)
            {
                pendingPreviews.Add(fileViewItem);
                PreviewLog.Instance.Info("Item added to the queue: {0}", fileViewItem.ShellItem.FileSystemPath);
            }

            ready.Set();
        }

        /// <summary>
        /// The Count check and Take are safe together only because the worker also takes items
        /// under syncRoot, so the queue cannot empty between the check and Take, which would block.
        /// </summary>
        public void Reset(ThumbnailMode thumbnailMode)
        {
            lock (syncRoot)
            {
                this.thumbnailMode = thumbnailMode;
                while (pendingPreviews.Count > 0)
                    pendingPreviews.Take();
                PreviewLog.Instance.Info("Queue is cleared");
            }
        }
        #endregion public

        private void InitThumbnails()
        {
            Log.Info("ThumbnailRetriever started");
            PreviewLog.Instance.Info("Thumbnail Queue started");

            while (IsRunning)
            {
                FileViewItem item;

                bool isEmptyQueue;
                lock (syncRoot)
                    isEmptyQueue = !pendingPreviews.TryTake(out item);

                if (isEmptyQueue)
                {
                    // Runs on the worker thread, not through invoke, each time the queue is found
                    // empty, including right after Start when nothing is queued.
                    completed();
                    PreviewLog.Instance.Info("Queue is empty. Waiting...");
                    ready.WaitOne();
                    continue;
                }

                // Items whose flag was already cleared, for example by a duplicate queue entry
                // that was handled earlier, are skipped.
                if (!item.NeedThumbnail)
                {
                    PreviewLog.Instance.Info("Dequeued item already has thumbnail loaded. Key: {0}, Index: {1}", item.ImagePath, item.ImageIndex);
                    continue;
                }
                if (thumbnailMode == ThumbnailMode.TextOnly)
                {
                    PreviewLog.Instance.Info("Dequeued item ingored due to TextOnly mode. Key: {0}, Index: {1}", item.ImagePath, item.ImageIndex);
                    item.NeedThumbnail = false;
                    continue;
                }

                // Only AutoCreate extracts a real thumbnail; StandardPicture uses a bundled image,
                // and in AutoCreate a failed extraction is passed on as null.
                var image = (thumbnailMode == ThumbnailMode.AutoCreate) ? GetItemImage(item) : null;
                if (image == null && thumbnailMode == ThumbnailMode.StandardPicture)
                {
                    image = (item.ShellItem.IsFolder) ? Resources.Folder : Resources.Picture; 
                    PreviewLog.Instance.Info("Standard preview picture had been set for {0}", item.ShellItem.DisplayName);
                }
                // Setting the image happens inside the invoked action, and NeedThumbnail is
                // cleared there whether setting succeeds or fails, unless the failure happens
                // after Stop, which returns early.
                invoke(() =>
                {
                    try
                    {
                        SetItemImage(item, image);
                    }
                    catch (Exception ex)
                    {
                        if (!IsRunning)
                            return; // Otherwise app crashes if the form is closed immediately
                        Log.ErrorFormat("ERROR: cann't set thumbnail for {0} :", item.ShellItem.DisplayName);
                        Log.ErrorFormat("\t{0}", ex.ToString());
                        try
                        {
                            SetItemImage(item, Resources.InaccessiblePicture);
                        }
                        catch (Exception ex2)
                        {
                            Log.ErrorFormat("ERROR: cann't set \"inaccessible\" bitmap for {0} :", item.ShellItem.DisplayName);
                            Log.ErrorFormat("\t{0}", ex2.ToString());
                        }
                    }
                    item.NeedThumbnail = false;
                });
            }

            Log.Info("ThumbnailRetriever stopped");
            PreviewLog.Instance.Info("Thumbnail Queue stopped");
        }

        /// <summary>
        /// The stretch rectangle's size is what the shell is asked to produce, and its location is
        /// where the result is placed on a canvas of the list's image size. Access denial yields
        /// the inaccessible picture; any other error, including a null thumbnail that makes
        /// DrawImage throw, yields null.
        /// </summary>
        private Image GetItemImage(FileViewItem item)
        {
            Image stretchedImage = null;
            try
            {
                var stretchingRectangle = ResizingUtils.StretchTo(item.ImageSize, ImageSize);
                using (var createdThumbNail = ThumbnailCreator.GetThumbNail(item.ShellItem, stretchingRectangle.Size))
                    stretchedImage = StretchImage( createdThumbNail, stretchingRectangle);
            }
            catch (System.UnauthorizedAccessException ex)
            {
                //InaccessiblePicture is shown if Access Denied for image file
                Log.ErrorFormat("ERROR: cann't get thumbnail for {0} :", item.ShellItem.DisplayName);
                Log.ErrorFormat("\t{0}", ex.ToString());
                stretchedImage = Resources.InaccessiblePicture;
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("ERROR: cann't get thumbnail for {0} :", item.ShellItem.DisplayName);
                Log.ErrorFormat("\t{0}", ex.ToString());
            }
            return stretchedImage;
        }

        private Image StretchImage(Image image, Rectangle rect)
        {
            // The canvas is always the list's full image size, so every stored thumbnail has the
            // same dimensions; the drawn image is placed at rect.Location without rescaling.
            var stretchedImage = new Bitmap(ImageSize.Width, ImageSize.Height);
            using (var gr = Graphics.FromImage(stretchedImage))
                gr.DrawImage(image, rect.Location);
            return stretchedImage;
        }

        /// <summary>
        /// Adds the image under the item's path and reads its index back under one lock. The index
        /// is given to the item only if it fits the list view's large image list; otherwise the
        /// item keeps its old index and the rejection is logged.
        /// </summary>
        private void SetItemImage(FileViewItem item, Image image)
        {
            imageList.Sync(() =>
            {
                imageList.AddImage(item.ImagePath, image);
                int index = imageList.IndexOfKey(item.ImagePath);
                if (IsImageIndexValid(index, item.ListViewItem.ListView))
                {   // Do not touch images out of bounds, or app crashes.
                    item.ImageIndex = index;
                    PreviewLog.Instance.ThumbnailCached(item.ImagePath, item.ImageIndex, image);
                }
                else
                {
                    var listView = item.ListViewItem.ListView;
                    Log.WarnFormat("ERROR: thumbnail image index is out of bounds ({0} : [0..{1}]) for {2}\r\n" +
                                "\t(VirtualMode={3}, Items.Count={4})", 
                                index, listView.VirtualListSize, item.ImagePath,
                                listView.VirtualMode, listView.Items.Count);
                    PreviewLog.Instance.ThumbnailRejected(item.ImagePath, item.ImageIndex, image, index);
                }
            });
        }

        private static bool IsImageIndexValid(int index, System.Windows.Forms.ListView listView)
        {
            // IndexOfKey returns -1 for a missing key, which this check rejects, as it does any
            // index at or past the count of that large image list.
            return (index >= 0 && index < listView.LargeImageList.Images.Count);
        }
    }
}
