namespace Mars.inPhoto.Core
{
    using System;
    using System.Collections.ObjectModel;
    using System.Drawing;
    using System.Reactive;
    using System.Reactive.Linq;
    using System.Reactive.Subjects;
    using Processing;

    /// <summary>
    /// What every application controller shares: the event streams, and no-op answers for the
    /// camera features (exposure, rotation, face tracking) a source may not have.
    /// </summary>
    public abstract class ApplicationControllerBase : IApplicationController
    {
        private readonly Subject<Unit> previewStarted = new Subject<Unit>();
        private readonly Subject<CaptureResult> captureCompleted = new Subject<CaptureResult>();
        /// <summary>
        /// Replays its latest value to new subscribers, so a late one still learns the state; false
        /// until a preview starts.
        /// </summary>
        private readonly BehaviorSubject<bool> cameraConnected = new BehaviorSubject<bool>(false);

        public abstract string CurrentCameraID { get; }
        public abstract bool IsCameraConnected { get; }
        public virtual Size PreviewFrameSize => Size.Empty;

        public abstract void Initialize();
        public abstract void ConnectCamera(ICameraInfo cameraInfo);
        public abstract bool CaptureImage(ICaptureDestination destination);
        public abstract void Stop();
        public abstract void Pause();
        public abstract void Resume();
        public abstract void UpdateAeAf();

        public virtual void EnableExposureControl(bool enable) { }
        public virtual void ApplyFaceDetectionSettings() { }
        public virtual void ApplyRotationSettings() { }
        public virtual void RotateLeft() { }
        public virtual void RotateRight() { }
        public virtual void RotationReset() { }
        public virtual void ApplyBackgroundProcessingSettings() { }

        /// <summary>
        /// These streams never emit or complete, and the properties are not virtual, so a subclass
        /// cannot change them.
        /// </summary>
        public IObservable<Bitmap> NextPreviewFrame => Observable.Never<Bitmap>();
        public IObservable<Unit> PreviewStarted => previewStarted;
        public IObservable<CaptureResult> CaptureCompleted => captureCompleted;
        public IObservable<bool> CameraConnected => cameraConnected;
        public IObservable<Unit> ReconnectRequested => Observable.Never<Unit>();
        public IObservable<Unit> ImageCaptureRequested => Observable.Never<Unit>();
        public IObservable<Bitmap> ImageCaptured => Observable.Never<Bitmap>();

        protected void OnPreviewStarted()
        {
            // Connected goes out first, so a PreviewStarted handler finds the camera already
            // reported connected.
            cameraConnected.OnNext(true);
            previewStarted.OnNext(Unit.Default);
        }

        protected void OnCaptureCompleted(CaptureResult result) => captureCompleted.OnNext(result);
    }

    /// <summary>
    /// The sources an application can connect; each application lists its own.
    /// </summary>
    public abstract class CameraListBase : ICameraList
    {
        public abstract ReadOnlyCollection<ICameraInfo> Get();
        /// <summary>
        /// Get runs when the property is read; the observable gives that one answer and completes,
        /// missing later changes.
        /// </summary>
        public IObservable<bool> CameraFound => Observable.Return(Get().Count > 0);
        public IObservable<Unit> CameraReady => Observable.Return(Unit.Default);
    }
}
