/*
 * Two InphotoMessenger instances share a product name, and only the first is started as the
 * listener. The test checks what the second one learns about the first and what commands it hands
 * over. The test class is the IMessageHandler behind the dispatcher: each handler method records a
 * call name and sets an event, which the test waits on. A second test parses a mixed command line
 * with CommandLineParser and checks that it survives being turned back into text and parsed again.
 */
using System;
using System.Threading;
using Mars.Common;
using Mars.inPhoto.Core;
using Mars.inPhoto.Core.CommandLine;
using Mars.inPhoto.Core.Messaging;
using Xunit;

namespace IDPhotoProcessor.Tests
{
    public class MessagingTests : IMessageHandler
    {
        /// <summary>
        /// Record may run on another thread, so the test waits on this event with a timeout and
        /// resets it before each new command.
        /// </summary>
        private readonly ManualResetEventSlim handled = new ManualResetEventSlim();
        private string call;

        public MessagingTests() => TestEnvironment.Init();

        public void SetTwainMode() => Record("twain");
        public void Activate() => Record("activate");
        public void Capture(string source) => Record("capture " + source);
        public void Shutdown() => Record("shutdown");
        public void SetCompactMode(bool isCompactMode) => Record("compact");

        private void Record(string name)
        {
            call = name;
            handled.Set();
        }

        /// <summary>
        /// The Lazy hands this instance to the dispatcher, and the isCli flag is stored in the
        /// messenger's ApplicationInformation.
        /// </summary>
        private InphotoMessenger CreateMessenger(string product, bool isCli) =>
            new InphotoMessenger(new CommandLineMessageDispatcher(new Lazy<IMessageHandler>(() => this)),
                new ApplicationInformation(DeviceType.Stub, product, 9, isCli));

        [Fact]
        public void Second_copy_finds_the_first_asks_its_mode_and_hands_over_its_command_line()
        {
            // The random suffix gives each run its own product name, which both messengers share.
            var product = "T" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var first = CreateMessenger(product, isCli: true);
            var second = CreateMessenger(product, isCli: false);
            // No messenger has been started yet, so the second one reports no earlier copy.
            Assert.False(second.IsSecondaryInstance());

            first.Start();
            try
            {
                // The first messenger was made with isCli true and the second with false, so the
                // second "True" must come from the first messenger.
                Assert.Equal("True True", second.IsSecondaryInstance() + " " + second.RequestIsCli());

                // Process together with Source must reach Capture, and the space in the path must
                // arrive intact.
                second.SendCommandLine(new CommandLineParameters { Process = true, Source = "/photos/a b.jpg" });
                Assert.True(handled.Wait(5000));
                Assert.Equal("capture /photos/a b.jpg", call);

                handled.Reset();
                // A command line with no switches set turns into Activate.
                second.SendCommandLine(new CommandLineParameters());
                Assert.True(handled.Wait(5000));
                Assert.Equal("activate", call);

                handled.Reset();
                // Shutdown must win even when Process and Source are also set.
                second.SendCommandLine(new CommandLineParameters { Shutdown = true, Process = true, Source = "x" });
                Assert.True(handled.Wait(5000));
                Assert.Equal("shutdown", call);
            }
            finally
            {
                // Stop runs in finally so the listener is shut down even when an assertion fails.
                first.Stop();
            }
        }

        [Fact]
        public void Command_line_switches_take_quoted_values_and_survive_a_round_trip()
        {
            // The arguments mix slash and dash prefixes, a differently cased name, a quoted value,
            // an empty value, a bare word and an unknown switch; parsing must still set the known
            // properties.
            var args = new[] { "/process", "/source=\"/my photos/a.jpg\"", "/Mask=*.jpg", "/profile=", "-disablethumbnails", "plain", "/unknown=1" };
            var parameters = CommandLineParser.Parse<CommandLineParameters>(args);

            Assert.True(parameters.Process);
            Assert.True(parameters.DisableThumbnails);
            Assert.False(parameters.Shutdown);
            Assert.Equal("/my photos/a.jpg", parameters.Source);
            Assert.Equal("*.jpg", parameters.Mask);
            // "/profile=" gives an empty string, not null.
            Assert.Equal(string.Empty, parameters.Profile);

            // Round trip: the properties become arguments, then one line, then are split and
            // parsed again.
            var line = CommandLineParser.Join(CommandLineParser.ToArguments(parameters));
            var again = CommandLineParser.Parse<CommandLineParameters>(CommandLineParser.Split(line));
            Assert.Equal(parameters.Source, again.Source);
            Assert.Equal(parameters.Mask, again.Mask);
            Assert.True(again.Process && again.DisableThumbnails);
        }
    }
}
