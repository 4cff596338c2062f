/*
 * Builds the help and About windows in code and saves error reports. HelpService shows a text file
 * in a read-only box and writes an ErrorReport, made from the log file and the application's
 * config files, to a path the user picks. AboutService shows product, version and serial number in
 * a fixed-size dialog.
 */
namespace Mars.inPhoto.Core.Services
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using Common;
    using Common.Exceptions;
    using Common.Logging;

    /// <summary>
    /// The help text that ships in the help folder beside the program, and error reports made
    /// of the log and the settings files, saved where the user picks.
    /// </summary>
    public class HelpService : IHelpService
    {
        private readonly ApplicationInformation appInfo;

        public HelpService(ApplicationInformation appInfo)
        {
            this.appInfo = appInfo;
        }

        /// <summary>
        /// The help file is named after the executable: a program Tool.exe in folder D looks for
        /// D\help\Tool.txt.
        /// </summary>
        public static string HelpFile => Path.Combine(Application.StartupPath, "help", Path.GetFileNameWithoutExtension(Application.ExecutablePath) + ".txt");

        public void ShowHelpContent()
        {
            using (var form = new Form { Text = AppInfo.ProductName + " Help", ClientSize = new Size(640, 480), StartPosition = FormStartPosition.CenterParent })
            {
                // A multiline TextBox breaks lines only at CR LF, hence the newline replacement; a
                // missing file shows its expected path instead of raising an error.
                form.Controls.Add(new TextBox
                {
                    Dock = DockStyle.Fill,
                    Multiline = true,
                    ReadOnly = true,
                    ScrollBars = ScrollBars.Vertical,
                    Font = new Font(FontFamily.GenericMonospace, 9),
                    Text = File.Exists(HelpFile) ? File.ReadAllText(HelpFile).Replace("\n", Environment.NewLine) : "No help file: " + HelpFile
                });
                form.ShowDialog();
            }
        }

        public void SendErrorReport()
        {
            using (var dialog = new SaveFileDialog { FileName = "ErrorReport.txt", Filter = "Text files|*.txt" })
            {
                // Cancelling the dialog writes nothing and logs nothing.
                if (dialog.ShowDialog() != DialogResult.OK) return;
                CreateErrorReport().Save(dialog.FileName);
                Log.InfoFormat("Error report saved to {0}", dialog.FileName);
            }
        }

        public ErrorReport CreateErrorReport() =>
            new ErrorReport(Log.FileName, appInfo.ConfigFiles);
    }

    /// <summary>
    /// The About box: product, version and serial number.
    /// </summary>
    public class AboutService : IAboutService
    {
        public void Show()
        {
            using (var form = new Form { Text = "About", ClientSize = new Size(320, 130), FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent, MinimizeBox = false, MaximizeBox = false })
            {
                // Text here is the static AboutService.Text, not the form's caption; its \n
                // characters become line breaks in the label.
                var text = new Label { Location = new Point(12, 12), Size = new Size(296, 70), Text = Text };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(233, 94) };
                form.Controls.Add(text);
                form.Controls.Add(ok);
                form.AcceptButton = ok;
                form.ShowDialog();
            }
        }

        public static string Text => $"{AppInfo.ProductName}\nVersion {AppInfo.Version}\nSerial number: {AppInfo.SerialNumber}";
    }
}
