/*
 * A combo box whose checked state lives in a set of item indices rather than in the check list,
 * which is filled again from Items each time it opens. Opening the drop-down closes the combo's
 * own list straight away and shows a popup under the box that holds the check list. Each check
 * updates the set and rewrites the box's text, and typing is ignored, so the text only ever comes
 * from checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Mars.Common.Controls
{
    /// <summary>
    /// A combo box whose drop-down is a list of check boxes; the box shows the checked items.
    /// DropDownClosed is raised when the check list closes.
    /// </summary>
    public class CheckedListComboBox : ComboBox
    {
        /// <summary>
        /// Indices into Items; they survive the check list being cleared and filled on every
        /// opening.
        /// </summary>
        private readonly HashSet<int> checkedIndices = new HashSet<int>();
        private readonly CheckedListBox list = new CheckedListBox { CheckOnClick = true, BorderStyle = BorderStyle.None };
        private readonly ToolStripDropDown popup = new ToolStripDropDown { Padding = Padding.Empty };
        /// <summary>
        /// True only while the popup's Closed handler raises DropDownClosed, which lets
        /// OnDropDownClosed tell the two closings apart.
        /// </summary>
        private bool popupClosing;

        public CheckedListComboBox()
        {
            DropDownStyle = ComboBoxStyle.DropDown;
            var host = new ToolStripControlHost(list) { Padding = Padding.Empty, Margin = Padding.Empty, AutoSize = false };
            popup.Items.Add(host);
            // ItemCheck fires before the list changes its state, so the new state is taken from
            // NewValue.
            list.ItemCheck += (s, e) => SetChecked(e.Index, e.NewValue == CheckState.Checked);
            popup.Closed += (s, e) =>
            {
                popupClosing = true;
                OnDropDownClosed(EventArgs.Empty);
                popupClosing = false;
            };
        }

        /// <summary>
        /// Sorted copy, so the text lists items in list order whatever order they were checked in.
        /// </summary>
        public IEnumerable<int> CheckedIndices => checkedIndices.OrderBy(i => i).ToList();

        public void SetItemChecked(int index, bool value)
        {
            if (index < 0 || index >= Items.Count) return;
            SetChecked(index, value);
        }

        private void SetChecked(int index, bool value)
        {
            if (value) checkedIndices.Add(index);
            else checkedIndices.Remove(index);
            // E.g. with items A, B and C, checking 2 and then 0 gives "A; C".
            Text = string.Join("; ", CheckedIndices.Select(i => Items[i].ToString()));
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Typed characters are dropped so the text cannot be edited by hand.
            e.Handled = true;
        }

        protected override void OnDropDown(EventArgs e)
        {
            base.OnDropDown(e);
            // Deferred until the current drop-down handling ends, so closing the combo's own list
            // and showing the popup happen after it has opened.
            BeginInvoke(new Action(ShowCheckList));
        }

        protected override void OnDropDownClosed(EventArgs e)
        {
            // Only the check list's closing counts; the combo's own list is closed at once.
            if (popupClosing) base.OnDropDownClosed(e);
        }

        private void ShowCheckList()
        {
            DroppedDown = false;
            list.Items.Clear();
            for (var i = 0; i < Items.Count; i++)
            {
                list.Items.Add(Items[i], checkedIndices.Contains(i));
            }
            var host = (ToolStripControlHost)popup.Items[0];
            // At least 80 wide, and no taller than DropDownHeight; for fewer items, the item
            // height times the count plus 6.
            host.Size = new System.Drawing.Size(Math.Max(Width, 80), Math.Min(DropDownHeight, list.ItemHeight * Items.Count + 6));
            list.Size = host.Size;
            popup.Show(this, 0, Height);
        }
    }
}
