namespace Mars.inPhoto.Core.Messaging
{
    using System;
    using System.IO;
    using System.IO.Pipes;
    using System.Linq;
    using System.Threading;
    using Common;
    using Common.Logging;
    using CommandLine;

    /// <summary>
    /// Talks to the first running copy of the program over a named pipe on this machine: the
    /// first copy listens, later copies ask whether it is the console program or hand it their
    /// command line. One line goes each way per connection.
    /// </summary>
    [ServiceMeta(Shared = true)]
    internal class InphotoMessenger : IInphotoMessenger
    {
        private const string IsCliRequest = "ISCLI";
        private const string CommandLineRequest = "CMDLINE ";
        private const int ConnectTimeout = 300;
        private const string StartedByVariable = "INPHOTO_STARTED_BY";

        private readonly ICommandLineMessageDispatcher dispatcher;
        private readonly ApplicationInformation appInfo;
        private Thread listener;
        private volatile bool running;

        public InphotoMessenger(ICommandLineMessageDispatcher dispatcher, ApplicationInformation appInfo)
        {
            this.dispatcher = dispatcher;
            this.appInfo = appInfo;
        }

        private string PipeName => "inphoto-" + new string(appInfo.ProductName.Where(char.IsLetterOrDigit).ToArray());

        /// <summary>
        /// A console copy that the running window started (its folder watcher does) runs beside
        /// it: the window's pipe name, handed down in the environment, tells it so.
        /// </summary>
        public bool IsSecondaryInstance() =>
            !(appInfo.IsCli && Environment.GetEnvironmentVariable(StartedByVariable) == PipeName) && Request(null) != null;

        public bool RequestIsCli() => Request(IsCliRequest) == bool.TrueString;

        public void SendCommandLine(CommandLineParameters cmdLine)
        {
            Request(CommandLineRequest + CommandLineParser.Join(CommandLineParser.ToArguments(cmdLine)));
        }

        /// <summary>
        /// Sends one request to the running copy; null when none answers.
        /// </summary>
        private string Request(string request)
        {
            try
            {
                using (var pipe = new NamedPipeClientStream(".", PipeName, PipeDirection.InOut))
                {
                    pipe.Connect(ConnectTimeout);
                    var writer = new StreamWriter(pipe) { AutoFlush = true };
                    writer.WriteLine(request ?? string.Empty);
                    return new StreamReader(pipe).ReadLine() ?? string.Empty;
                }
            }
            catch (Exception e) when (e is TimeoutException || e is IOException)
            {
                return null;
            }
        }

        /// <summary>
        /// Listens from the moment it returns; where another copy already listens (the folder
        /// watcher's console copy runs beside the window), this one does not.
        /// </summary>
        public void Start()
        {
            // A pipe server of the same name would take the name over from the running copy.
            if (Request(null) != null)
            {
                Log.Info("Messenger is not listening: another copy does");
                return;
            }
            NamedPipeServerStream pipe;
            try
            {
                pipe = CreateServer();
            }
            catch (IOException e)
            {
                Log.WarnFormat("Messenger is not listening: {0}", e.Message);
                return;
            }
            running = true;
            Environment.SetEnvironmentVariable(StartedByVariable, PipeName);
            listener = new Thread(() => Listen(pipe)) { IsBackground = true, Name = "InphotoMessenger" };
            listener.Start();
        }

        public void Stop()
        {
            if (!running) return;
            running = false;
            // Wakes the listener from WaitForConnection so it can see the flag.
            Request(null);
        }

        private NamedPipeServerStream CreateServer() =>
            new NamedPipeServerStream(PipeName, PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances);

        private void Listen(NamedPipeServerStream pipe)
        {
            try
            {
                while (true)
                {
                    pipe.WaitForConnection();
                    if (!running)
                    {
                        pipe.Dispose();
                        return;
                    }
                    // The next instance listens before this one closes, so a copy that connects
                    // meanwhile is not dropped.
                    var connected = pipe;
                    pipe = CreateServer();
                    using (connected)
                    {
                        var request = new StreamReader(connected).ReadLine() ?? string.Empty;
                        var writer = new StreamWriter(connected) { AutoFlush = true };
                        writer.WriteLine(Answer(request));
                    }
                }
            }
            catch (IOException e)
            {
                Log.WarnFormat("Messenger stopped listening: {0}", e.Message);
            }
        }

        private string Answer(string request)
        {
            if (request == IsCliRequest) return appInfo.IsCli.ToString();
            if (request.StartsWith(CommandLineRequest))
            {
                var parameters = CommandLineParser.Parse<CommandLineParameters>(CommandLineParser.Split(request.Substring(CommandLineRequest.Length)));
                ThreadPool.QueueUserWorkItem(_ => Dispatch(parameters));
            }
            return "OK";
        }

        private void Dispatch(CommandLineParameters parameters)
        {
            try
            {
                dispatcher.Dispatch(new CommandLineMessage(parameters));
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Can not handle the command line: {0}", e);
            }
        }
    }
}
