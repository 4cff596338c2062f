/*
 * Lists available cameras and signals, as observables, when a camera is found and ready.
 */
namespace Mars.inPhoto.Core
{
    using System;
    using System.Collections.ObjectModel;
    using System.Reactive;

    public interface ICameraList
    {
        ReadOnlyCollection<ICameraInfo> Get();

        IObservable<bool> CameraFound { get; }

        IObservable<Unit> CameraReady { get; }
    }
}
