/*
 * Orders shell items by a weight built from three flags, putting higher weights first: file-system
 * items, then file-system ancestors, then other folders.
 */
using System.Collections.Generic;

using GongSolutions.Shell;

namespace Mars.inPhoto.PhotoProcessor.Gui.Browser
{
    /// <summary>
    /// Provides priority sorting for shell items.
    /// </summary>
    internal class ShellItemComparer : IComparer<ShellItem>
    {
        public int Compare(ShellItem x, ShellItem y)
        {
            int xWeight = GetShellItemWeight(x);
            int yWeight = GetShellItemWeight(y);

            // Subtracting x from y gives descending order. Weights stay between 0 and 111, so
            // there is no overflow. For example, a file-system folder (101) against a
            // non-file-system ancestor folder (11) returns -90, which places x first.
            return yWeight - xWeight;
        }

        private static int GetShellItemWeight(ShellItem x)
        {
            var weight = 0;

            if (x.IsFileSystem)
                weight += 100;
            if (x.IsFileSystemAncestor)
                weight += 10;
            if (x.IsFolder)
                weight += 1;

            return weight;
        }
    }
}
