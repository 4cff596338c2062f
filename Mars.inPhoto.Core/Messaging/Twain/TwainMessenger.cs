namespace Mars.inPhoto.Core.Messaging.Twain
{
    using System;
    using System.IO;
    using System.IO.Pipes;
    using Common.Logging;

    /// <summary>
    /// The link to the TWAIN bridge that started this program: each processed image is announced
    /// as a transfer, and the bridge is told when the program closes. Without a bridge listening
    /// on its pipe there is nothing to tell.
    /// </summary>
    public class TwainMessenger
    {
        public const string PipeName = "inphoto-twain-bridge";

        public static TwainMessenger Instance { get; } = new TwainMessenger();

        public bool IsConnected { get; private set; }

        public void Start()
        {
            IsConnected = Send("HELLO") != null;
            if (IsConnected) Log.Info("TWAIN bridge connected");
        }

        public void Stop()
        {
            IsConnected = false;
        }

        public void NotifyTwainTransfer()
        {
            if (Send("TRANSFER " + Path.Combine(Common.AppInfo.TempDir, "twain")) == null)
            {
                Log.Error("TWAIN bridge did not take the transfer");
            }
        }

        public void NotifyTwainClose()
        {
            if (IsConnected) Send("CLOSE");
        }

        private static string Send(string message)
        {
            try
            {
                using (var pipe = new NamedPipeClientStream(".", PipeName, PipeDirection.InOut))
                {
                    pipe.Connect(300);
                    var writer = new StreamWriter(pipe) { AutoFlush = true };
                    writer.WriteLine(message);
                    return new StreamReader(pipe).ReadLine();
                }
            }
            catch (Exception e) when (e is TimeoutException || e is IOException)
            {
                return null;
            }
        }
    }
}
