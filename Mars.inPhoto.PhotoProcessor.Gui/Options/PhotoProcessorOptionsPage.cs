/*
 * Shows three on/off processing preferences as checkboxes: process subfolders, show file extension
 * and show processing statistics. LoadFromSettings copies the stored values into the checkboxes,
 * SaveToSettings writes them back, and Reset checks all three without saving anything. The
 * subfolder flag is kept in the PhotoProcessor settings, while the other two are kept in this GUI
 * assembly's own settings.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Mars.Common;
using Mars.Common.Options;
using Mars.inPhoto.PhotoProcessor.Gui.Properties;

namespace Mars.inPhoto.PhotoProcessor.Gui.Options
{
    /// <summary>
    /// Photo processor options page
    /// </summary>
    public class PhotoProcessorOptionsPage : UserControl, IOptionPage
    {
        private IContainer components;
        private CheckBox chkProcessSubfolders;
        private Label lblCaption;
        private CheckBox chkShowFileExtension;
        private CheckBox chkShowProcessingStatistics;

        /// <summary>
        /// Creates the page
        /// </summary>
        public PhotoProcessorOptionsPage()
        {
            InitializeComponent();
        }

        #region IOptionPage Members

        /// <summary>
        /// Caption of current options page
        /// </summary>
        public string Caption => lblCaption.Text;

        /// <summary>
        /// Current options page control
        /// </summary>
        public Control Control => this;

        /// <summary>
        /// Level of this page among others pages
        /// </summary>
        public int Index => 11;

        /// <summary>
        /// Loads all known settings to page view
        /// </summary>
        public void LoadFromSettings()
        {
            // Reads from PhotoProcessor.Properties, which is a different settings store from the
            // one used on the next two lines.
            chkProcessSubfolders.Checked = PhotoProcessor.Properties.Settings.Default.ProcessSubfolders;
            chkShowFileExtension.Checked = Settings.Default.ShowFileExtension;
            chkShowProcessingStatistics.Checked = Settings.Default.ShowProcessingStatistics;
        }

        /// <summary>
        /// Stores page view values to application settings
        /// </summary>
        public void SaveToSettings()
        {
            PhotoProcessor.Properties.Settings.Default.ProcessSubfolders = chkProcessSubfolders.Checked;
            Settings.Default.ShowFileExtension = chkShowFileExtension.Checked;
            Settings.Default.ShowProcessingStatistics = chkShowProcessingStatistics.Checked;
        }

        /// <summary>
        /// Resets page view to default values
        /// </summary>
        public void Reset()
        {
            // Changes only what the page shows. The settings are updated only when SaveToSettings
            // is called afterwards.
            chkProcessSubfolders.Checked = true;
            chkShowFileExtension.Checked = true;
            chkShowProcessingStatistics.Checked = true;
        }

        /// <summary>
        /// Error occured before the exit from the page
        /// </summary>
        public string ErrorText => String.Empty;

        /// <summary>
        /// Show caption "Apply after restart application" on page
        /// </summary>
        public string ApplyAfterRestartText => String.Empty;

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the four controls and applies their localized text and layout from resources,
        /// with layout suspended until every control has been added.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(PhotoProcessorOptionsPage));
            chkProcessSubfolders = new CheckBox();
            lblCaption = new Label();
            chkShowFileExtension = new CheckBox();
            chkShowProcessingStatistics = new CheckBox();
            SuspendLayout();

            resources.ApplyResources(chkProcessSubfolders, "chkProcessSubfolders");
            chkProcessSubfolders.Name = "chkProcessSubfolders";
            chkProcessSubfolders.UseVisualStyleBackColor = true;

            resources.ApplyResources(lblCaption, "lblCaption");
            lblCaption.Name = "lblCaption";

            resources.ApplyResources(chkShowFileExtension, "chkShowFileExtension");
            chkShowFileExtension.Name = "chkShowFileExtension";
            chkShowFileExtension.UseVisualStyleBackColor = true;

            resources.ApplyResources(chkShowProcessingStatistics, "chkShowProcessingStatistics");
            chkShowProcessingStatistics.Name = "chkShowProcessingStatistics";
            chkShowProcessingStatistics.UseVisualStyleBackColor = true;

            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(chkShowProcessingStatistics);
            Controls.Add(chkShowFileExtension);
            Controls.Add(lblCaption);
            Controls.Add(chkProcessSubfolders);
            Name = "PhotoProcessorOptionsPage";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
