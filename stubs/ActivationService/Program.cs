// Stand-in for the local activation service: listens on its pipe and refuses every request, so
// every copy stays in demo mode.
using System;
using System.IO;
using System.IO.Pipes;
using System.Web.Script.Serialization;
using Activation.Shared;

namespace ActivationService
{
    public static class Program
    {
        public const string PipeName = "mars-system-activ";

        public static void Main()
        {
            Console.WriteLine("Activation service stand-in listening on {0}; every request is refused.", PipeName);
            var serializer = new JavaScriptSerializer();
            var pipe = new NamedPipeServerStream(PipeName, PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances);
            while (true)
            {
                pipe.WaitForConnection();
                var connected = pipe;
                pipe = new NamedPipeServerStream(PipeName, PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances);
                using (connected)
                {
                    var reader = new StreamReader(connected);
                    var writer = new StreamWriter(connected) { AutoFlush = true };
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        var request = serializer.Deserialize<ReqMessage>(line);
                        Console.WriteLine("Request: {0}", request.msgType);
                        if (request.msgType == ReqMessage.ReqMessageType.BYE) break;
                        writer.WriteLine(serializer.Serialize(new RespMessage("Activation refused: " + request.msgType, null)));
                    }
                }
            }
        }
    }
}
