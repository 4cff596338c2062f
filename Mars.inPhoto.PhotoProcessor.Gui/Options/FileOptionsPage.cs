/*
 * A WinForms options page that moves file-output settings between two settings stores (the Core
 * project's and this application's) and its controls. LoadFromSettings fills the controls from
 * both stores, SaveToSettings writes them back and mirrors the resolution override into the
 * product registry key, and Reset restores default control values without saving anything.
 * Constructor-wired handlers, together with the PlaceInSource and MoveUnprocessed setters, keep
 * dependent controls enabled only when their governing checkbox or radio button allows it.
 * ErrorText reports whether the current input can be accepted.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Mars.inPhoto.Core;
using Mars.inPhoto.Core.Processing;
using Mars.inPhoto.PhotoProcessor.Properties;
using Mars.Common.Options;
using Mars.Common;

namespace Mars.inPhoto.PhotoProcessor.Gui.Options
{
	public class FileOptionsPage : UserControl, IOptionPage
	{
		public FileOptionsPage()
		{
			InitializeComponent();

            // Each numeric field stays editable only while its checkbox is checked.
            cbSizeLimit.CheckedChanged += (s, e) => udSizeLimit.Enabled = cbSizeLimit.Checked;
			cbSetResolution.CheckedChanged += (s, e) => udResolution.Enabled = cbSetResolution.Checked;
			// Toggling the source radio goes through the PlaceInSource setter, which syncs both
			// radios and the removal checkboxes. The other radio only refreshes the destination
			// controls.
			btnPlaceInSource.CheckedChanged += (s, e) => PlaceInSource = btnPlaceInSource.Checked;
			btnPlaceInOther.CheckedChanged += (s, e) => ResultPlacementChanged();
            chkRemove.CheckedChanged += (s, e) => chkRemoveToRecycle.Enabled = chkRemove.Checked;
            chkUnprocessedDestination.CheckedChanged += (s, e) => MoveUnprocessed = chkUnprocessedDestination.Checked;
			btnDestination.Click += (s, e) => SelectDestination();
            btnUnprocessedDestination.Click += (s, e) => SelectUnprocessedDestination();
			
            // Must run before LoadFromSettings, which selects cmbDestFormat by index.
            InitDestFormats();
		}

		#region IOptionPage Members

        public string Caption
        {
            get { return lblCaption.Text; }
        }

        public Control Control
        {
            get { return this; }
        }

        public int Index
        {
            get { return 10; }
        }

        public void LoadFromSettings()
        {
			
            // The quality list is filled here so that GetSelectedQuality can search it by
            // position.
            FillComboQuality();
            cbQuality.SelectedIndex = GetSelectedQuality();

            udSizeLimit.Enabled = cbSizeLimit.Checked = Core.Properties.Settings.Default.LimitImageSize;
            udSizeLimit.Value = Core.Properties.Settings.Default.ImageSizeLimit;

            udResolution.Enabled = cbSetResolution.Checked = Core.Properties.Settings.Default.SetImageResolution;
            // A stored resolution of 1 or less falls back to 300.
            udResolution.Value = (Core.Properties.Settings.Default.ImageResolution > 1) ? Core.Properties.Settings.Default.ImageResolution : 300;

			// A blank or whitespace-only stored destination falls back to the default image
			// folder.
			txtDestination.Text = (String.IsNullOrWhiteSpace(Settings.Default.Destination)) ? DefaultDestinationFolder : Settings.Default.Destination;
			cmbOverwrite.SelectedIndex = Settings.Default.Overwrite;
			chkRemove.Checked = Settings.Default.Remove;
            chkRemoveToRecycle.Checked = Settings.Default.RemoveToRecycle;

			PlaceInSource = Settings.Default.PlaceInSource;
            MoveUnprocessed = Settings.Default.MoveUnprocessed;
			txtUnprocessedDestination.Text = Settings.Default.DestinationUnprocessed;
			// Index 0 is the "as is" entry. Higher indexes follow
			// ImageFormatConverter.DestExtensions in order.
			cmbDestFormat.SelectedIndex = Settings.Default.DestinationFormat;
        }

        private static string DefaultDestinationFolder
        {
            get { return Defaults.ImageFolder; }
        }
		
		private void FillComboQuality()
		{
		    Array.ForEach(new int[] { 100, 95, 90, 85, 80, 70, 60, 50, 40, 30, 20, 10 },
                x => cbQuality.Items.Add(new QualityComboItem { Value = x }));
		}
        
		/// <summary>
		/// Settings store compression, while the combo shows quality as 100 minus compression. For
		/// example, compression 15 matches the 85% item at index 3. A value with no matching item,
		/// such as compression 12, selects index 0 (100%).
		/// </summary>
		private int GetSelectedQuality()
		{
			for (int c = 0; c < cbQuality.Items.Count; c++)
				if (((QualityComboItem)cbQuality.Items[c]).Value == 100 - Core.Properties.Settings.Default.ImageCompression)
					return c;
			return 0;
		}

		/// <summary>
		/// ToString supplies the combo's display text, for example "85%" for Value 85.
		/// </summary>
		private struct QualityComboItem
		{
			public int Value { get; set; }

			public override string ToString()
			{
				return String.Format("{0}%", Value);
			}
		}
		
        private void InitDestFormats()
		{
			// "As is" goes first, so that index 0 means the source format is kept.
			var formats = new List<string>() { Core.Properties.Resources.DestFormats_As_is };
            formats.AddRange(ImageFormatConverter.DestExtensions);
			cmbDestFormat.Items.AddRange(formats.ToArray());
		}

        /// <summary>
        /// Setting true checks the source radio, unchecks the other and disables both removal
        /// checkboxes. It then disables the destination folder controls through
        /// ResultPlacementChanged.
        /// </summary>
        public bool PlaceInSource
        {
            set
            {
				btnPlaceInSource.Checked = value;
				btnPlaceInOther.Checked = !value;
				chkRemove.Enabled = !value;
                chkRemoveToRecycle.Enabled = !value;
                ResultPlacementChanged();
            }
            get
			{
				return btnPlaceInSource.Checked;
			}
        }

        /// <summary>
        /// Setting Checked raises CheckedChanged, which calls this setter again with the same
        /// value. The checkbox raises no further event when its value is unchanged, so the re-entry
        /// stops there.
        /// </summary>
        public bool MoveUnprocessed
        {
            set
            {
                chkUnprocessedDestination.Checked = value;
                txtUnprocessedDestination.Enabled = value;
                btnUnprocessedDestination.Enabled = value;
            }
            get
            {
                return chkUnprocessedDestination.Checked;
            }
        }

		/// <summary>
		/// Driven only by PlaceInSource. chkRemoveToRecycle is handled by the setter and the
		/// chkRemove handler instead.
		/// </summary>
		private void ResultPlacementChanged()
		{
			txtDestination.Enabled = !PlaceInSource;
			btnDestination.Enabled = !PlaceInSource;
			chkRemove.Enabled = !PlaceInSource;
		}
		
		/// <summary>
		/// The dialog opens at the current text. Cancelling leaves the text as it was.
		/// </summary>
		private void SelectDestination()
		{
			using FolderBrowserDialog fd = new FolderBrowserDialog
			{
				SelectedPath = txtDestination.Text
			};
			if (fd.ShowDialog() == DialogResult.OK)
				txtDestination.Text = fd.SelectedPath;
		}

        private void SelectUnprocessedDestination()
        {
            using FolderBrowserDialog fd = new FolderBrowserDialog
            {
                SelectedPath = txtUnprocessedDestination.Text
            };
            if (fd.ShowDialog() == DialogResult.OK)
                txtUnprocessedDestination.Text = fd.SelectedPath;
        }

        public void SaveToSettings()
        {
            // If nothing is selected, the default struct has Value 0, which saves compression as
            // 100. Picking 85% saves compression 15.
            QualityComboItem qc = cbQuality.SelectedItem is QualityComboItem ?
                (QualityComboItem)cbQuality.SelectedItem : new QualityComboItem();
            Core.Properties.Settings.Default.ImageCompression = 100 - qc.Value;

            Core.Properties.Settings.Default.LimitImageSize = cbSizeLimit.Checked;
            // The limit value is saved even when the limit checkbox is unchecked.
            Core.Properties.Settings.Default.ImageSizeLimit = (int)udSizeLimit.Value;

            Core.Properties.Settings.Default.SetImageResolution = cbSetResolution.Checked;
            Core.Properties.Settings.Default.ImageResolution = (int)udResolution.Value;
            // Must follow the two resolution assignments above, because the registry update reads
            // the settings, not the controls.
            UpdateResolutionOverrideInRegistry();

            Settings.Default.Destination = txtDestination.Text;
            Settings.Default.Overwrite = cmbOverwrite.SelectedIndex;
            Settings.Default.Remove = chkRemove.Checked;
            Settings.Default.RemoveToRecycle = chkRemoveToRecycle.Checked;

            Settings.Default.PlaceInSource = PlaceInSource;
            Settings.Default.MoveUnprocessed = MoveUnprocessed;
            Settings.Default.DestinationUnprocessed = txtUnprocessedDestination.Text;
            Settings.Default.DestinationFormat = cmbDestFormat.SelectedIndex;
        }
        
        /// <summary>
        /// Writes ForceDPI while the override is on and deletes it otherwise. Passing false to
        /// DeleteValue means a missing value raises no exception.
        /// </summary>
        private void UpdateResolutionOverrideInRegistry()
        {
            using (var regKey = AppInfo.OpenProductRegKey())
            {
                if (Core.Properties.Settings.Default.SetImageResolution)
                    regKey.SetValue("ForceDPI", Core.Properties.Settings.Default.ImageResolution);
                else
                    regKey.DeleteValue("ForceDPI", false);
            }
        }

        /// <summary>
        /// Only the controls change. Nothing is persisted until SaveToSettings runs. PlaceInSource
        /// = true then disables the removal checkboxes, including the recycle box checked just
        /// before it.
        /// </summary>
        public void Reset()
        {
            cbQuality.SelectedIndex = 0;
            cbSizeLimit.Checked = false;
            udSizeLimit.Enabled = false;
            udSizeLimit.Text = "";
            cbSetResolution.Checked = false;
            udResolution.Enabled = false;
            udResolution.Text = "";
			txtDestination.Text = DefaultDestinationFolder;
            cmbOverwrite.SelectedIndex = 0;
            chkRemove.Checked = false;
            chkRemoveToRecycle.Checked = true;
			PlaceInSource = true;
            MoveUnprocessed = false;
			txtUnprocessedDestination.Text = "";
			cmbDestFormat.SelectedIndex = 0;

        }

        /// <summary>
        /// An empty string means the page is valid. The only rejection is a blank destination while
        /// results go to another folder. The unprocessed folder is not checked.
        /// </summary>
        public string ErrorText
        {
            get
			{
				if (!PlaceInSource && String.IsNullOrWhiteSpace(txtDestination.Text))
					return Properties.Resources.FileOptionsPage_DestinationFolderIsEmpty;
				return String.Empty;
			}
        }

        public string ApplyAfterRestartText
        {
            get { return String.Empty; }
        }

        #endregion IOptionPage Members

        #region Designer

        /// <summary>
        /// Holds designer components and is released in Dispose.
        /// </summary>
        private IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			
            base.Dispose(disposing);
		}
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
		
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager(typeof(FileOptionsPage));
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.lblCaption = new System.Windows.Forms.Label();
            this.btnUnprocessedDestination = new System.Windows.Forms.Button();
            this.txtUnprocessedDestination = new System.Windows.Forms.TextBox();
            this.chkUnprocessedDestination = new System.Windows.Forms.CheckBox();
            this.cmbDestFormat = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.btnPlaceInOther = new System.Windows.Forms.RadioButton();
            this.btnPlaceInSource = new System.Windows.Forms.RadioButton();
            this.btnDestination = new System.Windows.Forms.Button();
            this.txtDestination = new System.Windows.Forms.TextBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.udResolution = new System.Windows.Forms.NumericUpDown();
            this.cbSetResolution = new System.Windows.Forms.CheckBox();
            this.label7 = new System.Windows.Forms.Label();
            this.udSizeLimit = new System.Windows.Forms.NumericUpDown();
            this.cbSizeLimit = new System.Windows.Forms.CheckBox();
            this.label5 = new System.Windows.Forms.Label();
            this.cbQuality = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.chkRemoveToRecycle = new System.Windows.Forms.CheckBox();
            this.chkRemove = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cmbOverwrite = new System.Windows.Forms.ComboBox();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udResolution)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udSizeLimit)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.lblCaption);
            this.groupBox2.Controls.Add(this.btnUnprocessedDestination);
            this.groupBox2.Controls.Add(this.txtUnprocessedDestination);
            this.groupBox2.Controls.Add(this.chkUnprocessedDestination);
            this.groupBox2.Controls.Add(this.cmbDestFormat);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.btnPlaceInOther);
            this.groupBox2.Controls.Add(this.btnPlaceInSource);
            this.groupBox2.Controls.Add(this.btnDestination);
            this.groupBox2.Controls.Add(this.txtDestination);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // lblCaption
            // 
            resources.ApplyResources(this.lblCaption, "lblCaption");
            this.lblCaption.Name = "lblCaption";
            // 
            // btnUnprocessedDestination
            // 
            resources.ApplyResources(this.btnUnprocessedDestination, "btnUnprocessedDestination");
            this.btnUnprocessedDestination.Name = "btnUnprocessedDestination";
            this.btnUnprocessedDestination.UseVisualStyleBackColor = true;
            // 
            // txtUnprocessedDestination
            // 
            resources.ApplyResources(this.txtUnprocessedDestination, "txtUnprocessedDestination");
            this.txtUnprocessedDestination.Name = "txtUnprocessedDestination";
            // 
            // chkUnprocessedDestination
            // 
            resources.ApplyResources(this.chkUnprocessedDestination, "chkUnprocessedDestination");
            this.chkUnprocessedDestination.Name = "chkUnprocessedDestination";
            this.chkUnprocessedDestination.UseVisualStyleBackColor = true;
            // 
            // cmbDestFormat
            // 
            resources.ApplyResources(this.cmbDestFormat, "cmbDestFormat");
            this.cmbDestFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDestFormat.FormattingEnabled = true;
            this.cmbDestFormat.Name = "cmbDestFormat";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // btnPlaceInOther
            // 
            resources.ApplyResources(this.btnPlaceInOther, "btnPlaceInOther");
            this.btnPlaceInOther.Name = "btnPlaceInOther";
            this.btnPlaceInOther.UseVisualStyleBackColor = true;
            // 
            // btnPlaceInSource
            // 
            resources.ApplyResources(this.btnPlaceInSource, "btnPlaceInSource");
            this.btnPlaceInSource.Checked = true;
            this.btnPlaceInSource.Name = "btnPlaceInSource";
            this.btnPlaceInSource.TabStop = true;
            this.btnPlaceInSource.UseVisualStyleBackColor = true;
            // 
            // btnDestination
            // 
            resources.ApplyResources(this.btnDestination, "btnDestination");
            this.btnDestination.Name = "btnDestination";
            this.btnDestination.UseVisualStyleBackColor = true;
            // 
            // txtDestination
            // 
            resources.ApplyResources(this.txtDestination, "txtDestination");
            this.txtDestination.Name = "txtDestination";
            // 
            // groupBox3
            // 
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Controls.Add(this.udResolution);
            this.groupBox3.Controls.Add(this.cbSetResolution);
            this.groupBox3.Controls.Add(this.label7);
            this.groupBox3.Controls.Add(this.udSizeLimit);
            this.groupBox3.Controls.Add(this.cbSizeLimit);
            this.groupBox3.Controls.Add(this.label5);
            this.groupBox3.Controls.Add(this.cbQuality);
            this.groupBox3.Controls.Add(this.label6);
            this.groupBox3.Controls.Add(this.chkRemoveToRecycle);
            this.groupBox3.Controls.Add(this.chkRemove);
            this.groupBox3.Controls.Add(this.label1);
            this.groupBox3.Controls.Add(this.cmbOverwrite);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // udResolution
            // 
            resources.ApplyResources(this.udResolution, "udResolution");
            this.udResolution.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.udResolution.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.udResolution.Name = "udResolution";
            this.udResolution.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // cbSetResolution
            // 
            resources.ApplyResources(this.cbSetResolution, "cbSetResolution");
            this.cbSetResolution.Name = "cbSetResolution";
            this.cbSetResolution.UseVisualStyleBackColor = true;
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // udSizeLimit
            // 
            resources.ApplyResources(this.udSizeLimit, "udSizeLimit");
            this.udSizeLimit.Maximum = new decimal(new int[] {
            4194304,
            0,
            0,
            0});
            this.udSizeLimit.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.udSizeLimit.Name = "udSizeLimit";
            this.udSizeLimit.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // cbSizeLimit
            // 
            resources.ApplyResources(this.cbSizeLimit, "cbSizeLimit");
            this.cbSizeLimit.Name = "cbSizeLimit";
            this.cbSizeLimit.UseVisualStyleBackColor = true;
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // cbQuality
            // 
            resources.ApplyResources(this.cbQuality, "cbQuality");
            this.cbQuality.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbQuality.FormattingEnabled = true;
            this.cbQuality.Name = "cbQuality";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // chkRemoveToRecycle
            // 
            resources.ApplyResources(this.chkRemoveToRecycle, "chkRemoveToRecycle");
            this.chkRemoveToRecycle.Name = "chkRemoveToRecycle";
            this.chkRemoveToRecycle.UseVisualStyleBackColor = true;
            // 
            // chkRemove
            // 
            resources.ApplyResources(this.chkRemove, "chkRemove");
            this.chkRemove.Name = "chkRemove";
            this.chkRemove.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // cmbOverwrite
            // 
            resources.ApplyResources(this.cmbOverwrite, "cmbOverwrite");
            this.cmbOverwrite.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbOverwrite.FormattingEnabled = true;
            this.cmbOverwrite.Items.AddRange(new object[] {
            resources.GetString("cmbOverwrite.Items"),
            resources.GetString("cmbOverwrite.Items1"),
            resources.GetString("cmbOverwrite.Items2")});
            this.cmbOverwrite.Name = "cmbOverwrite";
            // 
            // FileOptionsPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Name = "FileOptionsPage";
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udResolution)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udSizeLimit)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        
        /// <summary>
        /// Controls are created in InitializeComponent, with text and layout taken from the form's
        /// resources.
        /// </summary>
        private GroupBox groupBox2;
		private Button btnUnprocessedDestination;
		private TextBox txtUnprocessedDestination;
        private CheckBox chkUnprocessedDestination;
		private ComboBox cmbDestFormat;
		private Label label2;
		private RadioButton btnPlaceInOther;
		private RadioButton btnPlaceInSource;
		private Button btnDestination;
		private TextBox txtDestination;
		private GroupBox groupBox3;
        private CheckBox chkRemoveToRecycle;
		private CheckBox chkRemove;
		private Label label1;
		private ComboBox cmbOverwrite;
		private Label lblCaption;
        private NumericUpDown udResolution;
        private CheckBox cbSetResolution;
        private Label label7;
        private NumericUpDown udSizeLimit;
        private CheckBox cbSizeLimit;
        private Label label5;
        private ComboBox cbQuality;
        private Label label6;
        #endregion
    }
}
