/*
 * Asks the shell for a thumbnail of one item through its parent folder's IExtractImage handler and
 * returns it as a managed Bitmap. The result is null when extraction throws or yields no bitmap
 * handle; the caller owns and disposes the bitmap. The public overload only unpacks a Size into
 * width and height.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using Mars.Common.Logging;
using GongSolutions.Shell;
using GongSolutions.Shell.Interop;
using Mars.inPhoto.PhotoProcessor.Gui.Browser.Shell;
using Mars.inPhoto.PhotoProcessor.Gui.Properties;

namespace Mars.inPhoto.PhotoProcessor.Gui.Browser
{
  public class ThumbnailCreator
  {
    #region API

    [DllImport("GDI32.dll")]
    public static extern bool DeleteObject(IntPtr objectHandle);

    public static Image GetThumbNail(ShellItem shellItem, Size size)
    {
      return GetThumbNail(shellItem, size.Width, size.Height);
    }

    #endregion API

    private static Image GetThumbNail(ShellItem shellItem, int width, int height)
    {
      IntPtr ptr;
      // GetUIObjectOf on the parent folder takes child IDs relative to that folder, so only the
      // last ID of the item's full ID list is passed.
      var pidlChild = Shell32.ILFindLastID(shellItem.Pidl);

      // Requests the IExtractImage interface for exactly one child; the raw interface pointer
      // comes back in ptr.
      shellItem.Parent.GetIShellFolder().GetUIObjectOf(
        IntPtr.Zero,
        1,
        new [] { pidlChild },
        typeof (IExtractImage).GUID,
        0,
        out ptr);

      var file = (IExtractImage) Marshal.GetTypedObjectForIUnknown(ptr, typeof (IExtractImage));
      var size = new SIZE
      {
        cx = width,
        cy = height
      };

      var stringBuilder = new StringBuilder(260, 260);
      var rotation = 0;
      var flags = 4;
      // GetLocation passes the requested size to the handler and has to be called before Extract;
      // the location text it writes is not used.
      file.GetLocation(stringBuilder, stringBuilder.Capacity, ref rotation, ref size, 32, ref flags);
      Bitmap bitmap = null;
      try
      {
        IntPtr handle;
        file.Extract(out handle);
        if (handle != IntPtr.Zero)
        {
          // FromHbitmap makes a GDI+ bitmap from the handle, after which the GDI bitmap is deleted
          // so its handle is not leaked.
          bitmap = Image.FromHbitmap(handle);
          if (!DeleteObject(handle))
            Log.WarnFormat("WARN: DeleteObject() returned false for {0}", shellItem.DisplayName);
        }
        else
          Log.WarnFormat("WARN: thumbnail bitmap is missing for {0}", shellItem.DisplayName);
      }
      catch (Exception ex)
      {
        Log.ErrorFormat("ERROR: cann't create thumbnail bitmap for {0} :", shellItem.DisplayName);
        Log.ErrorFormat("\t{0}", ex.ToString());
      }

      // Releases both the pointer from GetUIObjectOf and the runtime wrapper made from it.
      Marshal.Release(ptr);
      Marshal.ReleaseComObject(file);
      return bitmap;
    }
  }
}
