/*
 * Prepares a clipboard capture: it collects the selected items into Files, warns when there is
 * more than one file, and builds the clipboard target from an injected factory. It is registered
 * as the capture-parameters service for the clipboard capture destination. Validate runs before
 * the target is made, and the target is created either way.
 */
using System;
using System.Collections.Generic;
using Mars.inPhoto.Core;
using Mars.inPhoto.Core.CaptureDestinations;
using Mars.inPhoto.PhotoProcessor.Gui.Properties;
using Mars.inPhoto.PhotoProcessor.Parameters;
using Mars.inPhoto.PhotoProcessor.Targets;

namespace Mars.inPhoto.PhotoProcessor.Gui.Parameters
{
	[ServiceKey( Key = typeof( ClipboardCaptureDestination ), Service = typeof( ICaptureParameters ) )]
	internal class ClipboardCaptureParameters : CaptureParameters, IService
	{
		private readonly Func< ClipboardFileTarget > targetFactory;

		public ClipboardCaptureParameters( Func< ClipboardFileTarget > targetFactory )
		{
			this.targetFactory = targetFactory;
		}

		public override void Prepare( IEnumerable< string > items )
		{
			Files = SelectedFiles.Collect( items, false );
			Validate();
			// The factory runs on every Prepare, so each capture gets a new target.
			Target = targetFactory();
		}

		protected override void Validate()
		{
			base.Validate();

			if( Files.Length > 1 )
			{
				MessagingService.Exclamation( Resources.SelectExactlyOneImage );
				return;
			}

			IsValid = true;
		}
	}
}
