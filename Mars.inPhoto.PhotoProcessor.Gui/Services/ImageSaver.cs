using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Mars.Common;
using Mars.Common.Exceptions;
using Mars.Common.Tools;
using Mars.inPhoto.Core;
using Mars.inPhoto.Core.Processing;

namespace Mars.inPhoto.PhotoProcessor.Gui.Services
{
	/// <summary>
	/// Saves an image handed to the file destination as a new JPEG in the destination folder
	/// (the pictures folder where none is set).
	/// </summary>
	public class ImageSaver : IImageSaver, IService
	{
		public Maybe< string > Save( Image image, ProcessorContext context )
		{
			var folder = SettingsUtils.GetDestinationDirectory( string.Empty );
			if( string.IsNullOrWhiteSpace( folder ) ) folder = Defaults.ImageFolder;
			try
			{
				Directory.CreateDirectory( folder );
			}
			catch( Exception e ) when( e is IOException || e is UnauthorizedAccessException )
			{
				throw new DirectoryCreateException( folder, e );
			}
			var path = Path.Combine( folder, DateTime.Now.ToString( "yyyyMMdd-HHmmss-fff" ) + ".jpg" );
			image.Save( path, ImageFormat.Jpeg );
			return path;
		}
	}
}
