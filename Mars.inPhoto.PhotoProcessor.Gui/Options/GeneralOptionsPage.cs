/*
 * Shows a set of on/off application settings and an update-check period as checkboxes and a
 * drop-down, and copies values between them. LoadFromSettings fills each checkbox from the Core
 * settings. It then builds the drop-down from the UpdatePeriod enum items and selects the item
 * that matches the stored period. SaveToSettings writes the controls back in the same order. The
 * update period is read from and written to the Mars.Common settings rather than the Core
 * settings. The constructor must run InitializeComponent before any load or save, because that is
 * where every control is created.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Mars.Common;
using Mars.Common.Options;
using Mars.Common.Updates;
using Mars.inPhoto.Core.Options;
using Mars.inPhoto.Core.Properties;

namespace Mars.inPhoto.PhotoProcessor.Gui.Options
{
    /// <summary>
    /// General options page
    /// </summary>
    public class GeneralOptionsPage : UserControl, IOptionPage
    {
        private IContainer components;
        private CheckBox cbHideToTray;
        private CheckBox cbCloseOnCapture;
        private Label lCheckForUpdates;
        private ComboBox cbUpdatesPeriod;
        private GroupBox groupBox1;
        private CheckBox cbShowCloseButton;
        private CheckBox cbTouchscreenInterface;
        private CheckBox cbShowProfileButton;
        private CheckBox cbShowCaptureToFileButton;
        private CheckBox cbShowCaptureToTwainButton;
        private CheckBox cbShowCaptureToClipboardButton;
        private Label lblCaption;
        private CheckBox cbWindows10Theme;

        /// <summary>
        /// Creates the page
        /// </summary>
        public GeneralOptionsPage()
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
        public int Index => 0;

        /// <summary>
        /// Loads all known settings to page view
        /// </summary>
        public void LoadFromSettings()
        {
            cbHideToTray.Checked = Settings.Default.HideToTray;
            cbCloseOnCapture.Checked = Settings.Default.CloseOnCapture;
            cbShowProfileButton.Checked = Settings.Default.ShowProfileButton;
            cbShowCloseButton.Checked = Settings.Default.ShowCloseButton;
            cbTouchscreenInterface.Checked = Settings.Default.TouchscreenInterface;
            cbShowCaptureToTwainButton.Checked = Settings.Default.ShowCaptureToTwainButton;
            cbShowCaptureToFileButton.Checked = Settings.Default.ShowCaptureToFileButton;
            cbShowCaptureToClipboardButton.Checked = Settings.Default.ShowCaptureToClipboardButton;
            cbWindows10Theme.Checked = Settings.Default.UseWindows10Theme;

            // The list comes from the UpdatePeriod enum, with item text looked up through the
            // resource manager. The drop-down shows each item's Description and treats
            // EnumParameter as its value. Because the DataSource is assigned on every load, the
            // list is rebuilt each time the page is loaded.
            cbUpdatesPeriod.DataSource = EnumList<UpdatePeriod>.GetEnumItemList(Resources.ResourceManager);
            cbUpdatesPeriod.DisplayMember = "Description";
            cbUpdatesPeriod.ValueMember = "EnumParameter";

            // -1 means no item matched the stored period.
            int selectedIndex = -1;

            for (var i = 0; i < cbUpdatesPeriod.Items.Count; i++)
            {
                // Skips any item that is not an EnumItem of UpdatePeriod.
                if (!(cbUpdatesPeriod.Items[i] is EnumItem<UpdatePeriod> item)) continue;
                // Compares against the Mars.Common settings, which is the same store
                // SaveToSettings writes to.
                if (item.EnumParameter != Mars.Common.Properties.Settings.Default.UpdatePeriod) continue;
                selectedIndex = i;
                break;
            }

            // If nothing matches, SelectedIndex is left alone, so the drop-down keeps whatever
            // selection the data binding gave it.
            if (selectedIndex > -1)
            {
                cbUpdatesPeriod.SelectedIndex = selectedIndex;
            }
        }

        /// <summary>
        /// Stores page view values to application settings
        /// </summary>
        public void SaveToSettings()
        {
            Settings.Default.HideToTray = cbHideToTray.Checked;
            Settings.Default.CloseOnCapture = cbCloseOnCapture.Checked;
            Settings.Default.ShowProfileButton = cbShowProfileButton.Checked;
            Settings.Default.ShowCloseButton = cbShowCloseButton.Checked;
            Settings.Default.TouchscreenInterface = cbTouchscreenInterface.Checked;
            Settings.Default.ShowCaptureToTwainButton = cbShowCaptureToTwainButton.Checked;
            Settings.Default.ShowCaptureToFileButton = cbShowCaptureToFileButton.Checked;
            Settings.Default.ShowCaptureToClipboardButton = cbShowCaptureToClipboardButton.Checked;
            Settings.Default.UseWindows10Theme = cbWindows10Theme.Checked;

            // With nothing selected, the stored update period stays unchanged. The checkbox values
            // above are still saved because they are written first.
            if (cbUpdatesPeriod.SelectedIndex < 0) return;
            if (!(cbUpdatesPeriod.Items[cbUpdatesPeriod.SelectedIndex] is EnumItem<UpdatePeriod> item)) return;
            Mars.Common.Properties.Settings.Default.UpdatePeriod = item.EnumParameter;
        }

        /// <summary>
        /// Resets page view to default values
        /// </summary>
        public void Reset()
        {
            // Resets only these two checkboxes and leaves the other controls as they are. No
            // setting changes until SaveToSettings runs.
            cbHideToTray.Checked = true;
            cbCloseOnCapture.Checked = true;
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

        /// <summary>
        /// Disposes the components container, if there is one, only on an explicit dispose, then
        /// lets the base class release the controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls and applies the localized resources stored under each control's
        /// name. Layout is suspended while the controls are added to the group box and the page,
        /// and resumed at the end.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(GeneralOptionsPage));
            cbHideToTray = new CheckBox();
            cbCloseOnCapture = new CheckBox();
            lCheckForUpdates = new Label();
            cbUpdatesPeriod = new ComboBox();
            groupBox1 = new GroupBox();
            cbShowCaptureToClipboardButton = new CheckBox();
            cbShowCaptureToFileButton = new CheckBox();
            cbShowCaptureToTwainButton = new CheckBox();
            cbShowProfileButton = new CheckBox();
            cbTouchscreenInterface = new CheckBox();
            cbShowCloseButton = new CheckBox();
            lblCaption = new Label();
            cbWindows10Theme = new CheckBox();
            groupBox1.SuspendLayout();
            SuspendLayout();

            resources.ApplyResources(cbHideToTray, "cbHideToTray");
            cbHideToTray.Name = "cbHideToTray";
            cbHideToTray.UseVisualStyleBackColor = true;

            resources.ApplyResources(cbCloseOnCapture, "cbCloseOnCapture");
            cbCloseOnCapture.Name = "cbCloseOnCapture";
            cbCloseOnCapture.UseVisualStyleBackColor = true;

            resources.ApplyResources(lCheckForUpdates, "lCheckForUpdates");
            lCheckForUpdates.Name = "lCheckForUpdates";

            cbUpdatesPeriod.DropDownStyle = ComboBoxStyle.DropDownList;
            cbUpdatesPeriod.FormattingEnabled = true;
            resources.ApplyResources(cbUpdatesPeriod, "cbUpdatesPeriod");
            cbUpdatesPeriod.Name = "cbUpdatesPeriod";

            resources.ApplyResources(groupBox1, "groupBox1");
            groupBox1.Controls.Add(cbWindows10Theme);
            groupBox1.Controls.Add(cbShowCaptureToClipboardButton);
            groupBox1.Controls.Add(cbShowCaptureToFileButton);
            groupBox1.Controls.Add(cbShowCaptureToTwainButton);
            groupBox1.Controls.Add(cbShowProfileButton);
            groupBox1.Controls.Add(cbTouchscreenInterface);
            groupBox1.Controls.Add(cbShowCloseButton);
            groupBox1.Name = "groupBox1";
            groupBox1.TabStop = false;

            resources.ApplyResources(cbShowCaptureToClipboardButton, "cbShowCaptureToClipboardButton");
            cbShowCaptureToClipboardButton.Name = "cbShowCaptureToClipboardButton";
            cbShowCaptureToClipboardButton.UseVisualStyleBackColor = true;

            resources.ApplyResources(cbShowCaptureToFileButton, "cbShowCaptureToFileButton");
            cbShowCaptureToFileButton.Name = "cbShowCaptureToFileButton";
            cbShowCaptureToFileButton.UseVisualStyleBackColor = true;

            resources.ApplyResources(cbShowCaptureToTwainButton, "cbShowCaptureToTwainButton");
            cbShowCaptureToTwainButton.Name = "cbShowCaptureToTwainButton";
            cbShowCaptureToTwainButton.UseVisualStyleBackColor = true;

            resources.ApplyResources(cbShowProfileButton, "cbShowProfileButton");
            cbShowProfileButton.Name = "cbShowProfileButton";
            cbShowProfileButton.UseVisualStyleBackColor = true;

            resources.ApplyResources(cbTouchscreenInterface, "cbTouchscreenInterface");
            cbTouchscreenInterface.Name = "cbTouchscreenInterface";
            cbTouchscreenInterface.UseVisualStyleBackColor = true;

            resources.ApplyResources(cbShowCloseButton, "cbShowCloseButton");
            cbShowCloseButton.Name = "cbShowCloseButton";
            cbShowCloseButton.UseVisualStyleBackColor = true;

            resources.ApplyResources(lblCaption, "lblCaption");
            lblCaption.Name = "lblCaption";

            resources.ApplyResources(cbWindows10Theme, "cbWindows10Theme");
            cbWindows10Theme.Name = "cbWindows10Theme";
            cbWindows10Theme.UseVisualStyleBackColor = true;

            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(lblCaption);
            Controls.Add(groupBox1);
            Controls.Add(cbUpdatesPeriod);
            Controls.Add(lCheckForUpdates);
            Controls.Add(cbHideToTray);
            Controls.Add(cbCloseOnCapture);
            Name = "GeneralOptionsPage";
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
