namespace Mars.inPhoto.Core.Cli
{
    using System;
    using System.Threading;
    using CaptureDestinations;
    using CommandLine;
    using Common.Logging;

    /// <summary>
    /// The console run: connects the command line's source in auto-capture mode and processes
    /// it to files through the application controller, with no window.
    /// </summary>
    public class ConsoleApplication : IApplicationStateManager
    {
        private readonly Func<bool, string, IImageSourceConnector> connectorFactory;
        private readonly IApplicationController controller;
        private readonly Func<FileCaptureDestination> destinationFactory;
        private readonly Profiles.IProfilesService profiles;
        private volatile bool exiting;

        public ConsoleApplication(Func<bool, string, IImageSourceConnector> connectorFactory,
            IApplicationController controller, Func<FileCaptureDestination> destinationFactory,
            Profiles.IProfilesService profiles)
        {
            this.connectorFactory = connectorFactory;
            this.controller = controller;
            this.destinationFactory = destinationFactory;
            this.profiles = profiles;
        }

        /// <summary>
        /// The command line's profile (or the one applied last) is applied before the run.
        /// </summary>
        public static void ApplyProfile(Profiles.IProfilesService profiles, string name)
        {
            if (string.IsNullOrEmpty(name)) return;
            try
            {
                profiles.Apply(name);
                Log.InfoFormat("Profile applied: {0}", name);
            }
            catch (System.IO.IOException e)
            {
                Log.Error(e.Message);
                Console.WriteLine(e.Message);
            }
        }

        public void Run(CommandLineParameters parameters)
        {
            if (!parameters.Process)
            {
                Console.WriteLine("Usage: /process /source=\"file or folder\" [/mask=*.jpg] [/profile=name]");
                return;
            }

            ApplyProfile(profiles, parameters.Profile);
            controller.Initialize();
            using (var completed = new ManualResetEventSlim())
            using (controller.CaptureCompleted.Subscribe(_ => completed.Set()))
            {
                connectorFactory(true, parameters.Source).Connect();
                if (exiting || !controller.IsCameraConnected) return;

                // CaptureImage answers false when the batch has started; its end comes through
                // CaptureCompleted.
                if (!controller.CaptureImage(destinationFactory()))
                {
                    completed.Wait();
                }
            }
            Log.Info("Console run finished");
        }

        public void Exit()
        {
            exiting = true;
        }
    }
}
