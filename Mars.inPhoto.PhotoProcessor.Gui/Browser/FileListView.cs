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

        /// <summary>
        /// Mono's list view refuses to clear the items of a virtual list; emptying the virtual
        /// list does the same.
        /// </summary>
        public new void Clear()
        {
            if (!this.VirtualMode)
            {
                base.Clear();
                return;
            }
            this.Columns.Clear();
            this.VirtualListSize = 0;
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
