// Stand-in for GongSolutions.Shell.Interop: the declarations the thumbnail code calls.
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace GongSolutions.Shell.Interop
{
    public interface IShellFolder
    {
        int GetUIObjectOf(IntPtr hwndOwner, uint cidl, IntPtr[] apidl, Guid riid, uint rgfReserved, out IntPtr ppv);
    }

    [ComImport]
    [Guid("BB2E617C-0920-11d1-9A0B-00C04FC2D6C1")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IExtractImage
    {
        void GetLocation([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszPathBuffer, int cch, ref int pdwPriority, ref SIZE prgSize, int dwRecClrDepth, ref int pdwFlags);
        void Extract(out IntPtr phBmpThumbnail);
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct SIZE
    {
        public int cx;
        public int cy;
    }

    public static class Shell32
    {
        public const int E_NOTIMPL = unchecked((int)0x80004001);

        /// <summary>
        /// The last identifier of a list; there are none outside the Windows shell.
        /// </summary>
        public static IntPtr ILFindLastID(IntPtr pidl) => pidl;
    }
}
