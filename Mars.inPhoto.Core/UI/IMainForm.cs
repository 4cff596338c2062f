/*
 * Main window contract that exposes WinForms members: visibility, handle, icon, title, active
 * control, cursor, and lifecycle and resize events. It also exposes the main menu, tray icon and
 * menu, and panels. It extends a saveable-form contract and adds status text, compact mode,
 * wait-cursor reset and locking.
 */
namespace Mars.inPhoto.Core.UI
{
    using System;
    using System.Drawing;
    using Common.FormState;
    using System.Windows.Forms;

    public interface IMainForm : ISaveableForm
    {
        bool Visible { get; }

        IntPtr Handle { get; }

        bool IsHandleCreated { get; }

        Icon Icon { get; set; }

        string Text { get; set; }

        Control ActiveControl { get; set; }

        bool UseWaitCursor { get; set; }

        event EventHandler Load;

        event EventHandler Shown;

        event FormClosingEventHandler FormClosing;

        event FormClosedEventHandler FormClosed;

        event EventHandler VisibleChanged;

        event EventHandler SizeChanged;

        event EventHandler ResizeBegin;

        event EventHandler Resize;

        event EventHandler ResizeEnd;

        void Show();

        void Hide();

        void Close();

        MenuStrip MainMenu { get; }

        NotifyIcon TrayIcon { get; }

        ContextMenuStrip TrayMenu { get; }

        Panel MainPanel { get; }

        Panel RightPanel { get; }

        Panel MiddlePanel { get; }

        Panel BottomPanel { get; }

        void UpdateStatus(string status);

        void SetCompactMode(bool compactModeOn);

        void ResetWaitCursor();

        void SetLocked(bool locked);
    }
}
