namespace Mars.inPhoto.Core.UI.InfoBar
{
    using System.Windows.Forms;

    /// <summary>
    /// Defines infobar controls interface.
    /// </summary>
    public interface IInfoBarControls
    {
        /// <summary>
        /// Gets shot info status label control.
        /// </summary>
        ToolStripItem ShotSizeStatus { get; }

        /// <summary>
        /// Gets preview info status label control.
        /// </summary>
        ToolStripItem PreviewSizeStatus { get; }

        /// <summary>
        /// Gets preview scaling info status label control.
        /// </summary>
        ToolStripItem PreviewScaleStatus { get; }

        /// <summary>
        /// Gets battery level info status label control.
        /// </summary>
        ToolStripItem BatteryLevelStatus { get; }
    }
}
