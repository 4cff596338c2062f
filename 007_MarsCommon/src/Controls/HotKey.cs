using System.Windows.Forms;

namespace Mars.Common.Controls
{
    /// <summary>
    /// A key with its modifiers, as assigned to a command.
    /// </summary>
    public class HotKey
    {
        public HotKey(Keys keys)
        {
            Keys = keys;
        }

        public Keys Keys { get; }
        public override string ToString() => new KeysConverter().ConvertToString(Keys);
    }
}
