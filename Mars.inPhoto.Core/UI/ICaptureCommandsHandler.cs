/*
 * Capture commands to a file, TWAIN or the clipboard, with observables for capture state and
 * completion. File and TWAIN have enable flags; the clipboard command has none.
 */
namespace Mars.inPhoto.Core.UI
{
    using System;
    using System.Reactive;

    /// <summary>
    /// Defines members for handling capture commands.
    /// </summary>
    public interface ICaptureCommandsHandler
    {
        IObservable<bool> IsCapturing { get; }

        IObservable<Unit> CaptureCompleted { get; }

        void CaptureToFile();

        bool IsCaptureToFileEnabled { get; }

        void CaptureToTwain();

        bool IsCaptureToTwainEnabled { get; }

        void CaptureToClipboard();
    }
}
