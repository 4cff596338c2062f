using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mars.inPhoto.Core;
using Mars.inPhoto.Core.CaptureDestinations;
using Mars.inPhoto.PhotoProcessor.Parameters;
using Mars.inPhoto.PhotoProcessor.Targets;

namespace Mars.inPhoto.PhotoProcessor.Gui.Parameters
{
	/// <summary>
	/// Processing to files: every selected photo (folders expanded), written to the destination
	/// folder, or beside the photos when the settings place results in the source folder.
	/// </summary>
	[ServiceKey( Key = typeof( FileCaptureDestination ), Service = typeof( ICaptureParameters ) )]
	internal class FileCaptureParameters : CaptureParameters, IService
	{
		private readonly Func< string, DirectoryFileTarget > targetFactory;

		public FileCaptureParameters( Func< string, DirectoryFileTarget > targetFactory )
		{
			this.targetFactory = targetFactory;
		}

		public override void Prepare( IEnumerable< string > items )
		{
			var selected = items.ToArray();
			Files = SelectedFiles.Collect( selected );
			Validate();
			if( !IsValid ) return;
			var first = selected[ 0 ];
			var sourceFolder = Directory.Exists( first ) ? first : Path.GetDirectoryName( first );
			Target = targetFactory( SettingsUtils.GetDestinationDirectory( sourceFolder ) );
		}

		protected override void Validate()
		{
			base.Validate();
			IsValid = Files.Length > 0;
		}
	}
}
