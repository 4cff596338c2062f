// Stand-in for the update server: answers every request with the latest version this run was
// given, as plain text, on this machine.
using System;
using System.Net;
using System.Text;

namespace UpdateServer
{
    public static class Program
    {
        /// <summary>
        /// UpdateServer.exe http://localhost:8431/idphotoprocessor/latest/ 2.0.0.0
        /// </summary>
        public static void Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.WriteLine("Usage: UpdateServer.exe <url prefix ending in /> <latest version>");
                return;
            }
            var listener = new HttpListener();
            listener.Prefixes.Add(args[0]);
            listener.Start();
            Console.WriteLine("Listening on {0}, latest version {1}", args[0], args[1]);
            var answer = Encoding.ASCII.GetBytes(args[1]);
            while (true)
            {
                var context = listener.GetContext();
                context.Response.ContentType = "text/plain";
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
        }
    }
}
