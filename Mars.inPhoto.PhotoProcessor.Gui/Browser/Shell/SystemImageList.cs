namespace Mars.inPhoto.PhotoProcessor.Gui.Browser.Shell
{
    using System;
    using System.Drawing;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The shell's list of file-type icons, at one of its sizes. Where the shell has none, Icon
    /// throws and the caller falls back to its own pictures.
    /// </summary>
    public class SystemImageList
    {
        private const int SHIL_JUMBO = 4;
        private const int ILD_TRANSPARENT = 1;
        private static readonly Guid IID_IImageList = new Guid("46EB5926-582E-4017-9FDF-E8998DAA0950");

        private readonly int size;
        private IntPtr handle;

        private SystemImageList(int size)
        {
            this.size = size;
        }

        public static SystemImageList JumboImageList { get; } = new SystemImageList(SHIL_JUMBO);

        public Icon Icon(int index)
        {
            if (handle == IntPtr.Zero)
            {
                var iid = IID_IImageList;
                Marshal.ThrowExceptionForHR(SHGetImageList(size, ref iid, out handle));
            }
            var icon = ImageList_GetIcon(handle, index, ILD_TRANSPARENT);
            if (icon == IntPtr.Zero) throw new InvalidOperationException($"No system icon {index}");
            return System.Drawing.Icon.FromHandle(icon);
        }

        [DllImport("shell32.dll", EntryPoint = "#727")]
        private static extern int SHGetImageList(int iImageList, ref Guid riid, out IntPtr ppv);

        [DllImport("comctl32.dll")]
        private static extern IntPtr ImageList_GetIcon(IntPtr himl, int i, int flags);
    }
}
