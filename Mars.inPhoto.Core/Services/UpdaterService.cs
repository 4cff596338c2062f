namespace Mars.inPhoto.Core.Services
{
    using System;
    using System.Globalization;
    using System.Net;
    using Common;
    using Common.Logging;
    using Common.Updates;
    using CommonSettings = Common.Properties.Settings;
    using Settings = Properties.Settings;

    /// <summary>
    /// Asks the update server (the UpdateUrl setting) for the latest version, which it answers as
    /// plain text, and tells whether it is newer than this one. The automatic check runs when the
    /// update period has passed since the last one.
    /// </summary>
    public class UpdaterService : IUpdaterService
    {
        private readonly IMessagingService messaging;

        public UpdaterService(IMessagingService messaging)
        {
            this.messaging = messaging;
        }

        public void CheckUpdate(bool checkDate)
        {
            if (checkDate && !IsDue(CommonSettings.Default.UpdatePeriod, Settings.Default.LastUpdateCheck, DateTime.Now)) return;
            Version latest;
            try
            {
                using (var client = new WebClient())
                {
                    latest = new Version(client.DownloadString(Settings.Default.UpdateUrl).Trim());
                }
            }
            catch (Exception e) when (e is WebException || e is FormatException || e is ArgumentException)
            {
                Log.WarnFormat("Update check failed: {0}", e.Message);
                if (!checkDate) messaging.Error("Can not check for updates: " + e.Message);
                return;
            }
            Settings.Default.LastUpdateCheck = DateTime.Now.ToString("o", CultureInfo.InvariantCulture);
            Settings.Default.Save();
            if (latest > new Version(AppInfo.Version))
            {
                messaging.Info($"A newer version is available: {latest}.");
            }
            else if (!checkDate)
            {
                messaging.Info($"You have the latest version ({AppInfo.Version}).");
            }
        }

        /// <summary>
        /// Whether the period has passed since the last check (never checked: yes; Never: no).
        /// </summary>
        public static bool IsDue(UpdatePeriod period, string lastCheck, DateTime now)
        {
            if (period == UpdatePeriod.Never) return false;
            if (!DateTime.TryParse(lastCheck, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var last)) return true;
            var next = period == UpdatePeriod.Daily ? last.AddDays(1) : period == UpdatePeriod.Weekly ? last.AddDays(7) : last.AddMonths(1);
            return now >= next;
        }
    }
}
