/*
 * ProcessorInfoUpdater is checked against the test class itself, which stands in both for the info
 * bar labels and for the status service. The updater's writes land in the test's own labels and
 * its status field, and the assertions read them back. One test shows a picked image and then
 * clears it with null. The other test shows free space for a path and blanks it for null.
 */
using System.Drawing;
using System.Windows.Forms;
using GongSolutions.Shell;
using Mars.inPhoto.Core.Services;
using Mars.inPhoto.Core.UI.InfoBar;
using Mars.inPhoto.PhotoProcessor.Gui;
using Mars.inPhoto.PhotoProcessor.Gui.Browser;
using Xunit;

namespace IDPhotoProcessor.Tests
{
    public class InfoBarTests : IInfoBarControls, IStatusService
    {
        /// <summary>
        /// Holds the last text passed to Update, so the assertions can see what the updater
        /// reported.
        /// </summary>
        private string status;

        public InfoBarTests() => TestEnvironment.Init();

        /// <summary>
        /// xUnit makes a new test class instance for each test, so these labels start empty every
        /// time.
        /// </summary>
        public ToolStripItem ShotSizeStatus { get; } = new ToolStripStatusLabel();
        public ToolStripItem PreviewSizeStatus { get; } = new ToolStripStatusLabel();
        public ToolStripItem PreviewScaleStatus { get; } = new ToolStripStatusLabel();
        public ToolStripItem BatteryLevelStatus { get; } = new ToolStripStatusLabel();
        public void Update(string text) => status = text;

        [Fact]
        public void Selected_image_shows_its_name_file_size_and_pixel_size_and_is_cleared_when_none()
        {
            var file = TestEnvironment.NewFile(TestEnvironment.NewFolder(), "face.png", 30, 20);
            var item = new FileViewItem(new ShellItem(file), new ImageCache.CacheEntry { NeedThumbnail = true });
            // The same object is passed twice: once as the info bar controls and once as the
            // status service.
            var updater = new ProcessorInfoUpdater(this, this);

            updater.Update(item);
            Assert.Equal("face.png", status);
            Assert.Equal("1 KB", ShotSizeStatus.Text);
            Assert.Equal("30 x 20", PreviewSizeStatus.Text);

            // Null stands for no selection, and it must empty both the status and the pixel size.
            updater.Update(null);
            Assert.Equal(string.Empty, status);
            Assert.Equal(string.Empty, PreviewSizeStatus.Text);
        }

        [Fact]
        public void Free_space_is_shown_for_a_local_drive_and_left_blank_for_no_path()
        {
            var updater = new ProcessorInfoUpdater(this, this);
            // Only the " KB" suffix is checked, because the amount of free space differs from
            // machine to machine; free space is shown in the preview scale label.
            updater.UpdateFreeSpace("/tmp");
            Assert.EndsWith(" KB", PreviewScaleStatus.Text);

            updater.UpdateFreeSpace(null);
            Assert.Equal(string.Empty, PreviewScaleStatus.Text);
        }
    }
}
