namespace Mars.inPhoto.PhotoProcessor.Gui.Browser
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// Where a file name is typed: it is completed from the browser's folder as the user types,
    /// and Enter selects that file in the browser.
    /// </summary>
    public class FileNameComboBox : ComboBox
    {
        public ImageBrowser Browser { get; set; } = null!;

        public event EventHandler FileNameEntered = (s, e) => { };

        /// <summary>
        /// Completes the typed start to the first name of the folder that begins with it; the
        /// completed part is selected, so typing goes on over it.
        /// </summary>
        public void AutoComplete()
        {
            var typed = Text;
            if (typed.Length == 0 || Browser?.CurrentFolder == null) return;
            var names = Browser.CurrentFolder
                               .Select(item => Browser.ShowExtensions || item.IsFolder ? item.DisplayName : Path.GetFileNameWithoutExtension(item.DisplayName))
                               .ToArray();
            Items.Clear();
            Items.AddRange(names.Cast<object>().ToArray());
            var match = names.FirstOrDefault(n => n.StartsWith(typed, StringComparison.CurrentCultureIgnoreCase));
            if (match == null) return;
            Text = match;
            SelectionStart = typed.Length;
            SelectionLength = match.Length - typed.Length;
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (e.KeyChar == (char)Keys.Enter)
            {
                e.Handled = true;
                FileNameEntered(this, EventArgs.Empty);
                return;
            }
            if (char.IsControl(e.KeyChar)) return;
            // The typed character replaces the completed part, then the name is completed again.
            e.Handled = true;
            SelectedText = e.KeyChar.ToString();
            AutoComplete();
        }
    }
}
