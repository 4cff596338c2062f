/*
 * Opens the main window through factories that the application's container supplies, runs the
 * Windows Forms loop, and calls the static Check hook once the window is first shown.
 * Application.Run blocks until the window closes, so each test's Check must end by closing it,
 * through the Exit menu item or Close, or the test never returns. The tests cover the saved
 * folder, menus, buttons and settings saved on exit, hiding to the tray under a real window
 * manager, and a settings round trip.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Mars.Common;
using Mars.inPhoto.Core;
using Mars.inPhoto.Core.UI;
using Mars.inPhoto.PhotoProcessor.Gui.Browser;
using Xunit;
using Application = Mars.inPhoto.PhotoProcessor.Gui.Application;
using CoreSettings = Mars.inPhoto.Core.Properties.Settings;
using Settings = Mars.inPhoto.PhotoProcessor.Properties.Settings;

namespace IDPhotoProcessor.Tests
{
    /// <summary>
    /// Opens the main window from the container the application builds, the way Bootstrapper
    /// does, and records what it shows.
    /// </summary>
    public class WindowBootstrapper : IBootstrapper
    {
        /// <summary>
        /// Static so a test can set it before Run&lt;WindowBootstrapper&gt; creates the
        /// bootstrapper. The default does nothing.
        /// </summary>
        public static Action<MainForm> Check = form => { };
        private readonly ApplicationInformation appInfo;
        private readonly Func<IMainForm> formFactory;
        private readonly Func<IMainFormPresenter> presenterFactory;

        public WindowBootstrapper(ApplicationInformation appInfo, Func<IMainForm> formFactory, Func<IMainFormPresenter> presenterFactory)
        {
            this.appInfo = appInfo;
            this.formFactory = formFactory;
            this.presenterFactory = presenterFactory;
        }

        public void Run()
        {
            // The application info is initialized before the form is created. The presenter is
            // attached and the Shown handler is added before Run, which is what shows the form.
            appInfo.Initialize();
            var form = (MainForm)formFactory();
            presenterFactory().SetMainForm(form);
            form.Shown += (s, e) => Check(form);
            System.Windows.Forms.Application.Run(form);
        }
    }

    public class StartTests
    {
        public StartTests() => TestEnvironment.Init();

        [Fact]
        public void Window_opens_on_the_saved_folder_with_its_menus_and_buttons_and_exit_saves_the_settings()
        {
            var folder = TestEnvironment.NewFolder();
            TestEnvironment.NewFile(folder, "face.jpg");
            // The folder is stored as a file URI, while the window is expected to report it as a
            // plain path.
            Settings.Default.Path = new Uri(folder).AbsoluteUri;
            Settings.Default.ExtensionsFilter = null;
            string[] menus = null, buttons = null;
            string shownFolder = null;
            WindowBootstrapper.Check = form =>
            {
                // Menu items with no Text are identified by their tooltip.
                menus = form.MainMenu.Items.OfType<ToolStripMenuItem>().Select(i => i.Text ?? i.ToolTipText).ToArray();
                buttons = form.RightPanel.Controls.Cast<Control>().Where(c => c.Visible).Select(c => c.Text).Reverse().ToArray();
                shownFolder = form.MainPanel.Controls.OfType<ImageBrowser>().Single().CurrentFolder.FileSystemPath;
                var file = (ToolStripMenuItem)form.MainMenu.Items[0];
                file.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Exit").PerformClick();
            };

            new Application().Run<WindowBootstrapper>(new string[0]);

            Assert.Equal(folder, shownFolder);
            Assert.Equal(new[] { "File", "Explorer", "Image", "Process", "Admin", "Help" }, menus);
            Assert.Equal(new[] { "Twain", "File", "Clipboard", "Processing settings", "Profile", "Close" }, buttons);
            var saved = Mars.Common.Profiles.CoreSettingsProvider.Load(Path.Combine(AppInfo.DataDirectory, "PhotoProcessorGui.config"));
            Assert.Equal("96, 96", saved["ThumbnailSize"]);
        }

        [Fact]
        public void Minimizing_hides_to_the_tray_only_with_the_setting_and_the_tray_menu_brings_the_window_back()
        {
            var seen = new System.Collections.Generic.List<string>();
            WindowBootstrapper.Check = form =>
            {
                // Minimizing is the window manager's work: each step waits for it.
                void See() => seen.Add($"{form.WindowState} {form.Visible} {form.TrayIcon.Visible}");
                // Each timer tick runs one step. Every step after the first records the state left
                // by the previous step, which gives the window manager 700 ms to act. Minimizing
                // with HideToTray on hides the window and shows the tray icon. The tray menu
                // restores it. With the setting off, the window stays visible when minimized.
                var steps = new Action[]
                {
                    () => form.WindowState = FormWindowState.Minimized,
                    () => { See(); form.TrayMenu.Items[0].PerformClick(); },
                    () => { See(); CoreSettings.Default.HideToTray = false; form.WindowState = FormWindowState.Minimized; },
                    () => { See(); form.Close(); }
                };
                var step = 0;
                // A Windows Forms timer, so every step runs on the UI thread.
                var timer = new Timer { Interval = 700 };
                timer.Tick += (s, e) =>
                {
                    // The timer stops before the last step (the close) runs, so the step index
                    // never passes the end of the array.
                    if (step == steps.Length - 1) timer.Stop();
                    steps[step++]();
                };
                timer.Start();
            };
            CoreSettings.Default.HideToTray = true;

            // The window manager's stderr is redirected to keep its output out of the test log.
            // The one-second sleep gives it time to start before the window opens.
            using (var windowManager = Process.Start(new ProcessStartInfo("openbox") { UseShellExecute = false, RedirectStandardError = true }))
            {
                System.Threading.Thread.Sleep(1000);
                try
                {
                    new Application().Run<WindowBootstrapper>(new string[0]);
                }
                finally
                {
                    windowManager.Kill();
                }
            }

            Assert.Equal(new[] { "Minimized False True", "Normal True False", "Minimized True False" }, seen);
        }

        [Fact]
        public void Settings_written_by_one_run_are_read_by_the_next()
        {
            Settings.Default.Destination = "/results";
            Settings.Default.Overwrite = 2;
            Settings.Default.Save();

            // A fresh Settings instance reads back what Save stored. PlaceInSource was not set
            // here and is expected to read as true.
            var nextRun = new Settings();
            Assert.Equal("/results", nextRun.Destination);
            Assert.Equal(2, nextRun.Overwrite);
            Assert.True(nextRun.PlaceInSource);
        }
    }
}
