namespace Mars.inPhoto.Core.Services
{
    using System;
    using UI;

    /// <summary>
    /// Shows the status text in the main window's info bar.
    /// </summary>
    internal class StatusService : IStatusService
    {
        private readonly Lazy<IMainForm> mainForm;

        public StatusService(Lazy<IMainForm> mainForm)
        {
            this.mainForm = mainForm;
        }

        public void Update(string status) => mainForm.Value.UpdateStatus(status);
    }

    public static class StatusServiceExtensions
    {
        /// <summary>
        /// Shows the text the function gives.
        /// </summary>
        public static void Update(this IStatusService service, Func<string> status) => service.Update(status());
    }
}
