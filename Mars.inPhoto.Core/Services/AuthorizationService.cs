namespace Mars.inPhoto.Core.Services
{
    using System;
    using System.Linq;
    using System.Reactive.Subjects;
    using System.Security.Cryptography;
    using System.Text;
    using Common.Services;
    using Settings = Properties.Settings;

    /// <summary>
    /// The administrator's password and the locked mode it guards: locking needs nothing,
    /// unlocking and changing the password need the password once one is set. With lock on exit
    /// the application is locked whenever it closes. The password is kept as its SHA-256 hash.
    /// </summary>
    public class AuthorizationService : IAuthorizationService
    {
        private readonly IMessagingService messaging;
        private readonly BehaviorSubject<bool> lockedMode = new BehaviorSubject<bool>(Settings.Default.LockedMode);
        private readonly BehaviorSubject<bool> lockOnExit = new BehaviorSubject<bool>(Settings.Default.LockOnExit);

        public AuthorizationService(IMessagingService messaging)
        {
            this.messaging = messaging;
        }

        /// <summary>
        /// Asks for a password: (title, description) to the typed text, or null when cancelled.
        /// </summary>
        public Func<string, string, string> PasswordPrompt { get; set; } = (title, text) => InputBox.AskText(title, text, true);

        public bool LockedMode
        {
            get => lockedMode.Value;
            set
            {
                Settings.Default.LockedMode = value;
                Settings.Default.Save();
                lockedMode.OnNext(value);
            }
        }

        public IObservable<bool> LockedModeChanged => lockedMode;

        public bool LockOnExit => lockOnExit.Value;

        public IObservable<bool> LockOnExitChanged => lockOnExit;

        public bool RequestAdminRights()
        {
            if (string.IsNullOrEmpty(Settings.Default.AdminPassword)) return true;
            var typed = PasswordPrompt("Administrator", "Administrator password:");
            if (typed == null) return false;
            if (Hash(typed) == Settings.Default.AdminPassword) return true;
            messaging.Error("The password is wrong.");
            return false;
        }

        public void ToggleLockedMode()
        {
            if (!LockedMode || RequestAdminRights())
            {
                LockedMode = !LockedMode;
            }
        }

        public void ToggleLockOnExit()
        {
            if (!RequestAdminRights()) return;
            Settings.Default.LockOnExit = !LockOnExit;
            Settings.Default.Save();
            lockOnExit.OnNext(Settings.Default.LockOnExit);
        }

        /// <summary>
        /// A new password, typed twice; an empty one removes the password.
        /// </summary>
        public void ChangePassword()
        {
            if (!RequestAdminRights()) return;
            var first = PasswordPrompt("Administrator", "New password:");
            if (first == null) return;
            if (PasswordPrompt("Administrator", "Type the new password again:") != first)
            {
                messaging.Error("The passwords differ; the password is not changed.");
                return;
            }
            Settings.Default.AdminPassword = first.Length == 0 ? string.Empty : Hash(first);
            Settings.Default.Save();
        }

        public void HandleApplicationExit()
        {
            if (LockOnExit && !LockedMode) LockedMode = true;
        }

        private static string Hash(string password)
        {
            using (var sha = SHA256.Create())
            {
                return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(password)).Select(b => b.ToString("x2")));
            }
        }
    }
}
