/*
 * Builds the profile dialogs in code and sends every profile operation through Run, which shows
 * IO, argument and access errors as an error message. NewProfile asks for a name and settings
 * kinds and creates the profile. ShowManager lists the stored profiles beside Apply, Rename, Copy
 * and Delete buttons and reloads the list after each action. ShowSelectProfileMenu pops up a menu
 * that applies the profile clicked, and ShowUpdateProfile confirms before it overwrites the
 * current profile with the current settings. The private Dialog class supplies fixed-size,
 * centered forms with buttons lined up at the bottom right.
 */
namespace Mars.inPhoto.Core.Profiles
{
    using System;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using Common;
    using Common.Profiles;
    using Services;

    /// <summary>
    /// The profile dialogs: a new profile (name and settings kinds), the manager (apply, rename,
    /// copy, delete), the Profile button's menu, and updating the current profile.
    /// </summary>
    public class ProfilesUI : IProfilesUI
    {
        private readonly IProfilesService profiles;
        private readonly IMessagingService messaging;

        public ProfilesUI(IProfilesService profiles, IMessagingService messaging)
        {
            this.profiles = profiles;
            this.messaging = messaging;
        }

        public void NewProfile()
        {
            // Height grows by 24 pixels per allowed kind; with 3 kinds it is 90 + 72 = 162.
            using (var form = new Dialog("New profile", 360, 90 + 24 * UserProfileSettings.AllowedTypes.Count))
            {
                var name = new TextBox { Location = new Point(12, 12), Width = 330 };
                form.Controls.Add(name);
                var boxes = UserProfileSettings.AllowedTypes
                    .Select((type, i) => new CheckBox { Text = type + " settings", Tag = type, Checked = true, Location = new Point(12, 44 + 24 * i), AutoSize = true })
                    .ToList();
                form.Controls.AddRange(boxes.Cast<Control>().ToArray());
                form.AddButtons(DialogResult.OK, DialogResult.Cancel);
                // Cancel, or a name that is blank after trimming, creates nothing.
                if (form.ShowDialog() != DialogResult.OK || name.Text.Trim().Length == 0) return;
                // If every box is unchecked the array is empty, and the profile is created with no
                // kinds.
                var types = boxes.Where(b => b.Checked).Select(b => (SettingsType)b.Tag).ToArray();
                Run(() => profiles.Create(name.Text.Trim(), types));
            }
        }

        public void ShowManager()
        {
            using (var form = new Dialog("Profiles", 360, 260))
            {
                var list = new ListBox { Location = new Point(12, 12), Size = new Size(230, 230) };
                form.Controls.Add(list);
                // Reads the names from the folder again, so the list shows the effect of renames,
                // copies and deletes.
                Action refill = () =>
                {
                    list.Items.Clear();
                    list.Items.AddRange(profiles.Profiles.Cast<object>().ToArray());
                };
                refill();
                // Reads the selection when a button is clicked, not when the dialog opens.
                string Selected() => list.SelectedItem as string;
                var actions = new (string Text, Action<string> Act)[]
                {
                    ("Apply", p => profiles.Apply(p)),
                    ("Rename...", p => messaging.InputDialog("Rename profile", "New name:").Do(n => profiles.Rename(p, n))),
                    ("Copy...", p => messaging.InputDialog("Copy profile", "Name of the copy:").Do(n => profiles.Copy(p, n))),
                    ("Delete", p => { if (messaging.QuestionDialog($"Delete profile {p}?")) profiles.Delete(p); })
                };
                for (var i = 0; i < actions.Length; i++)
                {
                    var action = actions[i];
                    // Buttons are stacked 30 pixels apart at x 252: Apply at y 12, Rename at 42,
                    // Copy at 72 and Delete at 102.
                    var button = new Button { Text = action.Text, Location = new Point(252, 12 + 30 * i), Width = 96 };
                    // The loop copies each entry into its own variable, so every handler runs its
                    // own action and not the last one.
                    button.Click += (s, e) =>
                    {
                        // With no profile selected the click does nothing.
                        if (Selected() == null) return;
                        Run(() => action.Act(Selected()));
                        // The list is refilled even after a failed action, which also clears the
                        // selection.
                        refill();
                    };
                    form.Controls.Add(button);
                }
                // Only a Close button, with the Cancel result, so Escape also closes the manager.
                form.AddButtons(DialogResult.Cancel);
                form.ShowDialog();
            }
        }

        public void ShowSelectProfileMenu(Point location)
        {
            var menu = new ContextMenuStrip();
            foreach (var name in profiles.Profiles)
            {
                // A check mark shows the currently applied profile.
                var item = new ToolStripMenuItem(name) { Checked = name == profiles.CurrentProfile };
                item.Click += (s, e) => Run(() => profiles.Apply(name));
                menu.Items.Add(item);
            }
            // A disabled placeholder item keeps the menu from showing up empty.
            if (menu.Items.Count == 0) menu.Items.Add(new ToolStripMenuItem("(no profiles)") { Enabled = false });
            menu.Show(location);
        }

        /// <summary>
        /// The current profile takes the current settings, once the user agrees.
        /// </summary>
        public void ShowUpdateProfile()
        {
            var current = profiles.CurrentProfile;
            // An empty name, or one whose file no longer exists, gives a warning and nothing is
            // updated.
            if (string.IsNullOrEmpty(current) || !profiles.Profiles.Contains(current))
            {
                messaging.Warn("No profile is applied.");
                return;
            }
            if (messaging.QuestionDialog($"Update profile {current} with the current settings?"))
            {
                Run(() => profiles.Update(current));
            }
        }

        /// <summary>
        /// Exception types not listed below propagate to the caller.
        /// </summary>
        private void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e) when (e is System.IO.IOException || e is ArgumentException || e is UnauthorizedAccessException)
            {
                messaging.Error(e.Message);
            }
        }

        private class Dialog : Form
        {
            public Dialog(string title, int width, int height)
            {
                Text = title;
                ClientSize = new Size(width, height);
                FormBorderStyle = FormBorderStyle.FixedDialog;
                StartPosition = FormStartPosition.CenterParent;
                MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            }

            public void AddButtons(params DialogResult[] results)
            {
                // Buttons are placed from the right edge inward, 80 wide with 8 between; for a
                // width of 360 the last result lands at x 268 and the one before it at 180.
                var x = ClientSize.Width - 12;
                foreach (var result in Enumerable.Reverse(results))
                {
                    // Cancel is labelled Close; results other than OK and Cancel show their enum
                    // name.
                    var button = new Button { Text = result == DialogResult.OK ? "OK" : result == DialogResult.Cancel ? "Close" : result.ToString(), DialogResult = result, Width = 80 };
                    x -= button.Width;
                    // Buttons sit 34 pixels above the bottom edge of the client area.
                    button.Location = new Point(x, ClientSize.Height - 34);
                    x -= 8;
                    Controls.Add(button);
                    if (result == DialogResult.OK) AcceptButton = button;
                    if (result == DialogResult.Cancel) CancelButton = button;
                }
            }
        }
    }
}
