/*
 * Every notification and dialog call goes through Say, which appends the message to Messages and
 * returns Answer, so a test can script yes or no replies and inspect what was shown. Both input
 * dialogs return Nothing and record nothing.
 */
using System.Collections.Generic;
using Mars.Common.Tools;
using Mars.inPhoto.Core.Services;

namespace IDPhotoProcessor.Tests
{
    /// <summary>
    /// Records what the code tells the user and gives the set answer to its questions.
    /// </summary>
    public class TestMessaging : IMessagingService
    {
        public List<string> Messages { get; } = new List<string>();
        /// <summary>
        /// Defaults to true, so questions are accepted unless a test sets it to false.
        /// </summary>
        public bool Answer { get; set; } = true;

        public bool Info(string message, bool cancellable = false) => Say(message);
        public void Error(string message) => Say(message);
        public void Warn(string message) => Say(message);
        public void Exclamation(string message) => Say(message);
        public bool QuestionDialog(string message) => Say(message);
        public bool ErrorDialog(string message) => Say(message);
        public bool WarnDialog(string message) => Say(message);
        public Maybe<string> InputDialog(string title, string description) => Maybe<string>.Nothing;
        public Maybe<int> NumberInputDialog(string title, string description, int minValue, int maxValue, int value) => Maybe<int>.Nothing;

        private bool Say(string message)
        {
            Messages.Add(message);
            return Answer;
        }
    }
}
