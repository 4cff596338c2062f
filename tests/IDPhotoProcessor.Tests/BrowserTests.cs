/*
 * Checks the image browser against a real temporary folder: which entries it lists and in what
 * order, the extension filter, and the item reported for the status bar. The filter test shows
 * that FileItemFilter keeps its allowed extensions in Settings.Default.ExtensionsFilter, which the
 * constructor's TestEnvironment.Init and each test's assignment leave in a known state.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Mars.inPhoto.PhotoProcessor;
using Mars.inPhoto.PhotoProcessor.Gui.Browser;
using Xunit;
using Settings = Mars.inPhoto.PhotoProcessor.Properties.Settings;

namespace IDPhotoProcessor.Tests
{
    public class BrowserTests
    {
        public BrowserTests() => TestEnvironment.Init();

        [Fact]
        public void Browser_lists_folders_first_then_the_images_the_filter_allows()
        {
            // The folder name contains a space, so paths with spaces are part of what is checked.
            var folder = Directory.CreateDirectory(Path.Combine(TestEnvironment.NewFolder(), "my photos")).FullName;
            TestEnvironment.NewFile(folder, "a.jpg");
            TestEnvironment.NewFile(folder, "b.png");
            File.WriteAllText(Path.Combine(folder, "c.txt"), "text");
            Directory.CreateDirectory(Path.Combine(folder, "z-sub"));
            // Only .jpg is allowed, so b.png and c.txt must not appear, while the subfolder still
            // does.
            Settings.Default.ExtensionsFilter = new[] { ".jpg" };

            using (var form = new Form())
            {
                var browser = new ImageBrowser(new Size(48, 48)) { Dock = DockStyle.Fill, ThumbnailMode = ThumbnailMode.ThumbnailAndText };
                form.Controls.Add(browser);
                form.Show();
                browser.Navigate(folder);
                browser.SelectAllItems();

                var names = browser.SelectedItems.Select(i => i.DisplayName).ToArray();
                // "z-sub" comes before "a.jpg" although it sorts after it by name: folders are
                // listed before files.
                Assert.Equal(new[] { "z-sub", "a.jpg" }, names);
                // The item reported for the status bar is the one image, not the folder.
                Assert.Equal("a.jpg", Path.GetFileName(browser.SelectedItemForStatus.ImagePath));
                Assert.Equal(new Size(8, 6), browser.SelectedItemForStatus.ImageSize);
                Assert.Equal(folder, browser.AbsolutePath);

                // A name typed for an empty folder selects nothing.
                browser.Navigate(Path.Combine(folder, "z-sub"));
                browser.SelectFileByName("a.jpg");
                Assert.Empty(browser.SelectedItems);
            }
        }

        [Fact]
        public void Filter_keeps_the_checked_extensions_and_matches_any_case()
        {
            // With no saved filter, every image extension is allowed.
            Settings.Default.ExtensionsFilter = null;
            var filter = new FileItemFilter();
            Assert.Equal(FileItemFilter.ImageExtensions, filter.AllowedExtensions);

            var png = FileItemFilter.ImageExtensions.ToList().IndexOf(".png");
            // The indices point into ImageExtensions, so this leaves only .png allowed.
            filter.AllowedExtensionsIndices = new[] { png };

            // Extensions match without regard to case, and a name with no extension is refused.
            Assert.True(filter.IsFileAllowed("/x/PHOTO.PNG"));
            Assert.False(filter.IsFileAllowed("/x/photo.jpg"));
            Assert.False(filter.IsFileAllowed("/x/noextension"));
            // A new filter sees only .png, so setting the indices is stored in the settings that a
            // new filter reads.
            Assert.Equal(new[] { ".png" }, new FileItemFilter().AllowedExtensions);
        }
    }
}
