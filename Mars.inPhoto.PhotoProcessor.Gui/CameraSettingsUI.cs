/*
 * Provides a camera settings UI that does nothing: every show, close, lock and visibility request
 * is ignored. FormVisible wraps a subject that nothing here ever publishes to, so subscribers
 * receive no values.
 */
using System;
using System.Reactive.Subjects;
using Mars.inPhoto.Core;
using Mars.inPhoto.Core.Services;

namespace Mars.inPhoto.PhotoProcessor.Gui
{
    class CameraSettingsUI : ICameraSettingsUI, IService
    {
        public IObservable<bool> FormVisible
        {
            get { return formVisible; }
        }

        private readonly Subject<bool> formVisible = new Subject<bool>();

        public void Show()
        {
            // ignored...
        }

        public void Close()
        {
            // ignored...
        }

        public void SetLocked(bool locked)
        {
            // ignored...
        }

        public void SetVisible(bool visible)
        {
            // ignored...
        }
    }
}
