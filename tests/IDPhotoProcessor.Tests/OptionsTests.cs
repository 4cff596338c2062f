/*
 * The options dialogs are exercised in two ways: through a running main window, and by building
 * the Files and Processing pages directly. Both ways read and write the shared settings. The class
 * also implements IImageProcessorService, so its instances can stand as processing types in the
 * Processing page; each instance has a random Name and counts its ResetSettings calls.
 * PagesOfDialog runs the application with a hook that opens a dialog. A timer in that hook finds
 * the dialog titled "Options", reads the pages it lists and cancels it.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mars.Common.Processing;
using Mars.inPhoto.Core.UI;
using Mars.inPhoto.PhotoProcessor.Gui.Options;
using Xunit;
using Application = Mars.inPhoto.PhotoProcessor.Gui.Application;
using CoreSettings = Mars.inPhoto.Core.Properties.Settings;
using Settings = Mars.inPhoto.PhotoProcessor.Properties.Settings;

namespace IDPhotoProcessor.Tests
{
    public class OptionsTests : IImageProcessorService
    {
        private int resets;

        public OptionsTests() => TestEnvironment.Init();

        /// <summary>
        /// Controls.Find searches nested controls too, and Single demands exactly one match for the
        /// name.
        /// </summary>
        private static T Find<T>(Control page, string name) where T : Control => (T)page.Controls.Find(name, true).Single();

        /// <summary>
        /// Opens a dialog from the window the way a user does and reads the pages it lists.
        /// </summary>
        private static string[] PagesOfDialog(System.Action<MainForm> open)
        {
            string[] captions = null;
            // WindowBootstrapper calls Check with the main form; the timer is started before open
            // so that its ticks can find the dialog while open is still showing it.
            WindowBootstrapper.Check = form =>
            {
                var timer = new Timer { Interval = 300 };
                timer.Tick += (s, e) =>
                {
                    var dialog = System.Windows.Forms.Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Options");
                    // The dialog is not up yet, so the timer keeps polling every 300 ms.
                    if (dialog == null) return;
                    timer.Stop();
                    // The page captions come from the dialog's only ListBox, in the order they are
                    // listed.
                    captions = dialog.Controls.OfType<ListBox>().Single().Items.Cast<string>().ToArray();
                    dialog.DialogResult = DialogResult.Cancel;
                };
                timer.Start();
                open(form);
                form.Close();
            };
            // Run returns after the form is closed; captions stays null if the dialog never
            // appeared.
            new Application().Run<WindowBootstrapper>(new string[0]);
            return captions;
        }

        [Fact]
        public void Options_show_the_photo_processor_page_and_processing_settings_all_four_in_order()
        {
            var options = PagesOfDialog(form =>
            {
                // Items[0] is taken to be the File menu.
                var file = (ToolStripMenuItem)form.MainMenu.Items[0];
                file.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Options...").PerformClick();
            });
            Assert.Equal(new[] { "Photo processor" }, options);

            // The Processing settings button opens a dialog with the same "Options" title, so the
            // same timer finds it.
            var settings = PagesOfDialog(form => form.RightPanel.Controls.OfType<Button>().Single(b => b.Text == "Processing settings").PerformClick());
            Assert.Equal(new[] { "General", "Files", "Photo processor", "Processing" }, settings);
        }

        [Fact]
        public void Files_page_refuses_an_empty_destination_when_results_go_elsewhere()
        {
            using (var page = new FileOptionsPage())
            {
                page.LoadFromSettings();
                Find<TextBox>(page, "txtDestination").Text = "";
                // An empty destination is allowed only while results are placed next to their
                // sources.
                page.PlaceInSource = true;
                Assert.Equal(string.Empty, page.ErrorText);
                page.PlaceInSource = false;
                Assert.Equal("Destination folder is not specified.", page.ErrorText);
            }
        }

        /// <summary>
        /// Compression 20 shows as 80% quality (100 minus 20) and is saved back as 20; compression
        /// 7 would be 93%, which the test expects to show as 100% and so be saved as 0.
        /// </summary>
        [Theory]
        [InlineData(20, "80%", 20)]
        [InlineData(7, "100%", 0)]
        public void Files_page_shows_compression_as_quality_and_saves_it_back(int compression, string shown, int saved)
        {
            CoreSettings.Default.ImageCompression = compression;
            Settings.Default.Destination = "/results";
            using (var page = new FileOptionsPage())
            {
                page.LoadFromSettings();
                Assert.Equal(shown, Find<ComboBox>(page, "cbQuality").SelectedItem.ToString());
                Assert.Equal("/results", Find<TextBox>(page, "txtDestination").Text);
                page.SaveToSettings();
            }
            Assert.Equal(saved, CoreSettings.Default.ImageCompression);
            Assert.Equal("/results", Settings.Default.Destination);
        }

        [Fact]
        public void Processing_page_resets_the_processor_settings_only_when_the_type_changes()
        {
            // Makes this instance the stored processing type, so the page loads it as the current
            // choice.
            CoreSettings.Default.ImageProcessingType = Name;
            // A second instance has its own random name and its own reset counter.
            var other = new OptionsTests();
            using (var page = new ProcessingOptionsPage(new IImageProcessorService[] { this, other }))
            {
                page.LoadFromSettings();
                page.SaveToSettings();
                // Saving without changing the type must reset neither processor.
                Assert.Equal(0, resets + other.resets);

                // Picking the other type and saving must reset that type once and store its name.
                Find<ComboBox>(page, "cmbProcessingType").SelectedItem = other;
                page.SaveToSettings();
                Assert.Equal(1, other.resets);
                Assert.Equal(other.Name, CoreSettings.Default.ImageProcessingType);

                // A stored name that no processing type has selects the first, which processing uses.
                CoreSettings.Default.ImageProcessingType = "unknown";
                page.LoadFromSettings();
                page.Reset();
                page.SaveToSettings();
                Assert.Equal(Name, CoreSettings.Default.ImageProcessingType);
            }
        }

        private readonly string name = System.Guid.NewGuid().ToString("N");
        public string Name => name;
        /// <summary>
        /// Returns null because these tests never process an image.
        /// </summary>
        public ImageProcessorResult ProcessImage(Bitmap image, string sourceFile, ImageProcessorMode mode, bool lockedMode) => null;
        /// <summary>
        /// Counts calls so the test can tell whether the page reset this type's settings.
        /// </summary>
        public void ResetSettings() => resets++;
    }
}
