/*
 * Tests for the administration features, each working on the shared settings singletons, which the
 * constructor puts back into an unlocked, password-free state before every test. Locking is driven
 * through AuthorizationService with a scripted password prompt, and once through the real main
 * form's Admin menu. The update check talks to the UpdateServer program, started as a separate
 * mono process, while the period rule is checked as a pure function. External tools are run
 * against a shell script that records its arguments to files, and the preview log is checked by
 * exporting it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Mars.Common.Tools;
using Mars.Common.Updates;
using Mars.inPhoto.Core.Services;
using Mars.inPhoto.PhotoProcessor.Gui.Browser;
using Xunit;
using Application = Mars.inPhoto.PhotoProcessor.Gui.Application;
using CoreSettings = Mars.inPhoto.Core.Properties.Settings;

namespace IDPhotoProcessor.Tests
{
    public class AdminTests
    {
        /// <summary>
        /// Collects the messages shown to the user; xUnit makes a new instance for each test, so
        /// Messages.Single() and Last() see only this test's messages.
        /// </summary>
        private readonly TestMessaging messaging = new TestMessaging();

        /// <summary>
        /// CoreSettings.Default is shared by all tests, so a lock or password left by an earlier
        /// test would change the outcome of this one.
        /// </summary>
        public AdminTests()
        {
            TestEnvironment.Init();
            CoreSettings.Default.AdminPassword = "";
            CoreSettings.Default.LockedMode = false;
            CoreSettings.Default.LockOnExit = false;
        }

        [Fact]
        public void Locking_needs_nothing_and_unlocking_the_right_password()
        {
            // Answers go out in prompt order and locking asks for none, so ChangePassword takes
            // both "secret"s, the first unlock gets "wrong" and the second "secret"; a fifth
            // prompt would throw from Dequeue on the empty queue.
            var typed = new Queue<string>(new[] { "secret", "secret", "wrong", "secret" });
            var auth = new AuthorizationService(messaging) { PasswordPrompt = (title, text) => typed.Dequeue() };
            auth.ChangePassword();

            auth.ToggleLockedMode();
            Assert.True(auth.LockedMode);
            auth.ToggleLockedMode();
            Assert.True(auth.LockedMode);
            Assert.Equal("The password is wrong.", messaging.Messages.Last());
            auth.ToggleLockedMode();
            Assert.False(auth.LockedMode);
            // The password that was typed is not stored as the setting's value.
            Assert.NotEqual("secret", CoreSettings.Default.AdminPassword);
        }

        [Fact]
        public void Unlocking_gives_back_the_profile_commands_that_locking_took()
        {
            bool[] locked = null, unlocked = null;
            // Runs inside the real main form: it clicks Block parameters twice, records the
            // Enabled state of the profile commands after each click, then closes the form.
            WindowBootstrapper.Check = form =>
            {
                var admin = form.MainMenu.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "Admin").DropDownItems.Cast<ToolStripItem>().ToList();
                // "rofile" matches both "Profile" and "profile" in the item texts.
                bool[] ProfileCommands() => admin.Where(i => i.Text.Contains("rofile")).Select(i => i.Enabled).ToArray();
                var block = admin.Single(i => i.Text == "Block parameters");
                block.PerformClick();
                locked = ProfileCommands();
                block.PerformClick();
                unlocked = ProfileCommands();
                form.Close();
            };

            new Application().Run<WindowBootstrapper>(new string[0]);

            // Three profile commands are expected, all disabled while locked and all enabled again
            // after unlocking.
            Assert.Equal(new[] { false, false, false }, locked);
            Assert.Equal(new[] { true, true, true }, unlocked);
        }

        [Fact]
        public void Lock_on_exit_locks_the_application_when_it_closes()
        {
            var auth = new AuthorizationService(messaging);
            // With lock on exit off, leaving does not lock.
            auth.HandleApplicationExit();
            Assert.False(auth.LockedMode);
            auth.ToggleLockOnExit();
            auth.HandleApplicationExit();
            Assert.True(auth.LockedMode);
            // A new settings instance reads its values afresh, so true here shows that the lock
            // was saved, not only set on Default.
            Assert.True(new CoreSettings().LockedMode);
        }

        [Theory]
        [InlineData("2.0.0.0", "A newer version is available: 2.0.0.0.")]
        [InlineData("0.1", "You have the latest version")]
        public void Update_check_asks_the_update_server(string latest, string told)
        {
            // Next's upper bound is exclusive, so the port lies between 20000 and 29999.
            var port = new Random().Next(20000, 30000);
            var url = $"http://localhost:{port}/latest/";
            var exe = Path.Combine(Path.GetDirectoryName(typeof(AdminTests).Assembly.Location), "..", "..", "..", "..", "bin", "UpdateServer.exe");
            using (var server = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" {url} {latest}") { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                try
                {
                    // UpdateServer prints its first line only after its listener has started, so
                    // waiting for that line keeps the check from running too early.
                    server.StandardOutput.ReadLine();
                    CoreSettings.Default.UpdateUrl = url;
                    new UpdaterService(messaging).CheckUpdate(false);
                    Assert.StartsWith(told, messaging.Messages.Single());
                    Assert.NotEqual("", CoreSettings.Default.LastUpdateCheck);
                }
                finally
                {
                    // The server loops forever answering requests, so it has to be killed.
                    server.Kill();
                }
            }
        }

        [Fact]
        public void Automatic_update_check_waits_for_the_period()
        {
            var now = new DateTime(2026, 12, 13, 12, 0, 0);
            // An empty last-check value is due, a weekly check after 6 days is not, a daily check
            // after exactly 1 day is, a monthly check after 20 days is not, and Never is not due
            // even with no last check.
            Assert.True(UpdaterService.IsDue(UpdatePeriod.Weekly, "", now));
            Assert.False(UpdaterService.IsDue(UpdatePeriod.Weekly, now.AddDays(-6).ToString("o"), now));
            Assert.True(UpdaterService.IsDue(UpdatePeriod.Daily, now.AddDays(-1).ToString("o"), now));
            Assert.False(UpdaterService.IsDue(UpdatePeriod.Monthly, now.AddDays(-20).ToString("o"), now));
            Assert.False(UpdaterService.IsDue(UpdatePeriod.Never, "", now));
        }

        [Fact]
        public void Tools_get_the_files_and_only_post_process_tools_run_after_processing()
        {
            var folder = TestEnvironment.NewFolder();
            var script = Path.Combine(folder, "tool.sh");
            // The script writes each argument on its own line into a file named after the script
            // and its first argument, giving tool.sh.list.out and tool.sh.post.out.
            File.WriteAllText(script, "printf '%s\\n' \"$@\" > \"$0.$1.out\"\n");
            var files = new[] { Path.Combine(folder, "a b.jpg"), Path.Combine(folder, "c.jpg") };
            var tools = new ExternalToolsService();
            tools.SaveTools(new[]
            {
                new ExternalTool { Title = "List", Program = "/bin/sh", Arguments = script + " list %1" },
                new ExternalTool { Title = "Post", Program = "/bin/sh", Arguments = script + " post", PostProcess = true }
            });

            // The list output shows that %1 expands into one argument per file, with "a b.jpg"
            // kept whole despite its space.
            tools.Execute(tools.Tools.First(), files);
            tools.ExecutePostProcess(files.Take(1).ToArray());

            var listed = script + ".list.out";
            // The tool runs as a separate process, so the test polls for up to 5 seconds (50 × 100
            // ms) for its output, then waits 200 ms more.
            for (var i = 0; i < 50 && !File.Exists(listed); i++) Thread.Sleep(100);
            Thread.Sleep(200);
            Assert.Equal(new[] { "list", files[0], files[1] }, File.ReadAllLines(listed));
            Assert.Equal(new[] { "post", files[0] }, File.ReadAllLines(script + ".post.out"));
            // Exactly two outputs: List ran once, and the post-process pass ran only Post, which
            // got the file even though its arguments have no %1.
            Assert.Equal(2, Directory.GetFiles(folder, "*.out").Length);
        }

        [Fact]
        public void Preview_log_is_exported_to_a_file()
        {
            var file = Path.Combine(TestEnvironment.NewFolder(), "preview.log");
            PreviewLog.Instance.Info("Queue is {0}", "tested");
            PreviewLog.Instance.Export(file);
            // EndsWith allows text ahead of the formatted message on each exported line.
            Assert.Contains(File.ReadAllLines(file), l => l.EndsWith("Queue is tested"));
        }
    }
}
