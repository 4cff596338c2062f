/*
 * Shows one shell folder's contents in a virtual-mode list view with optional thumbnails, and lets
 * the user navigate, filter by extension, find a file by typing its name, select items and drag
 * files. ReloadItems is where the list is rebuilt: it enumerates the selected folder, filters and
 * sorts the items, and stores them in fileViewItems, whose positions are the list view's item
 * indices. The list view then asks for rows on demand, and rows that still need a thumbnail are
 * queued to the thumbnail retriever, which triggers a repaint when results arrive. File-system
 * watcher events go through a 300 ms throttle and cause a reload only while the retriever reports
 * it is running.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows.Forms;
using GongSolutions.Shell;
using Mars.Common.Controls;
using Mars.Common.Logging;
using Mars.Common.Tools;
using Mars.inPhoto.PhotoProcessor.Properties;
using Resources = Mars.inPhoto.PhotoProcessor.Gui.Properties.Resources;

namespace Mars.inPhoto.PhotoProcessor.Gui.Browser
{
    public partial class ImageBrowser : UserControl, IFileBrowser
    {
        private readonly ImageCache imageCache;
        /// <summary>
        /// Index i here is row i of the virtual list view; ReloadItems replaces this list and
        /// VirtualListSize together so the two stay in step.
        /// </summary>
        private List<FileViewItem> fileViewItems;
        private readonly ThumbnailRetriever thumbnailRetriever;
        private bool showExtensions;

        public string Path
        {
            get { return cmbFolder.SelectedFolder.ToString(); }
            set { cmbFolder.SelectedFolder = new ShellItem(value); }
        }

        public string AbsolutePath
        {
            // A file URI taken from the selected folder becomes a full local path, unescaped.
            get { return System.IO.Path.GetFullPath(new Uri(Path).LocalPath); }
        }

        public FileViewItem SelectedItemForStatus
        {
            get { return GetCurrentStatusItem(); }
        }

        public bool ShowExtensions
        {
            get { return showExtensions; }
            set { SetShowExtensions(value); }
        }

        /// <summary>
        /// Returns early when nothing changes, so repeated sets do not redraw. BeginUpdate and
        /// EndUpdate wrap the loop so every row is updated before one repaint.
        /// </summary>
        private void SetShowExtensions(bool value)
        {
            if (showExtensions == value) return;
            showExtensions = value;

            fileView.BeginUpdate();
            foreach (FileViewItem item in fileViewItems)
            {
                item.ShowExtension(showExtensions);
            }
            fileView.EndUpdate();
        }

        public ContextMenuStrip FileViewContextMenu
        {
            get { return fileView.ContextMenuStrip; }
            set { fileView.ContextMenuStrip = value; }
        }

        /// <summary>
        /// The same image list feeds both the small and large icon views, so one size setting
        /// applies to every view mode.
        /// </summary>
        private readonly SyncedImageList imageList = new SyncedImageList(
            new ImageList
            {
                ColorDepth = ColorDepth.Depth32Bit,
            });

        /// <summary>
        /// Reload requests from the file-system watcher are pushed here and throttled in the
        /// constructor, so a burst of change events causes a single reload.
        /// </summary>
        private readonly Subject<string> reloadItems = new Subject<string>();

        private readonly FileItemFilter itemFilter = new FileItemFilter();

        public Size ImageSize
        {
            get { return imageList.ImageSize; }
            set { ChangeImageSize(value); }
        }

        public View ViewMode
        {
            get { return fileView.View; }
            set
            {
                fileView.View = value;
                AutoResizeColumns();
            }
        }

        /// <summary>
        /// Each event starts with an empty handler, so raising it never needs a null check.
        /// </summary>
        public event EventHandler<EventArgs<string>> PathDoubleClick = (s, e) => { };
        public event EventHandler<FileOperationEventArgs> FileOperation = (s, e) => { };
        public event EventHandler PathChanged = (s, e) => { };
        public event EventHandler SelectionChanged = (s, e) => { };

        private ThumbnailMode thumbnailMode;

        public ThumbnailMode ThumbnailMode
        {
            get { return thumbnailMode; }
            // Every set triggers a full reload, because thumbnails already queued or cached were
            // produced for the previous mode.
            set
            {
                thumbnailMode = value;
                ReloadItems("ThumbnailMode change");
            }
        }

        public ImageBrowser()
        {
            InitializeComponent();

            // Path is two-way bound to the saved Path setting, so the last folder is restored and
            // stored through the settings object.
            this.AddBinding(c => c.Path, Settings.Default, ds => ds.Path);
            cmbFolder.SelectedFolderChanged += SelectedFolderChanged;

            cmbFileName.Browser = this;
            cmbFileName.FileNameEntered += (s, e) => SelectFileByName(cmbFileName.Text);

            // Extensions must be added before LoadAllowedExtensions, which checks items by index.
            cmbExtensions.Items.AddRange(FileItemFilter.ImageExtensions.ToObjectArray());
            cmbExtensions.DropDownClosed += (s, e) => ApplyExtensionsFilter();
            LoadAllowedExtensions();

            tooltip.SetToolTip(btnFolderUp, Resources.Main_BtnFolderUpTooltip);
            btnFolderUp.Click += (s, e) => NavigateToParentFolder();

            tooltip.SetToolTip(btnRefresh, Resources.Main_Refresh);
            btnRefresh.Click += (s, e) => ReloadItems("REFRESH button click");

            imageCache = new ImageCache(imageList);
            // Starts with an empty list so SelectedItems, SelectAllItems and the drag handlers
            // work before the first reload.
            fileViewItems = new List<FileViewItem>();

            fileView.SmallImageList = imageList.ImageList;
            fileView.LargeImageList = imageList.ImageList;
            // In virtual mode the view holds no items itself; rows come from RetrieveVirtualItem
            // and the count from VirtualListSize.
            fileView.VirtualMode = true;
            fileView.VirtualItemsSelectionRangeChanged += VirtualItemsSelectionRangeChanged;
            fileView.SelectedIndexChanged += SelectedIndexChanged;
            fileView.RetrieveVirtualItem += RetrieveVirtualItem;
            fileView.ItemActivate += FileViewItemActivate;
            fileView.Back += (s, e) => NavigateToParentFolder();
            fileView.MouseEnter += FileViewMouseEnter;
            fileView.KeyPress += FileViewKeyPress;
            fileView.MouseDoubleClick += FileViewMouseDoubleClick;

            fileView.AllowDrop = true;
            fileView.DragEnter += fileView_DragEnter;
            fileView.ItemDrag += fileView_ItemDrag;
            fileView.DragOver += fileView_DragOver;
            fileView.DragDrop += fileView_DragDrop;

            // The second argument lets the retriever run work on the UI thread through
            // BeginInvoke; ThumbnailsRetrieved is its completion callback.
            thumbnailRetriever = new ThumbnailRetriever(
                imageList,
                action => this.BeginInvoke(action),
                ThumbnailsRetrieved);

            // Throttle passes a cause on only after 300 ms with no newer one, and then only the
            // latest; it delivers on a timer thread, hence InvokeReloadItems.
            reloadItems.Throttle(TimeSpan.FromMilliseconds(300)).Subscribe(InvokeReloadItems);
        }

        private void fileView_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ?
                DragDropEffects.Copy | DragDropEffects.Scroll | DragDropEffects.Move :
                DragDropEffects.None;
        }

        private void fileView_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // Only file-system items contribute paths; any other selected shell items are left out
            // of the drag data.
            var shellItems = SelectedItems.Where(c => c.IsFileSystem).Select(c => c.FileSystemPath);

            var dragFilesObject = new DataObject(DataFormats.FileDrop, shellItems.ToArray());

            fileView.DoDragDrop(dragFilesObject, DragDropEffects.All);
        }

        private void fileView_DragOver(object sender, DragEventArgs e)
        {
            const int shiftModifier = 4;
            // Mono's drag events leave Shift out of KeyState: the keyboard's state tells it.
            var isShifted = (shiftModifier & e.KeyState) == shiftModifier || (ModifierKeys & Keys.Shift) == Keys.Shift;
            e.Effect = isShifted ? DragDropEffects.Move : DragDropEffects.Copy;
        }

        private void fileView_DragDrop(object sender, DragEventArgs e)
        {
            // The drop target is a folder item under the cursor if there is one; otherwise the
            // folder currently shown.
            var targetFolder = "";

            var clientPoint = fileView.PointToClient(new Point(e.X, e.Y));
            var item = fileView.GetItemAt(clientPoint.X, clientPoint.Y);
            if (item != null)
            {
                var fileViewItem = fileViewItems[item.Index];
                // Dropping onto an item that is not in the file system cancels the whole drop
                // rather than falling back to the current folder.
                if (!fileViewItem.ShellItem.IsFileSystem) return;

                if (Directory.Exists(fileViewItem.ShellItem.FileSystemPath))
                {
                    targetFolder = fileViewItem.ShellItem.FileSystemPath;
                }
            }

            if (targetFolder == "")
            {
                targetFolder = cmbFolder.SelectedFolder.FileSystemPath;
            }
            if (!Directory.Exists(targetFolder)) return;

            var fileNames = (string[])e.Data.GetData(DataFormats.FileDrop);

            // The copy or move itself is done by whoever handles FileOperation; e.Effect, set in
            // DragOver, tells it which one.
            FileOperation(this, new FileOperationEventArgs(fileNames, targetFolder, e.Effect));

            ReloadItems("FILEVIEW drag-n-drop");
        }

        private void ThumbnailsRetrieved()
        {
            // The retriever may call this from another thread, so the repaint and column resize
            // are posted to the UI thread.
            this.BeginInvoke(new Action(() =>
                                         {
                                             fileView.Invalidate();
                                             AutoResizeColumns();
                                         }));
        }

        private void AutoResizeColumns()
        {
            if (fileView.View != View.Details) return;
            // Starts at index 1, so the first column keeps its width; each other column is sized
            // to its content and then to its header, in that order.
            for (int i = 1; i < fileView.Columns.Count; i++)
            {
                fileView.AutoResizeColumn(i, ColumnHeaderAutoResizeStyle.ColumnContent);
                fileView.AutoResizeColumn(i, ColumnHeaderAutoResizeStyle.HeaderSize);
            }
        }

        public ImageBrowser(Size imageSize)
            : this()
        {
            // Only this constructor sets the thumbnail size, starts the retriever once a window
            // handle exists and subscribes to the watcher.
            imageList.ImageSize = imageSize;

            HandleCreated += (s, e) => thumbnailRetriever.Start();

            // The designer sets the watcher's SynchronizingObject to this control, so these
            // handlers run on the UI thread before the throttle takes over.
            fileSystemWatcher.Created += (s, e) => RequestReload($"FS WATCH: {e.ChangeType} '{e.FullPath}'");
            fileSystemWatcher.Changed += (s, e) => RequestReload($"FS WATCH: {e.ChangeType} '{e.FullPath}'");
            fileSystemWatcher.Deleted += (s, e) => RequestReload($"FS WATCH: {e.ChangeType} '{e.FullPath}'");
            fileSystemWatcher.Renamed += (s, e) => RequestReload($"FS WATCH: {e.ChangeType} '{e.FullPath}'");
        }

        /// <summary>
        /// Called by the list view for each row it is about to show. Pending stops the same item
        /// from being queued again while its thumbnail is still being made; in TextOnly mode
        /// nothing is queued.
        /// </summary>
        private void RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
        {
            FileViewItem viewItem = fileViewItems[e.ItemIndex];

            e.Item = viewItem.ListViewItem;

            if (ThumbnailMode != ThumbnailMode.TextOnly && viewItem.NeedThumbnail && !viewItem.Pending)
            {
                viewItem.Pending = true;
                thumbnailRetriever.Enqueue(viewItem);
            }
        }

        private void SelectedFolderChanged(object sender, System.EventArgs e)
        {
            ReloadItems("Selected folder changed");

            PathChanged(this, System.EventArgs.Empty);
        }

        private void ReloadItems(string cause)
        {
            Log.DebugFormat("Reloading browser items because of '{0}'. ThumbnailMode: {1}",
                            cause, ThumbnailMode);

            // The watcher is muted while the list is rebuilt and re-enabled at the end only for
            // folders with a file-system path.
            fileSystemWatcher.EnableRaisingEvents = false;

            Cursor = Cursors.WaitCursor;

            fileView.BeginUpdate();

            // The retriever is reset before the items are replaced, with the mode the new items
            // are created for.
            thumbnailRetriever.Reset(ThumbnailMode);

            fileView.SelectedIndices.Clear();

            imageCache.Clear();
            fileView.Clear();

            ColumnsManager.AddColumns(fileView);

            // Passing the selected folder as a sequence of shell items enumerates its children;
            // the result sets the virtual list size next.
            fileViewItems = FilterItems(cmbFolder.SelectedFolder).Select(CreateFileViewItem).ToList();

            fileView.VirtualListSize = fileViewItems.Count;

            fileView.EndUpdate();

            Cursor = Cursors.Default;

            if (cmbFolder.SelectedFolder.IsFileSystem)
            {
                fileSystemWatcher.Path = cmbFolder.SelectedFolder.FileSystemPath;
                fileSystemWatcher.EnableRaisingEvents = true;
            }
        }

        /// <summary>
        /// Same size returns without reloading; a new size reloads so every thumbnail is rebuilt at
        /// that size.
        /// </summary>
        private void ChangeImageSize(Size value)
        {
            if (imageList.ImageSize == value) return;

            imageList.ImageSize = value;

            ReloadItems("View ImageSize change");
        }

        private IEnumerable<ShellItem> FilterItems(IEnumerable<ShellItem> items)
        {
            var shellItemComparer = new ShellItemComparer();
            // Folders, non-file-system items and files with allowed extensions are kept, then
            // ordered with ShellItemComparer.
            return items.Where(ImageFilter).OrderBy(c => c, shellItemComparer);
        }

        public void SelectAllItems()
        {
            for (int i = 0; i < fileViewItems.Count; i++)
            {
                fileView.SelectedIndices.Add(i);
            }
        }

        private FileViewItem CreateFileViewItem(ShellItem shellItem)
        {
            // In TextOnly mode the item gets a default cache entry and the image cache is never
            // consulted.
            ImageCache.CacheEntry imageCacheEntry = new ImageCache.CacheEntry();
            if (ThumbnailMode != ThumbnailMode.TextOnly)
            {
                imageCacheEntry = imageCache.GetImage(shellItem);
            }

            var fileViewItem = new FileViewItem(shellItem, imageCacheEntry);
            fileViewItem.ShowExtension(showExtensions);
            ColumnsManager.InitColumnsValues(fileViewItem);
            return fileViewItem;
        }

        private void FileViewItemActivate(object sender, System.EventArgs e)
        {
            // Uses the first selected row; activating a file does nothing here, while
            // double-clicking it raises PathDoubleClick.
            var fileViewItem = fileViewItems[fileView.SelectedIndices[0]];
            if (fileViewItem.ShellItem.IsFolder)
            {
                Navigate(fileViewItem.ShellItem);
            }
        }

        private void NavigateToParentFolder()
        {
            if (cmbFolder.SelectedFolder.Parent != null)
            {
                Navigate(cmbFolder.SelectedFolder.Parent);
            }
        }

        private void Navigate(ShellItem folder)
        {
            cmbFolder.SelectedFolder = folder;
            // The handler is called directly so that this navigation always reloads the list and
            // raises PathChanged.
            SelectedFolderChanged(this, System.EventArgs.Empty);
        }

        public void SelectFileByName(string name)
        {
            // Matches the visible row text ignoring case; when no row matches, FirstOrDefault
            // gives 0 and the first row is selected.
            var itemIndex = fileViewItems
                            .Where(item => item.ListViewItem.Text.Equals(name, StringComparison.InvariantCultureIgnoreCase))
                            .Select(item => fileViewItems.IndexOf(item))
                            .FirstOrDefault();
            // An empty folder has no item to select.
            if (fileViewItems.Count == 0) return;

            fileView.EnsureVisible(itemIndex);
            fileView.SelectedIndices.Clear();
            // By index: Mono's virtual list ignores Selected on an item it has not shown yet.
            fileView.SelectedIndices.Add(itemIndex);
            fileView.FocusedItem = fileViewItems[itemIndex].ListViewItem;
            fileView.Focus();
        }

        private FileViewItem GetCurrentStatusItem()
        {
            // The most recently listed selected index decides the status item; with no selection
            // the result is null.
            var last = fileView.SelectedIndices.Cast<object>()
                               .LastOrDefault();

            return last == null ? null : fileViewItems[(int)last];
        }

        private void SelectedIndexChanged(object sender, System.EventArgs e)
        {
            SelectionChanged(this, System.EventArgs.Empty);
        }

        private void VirtualItemsSelectionRangeChanged(object sender, ListViewVirtualItemsSelectionRangeChangedEventArgs e)
        {
            SelectionChanged(this, System.EventArgs.Empty);
        }

        private void FileViewMouseEnter(object sender, System.EventArgs e)
        {
            fileView.Focus();
        }

        private void FileViewKeyPress(object sender, KeyPressEventArgs e)
        {
            // Characters that cannot be part of a file name, and control keys such as Backspace
            // (which Linux allows in names), do not start a name search. Any other key moves the
            // typed character into the file-name box to begin autocomplete.
            var invalidChars = System.IO.Path.GetInvalidFileNameChars().Concat(System.IO.Path.GetInvalidPathChars());
            // Returns before the file-name box is touched.
            if (char.IsControl(e.KeyChar) || invalidChars.Contains(e.KeyChar)) return;

            cmbFileName.Text = e.KeyChar.ToString();
            cmbFileName.Focus();
            cmbFileName.AutoComplete();
        }

        private void FileViewMouseDoubleClick(object sender, MouseEventArgs e)
        {
            // A double-click that lands on no focused item raises nothing.
            if (fileView.FocusedItem == null) return;
            var imagePath = fileViewItems[fileView.FocusedItem.Index].ImagePath;

            PathDoubleClick(this, new EventArgs<string> { Data = imagePath });
        }

        /// <summary>
        /// A missing folder makes it fall back to the desktop directory, so Navigate(string) still
        /// lands on a folder.
        /// </summary>
        private static ShellItem GetShellItem(string path)
        {
            try
            {
                return new ShellItem(path);
            }
            catch (FileNotFoundException)
            {
                Log.WarnFormat("Folder not found: {0}", path);
                return GetShellItem(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
            }
        }

        public void Navigate(string path)
        {
            Navigate(GetShellItem(path));
        }

        /// <summary>
        /// Starting the retriever first matters: RequestReload drops the request unless the
        /// retriever is already running.
        /// </summary>
        public void Start()
        {
            thumbnailRetriever.Start();
            RequestReload("START");
        }

        public void Stop()
        {
            thumbnailRetriever.Stop();
        }

        public ShellItem CurrentFolder
        {
            get { return cmbFolder.SelectedFolder; }
            set { cmbFolder.SelectedFolder = value; }
        }

        public ShellItem[] SelectedItems
        {
            // Maps selected view indices straight to fileViewItems, so the result follows the
            // current item order.
            get { return fileView.SelectedIndices.Cast<int>().Select(i => fileViewItems[i].ShellItem).ToArray(); }
        }

        private bool ImageFilter(ShellItem item)
        {
            // The path is read only for file-system items: other items may have none.
            return !item.IsFileSystem || item.IsFolder || itemFilter.IsExtensionAllowed(System.IO.Path.GetExtension(item.FileSystemPath));
        }

        private void ApplyExtensionsFilter()
        {
            // The checked positions are stored as the filter, which then reloads the list; the
            // filter's saved positions come back through LoadAllowedExtensions.
            itemFilter.AllowedExtensionsIndices = cmbExtensions.CheckedIndices;
            ReloadItems("EXTENSIONS FILTER CHANGE");
        }

        private void LoadAllowedExtensions()
        {
            foreach (var extIndex in itemFilter.AllowedExtensionsIndices)
            {
                cmbExtensions.SetItemChecked(extIndex, true);
            }
        }

        private void RequestReload(string cause)
        {
            // While the retriever is stopped, requests are dropped rather than queued, so a
            // stopped browser does not reload on disk changes.
            if (thumbnailRetriever.IsRunning)
            {
                reloadItems.OnNext(cause);
            }
        }

        private void InvokeReloadItems(string cause)
        {
            // Marshals the throttled request from the timer thread onto the list view's UI thread
            // before rebuilding.
            fileView.BeginInvoke(new Action(() => { ReloadItems(cause); }));
        }
    }
}
