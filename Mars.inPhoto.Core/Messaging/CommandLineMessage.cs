namespace Mars.inPhoto.Core.Messaging
{
    using System;
    using Common.Logging;
    using CommandLine;

    /// <summary>
    /// A command line that another copy of the program handed to this one.
    /// </summary>
    public class CommandLineMessage
    {
        public CommandLineMessage(CommandLineParameters parameters)
        {
            Parameters = parameters;
        }

        public CommandLineParameters Parameters { get; }
    }

    /// <summary>
    /// Turns a received command line into the running copy's action: shut down, go into TWAIN
    /// mode, process a source, or come to the front.
    /// </summary>
    internal class CommandLineMessageDispatcher : ICommandLineMessageDispatcher, IService
    {
        private readonly Lazy<IMessageHandler> handler;

        public CommandLineMessageDispatcher(Lazy<IMessageHandler> handler)
        {
            this.handler = handler;
        }

        public void Dispatch(CommandLineMessage message)
        {
            var parameters = message.Parameters;
            Log.InfoFormat("Command line received: {0}", CommandLineParser.Join(CommandLineParser.ToArguments(parameters)));
            if (parameters.Shutdown)
            {
                handler.Value.Shutdown();
                return;
            }
            if (parameters.Twain)
            {
                handler.Value.SetTwainMode();
            }
            if (parameters.Process && !string.IsNullOrEmpty(parameters.Source))
            {
                handler.Value.Capture(parameters.Source);
                return;
            }
            handler.Value.Activate();
        }
    }
}
