/*
 * Prepares a TWAIN capture: it collects the selected files, warns when there is more than one, and
 * creates a new TWAIN file target. It is registered for the TWAIN capture destination.
 */
using System.Collections.Generic;
using Mars.inPhoto.Core;
using Mars.inPhoto.Core.CaptureDestinations;
using Mars.inPhoto.PhotoProcessor.Gui.Properties;
using Mars.inPhoto.PhotoProcessor.Parameters;
using Mars.inPhoto.PhotoProcessor.Targets;

namespace Mars.inPhoto.PhotoProcessor.Gui.Parameters
{
	[ServiceKey( Key = typeof( TwainCaptureDestination ), Service = typeof( ICaptureParameters ) )]
	internal class TwainCaptureParameters : CaptureParameters, IService
	{
		public override void Prepare( IEnumerable< string > items )
		{
			Files = SelectedFiles.Collect( items, false );

			Validate();

			Target = new TwainFileTarget();
		}

		protected override void Validate()
		{
			base.Validate();

			// With two or more files the user sees a warning, and this method does not set
			// IsValid.
			if( Files.Length > 1 )
			{
				MessagingService.Exclamation( Resources.SelectExactlyOneImage );
				return;
			}

			IsValid = true;
		}
	}
}
