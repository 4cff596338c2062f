/*
 * Starts the command-line edition: it initialises app info and logging, then checks for another
 * running instance unless the device is a scanner. If a running CLI is found, this process exits;
 * a running GUI is asked to shut down within five seconds. It then sets the working directory,
 * starts the exception handler and both messengers, and selects a language. Next it checks
 * activation, logs status and runs the console application with the parsed parameters. The
 * messengers and the handler are stopped in a finally block.
 */
namespace Mars.inPhoto.Core.Cli
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Forms;
    using Common;
    using Common.Exceptions;
    using Common.Logging;
    using Common.Tools;
    using CommandLine;
    using inPhoto.Core.Messaging;
    using inPhoto.Core.Messaging.Twain;
    using inPhoto.Core.Protection;
    using inPhoto.Core.Properties;
    using Languages = Common.Tools.Languages;

    public class ConsoleBootstrapper : IBootstrapper
    {
        private readonly ICommandLineService<CommandLineParameters> cmdLine;
        private readonly ApplicationInformation appInfo;
        /// <summary>
        /// Lazy, so the messenger is built on first use; the instance checks, the shutdown request
        /// and the start and stop calls all share this one value.
        /// </summary>
        private readonly Lazy<IInphotoMessenger> messenger;
        /// <summary>
        /// Called only after language, protection and profile setup have run.
        /// </summary>
        private readonly Func<ConsoleApplication> applicationFactory;

        public ConsoleBootstrapper(
            ICommandLineService<CommandLineParameters> cmdLine,
            Lazy<IInphotoMessenger> messenger,
            ApplicationInformation appInfo,
            Func<ConsoleApplication> applicationFactory)
        {
            this.cmdLine = cmdLine;
            this.messenger = messenger;
            this.appInfo = appInfo;
            this.applicationFactory = applicationFactory;
        }

        public void Run()
        {
            // StartLog reads AppInfo's product name and version, so it comes after Initialize.
            appInfo.Initialize();
            StartLog();
            if (AppInfo.Device != DeviceType.Scanner)
            {
                if (IsAlreadyRunning())
                {
                    // Another instance that answers as CLI makes this one exit. Any other running
                    // instance is treated as the GUI and asked to close.
                    if (IsMasterCli())
                    {
                        var message = string.Format("{0} CLI is already running. Exiting.", AppInfo.ProductName);
                        Log.Error(message);
                        Console.WriteLine(message);
                        return;
                    }
                    else
                    {
                        var message = string.Format(
                            "{0} GUI is already running. Closing running instance...",
                            AppInfo.ProductName);
                        Log.WarnFormat(message);
                        Console.WriteLine(message);

                        // If the five-second wait runs out, nothing further starts.
                        if (!ShutdownMaster(5))
                        {
                            var failMessage = string.Format(
                                "Can not close {0} GUI instance. Exiting.",
                                AppInfo.ProductName);
                            Log.ErrorFormat(failMessage);
                            Console.WriteLine(failMessage);
                            return;
                        }

                        var successMessage = string.Format(
                            "{0} GUI was successfully closed.",
                            AppInfo.ProductName);
                        Log.InfoFormat(successMessage);
                        Console.WriteLine(successMessage);
                    }
                }
            }

            SetCurrentDirectory();
            UnhandledExceptionsHandler.Start(appInfo.ConfigFiles);

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Started before the try block, so the finally that stops them runs only once they are
            // up.
            TwainMessenger.Instance.Start();
            messenger.Value.Start();

            // Any exception from setup or the run is logged as fatal and swallowed, so Run returns
            // normally.
            try
            {
                SetLanguage();
                // The boolean result is not used; the demo or activated state is read back through
                // ProtectionStatus when logging.
                CheckProtection();
                LogRegistrationInfo();
                LogEnvironmentInfo();

                InitCmdLineProfile();

                var application = applicationFactory();
                application.Run(cmdLine.Parameters);
            }
            catch (Exception e)
            {
                Log.ErrorFormat("FATAL ERROR: {0}", e.ToString());
            }
            finally
            {
                messenger.Value.Stop();

                // TWAIN clients get a close notice before their messenger stops.
                TwainMessenger.Instance.NotifyTwainClose();
                TwainMessenger.Instance.Stop();
                UnhandledExceptionsHandler.Stop();
            }
        }

        /// <summary>
        /// Sends a shutdown command line to the running instance, then polls until it no longer
        /// reports as running or the deadline passes. Once the other instance is gone, it waits
        /// half a second before returning true. With 5, the deadline is now plus five seconds.
        /// </summary>
        private bool ShutdownMaster(int timeoutSecs)
        {
            var parameters = new CommandLineParameters { Shutdown = true };
            messenger.Value.SendCommandLine(parameters);
            var timeout = DateTime.Now + TimeSpan.FromSeconds(timeoutSecs);

            while (DateTime.Now < timeout)
            {
                if (!IsAlreadyRunning())
                {
                    System.Threading.Thread.Sleep(500);
                    return true;
                }
            }

            return false;
        }

        private static void StartLog()
        {
            Log.Init();
            Log.InfoFormat("Started");
            Log.InfoFormat(
                "Product: {0} CLI v{1}, exe version {2}",
                AppInfo.ProductName,
                AppInfo.Version,
                System.Reflection.Assembly.GetEntryAssembly().GetName().Version.ToString());
        }

        private static void LogRegistrationInfo()
        {
            var text = ProtectionStatus.DemoMode
                       ? "Application copy is unregistered."
                       : "Application copy is activated.";
            Log.Info(text);
            Console.WriteLine(text);
        }

        private static void LogEnvironmentInfo()
        {
            var machineType = Environment.Is64BitOperatingSystem ? "x64" : "x32";
            Log.InfoFormat("OS: {0} - {1}", Environment.OSVersion.ToString(), machineType);
            Log.InfoFormat("Locale: {0} ({1})", CultureInfo.InstalledUICulture.EnglishName, CultureInfo.InstalledUICulture);
        }

        /// <summary>
        /// Loads and logs the available localisations, then picks the language. It uses the
        /// Language setting if set, else the registry's Language value if not blank, else "en".
        /// </summary>
        private static void SetLanguage()
        {
            Languages.LoadList();

            var list = string.Join(", ", Languages.GetList().Select(a => a.ToString()));
            Log.InfoFormat("Localizations found: {0}", list);

            var lang = Settings.Default.Language;
            if (string.IsNullOrEmpty(lang))
            {
                using (var key = AppInfo.OpenAppRegKey())
                {
                    var storedLanguage = key.GetValue("Language") as string;
                    lang = !string.IsNullOrWhiteSpace(storedLanguage) ? storedLanguage : "en";
                }
            }

            Languages.SelectedId = lang;
        }

        /// <summary>
        /// Sets demo mode before verifying, so it stays demo unless the check changes it. The
        /// serial then reads "DEMO " plus the activation serial in demo mode, or the activation
        /// serial alone otherwise.
        /// </summary>
        private bool CheckProtection()
        {
            ProtectionStatus.AppCode = appInfo.ProtectionCode;
            ProtectionStatus.DemoMode = true;

            var checkResult = ActivationCheck.Verify(cmdLine.CommandLine);

            AppInfo.SerialNumber = ProtectionStatus.DemoMode ? "DEMO " : string.Empty;
            AppInfo.SerialNumber += ActivationCheck.SerialNumber;

            return checkResult;
        }

        private static void SetCurrentDirectory()
        {
            Environment.CurrentDirectory = Application.StartupPath;
        }

        /// <summary>
        /// A saved profile fills in only when the command line named none; a profile given on the
        /// command line wins.
        /// </summary>
        private void InitCmdLineProfile()
        {
            if (!Settings.Default.Profile.IsNullOrEmpty() && cmdLine.Parameters.Profile.IsNullOrEmpty())
            {
                cmdLine.Parameters.Profile = Settings.Default.Profile;
            }
        }

        /// <summary>
        /// Asks the messenger whether this process is a secondary instance; used both before
        /// startup and while waiting for shutdown.
        /// </summary>
        private bool IsAlreadyRunning()
        {
            return messenger.Value.IsSecondaryInstance();
        }

        private bool IsMasterCli()
        {
            return messenger.Value.RequestIsCli();
        }
    }
}
