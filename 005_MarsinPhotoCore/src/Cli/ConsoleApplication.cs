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
        private volatile bool exiting;

        public ConsoleApplication(Func<bool, string, IImageSourceConnector> connectorFactory,
            IApplicationController controller, Func<FileCaptureDestination> destinationFactory)
        {
            this.connectorFactory = connectorFactory;
            this.controller = controller;
            this.destinationFactory = destinationFactory;
        }

        public void Run(CommandLineParameters parameters)
        {
            if (!parameters.Process)
            {
                Console.WriteLine("Usage: /process /source=\"file or folder\" [/mask=*.jpg] [/profile=name]");
                return;
            }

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
