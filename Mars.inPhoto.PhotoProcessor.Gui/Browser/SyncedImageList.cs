/*
 * Wraps a WinForms ImageList so callers can group several operations under one lock through Sync.
 * The other members take no lock themselves, so a check followed by an add is atomic only when
 * both run inside a single Sync call. The lock is a C# lock, which is reentrant on the same
 * thread, so nested Sync calls do not deadlock.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Mars.inPhoto.PhotoProcessor.Gui.Browser
{
  public class SyncedImageList
  {
    private readonly object sync = new object();

    public SyncedImageList(ImageList imageList)
    {
      this.ImageList = imageList;
    }

    public ImageList ImageList { get; private set; }

    public Size ImageSize
    {
      get
      {
        return this.ImageList.ImageSize;
      }
      set
      {
        this.ImageList.ImageSize = value;
      }
    }

    public void Clear()
    {
      ImageList.Images.Clear();
    }

    /// <summary>
    /// The action runs inline on the calling thread, one caller at a time.
    /// </summary>
    public void Sync(Action action)
    {
      // Any exception thrown by the action leaves the lock and propagates to the caller.
      lock (sync)
      {
        action();
      }
    }

    public bool ContainsKey(string key)
    {
      return ImageList.Images.ContainsKey(key);
    }

    public int IndexOfKey(string key)
    {
      return ImageList.Images.IndexOfKey(key);
    }

    public void AddImage(string key, Image image)
    {
      ImageList.Images.Add(key, image);
    }

    public void AddIcon(string key, Icon icon)
    {
      ImageList.Images.Add(key, icon);
    }
  }
}
