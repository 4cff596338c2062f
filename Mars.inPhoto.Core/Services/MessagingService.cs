/*
 * Routes the message and question methods through one Show method, which either opens a message
 * box titled with the product name or, for the console program, prints the text and answers
 * without waiting for input. The input dialogs go straight to InputBox.
 */
namespace Mars.inPhoto.Core.Services
{
    using System;
    using System.Windows.Forms;
    using Common;
    using Common.Services;
    using Common.Tools;

    /// <summary>
    /// Message boxes over the main window; the console program prints the messages instead.
    /// </summary>
    public class MessagingService : IMessagingService
    {
        private readonly Lazy<UI.IMainForm> mainForm;
        private readonly bool isCli;

        public MessagingService(Lazy<UI.IMainForm> mainForm, ApplicationInformation appInfo)
        {
            this.mainForm = mainForm;
            isCli = appInfo.IsCli;
        }

        /// <summary>
        /// Checking IsValueCreated keeps a message from forcing the main form into being; before it
        /// exists the box has no owner.
        /// </summary>
        private IWin32Window Owner => mainForm.IsValueCreated ? (IWin32Window)mainForm.Value : null;

        private DialogResult Show(string message, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            if (isCli)
            {
                Console.WriteLine(message);
                // No one can answer on the console, so an OK-only box counts as OK and any box
                // with a choice as Cancel: Info with cancellable gives false, and QuestionDialog,
                // ErrorDialog and WarnDialog give false too, since Cancel is neither OK nor Yes.
                return buttons == MessageBoxButtons.OK ? DialogResult.OK : DialogResult.Cancel;
            }
            return MessageBox.Show(Owner, message, AppInfo.ProductName, buttons, icon);
        }

        public bool Info(string message, bool cancellable = false) =>
            Show(message, cancellable ? MessageBoxButtons.OKCancel : MessageBoxButtons.OK, MessageBoxIcon.Information) == DialogResult.OK;

        public void Error(string message) => Show(message, MessageBoxButtons.OK, MessageBoxIcon.Error);

        public void Warn(string message) => Show(message, MessageBoxButtons.OK, MessageBoxIcon.Warning);

        public void Exclamation(string message) => Show(message, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

        public bool QuestionDialog(string message) => Show(message, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;

        public bool ErrorDialog(string message) => Show(message, MessageBoxButtons.OKCancel, MessageBoxIcon.Error) == DialogResult.OK;

        public bool WarnDialog(string message) => Show(message, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK;

        public Maybe<string> InputDialog(string title, string description) => InputBox.AskText(title, description);

        public Maybe<int> NumberInputDialog(string title, string description, int minValue, int maxValue, int value)
        {
            var number = InputBox.AskNumber(title, description, minValue, maxValue, value);
            // A cancelled prompt, an empty nullable, becomes Nothing.
            return number.HasValue ? new Maybe<int>(number.Value) : Maybe<int>.Nothing;
        }
    }
}
