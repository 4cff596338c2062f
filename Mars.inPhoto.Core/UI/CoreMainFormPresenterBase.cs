/*
 * Drives the shared main window. SetMainForm runs once and wires everything: it reads the command
 * line into the auto-capture and TWAIN flags, builds the panel, menus and right-hand buttons
 * through the application's abstract hooks, and hooks the form's Load, Shown, Resize and
 * FormClosing events. Services are fetched through the factory properties at each use, so every
 * property must be set before SetMainForm. The capture commands hand a destination to the
 * application's CaptureImage, and OnCaptureCompleted decides whether the application then closes.
 * Calls from other copies arrive through the public message methods, which queue their work on
 * UIScheduler.
 */
namespace Mars.inPhoto.Core.UI
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Reactive.Concurrency;
    using System.Reactive.Linq;
    using System.Reactive.Subjects;
    using System.Windows.Forms;
    using CaptureDestinations;
    using CommandLine;
    using Common.Logging;
    using Common.Profiles;
    using Messaging;
    using Options;
    using Processing;
    using Profiles;
    using Services;
    using Settings = Properties.Settings;

    /// <summary>
    /// The main window's behaviour shared by the applications: its life (Starting when the form
    /// loads, Start and Started when it shows), the menu and buttons an application builds, the
    /// capture commands, the dialogs of the shared services, and the messages of other copies.
    /// </summary>
    [ServiceMeta(Shared = true)]
    public abstract class CoreMainFormPresenterBase : IMainFormPresenter, IMessageHandler, IUIUpdater, IApplicationStateManager, IService
    {
        /// <summary>
        /// Each entry pairs a button with a predicate over the core settings; UpdateDynamicButtons
        /// re-runs every predicate, so a button registered here keeps following its setting.
        /// </summary>
        private readonly List<Tuple<ButtonInfo, Func<Settings, bool>>> dynamicButtons = new List<Tuple<ButtonInfo, Func<Settings, bool>>>();

        /// <summary>
        /// Stays unset until SetMainForm, so any member that touches the form must not run before
        /// it.
        /// </summary>
        protected IMainForm mainForm = null!;
        protected List<MenuItemAdapter> menuItems = new List<MenuItemAdapter>();
        /// <summary>
        /// The application may create any of these in BuildMainMenu or GetButtons. Most uses check
        /// for null, but the lock-on-exit subscription assumes miLockOnExit exists, and
        /// ShowSelectProfileMenu assumes btnSelectProfile exists.
        /// </summary>
        protected MenuItemAdapter? miOptions, miProcessingSettings, miCaptureToTwain, miCaptureToFile, miCaptureToClipboard;
        protected MenuItemAdapter? miAdminLockSettings, miLockOnExit, miAdminPassword, miNewProfile, miUpdateProfile, miProfileManager;
        protected ButtonInfo? btnCaptureToTwain, btnCaptureToFile, btnCaptureToClipboard, btnProcessingSettings, btnSelectProfile, btnClose;
        /// <summary>
        /// Starts false, so the first UpdateInterface enables the interface; its current value is
        /// read on each update.
        /// </summary>
        protected readonly BehaviorSubject<bool> isCapturing = new BehaviorSubject<bool>(false);
        protected IImageSourceConnector imageSourceConnector = null!;
        /// <summary>
        /// Set from the command line's Process flag. It makes Started select the source and skip
        /// the update check, and makes OnCaptureCompleted close after any result.
        /// </summary>
        protected bool isAutoCaptureMode;
        /// <summary>
        /// Set by Activate so the Resize that Show raises while the window is still minimized does
        /// not send it back to the tray.
        /// </summary>
        private bool restoring;

        public IScheduler UIScheduler { get; set; } = null!;
        public Icon AppIcon { get; set; } = null!;
        public ICommandLineService<CommandLineParameters> CommandLineService { get; set; } = null!;
        public Func<bool, string, IImageSourceConnector> ImageSourceConnectorFactory { get; set; } = null!;
        /// <summary>
        /// Each entry is saved on FormClosing; with the empty default, nothing is saved.
        /// </summary>
        public ModuleAppSettings[] ModulesSettings { get; set; } = new ModuleAppSettings[0];
        public IAutoCaptureSource? AutoCaptureSource { get; set; }
        public Func<IOptionsService> OptionsServiceFactory { get; set; } = null!;
        public Func<IHelpService> HelpServiceFactory { get; set; } = null!;
        public Func<IUpdaterService> UpdaterServiceFactory { get; set; } = null!;
        public Func<IAboutService> AboutServiceFactory { get; set; } = null!;
        public Func<IAuthorizationService> AuthorizationServiceFactory { get; set; } = null!;
        public Func<IProfilesUI> ProfilesUIFactory { get; set; } = null!;
        public Func<FileCaptureDestination> FileDestinationFactory { get; set; } = null!;
        public Func<ClipboardCaptureDestination> ClipboardDestinationFactory { get; set; } = null!;
        public Func<TwainCaptureDestination> TwainDestinationFactory { get; set; } = null!;

        /// <summary>
        /// Comes from the command line. SetTwainMode can turn it on later, and nothing in this
        /// class turns it off.
        /// </summary>
        protected bool IsTwainMode { get; private set; }

        protected abstract bool IsCaptureEnabled { get; }

        public void SetMainForm(IMainForm form)
        {
            mainForm = form;
            form.Text = Common.AppInfo.ProductName;
            form.Icon = AppIcon;
            var parameters = CommandLineService.Parameters;
            isAutoCaptureMode = parameters.Process;
            IsTwainMode = parameters.Twain;
            // Built before CreateMainPanel runs, so the application's panel can already use the
            // connector.
            imageSourceConnector = ImageSourceConnectorFactory(isAutoCaptureMode, parameters.Source);

            form.MainPanel.Controls.Add(CreateMainPanel());
            BuildMainMenu();
            // Must follow BuildMainMenu, because it searches menuItems for the Admin menu that
            // BuildMainMenu creates.
            AddAdminItems();
            CreateButtons();

            var auth = AuthorizationServiceFactory();
            // Each lock change re-runs UpdateInterface, which turns the settings and profile
            // commands off or on to match.
            auth.LockedModeChanged.Subscribe(locked => UpdateInterface());
            auth.LockOnExitChanged.Subscribe(lockOnExit => miLockOnExit!.Checked = lockOnExit);
            form.TrayIcon.Icon = AppIcon;
            form.TrayIcon.Text = Common.AppInfo.ProductName;
            form.TrayIcon.DoubleClick += (s, e) => Activate();
            form.TrayMenu.Items.Add(Common.AppInfo.ProductName, null, (s, e) => Activate());
            form.TrayMenu.Items.Add(Properties.Resources.Main_MenuExit, null, OnExitClick);
            // Resize fires for every size change; HideToTray acts only when the window is
            // minimized.
            form.Resize += (s, e) => HideToTray();
            // Load comes before Shown, so dynamic button visibility is applied before the window
            // first appears, and Start and Started run once it is visible.
            form.Load += (s, e) => Starting();
            form.Shown += (s, e) =>
            {
                Start();
                Started();
            };
            // Every close passes through here, ExitApplication included. The authorization service
            // handles the exit before module settings are saved.
            form.FormClosing += (s, e) =>
            {
                AuthorizationServiceFactory().HandleApplicationExit();
                SaveSettings();
            };
        }

        #region Application overrides

        /// <summary>
        /// SetMainForm calls CreateMainPanel, then BuildMainMenu, then GetButtons through
        /// CreateButtons. FixCaptureButtonsText runs after each visibility refresh, and
        /// UpdateInterface(bool) receives whether no capture is running.
        /// </summary>
        protected abstract Control CreateMainPanel();
        protected abstract void BuildMainMenu();
        protected abstract List<ButtonInfo> GetButtons();
        protected abstract void FixCaptureButtonsText();
        protected abstract void UpdateInterface(bool enable);
        protected abstract void CaptureImage(ICaptureDestination destination);
        protected abstract void OnCaptureBefore();
        protected abstract void OnCaptureAfter();
        protected abstract void CompactModeChanged();

        protected virtual void Starting()
        {
            Log.Info("Main form starting");
            UpdateDynamicButtons();
        }

        /// <summary>
        /// Empty hook that runs on Shown, between Start-up and Started.
        /// </summary>
        protected virtual void Start()
        {
        }

        /// <summary>
        /// An auto-capture run shows and selects its source first, for the application to
        /// process it.
        /// </summary>
        protected virtual void Started()
        {
            if (isAutoCaptureMode)
            {
                // Does nothing when no AutoCaptureSource is registered.
                AutoCaptureSource?.Select(CommandLineService.Parameters.Source);
            }
            UpdateInterface();
            if (!isAutoCaptureMode)
            {
                // The automatic update check, once the window shows.
                UIScheduler.Schedule(() => UpdaterServiceFactory().CheckUpdate(true));
            }
            Log.Info("Main form started");
        }

        #endregion

        /// <summary>
        /// The lock and password items the application made go first in its Admin menu.
        /// </summary>
        private void AddAdminItems()
        {
            // The menu is found by its displayed text, so the application's Admin item must carry
            // exactly that resource string; with no match, none of the admin items are added.
            var admin = menuItems.FirstOrDefault(m => m.GetToolStripItem().Text == Properties.Resources.Main_MenuAdmin);
            if (admin == null) return;
            // Example: with only miLockOnExit and miAdminPassword made and three items already in
            // Admin, the list becomes lock-on-exit, password and a separator at indexes 0 to 2,
            // and the existing items move to 3 to 5.
            var items = new[] { miAdminLockSettings, miLockOnExit, miAdminPassword }.Where(i => i != null).ToList();
            // A separator is added only when both the new items and the existing ones are present.
            if (items.Count > 0 && admin.Items.Count > 0) items.Add(new MenuItemSeparator());
            for (var i = 0; i < items.Count; i++)
            {
                // The insert goes through MenuItemCollection.InsertItem, which also puts the tool
                // strip item into the drop-down at the same index.
                admin.Items.Insert(i, items[i]);
            }
        }

        #region Buttons

        private void CreateButtons()
        {
            // Docked to the top, the last added button stands first: add them in reverse.
            var buttons = GetButtons();
            // Enumerable.Reverse leaves the list itself in order for the Configure pass;
            // List.Reverse would reorder it in place.
            foreach (var button in Enumerable.Reverse(buttons))
            {
                mainForm.RightPanel.Controls.Add(button.Button);
            }
            foreach (var button in buttons)
            {
                // Runs after every button is on the panel, in GetButtons order, so a callback can
                // change any button.
                button.Configure?.Invoke(button);
            }
        }

        /// <summary>
        /// The button is shown while the setting says so; the settings are read again after the
        /// options dialog.
        /// </summary>
        protected void ConfigureDynamicButton(ButtonInfo button, Func<Settings, bool> isVisible)
        {
            dynamicButtons.Add(Tuple.Create(button, isVisible));
            // Visibility is applied at once; UpdateDynamicButtons applies it again whenever
            // settings may have changed.
            button.Visible = isVisible(Settings.Default);
        }

        protected void UpdateDynamicButtons()
        {
            foreach (var dynamicButton in dynamicButtons)
            {
                dynamicButton.Item1.Visible = dynamicButton.Item2(Settings.Default);
            }
            // Button text is fixed after visibility changes, because the application adjusts
            // capture button text to the visible set.
            FixCaptureButtonsText();
        }

        #endregion

        #region Interface state

        /// <summary>
        /// Enables what may run now; in locked mode the settings and profile commands stay
        /// disabled, and unlocking gives the profile commands back.
        /// </summary>
        public void UpdateInterface()
        {
            // The application's own enabling runs first; the lock rules below then override the
            // affected items.
            UpdateInterface(!isCapturing.Value);
            var locked = AuthorizationServiceFactory().LockedMode;
            // Profile items follow the lock both ways. Options, processing settings and their
            // buttons are only forced off while locked; on unlock their state comes from
            // UpdateInterface(bool).
            foreach (var item in new[] { miNewProfile, miUpdateProfile, miProfileManager })
            {
                if (item != null) item.Enabled = !locked;
            }
            if (locked)
            {
                foreach (var item in new[] { miOptions, miProcessingSettings })
                {
                    if (item != null) item.Enabled = false;
                }
                foreach (var button in new[] { btnProcessingSettings, btnSelectProfile })
                {
                    if (button != null) button.Enabled = false;
                }
            }
            if (miAdminLockSettings != null) miAdminLockSettings.Checked = locked;
            mainForm.SetLocked(locked);
        }

        #endregion

        #region Capture

        /// <summary>
        /// Each capture gets its destination from the factory at the moment of the call.
        /// </summary>
        protected void CaptureToFile() => CaptureImage(FileDestinationFactory());

        protected void CaptureToClipboard() => CaptureImage(ClipboardDestinationFactory());

        protected void CaptureToTwain() => CaptureImage(TwainDestinationFactory());

        /// <summary>
        /// Started by the TWAIN bridge, results go to it; otherwise to files.
        /// </summary>
        protected void CaptureInCurrentMode()
        {
            if (IsTwainMode) CaptureToTwain();
            else CaptureToFile();
        }

        /// <summary>
        /// Undoes OnCaptureBefore; an auto-capture run, or a result that asks for it, then closes
        /// the application.
        /// </summary>
        protected virtual void OnCaptureCompleted(CaptureResult result)
        {
            OnCaptureAfter();
            // Example: in an interactive run, a Success result with CloseOnCapture off keeps the
            // window open; the same result with CloseOnCapture on closes it.
            if (isAutoCaptureMode || result == CaptureResult.CloseApp ||
                (result == CaptureResult.Success && Settings.Default.CloseOnCapture))
            {
                ExitApplication();
            }
        }

        #endregion

        #region Commands

        protected virtual void OnOptionsClick(object? sender, EventArgs e)
        {
            // Dynamic buttons are refreshed whatever Show returns, whereas ShowProcessingSettings
            // refreshes them only when Show returns true.
            OptionsServiceFactory().Show();
            UpdateDynamicButtons();
        }

        protected void ShowProcessingSettings()
        {
            if (OptionsServiceFactory().Show())
            {
                UpdateDynamicButtons();
            }
        }

        protected void OnExitClick(object? sender, EventArgs e) => ExitApplication();

        protected void CloseMainForm() => ExitApplication();

        protected void ToggleLockedMode() => AuthorizationServiceFactory().ToggleLockedMode();

        protected void ToggleBlockOnExit() => AuthorizationServiceFactory().ToggleLockOnExit();

        protected void ChangePassword() => AuthorizationServiceFactory().ChangePassword();

        protected void NewProfile() => ProfilesUIFactory().NewProfile();

        protected void UpdateProfile() => ProfilesUIFactory().ShowUpdateProfile();

        protected void ShowProfileManager() => ProfilesUIFactory().ShowManager();

        protected void ShowSelectProfileMenu()
        {
            var button = btnSelectProfile!.Button;
            // The drop-down opens at the button's bottom-left corner, converted to screen
            // coordinates.
            ProfilesUIFactory().ShowSelectProfileMenu(button.PointToScreen(new Point(0, button.Height)));
        }

        /// <summary>
        /// Closes the main window, which ends the application; settings are saved on the way.
        /// </summary>
        protected void ExitApplication()
        {
            Log.Info("Exiting application");
            // Close raises FormClosing, where the authorization exit and SaveSettings run.
            mainForm.Close();
        }

        public void Exit() => ExitApplication();

        /// <summary>
        /// Every module's settings, the core's among them.
        /// </summary>
        private void SaveSettings()
        {
            foreach (var module in ModulesSettings)
            {
                // Saved in array order, one module after another.
                module.ModuleSettings.Save();
            }
        }

        #endregion

        /// <summary>
        /// With "Hide to tray" on, the minimized window leaves for the tray icon; Activate brings
        /// it back (showing it raises Resize while it is still minimized, which is not a minimize).
        /// </summary>
        private void HideToTray()
        {
            // The cast assumes the IMainForm is a Form. Nothing happens while restoring, when the
            // setting is off, or when the window is not minimized.
            if (restoring || !Settings.Default.HideToTray || ((Form)mainForm).WindowState != FormWindowState.Minimized) return;
            mainForm.Hide();
            // The tray icon shows only while the window is hidden; Activate hides it again.
            mainForm.TrayIcon.Visible = true;
        }

        #region Messages of other copies

        public void Activate() => OnUIThread(() =>
        {
            var form = (Form)mainForm;
            mainForm.TrayIcon.Visible = false;
            restoring = true;
            form.Show();
            // A window restored from the tray may still be minimized, so it is set back to normal.
            if (form.WindowState == FormWindowState.Minimized) form.WindowState = FormWindowState.Normal;
            restoring = false;
            form.Activate();
            form.BringToFront();
        });

        /// <summary>
        /// Another copy was started to process a source: this window shows, selects and
        /// processes it, and stays open.
        /// </summary>
        public virtual void Capture(string source) => OnUIThread(() =>
        {
            // isAutoCaptureMode is not set here, so the capture runs through CaptureInCurrentMode
            // like a button press, and OnCaptureCompleted decides by result and settings alone.
            Activate();
            AutoCaptureSource?.Select(source);
            CaptureInCurrentMode();
        });

        public void Shutdown() => OnUIThread(ExitApplication);

        public void SetTwainMode() => OnUIThread(() =>
        {
            // From here on, CaptureInCurrentMode sends results to TWAIN for the rest of the run.
            IsTwainMode = true;
            UpdateInterface();
        });

        public void SetCompactMode(bool isCompactMode) => OnUIThread(() =>
        {
            mainForm.SetCompactMode(isCompactMode);
            // The application reacts only after the form has hidden or shown the button panel.
            CompactModeChanged();
        });

        /// <summary>
        /// Every message method goes through this, so its work runs where UIScheduler runs it
        /// rather than in the caller's context.
        /// </summary>
        private void OnUIThread(Action action) => UIScheduler.Schedule(action);

        #endregion
    }
}
