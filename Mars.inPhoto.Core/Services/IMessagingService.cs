/*
 * Shared service for user messages: notices, and dialogs that return a bool. It also offers text
 * and number input dialogs whose Maybe result carries the entered value.
 */
namespace Mars.inPhoto.Core.Services
{
    using Mars.Common.Tools;

    [ServiceMeta(Shared = true)]
    public interface IMessagingService : IService
    {
        bool Info(string message, bool cancellable = false);

        void Error(string message);

        void Warn(string message);
        
        void Exclamation(string message);

        bool QuestionDialog(string message);

        bool ErrorDialog(string message);

        bool WarnDialog(string message);

        Maybe<string> InputDialog(string title, string description);

        /// <summary>
        /// The entered number is bounded by minValue and maxValue, starting at value.
        /// </summary>
        Maybe<int> NumberInputDialog(string title, string description, int minValue, int maxValue, int value);
    }
}
