// Stand-in for the TWAIN bridge (the data source a scanning program opens): starts the photo
// processor in TWAIN mode, takes each transfer and writes the image to the file it was told.
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Pipes;
using System.Runtime.InteropServices;

namespace TwainBridge
{
    public static class Program
    {
        public const string PipeName = "inphoto-twain-bridge";

        /// <summary>
        /// TwainBridge.exe output.png [program.exe] - without a program, it waits for one.
        /// One line a message: HELLO, TRANSFER raw-file, CLOSE; each is answered OK.
        /// </summary>
        public static void Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("Usage: TwainBridge.exe <output image> [program to start]");
                return;
            }
            var output = Path.GetFullPath(args[0]);
            var server = new NamedPipeServerStream(PipeName, PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances);
            Console.WriteLine("TWAIN bridge listening; images go to {0}", output);
            if (args.Length > 1)
            {
                Process.Start(new ProcessStartInfo(Path.GetFullPath(args[1]), "/twain") { UseShellExecute = false });
            }
            var transfers = 0;
            while (true)
            {
                server.WaitForConnection();
                var connected = server;
                server = new NamedPipeServerStream(PipeName, PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances);
                using (connected)
                {
                    var message = new StreamReader(connected).ReadLine() ?? string.Empty;
                    Console.WriteLine(message);
                    if (message.StartsWith("TRANSFER "))
                    {
                        var target = transfers++ == 0 ? output : Path.ChangeExtension(output, transfers + Path.GetExtension(output));
                        ReadRaw(message.Substring("TRANSFER ".Length)).Save(target, ImageFormat.Png);
                        Console.WriteLine("Received image written to {0}", target);
                    }
                    new StreamWriter(connected) { AutoFlush = true }.WriteLine("OK");
                    if (message == "CLOSE") return;
                }
            }
        }

        /// <summary>
        /// Width and height (32-bit), then the rows top down, 3 bytes a pixel in B, G, R order.
        /// </summary>
        private static Bitmap ReadRaw(string file)
        {
            using (var reader = new BinaryReader(File.OpenRead(file)))
            {
                var width = reader.ReadInt32();
                var height = reader.ReadInt32();
                var image = new Bitmap(width, height, PixelFormat.Format24bppRgb);
                var data = image.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
                for (var y = 0; y < height; y++)
                {
                    var row = reader.ReadBytes(width * 3);
                    Marshal.Copy(row, 0, data.Scan0 + y * data.Stride, row.Length);
                }
                image.UnlockBits(data);
                return image;
            }
        }
    }
}
