/*
 * Drives capturing for file-based sources. ConnectCamera stores a FileSourceInfo, and that stored
 * source is the shared state read by CurrentCameraID, IsCameraConnected and parameter preparation,
 * so it must be set before capturing. CaptureImage turns the source's files plus a destination
 * into parameters and hands them to the capturing service, whose completion stream Initialize
 * subscribes to.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using Mars.Common.Logging;
using Mars.inPhoto.Core;
using Mars.inPhoto.Core.Processing;
using Mars.inPhoto.PhotoProcessor.Parameters;

namespace Mars.inPhoto.PhotoProcessor {
    public class ApplicationController : ApplicationControllerBase {
        private FileSourceInfo currentSource;
        public override string CurrentCameraID => currentSource.ID;
        public override bool IsCameraConnected => currentSource != null;
        public CaptureParametersFactory CaptureParametersFactory { get; set; }
        public ICapturingService CapturingService { get; set; }

        public override void Initialize()
        {
            // Must run after CapturingService has been assigned, since the property is set from
            // outside and dereferenced here.
            CapturingService.Completed.Subscribe(OnCaptureCompleted);
        }

        public override void ConnectCamera(ICameraInfo cameraInfo)
        {
            Log.DebugFormat("Source connected: {0}", cameraInfo);
            // The cast throws InvalidCastException for any ICameraInfo that is not a
            // FileSourceInfo.
            currentSource = (FileSourceInfo)cameraInfo;
            // The preview callback runs on a thread-pool task that is not awaited, so
            // ConnectCamera returns before it finishes.
            Task.Factory
                .StartNew(OnPreviewStarted);
        }

        public override bool CaptureImage(ICaptureDestination destination)
        {
            Log.DebugFormat("Prepare for capture to: {0}", destination.GetType().Name);
            try
            {
                var captureParameters = PrepareCaptureParameters(destination);
                // Returns true when capturing did not start, both here and on an exception, and
                // returns false once the capture has been handed to the service.
                if(!captureParameters.IsValid)
                {
                    return true;
                }

                CapturingService.Capture(captureParameters.Files, captureParameters.Target);

                Log.DebugFormat("Capturing started");
                return false;
            }
            catch(Exception ex)
            {
                Log.DebugFormat("Error while capturing: {0}", ex.ToString());
                return true;
            }
        }

        private ICaptureParameters PrepareCaptureParameters(ICaptureDestination destination)
        {
            return CaptureParametersFactory.Create(destination, currentSource.Sources);
        }
        
        public override void UpdateAeAf()
        {
        }

        public void SetLiveViewSize(Size size)
        {
        }

        public override void Stop()
        {
        }

        public override void Pause()
        {
        }

        public override void Resume()
        {
        }
    }
}
