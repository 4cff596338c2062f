using System.Windows.Forms;

namespace Mars.Common.Options
{
    /// <summary>
    /// A page of the options dialog: shown in Index order under its Caption.
    /// </summary>
    public interface IOptionPage
    {
        string Caption { get; }
        Control Control { get; }
        int Index { get; }
        void LoadFromSettings();
        void SaveToSettings();
        void Reset();

        /// <summary>
        /// Why the page's values can't be saved; empty when they can.
        /// </summary>
        string ErrorText { get; }

        /// <summary>
        /// What takes effect only after a restart; empty when nothing does.
        /// </summary>
        string ApplyAfterRestartText { get; }
    }
}
