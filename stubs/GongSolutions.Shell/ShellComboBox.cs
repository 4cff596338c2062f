// Stand-in for GongSolutions.Shell's folder combo box.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace GongSolutions.Shell
{
    /// <summary>
    /// Shows the selected folder; its drop-down lists the folders above it and the user's
    /// special folders. A typed path is taken with Enter.
    /// </summary>
    public class ShellComboBox : ComboBox
    {
        private ShellItem selectedFolder;
        private bool updating;

        public ShellComboBox()
        {
            DropDownStyle = ComboBoxStyle.DropDown;
        }

        public event EventHandler SelectedFolderChanged = (s, e) => { };

        public bool ShowFileSystemPath { get; set; }

        public ShellItem SelectedFolder
        {
            get => selectedFolder;
            set
            {
                selectedFolder = value;
                FillItems();
            }
        }

        private void FillItems()
        {
            updating = true;
            Items.Clear();
            var chain = new List<ShellItem>();
            for (var item = selectedFolder; item != null; item = item.Parent) chain.Insert(0, item);
            foreach (var item in chain) Items.Add(new Entry(item, ShowFileSystemPath));
            foreach (var special in new[] { Environment.SpecialFolder.Personal, Environment.SpecialFolder.Desktop, Environment.SpecialFolder.MyPictures })
            {
                var path = Environment.GetFolderPath(special);
                if (Directory.Exists(path) && !chain.Exists(c => c.FileSystemPath == path))
                {
                    Items.Add(new Entry(new ShellItem(path), ShowFileSystemPath));
                }
            }
            SelectedIndex = chain.Count - 1;
            updating = false;
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (updating || !(SelectedItem is Entry entry) || entry.Item.Equals(selectedFolder)) return;
            SelectedFolder = entry.Item;
            SelectedFolderChanged(this, EventArgs.Empty);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode != Keys.Enter || !Directory.Exists(Text)) return;
            e.Handled = true;
            SelectedFolder = new ShellItem(Text);
            SelectedFolderChanged(this, EventArgs.Empty);
        }

        private class Entry
        {
            private readonly bool showPath;

            public Entry(ShellItem item, bool showPath)
            {
                Item = item;
                this.showPath = showPath;
            }

            public ShellItem Item { get; }

            public override string ToString() => showPath ? Item.FileSystemPath : Item.DisplayName;
        }
    }
}
