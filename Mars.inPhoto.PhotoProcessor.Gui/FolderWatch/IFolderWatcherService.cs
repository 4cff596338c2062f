namespace Mars.inPhoto.PhotoProcessor.Gui.FolderWatch
{
    using System;
    using Core;

    /// <summary>
    /// Watches the configured folder and hands each new photo on for processing.
    /// </summary>
    [ServiceMeta(Shared = true)]
    public interface IFolderWatcherService : IService, IDisposable
    {
        bool IsRunning { get; }
        int FilesInQueue { get; }

        /// <summary>
        /// Starts watching when the settings say to start with the program.
        /// </summary>
        void Initialize();
        void Start();
        void Stop();
    }

    /// <summary>
    /// Processes photos one after another, in the order they were sent.
    /// </summary>
    public interface IImageSenderService : IService, IDisposable
    {
        int FilesInQueue { get; }
        void SendImage(string path);
        void Stop();
    }
}
