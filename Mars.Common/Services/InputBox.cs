using System.Drawing;
using System.Windows.Forms;

namespace Mars.Common.Services
{
    /// <summary>
    /// A small dialog that asks for one line of text or a number.
    /// </summary>
    public class InputBox : Form
    {
        private readonly Label label = new Label { AutoSize = false, Location = new Point(12, 9), Size = new Size(300, 36) };
        private readonly Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(156, 80), Size = new Size(75, 25) };
        private readonly Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(237, 80), Size = new Size(75, 25) };
        private readonly Control input;

        private InputBox(string title, string description, Control input)
        {
            this.input = input;
            Text = title;
            label.Text = description;
            input.Location = new Point(12, 48);
            input.Size = new Size(300, 22);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            ClientSize = new Size(324, 115);
            Controls.AddRange(new[] { label, input, ok, cancel });
            // Enter and Escape press OK and Cancel; each button's DialogResult closes the dialog
            // with that result.
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>
        /// Also used for passwords: <paramref name="password"/> hides what is typed.
        /// </summary>
        public static string AskText(string title, string description, bool password = false)
        {
            var box = new TextBox { UseSystemPasswordChar = password };
            using (var form = new InputBox(title, description, box))
            {
                // Null on Cancel or on closing; OK can return an empty text. The box is read
                // before the form, and the box with it, is disposed.
                return form.ShowDialog() == DialogResult.OK ? box.Text : null;
            }
        }

        public static int? AskNumber(string title, string description, int minValue, int maxValue, int value)
        {
            // value must lie between minValue and maxValue, or setting Value throws.
            var box = new NumericUpDown { Minimum = minValue, Maximum = maxValue, Value = value };
            using (var form = new InputBox(title, description, box))
            {
                // Null on Cancel, so 0 stays a valid answer.
                return form.ShowDialog() == DialogResult.OK ? (int)box.Value : (int?)null;
            }
        }
    }
}
