/*
 * Service that answers both the UI command interface and the capture command interface. Its
 * capture, clipboard, camera settings and UpdateAeAf calls return without acting, and its flags
 * and observables can only be set inside the class.
 */
using System;
using System.Reactive;
using Mars.inPhoto.Core;
using Mars.inPhoto.Core.UI;

namespace Mars.inPhoto.PhotoProcessor.Gui
{
	public class UICommandsHandler : IService, IUICommandsHandler, ICaptureCommandsHandler
	{
		public IObservable<bool> IsCapturing { get; private set; }
		public IObservable<Unit> CaptureCompleted { get; private set; }

		public void CaptureToFile()
		{

		}

		public bool IsCaptureToFileEnabled { get; private set; }

		public void CaptureToTwain()
		{

		}

		public bool IsCaptureToTwainEnabled { get; private set; }

		public void CaptureToClipboard()
		{

		}

		public void ToggleCameraSettings()
		{
		}

		public void UpdateAeAf()
		{

		}

		public bool IsUpdateAeAfEnabled { get; private set; }
	}
}
