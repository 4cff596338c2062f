/*
 * Shows a modal options dialog built from a list of option pages that the caller can widen or
 * narrow before showing it. The service keeps its own copy of the pages, changed by IncludePage,
 * ExcludePages and OnlyPages. Show hands that copy, sorted by Index, to a private form together
 * with the Save method. The form loads each page from settings, lists the captions on the left and
 * hosts one page control at a time. OK calls Save only when FindError finds no page with an error
 * text; Save then writes the pages, the module settings and the common settings, in that order.
 */
namespace Mars.inPhoto.Core.Options
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using Common.Options;
    using Common.Profiles;
    using Resources = Properties.Resources;

    /// <summary>
    /// The options dialog over the registered pages, narrowed by the caller: pages in Index
    /// order, one at a time under its caption. OK asks every page for its error and stays open on
    /// the first one, else saves every page and the settings; Cancel drops the changes; Reset
    /// resets the page shown.
    /// </summary>
    public class OptionsService : IOptionsService
    {
        /// <summary>
        /// The service's own page set; its order does not matter because Pages sorts by Index
        /// before the form sees it.
        /// </summary>
        private readonly List<IOptionPage> pages;
        private readonly ModuleAppSettings[] modulesSettings;

        public OptionsService(IEnumerable<IOptionPage> pages, ModuleAppSettings[] modulesSettings)
        {
            // ToList copies the sequence, so the Include, Exclude and Only calls change only this
            // list, never the caller's source.
            this.pages = pages.ToList();
            this.modulesSettings = modulesSettings;
        }

        /// <summary>
        /// The pages the dialog shows, in their order.
        /// </summary>
        public IEnumerable<IOptionPage> Pages => pages.OrderBy(p => p.Index);

        public void IncludePage(IOptionPage page)
        {
            // Contains uses the page's equality, so adding a page that is already present does
            // nothing and no caption appears twice.
            if (!pages.Contains(page)) pages.Add(page);
        }

        public void ExcludePages(Predicate<IOptionPage> predicate) => pages.RemoveAll(predicate);

        /// <summary>
        /// Keeps only the pages that match; for example p =&gt; p.Index &lt; 3 removes every page
        /// with Index 3 or more.
        /// </summary>
        public void OnlyPages(Predicate<IOptionPage> predicate) => pages.RemoveAll(p => !predicate(p));

        public bool Show()
        {
            // One sorted snapshot feeds the form, so list box positions and indexes into the
            // form's pages refer to the same pages.
            using (var form = new OptionsForm(Pages.ToList(), Save))
            {
                // True only when Accept set OK after a save; the Cancel button, Escape or closing
                // the window return false and nothing is saved.
                return form.ShowDialog() == DialogResult.OK;
            }
        }

        /// <summary>
        /// The first error of a page, with the page; null when every page can be saved.
        /// </summary>
        public static Tuple<IOptionPage, string> FindError(IEnumerable<IOptionPage> pages) =>
            pages.Select(p => Tuple.Create(p, p.ErrorText)).FirstOrDefault(e => !string.IsNullOrEmpty(e.Item2));

        /// <summary>
        /// Pages first push their values into settings, then each module store and the common
        /// settings are persisted, so an edit reaches storage in this one call.
        /// </summary>
        private void Save(IEnumerable<IOptionPage> shown)
        {
            foreach (var page in shown)
            {
                page.SaveToSettings();
            }
            foreach (var module in modulesSettings)
            {
                module.ModuleSettings.Save();
            }
            Common.Properties.Settings.Default.Save();
        }

        private class OptionsForm : Form
        {
            private readonly List<IOptionPage> pages;
            private readonly Action<IEnumerable<IOptionPage>> save;
            /// <summary>
            /// IntegralHeight off lets the docked list fill its full height instead of snapping to
            /// whole rows.
            /// </summary>
            private readonly ListBox list = new ListBox { Dock = DockStyle.Left, Width = 150, IntegralHeight = false };
            private readonly Panel host = new Panel { Dock = DockStyle.Fill, Padding = new Padding(6) };
            /// <summary>
            /// Shows the selected page's ApplyAfterRestartText under the pages, on the left of the
            /// buttons.
            /// </summary>
            private readonly Label restartNote = new Label { Dock = DockStyle.Fill, ForeColor = Color.DarkRed, TextAlign = ContentAlignment.MiddleLeft };

            public OptionsForm(List<IOptionPage> pages, Action<IEnumerable<IOptionPage>> save)
            {
                this.pages = pages;
                this.save = save;
                Text = Resources.Options_Title;
                ClientSize = new Size(640, 470);
                StartPosition = FormStartPosition.CenterParent;
                MinimizeBox = MaximizeBox = ShowInTaskbar = false;

                var buttons = new FlowLayoutPanel { Dock = DockStyle.Right, FlowDirection = FlowDirection.RightToLeft, Width = 260 };
                var cancel = new Button { Text = Resources.Options_Cancel, DialogResult = DialogResult.Cancel };
                // OK has no DialogResult, so a click does not close the form by itself; Accept
                // decides whether to close.
                var ok = new Button { Text = Resources.Options_OK };
                var reset = new Button { Text = Resources.Options_Reset };
                // Right-to-left flow puts the first control at the right edge: Cancel rightmost,
                // then OK, then Reset.
                buttons.Controls.AddRange(new Control[] { cancel, ok, reset });
                var bottom = new Panel { Dock = DockStyle.Bottom, Height = 36 };
                bottom.Controls.Add(restartNote);
                bottom.Controls.Add(buttons);
                // WinForms lays out docked controls from the end of the collection, so the bottom
                // bar takes the full width, the list takes the left of what remains and host fills
                // the rest.
                Controls.Add(host);
                Controls.Add(list);
                Controls.Add(bottom);
                // Enter runs Accept through OK; Escape triggers Cancel, which closes the form with
                // Cancel.
                AcceptButton = ok;
                CancelButton = cancel;

                foreach (var page in pages)
                {
                    // Every page reloads its values from settings each time a dialog is built, so
                    // unsaved edits from an earlier dialog are replaced.
                    page.LoadFromSettings();
                    page.Control.Dock = DockStyle.Fill;
                    list.Items.Add(page.Caption);
                }
                // Captions were added in page order, so the list index is also the index into
                // pages.
                list.SelectedIndexChanged += (s, e) => ShowPage(list.SelectedIndex);
                ok.Click += (s, e) => Accept();
                reset.Click += (s, e) =>
                {
                    // Reset applies to the shown page only; with no selection (index -1) it does
                    // nothing.
                    if (list.SelectedIndex >= 0) pages[list.SelectedIndex].Reset();
                };
                // Setting the index raises SelectedIndexChanged, which shows the first page; with
                // no pages the host stays empty.
                if (pages.Count > 0) list.SelectedIndex = 0;
            }

            private void ShowPage(int index)
            {
                // The list reports -1 when its selection is cleared.
                if (index < 0) return;
                var page = pages[index];
                // Clear detaches the previous page control without disposing it, so it can be
                // shown again later.
                host.Controls.Clear();
                host.Controls.Add(page.Control);
                restartNote.Text = page.ApplyAfterRestartText;
            }

            private void Accept()
            {
                var error = FindError(pages);
                if (error != null)
                {
                    // Selecting the failing page brings it into view through SelectedIndexChanged
                    // before the message appears.
                    list.SelectedIndex = pages.IndexOf(error.Item1);
                    MessageBox.Show(this, error.Item2, Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                // Calls OptionsService.Save with every page, not only the pages that were visited.
                save(pages);
                DialogResult = DialogResult.OK;
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    // Page controls that are not currently in host are not children of the form,
                    // so each one is disposed explicitly.
                    foreach (var page in pages) page.Control.Dispose();
                }
                base.Dispose(disposing);
            }
        }
    }
}
