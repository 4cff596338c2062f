/*
 * Shared registry that maps key combinations to handlers; ProcessKey takes key data and returns a
 * bool.
 */
namespace Mars.inPhoto.Core.UI.HotKeys
{
    using System;
    using System.Windows.Forms;

    [ServiceMeta(Shared = true)]
    public interface IHotKeyManager : IService
    {
        void RegisterHotKey(Keys keys, Action<Keys> handler);

        void UnregisterHotKey(Keys keys);

        bool ProcessKey(Keys keyData);
    }
}
