/*
 * Runs one window session. Run logs the start and, unless the device is a scanner, passes the
 * command line to an already running copy and returns. Otherwise it starts the exception handler
 * and both messengers, sets the language and activation, applies the command line's profile and
 * shows the main form until it closes. The messengers and the handler are stopped in the finally
 * block, whether the form closes or a step throws.
 */
namespace Mars.inPhoto.Core
{
    using System;
    using System.Windows.Forms;
    using Cli;
    using CommandLine;
    using Common;
    using Common.Exceptions;
    using Common.Logging;
    using Messaging;
    using Messaging.Twain;
    using Protection;
    using UI;
    using Languages = Common.Tools.Languages;
    using Settings = Properties.Settings;

    /// <summary>
    /// Starts the window: log, one copy only (a second one hands its command line to the first
    /// and ends), language, licence, then the main form and its presenter.
    /// </summary>
    public class Bootstrapper : IBootstrapper
    {
        private readonly ICommandLineService<CommandLineParameters> cmdLine;
        private readonly ApplicationInformation appInfo;
        private readonly Lazy<IInphotoMessenger> messenger;
        private readonly Func<IMainForm> mainFormFactory;
        private readonly Func<IMainFormPresenter> presenterFactory;
        private readonly Func<Profiles.IProfilesService> profilesFactory;

        public Bootstrapper(ICommandLineService<CommandLineParameters> cmdLine, ApplicationInformation appInfo,
            Lazy<IInphotoMessenger> messenger, Func<IMainForm> mainFormFactory,
            Func<IMainFormPresenter> presenterFactory, Func<Profiles.IProfilesService> profilesFactory)
        {
            this.cmdLine = cmdLine;
            this.appInfo = appInfo;
            this.messenger = messenger;
            this.mainFormFactory = mainFormFactory;
            this.presenterFactory = presenterFactory;
            this.profilesFactory = profilesFactory;
        }

        public void Run()
        {
            appInfo.Initialize();
            Log.Init();
            Log.InfoFormat("Started: {0} v{1}, command line: {2}", AppInfo.ProductName, AppInfo.Version, cmdLine.CommandLine);

            // Scanner builds skip the single-copy check and may run beside another copy. The
            // return below comes before the try, so it stops nothing, and nothing has been started
            // yet.
            if (AppInfo.Device != DeviceType.Scanner && messenger.Value.IsSecondaryInstance())
            {
                Log.Info("Another copy is running: handing the command line over to it.");
                messenger.Value.SendCommandLine(cmdLine.Parameters);
                return;
            }

            // Makes relative paths resolve from the program's folder rather than the folder it was
            // launched from.
            Environment.CurrentDirectory = Application.StartupPath;
            UnhandledExceptionsHandler.Start(appInfo.ConfigFiles);
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            TwainMessenger.Instance.Start();
            messenger.Value.Start();
            try
            {
                Languages.LoadList();
                // An empty saved language falls back to English ("en").
                Languages.SelectedId = string.IsNullOrEmpty(Settings.Default.Language) ? "en" : Settings.Default.Language;
                ProtectionStatus.AppCode = appInfo.ProtectionCode;
                ActivationCheck.Verify(cmdLine.CommandLine);
                // In demo mode the serial reads "DEMO " followed by the activation serial;
                // otherwise it is the activation serial alone.
                AppInfo.SerialNumber = (ProtectionStatus.DemoMode ? "DEMO " : string.Empty) + ActivationCheck.SerialNumber;
                Log.Info(ProtectionStatus.DemoMode ? "Application copy is unregistered." : "Application copy is activated.");

                ConsoleApplication.ApplyProfile(profilesFactory(), cmdLine.Parameters.Profile);
                var form = mainFormFactory();
                presenterFactory().SetMainForm(form);
                // Blocks on the message loop until the main form closes, so the presenter has to
                // be attached before this call.
                Application.Run((Form)form);
            }
            catch (Exception e)
            {
                Log.ErrorFormat("FATAL ERROR: {0}", e);
                throw;
            }
            finally
            {
                // Teardown runs in the reverse order of startup, and TWAIN is told to close before
                // its messenger stops.
                messenger.Value.Stop();
                TwainMessenger.Instance.NotifyTwainClose();
                TwainMessenger.Instance.Stop();
                UnhandledExceptionsHandler.Stop();
                Log.Info("Finished");
            }
        }
    }
}
