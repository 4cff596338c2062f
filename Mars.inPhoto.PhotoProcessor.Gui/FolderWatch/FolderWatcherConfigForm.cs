/*
 * Dialog that shows and changes the folder watcher's settings and state. The folder path and the
 * auto-start choice are saved to application settings on every change, the Start and Stop toggles
 * call the watcher service, and a half-second timer refreshes the count of queued files.
 * ShowRunning keeps the two toggles opposite each other and locks the path controls while the
 * watcher runs.
 */
namespace Mars.inPhoto.PhotoProcessor.Gui.FolderWatch
{
    using System.ComponentModel;
    using System.Windows.Forms;
    using Core.Processing;
    using Properties;

    public partial class FolderWatcherConfigForm : Form
    {
        private readonly IFolderWatcherService folderWatcher;
        /// <summary>
        /// Guards against re-entry: ShowRunning sets both toggles' Checked, which fires their
        /// CheckedChanged handlers and would call ChangeRunning again.
        /// </summary>
        private bool updating = false;

        private readonly Timer timer = new Timer();

        /// <summary>
        /// Builds the controls only; folderWatcher stays null, and no handlers or timer are set up.
        /// </summary>
        public FolderWatcherConfigForm()
        {
            this.InitializeComponent();
        }

        public FolderWatcherConfigForm(IFolderWatcherService folderWatcher)
            : this()
        {
            this.folderWatcher = folderWatcher;

            this.lblExtensions.Text = string.Join("; ", ImageFormatConverter.SourceExtensions);
            this.txtFolder.Text = Settings.Default.FileWatcherPath;
            this.chkAuto.Checked = Settings.Default.FileWatcherAutoStart;

            // Runs before the handlers below are attached, so this first sync does not start or
            // stop the watcher.
            this.ShowRunning(folderWatcher.IsRunning);

            this.chkAuto.CheckedChanged += (s, e) => { this.ChangeAuto(); };
            this.chkStart.CheckedChanged += (s, e) => { this.ChangeRunning(this.chkStart.Checked); };
            this.chkStop.CheckedChanged += (s, e) => { this.ChangeRunning(!this.chkStop.Checked); };

            this.txtFolder.TextChanged += (s, e) => { this.ChangeDirectory(this.txtFolder.Text); };
            this.btnBrowse.Click += (s, e) => { this.BrowseForFolder(); };

            // Disposing the timer on close stops the ticks that read the watcher's queue count.
            this.Closing += (s, e) => { this.timer.Dispose(); };
            this.timer.Interval = 500; // ms
            this.timer.Tick += (s, e) => { this.ShowFilesInQueue(); };
            this.timer.Start();
        }

        private void ShowFilesInQueue()
        {
            this.lblQueue.Text = string.Format(Resources.FolderWatcherConfigForm_FilesInQueue, this.folderWatcher.FilesInQueue);
        }

        private void BrowseForFolder()
        {
            using (var dlg = new FolderBrowserDialog())
            {
                dlg.Description = Resources.FolderWatcherConfigForm_BrowseForFolder_Description;
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    this.txtFolder.Text = dlg.SelectedPath;
                }
            }
        }

        private void ChangeDirectory(string path)
        {
            // Saved on every keystroke; the service reads this path when Start runs, so a change
            // takes effect on the next start.
            Settings.Default.FileWatcherPath = path;
            Settings.Default.Save();
        }

        private void ChangeAuto()
        {
            Settings.Default.FileWatcherAutoStart = this.chkAuto.Checked;
            Settings.Default.Save();
        }

        private void ShowRunning(bool isRunning)
        {
            this.chkStart.Checked = isRunning;
            this.chkStop.Checked = !isRunning;

            this.chkStart.Enabled = !isRunning;
            this.chkStop.Enabled = isRunning;
            this.txtFolder.Enabled = !isRunning;
            this.btnBrowse.Enabled = !isRunning;

            this.lblStatus.Text = string.Format(Resources.FolderWatcherConfigForm_Status, isRunning ? Resources.FolderWatcherConfigForm_Running : Resources.FolderWatcherConfigForm_Stopped);
        }

        private void ChangeRunning(bool isRunning)
        {
            if (this.updating)
            {
                return;
            }

            this.updating = true;

            if (isRunning)
            {
                this.folderWatcher.Start();
            }
            else
            {
                this.folderWatcher.Stop();
            }

            // Shows the real IsRunning rather than the request, so a Start that fails, and stops
            // itself, leaves Stop checked.
            this.ShowRunning(this.folderWatcher.IsRunning);

            this.updating = false;
        }
    }
}
