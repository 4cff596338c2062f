/*
 * Builds a photo-processor main window around a file browser and starts processing (captures) from
 * the files selected in it. CreateMainPanel creates the ImageBrowser and the context menu,
 * BuildMainMenu and GetButtons create the menus and buttons, and event handlers keep their enabled
 * and checked state in step with the browser's selection, path and display settings. A capture
 * runs from CaptureImage through PrepareCaptureParameters into CapturingService, with
 * OnCaptureBefore and OnCaptureAfter bracketing it. Most members dereference the browser and menu
 * fields with the null-forgiving operator, so the panel, menus and buttons must be built before
 * Starting, UpdateInterface or any handler runs. Display choices are stored in
 * GuiSettings.Default, and path and orientation in Settings.Default.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reactive.Linq;
using System.Windows.Forms;
using Mars.Common.Controls;
using Mars.Common.Options;
using Mars.Common.Progress;
using Mars.Common.Tools;
using Mars.inPhoto.Core;
using Mars.inPhoto.Core.CommandLine;
using Mars.inPhoto.Core.Options;
using Mars.inPhoto.Core.Processing;
using Mars.inPhoto.Core.Properties;
using Mars.inPhoto.Core.Services;
using Mars.inPhoto.Core.UI;
using Mars.inPhoto.PhotoProcessor.Gui.Browser;
using Mars.inPhoto.PhotoProcessor.Gui.FolderWatch;
using Mars.inPhoto.PhotoProcessor.Gui.Options;
using Mars.inPhoto.PhotoProcessor.Parameters;
using Mars.inPhoto.PhotoProcessor.Properties;
using GongSolutions.Shell;


using Settings = Mars.inPhoto.PhotoProcessor.Properties.Settings;
using GuiSettings = Mars.inPhoto.PhotoProcessor.Gui.Properties.Settings;
using CoreResources = Mars.inPhoto.Core.Properties.Resources;
using MyResources = Mars.inPhoto.PhotoProcessor.Gui.Properties.Resources;

namespace Mars.inPhoto.PhotoProcessor.Gui
{
    public class MainFormPresenter : CoreMainFormPresenterBase, IFileBrowserProvider
    {
        private const ThumbnailMode NoThumbnailMode = ThumbnailMode.TextOnly;

        /// <summary>
        /// Null until CreateMainPanel assigns it; every later use relies on that having happened
        /// first.
        /// </summary>
        private ImageBrowser? browser;
        /// <summary>
        /// Adapters kept so their Checked or Enabled state can be changed after the menus are
        /// built; each is assigned inside the menu construction expressions.
        /// </summary>
        private MenuItemAdapter? miUseOrientationTag;
        private MenuItemAdapter? miRotate90Left;
        private MenuItemAdapter? miRotate180;
        private MenuItemAdapter? miRotate90Right;
        private MenuItemAdapter? miRotateNone;
        /// <summary>
        /// The Actions submenus of the main menu and the context menu; their items are rebuilt each
        /// time they open.
        /// </summary>
        private MenuItemAdapter? menuActions;
        private MenuItemAdapter? contextMenuActions;
        private MenuItemAdapter? cmiCaptureToTwain;
        private MenuItemAdapter? cmiCaptureToFile;
        private MenuItemAdapter? cmiCaptureToClipboard;
        private MenuItemAdapter? cmiShowProperties;
        private MenuItemAdapter? miSmallIcons;
        private MenuItemAdapter? miMediumIcons;
        private MenuItemAdapter? miLargeIcons;
        private MenuItemAdapter? miNoThumbnails;
        private MenuItemAdapter? miViewIcons;
        private MenuItemAdapter? miViewList;
        private MenuItemAdapter? miViewDetails;

        protected override bool IsCaptureEnabled => false;

        /// <summary>
        /// True only if at least one selected item has IsFileSystem set; an empty selection, or one
        /// with no file-system items, gives false.
        /// </summary>
        private bool HasSelectedSources => browser!.SelectedItems.Any(c => c.IsFileSystem);

        public IFileBrowser? Browser => browser;
        /// <summary>
        /// Injected after construction; the null! initializers only silence nullability, so each
        /// property must be set before the presenter starts.
        /// </summary>
        public ICapturingService CapturingService { get; set; } = null!;
        /// <summary>
        /// Lazy, so the updater is created on first use by UpdateSelectedImageInfo or
        /// UpdateFreeSpaceInfo.
        /// </summary>
        public Lazy<ProcessorInfoUpdater> InfoBarUpdater { get; set; } = null!;
        public CaptureParametersFactory CaptureParametersFactory { get; set; } = null!;
        public IExternalToolsService ExternalToolsService { get; set; } = null!;
        public IFileSystemService FileSystemService { get; set; } = null!;
        public ICommandLineService<CommandLineParameters> CommandLine { get; set; } = null!;
        public IFolderWatcherService FolderWatcherService { get; set; } = null!;

        #region Current behaviour overrides

        protected override Control CreateMainPanel()
        {
            // Starts with the saved thumbnail size, or Medium when none was saved.
            browser = new ImageBrowser(ReadImageSizeSettings())
            {
                Dock = DockStyle.Fill
            };
            browser.PathChanged += (s, e) => PathChanged();
            // Two SelectionChanged handlers run: the first re-evaluates enabled commands, the
            // second refreshes the info bar for the new selection.
            browser.SelectionChanged += (s, e) => UpdateInterface();
            browser.SelectionChanged += (s, e) => UpdateSelectedImageInfo();
            browser.PathDoubleClick += PathDoubleClick;
            browser.FileOperation += OnFileOperation;
            // Creating the context menu here also assigns the cmi* fields that UpdateInterface
            // needs.
            browser.FileViewContextMenu = CreateContextMenu();
            browser.FileViewContextMenu.Opening += FileViewContextMenu_Opening;
            return browser;
        }

        #endregion

        #region Menu

        protected override void BuildMainMenu()
        {
            CreateMainMenuItems();
            // CreateMainMenuItems fills the inherited menuItems list, which is then turned into
            // ToolStrip items in list order.
            mainForm.MainMenu.Items.AddRange(menuItems.Select(x => x.GetToolStripItem()).ToArray());
        }

        private void CreateMainMenuItems()
        {
            // miOptions and miProcessingSettings are stored in inherited fields so UpdateInterface
            // can enable or disable them.
            var menuFile = new MenuItemAdapter(CoreResources.Main_MenuFile)
            {
                Items =
                {
                    (miOptions = new MenuItemAdapter(CoreResources.Main_MenuOptions, null, OnOptionsClick) { ShortcutKeys = Keys.Alt | Keys.O}),
                    (miProcessingSettings = new MenuItemAdapter(CoreResources.Main_MenuProcessingSettings, null, (s, e) => ShowProcessingSettings())),
                    new MenuItemSeparator(),
                    new MenuItemAdapter(CoreResources.Main_MenuExit, null, OnExitClick) { ShortcutKeys = Keys.Alt | Keys.X }
                }
            };

            // The thumbnail-size, thumbnail-toggle and view-mode items are checked later by
            // SetImageSize, SetThumbnailsDisplay and SetViewMode rather than here.
            var menuExplorer = new MenuItemAdapter(MyResources.Main_Explorer)
            {
                Items =
                {
                    new MenuItemAdapter(MyResources.Main_SelectAll, null, (s, e) => SelectAll()){ ShortcutKeys = Keys.Control | Keys.A },
                    new MenuItemSeparator(),
                    (miSmallIcons = new MenuItemAdapter(MyResources.Thumbnails_Small, null, (s, e) => SetImageSize(ThumbnailSize.Small))),
                    (miMediumIcons = new MenuItemAdapter(MyResources.Thumbnails_Medium, null, (s, e) => SetImageSize(ThumbnailSize.Medium))),
                    (miLargeIcons = new MenuItemAdapter(MyResources.Thumbnails_Large, null, (s, e) => SetImageSize(ThumbnailSize.Large))),
                    new MenuItemSeparator(),
                    (miNoThumbnails = new MenuItemAdapter(MyResources.Main_DisableThumbnails, null, (s, e) => ToggleThumbnailsDisplay())),
                    new MenuItemSeparator(),
                    (miViewIcons = new MenuItemAdapter(MyResources.Main_IconsView, null, (s, e) => SetViewMode(View.LargeIcon))),
                    (miViewList = new MenuItemAdapter(MyResources.Main_ListView, null, (s, e) => SetViewMode(View.List))),
                    (miViewDetails = new MenuItemAdapter(MyResources.Main_DetailsView, null, (s, e) => SetViewMode(View.Details)))
                }
            };

            // Created with no items; the handler below fills it on each DropDownOpening so the
            // tool list and its enabled state match the current selection.
            menuActions = new MenuItemAdapter(MyResources.Main_MenuActions);
            ((ToolStripMenuItem)menuActions.GetToolStripItem()).DropDownOpening += (s, e) => FillActionsMenu(menuActions);

            // The orientation items are checked from the saved setting when built; after that
            // SetOrientation keeps exactly one checked. The capture items carry the same F4 to F6
            // shortcuts as the context menu.
            var menuProcess = new MenuItemAdapter(MyResources.Main_Process)
            {
                Items =
                {
                    new MenuItemAdapter(MyResources.Main_FolderWatcher, null, (s, e) => ShowFolderWatcherConfig()),
                    new MenuItemAdapter(MyResources.Main_Preprocess)
                    {
                        Items =
                        {
                            (miUseOrientationTag = new MenuItemAdapter(MyResources.Preprocess_UseOrientationTag, null, (s, e) => SetOrientation(inPhoto.PhotoProcessor.Parameters.Orientation.UseTag)) 
                            {
                                Checked = Settings.Default.Orientation == inPhoto.PhotoProcessor.Parameters.Orientation.UseTag
                            }),
                            (miRotate90Left = new MenuItemAdapter(MyResources.Preprocess_Rotate90Left, null, (s, e) => SetOrientation(inPhoto.PhotoProcessor.Parameters.Orientation.Rotate90Left)) 
                            {
                                Checked = Settings.Default.Orientation == inPhoto.PhotoProcessor.Parameters.Orientation.Rotate90Left
                            }),
                            (miRotate90Right = new MenuItemAdapter(MyResources.Preprocess_Rotate90Right, null, (s, e) => SetOrientation(inPhoto.PhotoProcessor.Parameters.Orientation.Rotate90Right)) 
                            {
                                Checked = Settings.Default.Orientation == inPhoto.PhotoProcessor.Parameters.Orientation.Rotate90Right
                            }),
                            (miRotate180 = new MenuItemAdapter(MyResources.Preprocess_Rotate180, null, (s, e) => SetOrientation(inPhoto.PhotoProcessor.Parameters.Orientation.Rotate180)) 
                            {
                                Checked = Settings.Default.Orientation == inPhoto.PhotoProcessor.Parameters.Orientation.Rotate180
                            }),
                            (miRotateNone = new MenuItemAdapter(MyResources.Preprocess_DontRotate, null, (s, e) => SetOrientation(inPhoto.PhotoProcessor.Parameters.Orientation.DontRotate)) 
                            {
                                Checked = Settings.Default.Orientation == inPhoto.PhotoProcessor.Parameters.Orientation.DontRotate
                            }),
                        }
                    },
                    (miCaptureToTwain = new MenuItemAdapter(MyResources.Main_ProcessToTwain, null, (s, e) => CaptureToTwain()) { ShortcutKeys = Keys.F4 }),
                    (miCaptureToFile = new MenuItemAdapter(MyResources.Main_ProcessToFile, null, (s, e) => CaptureToFile()) { ShortcutKeys = Keys.F5 }),
                    (miCaptureToClipboard = new MenuItemAdapter(MyResources.Main_ProcessToClipboard, null, (s, e) => CaptureToClipboard()) { ShortcutKeys = Keys.F6 }),
                }
            };

            // The lock, lock-on-exit and password adapters are stored in inherited fields.
            var menuAdmin = new MenuItemAdapter(CoreResources.Main_MenuAdmin) { Alignment = ToolStripItemAlignment.Right };
            miAdminLockSettings = new MenuItemAdapter(CoreResources.Main_BlockParameters, null, (s, e) => ToggleLockedMode());
            miLockOnExit = new MenuItemAdapter(CoreResources.Main_BlockOnExit, null, (s, e) => ToggleBlockOnExit());
            miAdminPassword = new MenuItemAdapter(CoreResources.Main_Password, CoreResources.AdminPasswordImage, (s, e) => ChangePassword());
            // The preview log export item and its separator appear only when preview logging is
            // enabled.
            if (PreviewLog.IsEnabled)
            {
                menuAdmin.Items.Add(new MenuItemAdapter(MyResources.Main_ExportPreviewLog, null, (s, e) => ExportPreviewLog()));
                menuAdmin.Items.Add(new MenuItemSeparator());
            }
            menuAdmin.Items.Add(miNewProfile = new MenuItemAdapter(CoreResources.Main_MenuNewProfile, null, (s, e) => NewProfile()));
            menuAdmin.Items.Add(miUpdateProfile = new MenuItemAdapter(CoreResources.Main_MenuUpdateProfile, null, (s, e) => UpdateProfile()));
            menuAdmin.Items.Add(miProfileManager = new MenuItemAdapter(CoreResources.ProfileManager, null, (s, e) => ShowProfileManager()));

            // Shows only the image on the menu bar and uses ContextMenuText as its label; each
            // help, update and about item calls its service factory on every click.
            var menuHelp = new MenuItemAdapter(CoreResources.HelpImage)
            {
                ContextMenuText = CoreResources.Main_Help,
                Alignment = ToolStripItemAlignment.Right,
                ImageAlign = ContentAlignment.MiddleCenter,
                TextImageRelation = TextImageRelation.TextBeforeImage,
                Items =
                {
                    new MenuItemAdapter(CoreResources.Main_Help, null, (s, e) => HelpServiceFactory().ShowHelpContent()) { ShortcutKeys = Keys.F1 },
                    new MenuItemAdapter(CoreResources.Main_SendErrorReport, null, (s, e) => HelpServiceFactory().SendErrorReport()),
                    new MenuItemSeparator(),
                    new MenuItemAdapter(CoreResources.Main_CheckForUpdates, null, (s, e) => UpdaterServiceFactory().CheckUpdate(false)),
                    new MenuItemAdapter(CoreResources.Main_About, null, (s, e) => AboutServiceFactory().Show())
                }
            };

            // List order is menu-bar order; the right-aligned separator sits between Admin and
            // Help.
            menuItems = new List<MenuItemAdapter>
            {
                menuFile,
                menuExplorer,
                menuActions,
                menuProcess,
                menuAdmin,
                new MenuItemSeparator { Alignment = ToolStripItemAlignment.Right },
                menuHelp
            };
        }

        private void ShowFolderWatcherConfig()
        {
            // Shown modally and disposed when closed.
            using (var dlg = new FolderWatcherConfigForm(FolderWatcherService))
            {
                dlg.ShowDialog();
            }
        }

        private void ExportPreviewLog()
        {
            // The using declaration disposes the dialog when the method returns; the log is
            // exported only when the user confirms with OK.
            using var dlg = new SaveFileDialog
            {
                CheckPathExists = true
            };
            if (dlg.ShowDialog(mainForm) == DialogResult.OK)
            {
                PreviewLog.Instance.Export(dlg.FileName);
            }
        }

        /// <summary>
        /// Shared by the main and context Actions menus: clears the dropdown and adds one item per
        /// external tool, so the list is always current.
        /// </summary>
        private void FillActionsMenu(MenuItemAdapter menuItemAdapter)
        {
            var menuItem = (ToolStripMenuItem)menuItemAdapter.GetToolStripItem();
            menuItem.DropDownItems.Clear();

            // Each item's lambda captures its own tool; items are disabled unless the selection
            // has at least one file-system item. Select is lazy and runs at ToArray below.
            IEnumerable<ToolStripMenuItem> externalToolItems = ExternalToolsService.Tools.Select(externalTool => new ToolStripMenuItem(externalTool.Title, null, (s, args) => ExecuteExternalTool(externalTool))
            {
                Enabled = HasSelectedSources
            });
            menuItem.DropDownItems.AddRange(externalToolItems.Cast<ToolStripItem>().ToArray());
        }

        /// <summary>
        /// The capture items duplicate the main menu's with the same shortcuts; UpdateInterface
        /// enables both sets together. The local list shadows the menuItems field and is not stored
        /// in it.
        /// </summary>
        private ContextMenuStrip CreateContextMenu()
        {
            var menuItems = new List<MenuItemAdapter>
            {
                (cmiCaptureToTwain = new MenuItemAdapter(MyResources.Main_ProcessToTwain, null, (s, e) => CaptureToTwain()) { ShortcutKeys = Keys.F4 }),
                (cmiCaptureToFile = new MenuItemAdapter(MyResources.Main_ProcessToFile, null, (s, e) => CaptureToFile()) { ShortcutKeys = Keys.F5 }),
                (cmiCaptureToClipboard = new MenuItemAdapter(MyResources.Main_ProcessToClipboard, null, (s, e) => CaptureToClipboard()) { ShortcutKeys = Keys.F6 }),
                new MenuItemSeparator(),
                (contextMenuActions = new MenuItemAdapter(MyResources.Main_MenuActions)),
                new MenuItemSeparator(),
                (cmiShowProperties = new MenuItemAdapter(MyResources.Main_MenuProperties, null, (s, e) => ShowItemProperties()))
            };

            var contextMenu = new ContextMenuStrip();
            // Runs alongside FileViewContextMenu_Opening, which CreateMainPanel attaches after
            // this menu is returned.
            contextMenu.Opening += (s, e) => FillActionsMenu(contextMenuActions);
            contextMenu.Items.AddRange(menuItems.Select(c => c.GetToolStripItem()).ToArray());
            return contextMenu;
        }

        private void ExecuteExternalTool(ExternalTool externalTool)
        {
            // ReSharper disable once PossibleMultipleEnumeration
            var files = SelectedFiles.Collect(browser!.SelectedItems.Select(c => c.FileSystemPath));
            ExternalToolsService.Execute(externalTool, files);
        }

        #endregion

        #region Buttons

        /// <summary>
        /// Each entry gives a caption, a click handler and a callback that stores the created
        /// button in an inherited field; most pass a settings selector to ConfigureDynamicButton to
        /// control visibility. The processing-settings button has no such selector.
        /// </summary>
        protected override List<ButtonInfo> GetButtons()
        {
            return new List<ButtonInfo>
            {
                new(MyResources.Main_ProcessToTwain, (s, e) => CaptureToTwain(), button => ConfigureDynamicButton(btnCaptureToTwain = button, s => s.ShowCaptureToTwainButton)),
                new(MyResources.Main_ProcessToFile, (s, e) => CaptureToFile(), button => ConfigureDynamicButton(btnCaptureToFile = button, s => s.ShowCaptureToFileButton)),
                new(MyResources.Main_ProcessToClipboard, (s, e) => CaptureToClipboard(), button => ConfigureDynamicButton(btnCaptureToClipboard = button, s => s.ShowCaptureToClipboardButton)),
                new(CoreResources.Main_ProcessingSettings, (s, e) => ShowProcessingSettings(), button => btnProcessingSettings = button),
                new(CoreResources.Main_Profile, (s, e) => ShowSelectProfileMenu(), button => ConfigureDynamicButton(btnSelectProfile = button, s => s.ShowProfileButton)),
                new(CoreResources.Main_Close, (s, e) => CloseMainForm(), button => ConfigureDynamicButton(btnClose = button, s => s.ShowCloseButton)),
            };
        }

        /// <summary>
        /// When both TWAIN and file buttons are visible each keeps its specific label; when only
        /// one is visible it takes the generic Main_Process label. Example: TWAIN hidden, file
        /// visible gives the file button Main_Process.
        /// </summary>
        protected override void FixCaptureButtonsText()
        {
            if(btnCaptureToTwain.Visible)
            {
                btnCaptureToTwain.HeaderText = btnCaptureToFile.Visible
                    ? MyResources.Main_ProcessToTwain
                    : MyResources.Main_Process;
            }

            if(btnCaptureToFile.Visible)
            {
                btnCaptureToFile.HeaderText = btnCaptureToTwain.Visible
                    ? MyResources.Main_ProcessToFile
                    : MyResources.Main_Process;
            }
        }

        #endregion

        /// <summary>
        /// Runs the base startup and then applies the saved or command-line display settings to the
        /// browser.
        /// </summary>
        protected override void Starting()
        {
            base.Starting();

            UpdateShowExtensions();

            // Thumbnails are turned off if either the command-line flag or the saved setting
            // disables them.
            var thumbnailMode = CommandLine.Parameters.DisableThumbnails || GuiSettings.Default.DisableThumbnails ? ThumbnailMode.TextOnly : ThumbnailMode.ThumbnailAndText;
            SetThumbnailsDisplay(thumbnailMode);

            SetImageSize(ReadImageSizeSettings());

            // Passes the browser's own view mode back in only to sync the view menu checkmarks.
            SetViewMode(browser!.ViewMode);

            // ObserveOn moves completion notifications onto the UI scheduler, so
            // OnCaptureCompleted can touch controls.
            CapturingService.Completed.ObserveOn(UIScheduler).Subscribe(OnCaptureCompleted);
        }

        protected override void Start()
        {
            base.Start();

            // The image source is connected before the folder watcher is initialized.
            imageSourceConnector.Connect();

            FolderWatcherService.Initialize();
        }

        protected override void Started()
        {
            base.Started();

            // In auto-capture mode the app captures at once if there is a file-system selection,
            // and otherwise exits instead of waiting for the user.
            if (isAutoCaptureMode)
            {
                if (HasSelectedSources)
                {
                    CaptureInCurrentMode();
                }
                else
                {
                    ExitApplication();
                }
            }
        }

        protected override void OnOptionsClick(object? sender, EventArgs e)
        {
            IOptionsService options = OptionsServiceFactory();
            // Hides the file, general and processing pages, plus any page whose class name
            // contains Voice or Informant.
            options.ExcludePages(page => page is FileOptionsPage || page is GeneralOptionsPage || page is ProcessingOptionsPage || page.GetType().Name.Contains("Voice") || page.GetType().Name.Contains("Informant"));
            options.Show();
            // Refreshed after Show returns, since the options may have changed the destination or
            // the extension display.
            UpdateFreeSpaceInfo();
            UpdateShowExtensions();
        }

        /// <summary>
        /// Deliberately empty: compact mode changes do nothing in this window.
        /// </summary>
        protected override void CompactModeChanged()
        {
        }

        protected override void UpdateInterface(bool enable)
        {
            // TWAIN capture also needs IsTwainMode; file and clipboard capture need only an
            // enabled UI and a file-system selection. Each chained assignment sets the context
            // item, button and main menu item to one value.
            bool enableAndHasSelectedSources = enable && HasSelectedSources;
            cmiCaptureToTwain!.Enabled = btnCaptureToTwain!.Enabled = miCaptureToTwain!.Enabled = enableAndHasSelectedSources && IsTwainMode;
            cmiCaptureToFile!.Enabled = btnCaptureToFile!.Enabled = miCaptureToFile!.Enabled = enableAndHasSelectedSources;
            cmiCaptureToClipboard!.Enabled = btnCaptureToClipboard!.Enabled = miCaptureToClipboard!.Enabled = enableAndHasSelectedSources;
            btnSelectProfile!.Enabled = enable;
            btnProcessingSettings!.Enabled = miProcessingSettings!.Enabled = enable;
            miOptions!.Enabled = enable;
        }

        private void PathChanged()
        {
            // In auto-capture mode the path is neither saved nor used to refresh free space.
            if (!isAutoCaptureMode)
            {
                Settings.Default.Path = browser!.Path;
                UpdateFreeSpaceInfo();
            }
        }

        private void PathDoubleClick(object? sender, EventArgs<string> e)
        {
            // A double-click starts a capture only when the selection holds file-system items; the
            // clicked path in the event is not used.
            if (HasSelectedSources)
            {
                CaptureInCurrentMode();
            }
        }

        private void UpdateSelectedImageInfo()
        {
            InfoBarUpdater.Value.Update(browser!.SelectedItemForStatus);
        }

        private void UpdateFreeSpaceInfo()
        {
            // Free space is reported for the destination directory derived from the browser's
            // absolute path.
            InfoBarUpdater.Value.UpdateFreeSpace(SettingsUtils.GetDestinationDirectory(browser!.AbsolutePath));
        }

        private void UpdateShowExtensions()
        {
            browser!.ShowExtensions = GuiSettings.Default.ShowFileExtension;
        }

        private void SelectAll()
        {
            browser!.SelectAllItems();
        }

        private void FileViewContextMenu_Opening(object? sender, CancelEventArgs e)
        {
            // The menu is suppressed when nothing is selected; Properties is enabled only for
            // exactly one item, which ShowItemProperties relies on.
            e.Cancel = !browser!.SelectedItems.Any();
            cmiShowProperties!.Enabled = browser.SelectedItems.Count() == 1;
        }

        private void ShowItemProperties()
        {
            // Single succeeds because the item is enabled only for a one-item selection.
            Win32.ShowFileProperties(browser!.SelectedItems.Single().FileSystemPath);
        }

        #region Image size and mode

        private static Size ReadImageSizeSettings()
        {
            Size size = GuiSettings.Default.ThumbnailSize;
            // IsEmpty means width and height are both zero, which means no size was saved; Medium
            // is the fallback.
            if (size.IsEmpty)
            {
                size = ThumbnailSize.Medium;
            }

            return size;
        }

        private void SetImageSize(Size imageSize)
        {
            browser!.ImageSize = imageSize;
            // The checks compare the value read back from the browser, so a size matching none of
            // the three presets leaves all of them unchecked.
            miSmallIcons!.Checked = browser.ImageSize == ThumbnailSize.Small;
            miMediumIcons!.Checked = browser.ImageSize == ThumbnailSize.Medium;
            miLargeIcons!.Checked = browser.ImageSize == ThumbnailSize.Large;

            // Written to GuiSettings.Default; there is no Save call in this method.
            GuiSettings.Default.ThumbnailSize = browser.ImageSize;
        }

        private void SetViewMode(View mode)
        {
            // The view mode only updates the browser and the checkmarks; it is not written to
            // settings.
            browser!.ViewMode = mode;
            miViewIcons!.Checked = browser.ViewMode == View.LargeIcon;
            miViewList!.Checked = browser.ViewMode == View.List;
            miViewDetails!.Checked = browser.ViewMode == View.Details;
        }

        private void ToggleThumbnailsDisplay()
        {
            // ThumbnailAndText switches to TextOnly; any other mode switches to ThumbnailAndText.
            var thumbnailMode = (browser!.ThumbnailMode == ThumbnailMode.ThumbnailAndText ? ThumbnailMode.TextOnly : ThumbnailMode.ThumbnailAndText);
            SetThumbnailsDisplay(thumbnailMode);
        }

        private void SetThumbnailsDisplay(ThumbnailMode thumbnailMode)
        {
            browser!.ThumbnailMode = thumbnailMode;

            // The menu item is a disable option, so it is checked when thumbnails are off, and the
            // same flag is saved for the next start.
            var thumbnailsDisabled = thumbnailMode == ThumbnailMode.TextOnly;
            miNoThumbnails!.Checked = thumbnailsDisabled;
            GuiSettings.Default.DisableThumbnails = thumbnailsDisabled;
        }

        #endregion

        /// <summary>
        /// Maps a browser drag-and-drop effect to a file operation; only Copy and Move are
        /// accepted, and any other value, including combined flags, throws
        /// InvalidOperationException.
        /// </summary>
        private void OnFileOperation(object? sender, FileOperationEventArgs e)
        {
            FileOperation operation;
            switch (e.Operation)
            {
                case DragDropEffects.Copy:
                    operation = FileOperation.Copy;
                    break;
                case DragDropEffects.Move:
                    operation = FileOperation.Move;
                    break;
                default:
                    throw new InvalidOperationException(string.Format("Invalid file operation: {0}", Enum.GetName(typeof(DragDropEffects), e.Operation)));
            }

            FileSystemService.DoFileOperation(e.Files, e.Target, operation);
        }

        /// <summary>
        /// Saves immediately, so the choice persists even if the app closes abnormally later; then
        /// exactly one of the five orientation items is checked.
        /// </summary>
        private void SetOrientation(inPhoto.PhotoProcessor.Parameters.Orientation orientation)
        {
            Settings.Default.Orientation = orientation;
            Settings.Default.Save();

            miUseOrientationTag!.Checked = Settings.Default.Orientation == inPhoto.PhotoProcessor.Parameters.Orientation.UseTag;
            miRotate90Left!.Checked = Settings.Default.Orientation == inPhoto.PhotoProcessor.Parameters.Orientation.Rotate90Left;
            miRotate90Right!.Checked = Settings.Default.Orientation == inPhoto.PhotoProcessor.Parameters.Orientation.Rotate90Right;
            miRotate180!.Checked = Settings.Default.Orientation == inPhoto.PhotoProcessor.Parameters.Orientation.Rotate180;
            miRotateNone!.Checked = Settings.Default.Orientation == inPhoto.PhotoProcessor.Parameters.Orientation.DontRotate;
        }

        /// <summary>
        /// OnCaptureBefore disables the UI and stops the browser. If parameters are invalid or an
        /// exception occurs before Capture is reached, the finally block restores the UI. Once
        /// captureStarted is true, the UI is left disabled for the capture completion path.
        /// </summary>
        protected override void CaptureImage(ICaptureDestination destination)
        {
            var captureStarted = false;
            try
            {
                OnCaptureBefore();

                var parameters = PrepareCaptureParameters(destination);
                if (!parameters.IsValid)
                    return;

                // Set before Capture is called, so an exception thrown by Capture itself does not
                // trigger OnCaptureAfter here.
                captureStarted = true;
                CapturingService.Capture(parameters.Files, parameters.Target);
            }
            finally
            {
                if (!captureStarted)
                {
                    OnCaptureAfter();
                }
            }
        }

        private ICaptureParameters PrepareCaptureParameters(ICaptureDestination destination)
        {
            // Unlike HasSelectedSources, this does not filter on IsFileSystem; the factory
            // receives the path of every selected item.
            IEnumerable<string> files = browser!.SelectedItems.Select(c => c.FileSystemPath);
            return CaptureParametersFactory.Create(destination, files);
        }

        protected override void OnCaptureBefore()
        {
            // Capturing is signalled, the UI disabled and the browser stopped, in that order;
            // OnCaptureAfter undoes these steps in reverse.
            isCapturing.OnNext(true);
            UpdateInterface(false);
            browser!.Stop();
        }

        protected override void OnCaptureAfter()
        {
            browser!.Start();
            UpdateInterface(true);
            isCapturing.OnNext(false);
        }
    }
}
