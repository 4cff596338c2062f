/*
 * Carries the file paths, target and drag-drop effect of one file operation. All three are set
 * once in the constructor and cannot be changed afterwards.
 */
namespace Mars.inPhoto.PhotoProcessor.Gui.Browser
{
    using System;
    using System.Windows.Forms;

    public class FileOperationEventArgs : EventArgs
    {
        public string[] Files { get; private set; }

        public string Target { get; private set; }

        public DragDropEffects Operation { get; private set; }

        public FileOperationEventArgs(string[] files, string target, DragDropEffects operation)
        {
            this.Files = files;
            this.Target = target;
            this.Operation = operation;
        }
    }
}
