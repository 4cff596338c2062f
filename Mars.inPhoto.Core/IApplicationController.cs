/*
 * Contract for the object that drives the connected camera: connecting, preview, capture into a
 * given destination, rotation, exposure and background settings, and pause and resume. Progress
 * reaches callers through observables rather than events. These cover preview frames, preview
 * start, capture outcomes, connection changes, and reconnect or capture requests.
 */
namespace Mars.inPhoto.Core
{
    using System;
    using System.Drawing;
    using Mars.inPhoto.Core.Processing;

    public interface IApplicationController
    {
        void ConnectCamera(ICameraInfo cameraInfo);

        string CurrentCameraID { get; }

        bool IsCameraConnected { get; }

        Size PreviewFrameSize { get; }

        void Initialize();

        void EnableExposureControl(bool enable);

        void Stop();

        /// <summary>
        /// The boolean returned here is separate from the CaptureResult values published on
        /// CaptureCompleted.
        /// </summary>
        bool CaptureImage(ICaptureDestination destination);

        IObservable<Bitmap> NextPreviewFrame { get; }

        IObservable<System.Reactive.Unit> PreviewStarted { get; }

        IObservable<CaptureResult> CaptureCompleted { get; }

        IObservable<bool> CameraConnected { get; }

        IObservable<System.Reactive.Unit> ReconnectRequested { get; }

        IObservable<System.Reactive.Unit> ImageCaptureRequested { get; }

        IObservable<Bitmap> ImageCaptured { get; }

        void ApplyFaceDetectionSettings();

        void ApplyRotationSettings();

        void RotateLeft();

        void RotateRight();

        void RotationReset();

        void UpdateAeAf();

        void Pause();

        void Resume();

        void ApplyBackgroundProcessingSettings();
    }
}
