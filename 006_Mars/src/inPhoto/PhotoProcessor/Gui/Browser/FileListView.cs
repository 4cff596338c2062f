namespace Mars.inPhoto.PhotoProcessor.Gui.Browser
{
    using System;
    using System.Windows.Forms;

    public class FileListView : ListView
    {
        /// <summary>
        /// The empty delegate lets Back be raised without a null check.
        /// </summary>
        public event EventHandler Back = delegate { };

        public FileListView()
        {
            this.DoubleBuffered = true;
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);

            if (e.KeyCode == Keys.Back)
            {
                // Raised when Backspace is released, after the base handling.
                this.Back(this, EventArgs.Empty);
            }
        }
    }
}
