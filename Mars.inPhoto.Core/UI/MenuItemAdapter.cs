/*
 * Wraps WinForms tool strip items so menus can be described as a tree of adapters. Adding a child
 * to Items inserts its tool strip item into the parent's drop-down at the same index, keeping both
 * lists in the same order. Checked and ShortcutKeys apply only to real menu items and do nothing
 * on a separator. ButtonInfo wraps a right-panel button that docks to the top and remembers the
 * visibility it was asked for.
 */
namespace Mars.inPhoto.Core.UI
{
    using System;
    using System.Collections.ObjectModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// A menu item described in code; Items adds sub-items to its drop-down as they are added.
    /// </summary>
    public class MenuItemAdapter
    {
        private readonly ToolStripItem item;

        /// <summary>
        /// Image and click handler may be left null for a plain text item.
        /// </summary>
        public MenuItemAdapter(string text, Image image = null, EventHandler onClick = null)
            : this(new ToolStripMenuItem(text, image, onClick))
        {
        }

        public MenuItemAdapter(Image image)
            : this(new ToolStripMenuItem(image))
        {
        }

        protected MenuItemAdapter(ToolStripItem item)
        {
            this.item = item;
            Items = new MenuItemCollection(this);
        }

        public MenuItemCollection Items { get; }

        public ToolStripItem GetToolStripItem() => item;

        /// <summary>
        /// Null for a separator, which is why the members below test it before use.
        /// </summary>
        private ToolStripMenuItem MenuItem => item as ToolStripMenuItem;

        public bool Enabled
        {
            get => item.Enabled;
            set => item.Enabled = value;
        }

        public bool Checked
        {
            // A separator always reads as unchecked and ignores any assignment.
            get => MenuItem?.Checked ?? false;
            set { if (MenuItem != null) MenuItem.Checked = value; }
        }

        public Keys ShortcutKeys
        {
            get => MenuItem?.ShortcutKeys ?? Keys.None;
            set { if (MenuItem != null) MenuItem.ShortcutKeys = value; }
        }

        public ToolStripItemAlignment Alignment
        {
            get => item.Alignment;
            set => item.Alignment = value;
        }

        public ContentAlignment ImageAlign
        {
            get => item.ImageAlign;
            set => item.ImageAlign = value;
        }

        public TextImageRelation TextImageRelation
        {
            get => item.TextImageRelation;
            set => item.TextImageRelation = value;
        }

        /// <summary>
        /// The name of an item that shows only a picture, as its tooltip.
        /// </summary>
        public string ContextMenuText
        {
            get => item.ToolTipText;
            set => item.ToolTipText = value;
        }

        public class MenuItemCollection : Collection<MenuItemAdapter>
        {
            private readonly MenuItemAdapter owner;

            public MenuItemCollection(MenuItemAdapter owner)
            {
                this.owner = owner;
            }

            /// <summary>
            /// Collection.Add and Insert both end up here, so every child also lands in the wrapped
            /// menu's drop-down; only an adapter that wraps a ToolStripMenuItem can take children.
            /// </summary>
            protected override void InsertItem(int index, MenuItemAdapter child)
            {
                base.InsertItem(index, child);
                // Using the same index keeps the adapter list and the drop-down in the same order.
                owner.MenuItem.DropDownItems.Insert(index, child.GetToolStripItem());
            }
        }
    }

    public class MenuItemSeparator : MenuItemAdapter
    {
        public MenuItemSeparator()
            : base(new ToolStripSeparator())
        {
        }
    }

    /// <summary>
    /// A big button of the right panel; Visible is the wanted state, whether or not the form shows.
    /// </summary>
    public class ButtonInfo
    {
        /// <summary>
        /// Kept separately because a WinForms control reports Visible as false while its parent is
        /// not shown; the getter returns the requested state instead.
        /// </summary>
        private bool visible = true;

        public ButtonInfo(string headerText, EventHandler onClick, Action<ButtonInfo> configure = null)
        {
            // Buttons docked to the top stack downward at a fixed height of 56 pixels.
            Button = new Button { Text = headerText, Dock = DockStyle.Top, Height = 56, Margin = new Padding(3) };
            Button.Click += onClick;
            Configure = configure;
        }

        public Button Button { get; }
        public Action<ButtonInfo> Configure { get; }

        public string HeaderText
        {
            get => Button.Text;
            set => Button.Text = value;
        }

        public bool Visible
        {
            get => visible;
            // Sets the remembered state and the control's visibility together.
            set => Button.Visible = visible = value;
        }

        public bool Enabled
        {
            get => Button.Enabled;
            set => Button.Enabled = value;
        }
    }
}
