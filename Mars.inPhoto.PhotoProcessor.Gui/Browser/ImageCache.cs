/*
 * Maps shell items to indexes in a shared, lock-guarded image list, adding each icon once under a
 * key and reusing its index on later calls. Items outside the file system are keyed by parsing
 * name and use their own shell icon. File-system items are keyed by their system image list index
 * and use the jumbo system icon, falling back to bundled folder or picture images when that fails.
 * The returned entry also says whether the item is an existing image file, so a caller can queue
 * it for a real thumbnail. Clear empties the list, so indexes handed out earlier no longer point
 * at the same images.
 */
using System;
using System.IO;
using System.Linq;
using Mars.Common.Logging;
using GongSolutions.Shell;
using Mars.inPhoto.Core.Processing;
using Mars.inPhoto.PhotoProcessor.Gui.Browser.Shell;
using Mars.inPhoto.PhotoProcessor.Gui.Properties;

namespace Mars.inPhoto.PhotoProcessor.Gui.Browser
{
  public class ImageCache
  {
    /// <summary>
    /// Extensions counted as images; GetExtension lower-cases before comparing, so these are
    /// matched in lower case.
    /// </summary>
    private static readonly string[] imageExtensions = ImageFormatConverter.SourceExtensions;
    private readonly SyncedImageList imageList;

    public ImageCache(SyncedImageList imageList)
    {
      this.imageList = imageList;
    }

    public void Clear()
    {
      this.imageList.Clear();
    }

    /// <summary>
    /// Each lookup-then-add runs inside one Sync call, so two threads cannot both miss the same key
    /// and add it twice. AddIcon and AddImage take the same lock again from inside, which the
    /// reentrant lock allows.
    /// </summary>
    public CacheEntry GetImage(ShellItem shellItem)
    {
      // A default entry has ImageIndex 0 and NeedThumbnail false; every path that adds or finds
      // nothing returns those values.
      var entry = new CacheEntry();
      if (!shellItem.IsFileSystem)
      {
        var imageKey = shellItem.ParsingName;
        imageList.Sync(() =>
        {
          if (!imageList.ContainsKey(imageKey))
            entry.ImageIndex = AddIcon(imageKey, shellItem.ShellIcon);
          else
            entry.ImageIndex = imageList.IndexOfKey(imageKey);
        });
      }
      else
      {
        // Shortcuts return the default entry at once; the lower-casing in GetExtension makes
        // ".LNK" match too.
        if (GetExtension(shellItem.FileSystemPath) == ".lnk")
          return entry;
        // The key is the system index as text, for example index 3 gives "3", so every file
        // sharing one system icon shares one cache entry.
        var sysIndex = shellItem.GetSystemImageListIndex(ShellIconType.LargeIcon, ShellIconFlags.Default | ShellIconFlags.UseFallbackIcon);
        var key = sysIndex.ToString();
        imageList.Sync(() =>
        {
          if (!imageList.ContainsKey(key))
          {
            try
            {
              var icon = SystemImageList.JumboImageList.Icon(sysIndex);
              entry.ImageIndex = AddIcon(key, icon);
            }
            catch (Exception ex)
            {
              Log.WarnFormat("Cann't get image for: {0}, sysIndex: {1}, IsFolder: {2}. ERROR: {3}",
                shellItem.DisplayName, sysIndex, shellItem.IsFolder, ex.ToString());
              PreviewLog.Instance.Warning("Cann't system image for: {0}, sysIndex: {1}, IsFolder: {2}. ERROR: {3}",
                shellItem.DisplayName, sysIndex, shellItem.IsFolder, ex.ToString());
              // Fallback images are stored under the same system-index key, so later items with
              // that index reuse them without retrying the system list.
              try
              {
                if (shellItem.IsFolder)
                {
                  entry.ImageIndex = AddImage(key, Resources.Folder);
                }
                else if (IsImage(shellItem.FileSystemPath))
                {
                  entry.ImageIndex = AddImage(key, Resources.Picture);
                }
                else
                {
                  // Neither a folder nor an image: nothing is added and ImageIndex stays 0.
                  Log.WarnFormat("Cann't get system image for: {0}, sysIndex: {1}, IsFolder: {2}", shellItem.DisplayName,
                    sysIndex, shellItem.IsFolder);
                  PreviewLog.Instance.Warning("Cann't get system image for: {0}, sysIndex: {1}, IsFolder: {2}",
                    shellItem.DisplayName, sysIndex, shellItem.IsFolder);
                }
              }
              catch (Exception ex2)
              {
                Log.ErrorFormat(
                  "ERROR: Cann't get system image for: {0}, sysIndex: {1}, IsFolder: {2}. ERROR: {3}",
                  shellItem.DisplayName, sysIndex, shellItem.IsFolder, ex2.ToString());
              }
            }
          }
          else
            entry.ImageIndex = imageList.IndexOfKey(key);
        });
        // Computed for every file-system item, whether its icon was just added or already cached.
        entry.NeedThumbnail = GetNeedThumbnail(shellItem);
      }

      return entry;
    }

    /// <summary>
    /// Adds the image and reads its index back under one lock, then logs outside it; the index
    /// starts at 0 and is returned as read.
    /// </summary>
    private int AddImage(string imageKey, System.Drawing.Image image)
    {
      var imageIndex = 0;
      imageList.Sync(() =>
      {
        imageList.AddImage(imageKey, image);
        imageIndex = imageList.IndexOfKey(imageKey);
      });
      PreviewLog.Instance.ImageAddedToCache(imageKey, imageIndex, image);
      return imageIndex;
    }

    private int AddIcon(string imageKey, System.Drawing.Icon icon)
    {
      var imageIndex = 0;
      imageList.Sync(() =>
      {
        imageList.AddIcon(imageKey, icon);
        imageIndex = imageList.IndexOfKey(imageKey);
      });
      PreviewLog.Instance.IconAddedToCache(imageKey, imageIndex, icon);
      return imageIndex;
    }

    private static bool GetNeedThumbnail(ShellItem shellItem)
    {
      // True only for file-system paths with an image extension whose file exists at the moment of
      // the call.
      return (shellItem.IsFileSystem && IsImage(shellItem.FileSystemPath)) && File.Exists(shellItem.FileSystemPath);
    }

    private static bool IsImage(string fileSystemPath)
    {
      var extension = GetExtension(fileSystemPath);
      return imageExtensions.Contains(extension);
    }

    private static string GetExtension(string fileSystemPath)
    {
      // Path.GetExtension keeps the dot, so "Photo.JPG" gives ".jpg"; a null result becomes an
      // empty string.
      return (Path.GetExtension(fileSystemPath) ?? "").ToLower();
    }

    /// <summary>
    /// Result of GetImage; being a struct, callers get a copy, and its default state means index 0
    /// with no thumbnail needed.
    /// </summary>
    public struct CacheEntry
    {
      public int ImageIndex { get; set; }

      public bool NeedThumbnail { get; set; }
    }
  }
}
