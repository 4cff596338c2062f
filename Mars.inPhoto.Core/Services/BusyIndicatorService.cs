namespace Mars.inPhoto.Core.Services
{
    using System;
    using System.Reactive.Disposables;
    using System.Windows.Forms;
    using Common.Progress;

    /// <summary>
    /// Shows a message or a small form over the main window while work runs.
    /// </summary>
    public class BusyIndicatorService : IBusyIndicatorService
    {
        private Control parent;

        public void SetParent(Control parent) => this.parent = parent;

        public IDisposable Show(string message) => new BusyIndicator(parent, BusyIndicator.CreateMessage(message), true);

        public IDisposable Show(Form form) => new BusyIndicator(parent, form, false);
    }

    /// <summary>
    /// The console program has no window to show anything over.
    /// </summary>
    public class NullBusyIndicator : IBusyIndicatorService
    {
        public void SetParent(Control parent)
        {
        }

        public IDisposable Show(string message)
        {
            Console.WriteLine(message);
            return Disposable.Empty;
        }

        public IDisposable Show(Form form) => Disposable.Empty;
    }

    /// <summary>
    /// The progress of a batch: count text, bar, taskbar state, and Cancel.
    /// </summary>
    public interface IProgressFormService
    {
        event EventHandler Canceled;
        void Show();
        void Hide();
        void SetText(string text);
        void SetProgress(int value);
        void SetProgressLimit(int value);
        void NotifyError();
    }
}
