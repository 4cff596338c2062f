/*
 * Edits the image processing options: a master on/off checkbox, face detection, when to show the
 * processing window, and which processor service to use. A master checkbox turns the face
 * detection group, the display-mode radio buttons and the processor drop-down on or off together.
 * LoadFromSettings maps the stored integer mode to a radio button, selects a service by its stored
 * name, and then calls UpdateEnables so that the enabled states match the checkboxes.
 * SaveToSettings writes everything back and, when the chosen service differs by name from the
 * stored one, logs the change and calls ResetSettings on the new service. Reset also clears the
 * processor form's start position for two specific processor types.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ImageProcessorModule;
using Mars.Common;
using Mars.Common.Logging;
using Mars.Common.Options;
using Mars.Common.Processing;
using Mars.Common.Tools;
using Mars.inPhoto.Core.Properties;

namespace Mars.inPhoto.PhotoProcessor.Gui.Options
{
    /// <summary>
    /// Face detection options page
    /// </summary>
    public class ProcessingOptionsPage : UserControl, IOptionPage
    {
        private IContainer components;
        private GroupBox groupFaceDetection;
        private CheckBox cbFaceDetection;
        private GroupBox groupShowProcessing;
        private RadioButton rbProcessingNecessary;
        private RadioButton rbProcessingAlways;
        private RadioButton rbProcessingNever;
        private CheckBox cbImageProcessing;
        private Label lblCaption;
        private ComboBox cmbProcessingType;

        /// <summary>
        /// Creates the page
        /// </summary>
        internal ProcessingOptionsPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fills the drop-down with the given services in their enumeration order; the internal
        /// constructor leaves it empty. LoadFromSettings uses the first of these services as its
        /// fallback.
        /// </summary>
        public ProcessingOptionsPage(IEnumerable<IImageProcessorService> processingTypes):this()
        {
            cmbProcessingType.Items.AddRange(processingTypes.ToObjectArray());
        }

        private void cbImageProcessing_CheckedChanged(object sender, EventArgs e)
        {
            var enable = cbImageProcessing.Checked;
            // Sets all three dependent controls to the same state as the master checkbox, which
            // itself always stays enabled.
            groupFaceDetection.Enabled = groupShowProcessing.Enabled = cmbProcessingType.Enabled = enable;
        }

        private void cbFaceDetection_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void cbFaceTracking_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void cbFaceTracking_EnabledChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Calls each handler directly with a null sender. This is needed because assigning Checked
        /// its current value raises no CheckedChanged event, so the enabled states would otherwise
        /// drift from the checkbox values.
        /// </summary>
        private void UpdateEnables()
        {
            cbImageProcessing_CheckedChanged(null, EventArgs.Empty);
            cbFaceDetection_CheckedChanged(null, EventArgs.Empty);
            cbFaceTracking_CheckedChanged(null, EventArgs.Empty);
            cbFaceTracking_EnabledChanged(null, EventArgs.Empty);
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
        public int Index => 30;

        /// <summary>
        /// Loads all known settings to page view
        /// </summary>
        public void LoadFromSettings()
        {            
            cbImageProcessing.Checked = Settings.Default.EnableImageProcessing;
            cbFaceDetection.Checked = Settings.Default.EnableFaceDetection;

            // The stored value is an integer cast to the enum. A value outside these three cases
            // changes no radio button, so the designer's default, Always, stays checked on the
            // first load.
            switch ((ImageProcessorMode) Settings.Default.ProcessingWindowMode)
            {
                case ImageProcessorMode.Always:
                    rbProcessingAlways.Checked = true;
                    break;
                case ImageProcessorMode.Never:
                    rbProcessingNever.Checked = true;
                    break;
                case ImageProcessorMode.Necessary:
                    rbProcessingNecessary.Checked = true;
                    break;
            }

            var processingName = Settings.Default.ImageProcessingType;
            // Matching is by Name. If two services share a name, SingleOrDefault throws. If none
            // match, the first is selected, the one processing then uses.
            var processingType = cmbProcessingType.Items.Cast<IImageProcessorService>().SingleOrDefault(c => c.Name == processingName)
                                 ?? cmbProcessingType.Items.Cast<IImageProcessorService>().FirstOrDefault();

            cmbProcessingType.SelectedItem = processingType;

            UpdateEnables();
        }

        /// <summary>
        /// Stores page view values to application settings
        /// </summary>
        public void SaveToSettings()
        {
            Settings.Default.EnableImageProcessing = cbImageProcessing.Checked;
            Settings.Default.EnableFaceDetection = cbFaceDetection.Checked;

            if (rbProcessingAlways.Checked)
            {
                Settings.Default.ProcessingWindowMode = (int)ImageProcessorMode.Always;
            }
            else if (rbProcessingNever.Checked)
            {
                Settings.Default.ProcessingWindowMode = (int)ImageProcessorMode.Never;
            }
            else if (rbProcessingNecessary.Checked)
            {
                Settings.Default.ProcessingWindowMode = (int)ImageProcessorMode.Necessary;
            }

            // Read before it is overwritten, so the comparison below sees the previously stored
            // name.
            var existingProcessingType = Settings.Default.ImageProcessingType;
            var newProcessingType = (IImageProcessorService)cmbProcessingType.SelectedItem;

            Settings.Default.ImageProcessingType = newProcessingType.Name;

            // Example: if the stored name is "A" and "B" is selected, the setting becomes "B", the
            // change is logged and B's settings are reset. Picking "A" again keeps A's settings.
            if (existingProcessingType != newProcessingType.Name)
            {
                Log.InfoFormat("Reset processing settings to {0} defaults.", newProcessingType.Name);
                newProcessingType.ResetSettings();
            }
        }

        /// <summary>
        /// Resets page view to default values
        /// </summary>
        public void Reset()
        {
            cbImageProcessing.Checked = true;
            cbFaceDetection.Checked = true;
            rbProcessingNecessary.Checked = true;

            // Uses the service currently selected in the drop-down, not the stored one. The exact
            // type comparison means a subclass of either type does not match.
            var processingType = (IImageProcessorService) cmbProcessingType.SelectedItem;
            if (processingType.GetType() == typeof(IDImageProcessing) || processingType.GetType() == typeof(ObjectImageProcessing))
            {
                ImageProcessorForm.ResetStartPosition();
            }

            // Runs again because cbImageProcessing may already have been checked, in which case
            // setting it raised no event to re-enable the dependent controls.
            UpdateEnables();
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
        /// Creates the controls and wires the two CheckedChanged handlers, making
        /// rbProcessingAlways the initially checked radio button. Localized text and layout come
        /// from resources stored under each control's name.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(ProcessingOptionsPage));
            groupFaceDetection = new GroupBox();
            cbFaceDetection = new CheckBox();
            cmbProcessingType = new ComboBox();
            groupShowProcessing = new GroupBox();
            rbProcessingNecessary = new RadioButton();
            rbProcessingAlways = new RadioButton();
            rbProcessingNever = new RadioButton();
            cbImageProcessing = new CheckBox();
            lblCaption = new Label();
            groupFaceDetection.SuspendLayout();
            groupShowProcessing.SuspendLayout();
            SuspendLayout();

            resources.ApplyResources(groupFaceDetection, "groupFaceDetection");
            groupFaceDetection.Controls.Add(cbFaceDetection);
            groupFaceDetection.Name = "groupFaceDetection";
            groupFaceDetection.TabStop = false;

            resources.ApplyResources(cbFaceDetection, "cbFaceDetection");
            cbFaceDetection.Name = "cbFaceDetection";
            cbFaceDetection.UseVisualStyleBackColor = true;
            cbFaceDetection.CheckedChanged += cbFaceDetection_CheckedChanged;

            resources.ApplyResources(cmbProcessingType, "cmbProcessingType");
            cmbProcessingType.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbProcessingType.FormattingEnabled = true;
            cmbProcessingType.Name = "cmbProcessingType";

            resources.ApplyResources(groupShowProcessing, "groupShowProcessing");
            groupShowProcessing.Controls.Add(rbProcessingNecessary);
            groupShowProcessing.Controls.Add(rbProcessingAlways);
            groupShowProcessing.Controls.Add(rbProcessingNever);
            groupShowProcessing.Name = "groupShowProcessing";
            groupShowProcessing.TabStop = false;

            resources.ApplyResources(rbProcessingNecessary, "rbProcessingNecessary");
            rbProcessingNecessary.Name = "rbProcessingNecessary";
            rbProcessingNecessary.UseVisualStyleBackColor = true;

            resources.ApplyResources(rbProcessingAlways, "rbProcessingAlways");
            rbProcessingAlways.Checked = true;
            rbProcessingAlways.Name = "rbProcessingAlways";
            rbProcessingAlways.TabStop = true;
            rbProcessingAlways.UseVisualStyleBackColor = true;

            resources.ApplyResources(rbProcessingNever, "rbProcessingNever");
            rbProcessingNever.Name = "rbProcessingNever";
            rbProcessingNever.UseVisualStyleBackColor = true;

            resources.ApplyResources(cbImageProcessing, "cbImageProcessing");
            cbImageProcessing.Name = "cbImageProcessing";
            cbImageProcessing.UseVisualStyleBackColor = true;
            cbImageProcessing.CheckedChanged += cbImageProcessing_CheckedChanged;

            resources.ApplyResources(lblCaption, "lblCaption");
            lblCaption.Name = "lblCaption";

            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(cmbProcessingType);
            Controls.Add(lblCaption);
            Controls.Add(groupFaceDetection);
            Controls.Add(groupShowProcessing);
            Controls.Add(cbImageProcessing);
            Name = "ProcessingOptionsPage";
            groupFaceDetection.ResumeLayout(false);
            groupFaceDetection.PerformLayout();
            groupShowProcessing.ResumeLayout(false);
            groupShowProcessing.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
