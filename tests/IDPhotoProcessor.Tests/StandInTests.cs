/*
 * Starts helper executables under mono and drives the program's own client code against them. The
 * activation tests check the pipe protocol and demo mode, the TWAIN test checks a bitmap transfer,
 * and another test checks the file-properties command. The last test runs the capturing pipeline
 * with demo mode on and off. The class implements IImageProcessorService itself and returns an
 * unchanged copy of each image, so the pipeline runs with no real processing and any drawn mark
 * can only come from the demo-mode step.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Reactive.Concurrency;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using Activation.Client;
using Activation.Shared;
using Mars.Common.Processing;
using Mars.inPhoto.Core.CaptureDestinations;
using Mars.inPhoto.Core.Messaging.Twain;
using Mars.inPhoto.Core.Protection;
using Mars.inPhoto.Core.Services;
using Mars.inPhoto.PhotoProcessor;
using Mars.inPhoto.PhotoProcessor.Gui;
using Mars.inPhoto.PhotoProcessor.Gui.Services;
using Xunit;

namespace IDPhotoProcessor.Tests
{
    public class StandInTests : IImageProcessorService
    {
        public StandInTests() => TestEnvironment.Init();

        private static Process StartStandIn(string exe, string arguments = "")
        {
            // The executable sits in a bin folder four directory levels above the folder of the
            // test assembly.
            var path = Path.Combine(Path.GetDirectoryName(typeof(StandInTests).Assembly.Location), "..", "..", "..", "..", "bin", exe);
            var process = Process.Start(new ProcessStartInfo("mono", $"\"{path}\" {arguments}") { UseShellExecute = false, RedirectStandardOutput = true });
            // Blocks until the process writes its first line of output, so a test only talks to it
            // after that. The content of the line is ignored.
            process.StandardOutput.ReadLine();
            return process;
        }

        [Fact]
        public void Licence_check_against_the_activation_service_leaves_the_copy_in_demo_mode()
        {
            using (var service = StartStandIn("ActivationService.exe"))
            {
                try
                {
                    // Reading activation data for 9 is refused, and the client turns that refusal
                    // into a plain Exception carrying this exact message.
                    var refused = Assert.Throws<Exception>(() => new ServiceObject().ReadActivationData(9, out _));
                    Assert.Equal("Activation server error: Activation refused: READ_ACTIVATION_DATA", refused.Message);

                    // Verify must return false in under three seconds and leave the copy in demo
                    // mode.
                    var watch = Stopwatch.StartNew();
                    Assert.False(ActivationCheck.Verify(""));
                    Assert.True(watch.Elapsed < TimeSpan.FromSeconds(3));
                    Assert.True(ProtectionStatus.DemoMode);
                }
                finally
                {
                    // Disposing a Process does not end it, so the kill sits in finally to stop the
                    // service even when an assertion fails.
                    service.Kill();
                }
            }
        }

        [Fact]
        public void Activation_client_sends_a_request_line_reads_the_answer_and_says_bye()
        {
            var serializer = new JavaScriptSerializer();
            var lines = new System.Collections.Generic.List<string>();
            // Acts as the pipe server with a single instance. It reads one request line, writes
            // back a serialized RespMessage carrying the data, then reads the next line the client
            // sends.
            var server = Task.Run(() =>
            {
                using (var pipe = new NamedPipeServerStream("mars-system-activ", PipeDirection.InOut, 1))
                {
                    pipe.WaitForConnection();
                    var reader = new StreamReader(pipe);
                    lines.Add(reader.ReadLine());
                    var data = new ActivationData { sSerialNumber = "SN-1", dtInstall = new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc) };
                    new StreamWriter(pipe) { AutoFlush = true }.WriteLine(serializer.Serialize(new RespMessage(null, data)));
                    lines.Add(reader.ReadLine());
                }
            });

            new ServiceObject().ReadActivationData(9, out var read);
            // Waits at most five seconds for the server to record both lines.
            server.Wait(5000);

            Assert.Equal("SN-1", read.sSerialNumber);
            // The value was sent as UTC, and the client is expected to hand it back as local time.
            Assert.Equal(new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc).ToLocalTime(), read.dtInstall);
            var request = serializer.Deserialize<ReqMessage>(lines[0]);
            Assert.Equal(ReqMessage.ReqMessageType.READ_ACTIVATION_DATA, request.msgType);
            Assert.Equal(9, request.theData);
            Assert.Equal(ReqMessage.ReqMessageType.BYE, serializer.Deserialize<ReqMessage>(lines[1]).msgType);
        }

        [Fact]
        public void Twain_transfer_reaches_the_bridge_with_the_same_pixels()
        {
            // The bridge gets the output path as its argument and writes the image it receives
            // there.
            var output = Path.Combine(TestEnvironment.NewFolder(), "scan.png");
            using (var bridge = StartStandIn("TwainBridge.exe", $"\"{output}\""))
            using (var image = new Bitmap(5, 3))
            {
                // Two pixels at opposite corners are coloured so the comparison can detect a
                // flipped or shifted transfer.
                image.SetPixel(0, 0, Color.Red);
                image.SetPixel(4, 2, Color.FromArgb(10, 200, 30));
                TwainMessenger.Instance.Start();
                Assert.True(TwainMessenger.Instance.IsConnected);

                // After the image is sent, the close notification lets the bridge finish, and it
                // must exit within ten seconds before its file is read.
                TwainCaptureDestination.SendToTwain(image);
                TwainMessenger.Instance.NotifyTwainClose();
                Assert.True(bridge.WaitForExit(10000));

                using (var received = new Bitmap(output))
                {
                    Assert.Equal(image.Size, received.Size);
                    Assert.Equal(Color.Red.ToArgb(), received.GetPixel(0, 0).ToArgb());
                    Assert.Equal(Color.FromArgb(10, 200, 30).ToArgb(), received.GetPixel(4, 2).ToArgb());
                }
                // The messenger is only stopped here, after the assertions have passed.
                TwainMessenger.Instance.Stop();
            }
        }

        [Fact]
        public void Properties_command_reaches_the_shell_stand_in()
        {
            var file = TestEnvironment.NewFile(TestEnvironment.NewFolder(), "photo.png");
            var output = file + ".properties";
            // The variable tells the properties command where to write its output. It is cleared
            // in finally so later tests do not inherit it.
            Environment.SetEnvironmentVariable("SHELL_PROPERTIES_OUT", output);
            try
            {
                Win32.ShowFileProperties(file);
            }
            finally
            {
                Environment.SetEnvironmentVariable("SHELL_PROPERTIES_OUT", null);
            }
            var lines = File.ReadAllLines(output);
            Assert.Equal("Properties of " + file, lines[0]);
            // The first output line names the file and the third gives its byte size. The second
            // line is not checked.
            Assert.Equal($"Size: {new FileInfo(file).Length} bytes", lines[2]);
        }

        [Theory]
        [InlineData(true, true)]
        [InlineData(false, false)]
        public void Demo_text_is_drawn_only_in_demo_mode(bool demo, bool drawn)
        {
            var file = Path.Combine(TestEnvironment.NewFolder(), "white.png");
            using (var white = new Bitmap(200, 150))
            {
                using (var g = Graphics.FromImage(white)) g.Clear(Color.White);
                white.Save(file);
            }
            // Scheduler.Immediate runs the UI work synchronously on the test thread, and the
            // processor factory returns this class, so processing yields an unchanged 96 dpi copy.
            var service = new CapturingService
            {
                UIScheduler = Scheduler.Immediate,
                AuthService = new AuthorizationService(null),
                ImageProcessorService = () => this
            };
            ProtectionStatus.DemoMode = demo;
            try
            {
                // The file is both source and destination, so the result overwrites the white
                // image.
                service.Process(new FileProcessingContext(file, file));
            }
            finally
            {
                // Demo mode is put back to true whatever the theory case was.
                ProtectionStatus.DemoMode = true;
            }
            using (var result = new Bitmap(file))
            {
                // Samples the anti-diagonal with y = (Width-1-x)*Height/Width. For the 200×150
                // image, x=0 gives 199*150/200 = 149 (bottom-left) and x=199 gives 0 (top-right).
                // Any non-white pixel counts as a mark.
                var marked = Enumerable.Range(0, result.Width).Any(x => result.GetPixel(x, (result.Width - 1 - x) * result.Height / result.Width).ToArgb() != Color.White.ToArgb());
                Assert.Equal(drawn, marked);
            }
        }

        public string Name => "Same";
        /// <summary>
        /// Returns a new Bitmap so the caller owns an image separate from the input, always at 96
        /// dpi and Success.
        /// </summary>
        public ImageProcessorResult ProcessImage(Bitmap image, string sourceFile, ImageProcessorMode mode, bool lockedMode) =>
            new ImageProcessorResult(new Bitmap(image), 96, ImageProcessingOutcome.Success);
        public void ResetSettings() { }
    }
}
