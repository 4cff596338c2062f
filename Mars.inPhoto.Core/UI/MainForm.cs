/*
 * Builds the main window entirely in code and exposes its panels, menus, tray icon and status
 * labels for the presenter and the info bar to fill. The add order below gives the menu the top
 * edge and the status strip the bottom, with the bottom and middle panels above the strip, the
 * button panel on the right and the main panel filling the rest. UpdateStatus may be called from
 * any thread, while the other members touch controls directly and so belong on the UI thread.
 */
namespace Mars.inPhoto.Core.UI
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using InfoBar;

    /// <summary>
    /// The main window: menu on top, the application's panel in the middle, the big buttons on
    /// the right and the info bar at the bottom; a tray icon with its menu.
    /// </summary>
    [ServiceMeta(Shared = true, RegisterSelf = true)]
    public class MainForm : Form, IMainForm, IInfoBarControls, IService
    {
        /// <summary>
        /// Spring makes the status text take the leftover width, which pushes the other labels to
        /// the right.
        /// </summary>
        private readonly ToolStripStatusLabel statusText = new ToolStripStatusLabel { Spring = true, TextAlign = ContentAlignment.MiddleLeft };
        /// <summary>
        /// Hidden until SetLocked(true); the presenter calls SetLocked on every interface update.
        /// </summary>
        private readonly ToolStripStatusLabel lockedStatus = new ToolStripStatusLabel { Text = "Locked", Visible = false };

        public MainForm()
        {
            MainMenu = new MenuStrip { Dock = DockStyle.Top };
            MainPanel = new Panel { Dock = DockStyle.Fill };
            RightPanel = new Panel { Dock = DockStyle.Right, Width = 160, Padding = new Padding(4) };
            MiddlePanel = new Panel { Dock = DockStyle.Bottom, AutoSize = true };
            BottomPanel = new Panel { Dock = DockStyle.Bottom, AutoSize = true };
            ShotSizeStatus = new ToolStripStatusLabel { BorderSides = ToolStripStatusLabelBorderSides.Left };
            PreviewSizeStatus = new ToolStripStatusLabel { BorderSides = ToolStripStatusLabelBorderSides.Left };
            PreviewScaleStatus = new ToolStripStatusLabel { BorderSides = ToolStripStatusLabelBorderSides.Left };
            // Hidden until another part of the program shows it through IInfoBarControls.
            BatteryLevelStatus = new ToolStripStatusLabel { Visible = false };
            var statusStrip = new StatusStrip();
            statusStrip.Items.AddRange(new ToolStripItem[] { statusText, ShotSizeStatus, PreviewSizeStatus, PreviewScaleStatus, BatteryLevelStatus, lockedStatus });
            TrayMenu = new ContextMenuStrip();
            // The presenter adds the menu items and toggles the icon's visibility as the window
            // goes to the tray and comes back.
            TrayIcon = new NotifyIcon { ContextMenuStrip = TrayMenu };

            // Docked controls are laid out from the last added to the first.
            Controls.Add(MainPanel);
            Controls.Add(RightPanel);
            Controls.Add(MiddlePanel);
            Controls.Add(BottomPanel);
            Controls.Add(statusStrip);
            Controls.Add(MainMenu);
            MainMenuStrip = MainMenu;
            ClientSize = new Size(900, 600);
            MinimumSize = new Size(500, 350);
            StartPosition = FormStartPosition.CenterScreen;
            // Hides the icon when the window closes, so it does not stay in the notification area
            // after the window is gone.
            FormClosed += (s, e) => TrayIcon.Visible = false;
        }

        public MenuStrip MainMenu { get; }
        public NotifyIcon TrayIcon { get; }
        public ContextMenuStrip TrayMenu { get; }
        public Panel MainPanel { get; }
        public Panel RightPanel { get; }
        public Panel MiddlePanel { get; }
        public Panel BottomPanel { get; }

        public ToolStripItem ShotSizeStatus { get; }
        public ToolStripItem PreviewSizeStatus { get; }
        public ToolStripItem PreviewScaleStatus { get; }
        public ToolStripItem BatteryLevelStatus { get; }

        public void UpdateStatus(string status)
        {
            // From another thread, the update is posted with BeginInvoke and is not waited for;
            // this needs the window handle to exist.
            if (InvokeRequired) BeginInvoke(new Action(() => statusText.Text = status));
            else statusText.Text = status;
        }

        /// <summary>
        /// Compact mode leaves only the application's panel: no buttons.
        /// </summary>
        public void SetCompactMode(bool compactModeOn)
        {
            RightPanel.Visible = !compactModeOn;
        }

        public void ResetWaitCursor()
        {
            // Both are reset, so neither the wait flag nor an explicitly set cursor survives.
            UseWaitCursor = false;
            Cursor = Cursors.Default;
        }

        public void SetLocked(bool locked)
        {
            lockedStatus.Visible = locked;
        }
    }
}
