/*
 * Describes a set of selected files as a camera-like source, named after the first entry.
 */
using System.Linq;
using Mars.inPhoto.Core;

namespace Mars.inPhoto.PhotoProcessor {
	public class FileSourceInfo : ICameraInfo {

		public static ICameraInfo FromEntries(string[] entries, string mask)
		{
			return new FileSourceInfo(entries, mask);
		}

		private FileSourceInfo(string[] entries, string mask)
		{
			Name = $"{entries.FirstOrDefault()}...";
			// Two sources with the same first entry get the same ID, and with no entries the name
			// is just "...".
			ID = $"{Name.GetHashCode()}";
			Sources = Parameters.SelectedFiles.Collect(entries, mask);
		}
		public string[] Sources { get; }
		public string Name { get; }
		public string ID { get; }

		public override string ToString()
		{
			return Name;
		}
	}
}
