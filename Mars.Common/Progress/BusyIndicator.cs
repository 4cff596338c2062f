using System;
using System.Drawing;
using System.Windows.Forms;

namespace Mars.Common.Progress
{
    /// <summary>
    /// Shows a control centred over a parent while work runs, with the parent's other controls
    /// disabled; disposing it hides the control and enables them again.
    /// </summary>
    public sealed class BusyIndicator : IDisposable
    {
        private readonly Control parent;
        private readonly Control indicator;
        private readonly bool disposeIndicator;

        public BusyIndicator(Control parent, Control indicator, bool disposeIndicator)
        {
            this.parent = parent;
            this.indicator = indicator;
            this.disposeIndicator = disposeIndicator;
            Run(Show);
        }

        /// <summary>
        /// A plain label with the message, for work that has no form of its own.
        /// </summary>
        public static Control CreateMessage(string message) =>
            new Label
            {
                Text = message,
                AutoSize = false,
                Size = new Size(320, 60),
                TextAlign = ContentAlignment.MiddleCenter,
                BorderStyle = BorderStyle.FixedSingle,
                BackColor = SystemColors.Info
            };

        private void Show()
        {
            parent.UseWaitCursor = true;
            foreach (Control child in parent.Controls)
            {
                if (child != indicator) child.Enabled = false;
            }
            if (indicator.Parent != parent) indicator.Parent = parent;
            indicator.Location = new Point(Math.Max(0, (parent.ClientSize.Width - indicator.Width) / 2),
                                           Math.Max(0, (parent.ClientSize.Height - indicator.Height) / 2));
            indicator.Show();
            indicator.BringToFront();
        }

        private void Hide()
        {
            indicator.Hide();
            foreach (Control child in parent.Controls)
            {
                child.Enabled = true;
            }
            parent.UseWaitCursor = false;
            if (disposeIndicator) indicator.Dispose();
        }

        private void Run(Action action)
        {
            if (parent.InvokeRequired) parent.Invoke(action);
            else action();
        }

        public void Dispose() => Run(Hide);
    }
}
