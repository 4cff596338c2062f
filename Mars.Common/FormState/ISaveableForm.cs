using System.Windows.Forms;

namespace Mars.Common.FormState
{
    /// <summary>
    /// A form whose place and state are kept between runs.
    /// </summary>
    public interface ISaveableForm : IWin32Window
    {
    }
}
