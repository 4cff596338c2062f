namespace Mars.inPhoto.Core.Services
{
    using System;

    /// <summary>
    /// The console program's progress: the count lines on the console; there is no Cancel.
    /// </summary>
    public class ConsoleProgress : IProgressFormService
    {
        public event EventHandler Canceled = (s, e) => { };

        public void Show()
        {
        }

        public void Hide()
        {
        }

        public void SetText(string text) => Console.WriteLine(text);

        public void SetProgress(int value)
        {
        }

        public void SetProgressLimit(int value)
        {
        }

        public void NotifyError() => Console.WriteLine("Error");
    }
}
