/*
 * Shared service for admin rights requests, password change, a locked mode and a lock-on-exit
 * flag. Both flags expose change observables, and the service also handles application exit.
 */
namespace Mars.inPhoto.Core.Services
{
    using System;
    using Mars.Common.Services;

    [ServiceMeta(Shared = true)]
    public interface IAuthorizationService : IService
    {
        bool RequestAdminRights();

        bool LockedMode { get; set; }

        IObservable<bool> LockedModeChanged { get; }

        void ChangePassword();

        void ToggleLockedMode();

        bool LockOnExit { get; }

        IObservable<bool> LockOnExitChanged { get; }

        void ToggleLockOnExit();

        void HandleApplicationExit();
    }
}
