/*
 * Internal contract that draws an overlay into given bounds and offers its menu items.
 */
namespace Mars.inPhoto.Core.Overlay
{
    using System.Collections.Generic;
    using System.Drawing;
    using UI;

    interface IOverlayController
    {
        IEnumerable<MenuItemAdapter> MenuItems { get; }

        void DrawOverlay(Graphics graphics, Rectangle bounds);
    }
}
