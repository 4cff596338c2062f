/*
 * Shared camera settings window that can be shown, closed, locked or hidden, and that publishes
 * its visibility.
 */
namespace Mars.inPhoto.Core.Services
{
    using System;

    [ServiceMeta(Shared = true)]
    public interface ICameraSettingsUI : IService
    {
        IObservable<bool> FormVisible { get; }

        void Show();

        void Close();

        void SetLocked(bool locked);

        void SetVisible(bool visible);
    }
}
