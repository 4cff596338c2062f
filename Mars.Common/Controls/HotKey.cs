namespace Mars.Common.Controls
{
    /// <summary>
    /// A key with its modifiers, as assigned to a command.
    /// </summary>
    public class HotKey
    {
    }
}
