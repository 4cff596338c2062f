/*
 * Disposable camera contract, started, stopped and paused by method calls, which reports each
 * frame and playback start or end through events.
 */
namespace Mars.inPhoto.Core
{
    using System;

    public interface ICamera : IDisposable
    {
        string ID { get; }

        string DisplayName { get; }

        bool IsRunning { get; }

        event EventHandler<NewFrameEventArgs> NewFrame;

        event EventHandler<PlayingStartedEventArgs> PlayingStarted;

        event EventHandler<PlayingFinishedEventArgs> PlayingFinished;

        void Start();

        void Stop();

        void Pause(bool pause);
    }
}
