/*
 * Runs a batch capture on a background task while all forms and dialogs stay on the UI thread.
 * Capture builds a Worker from settings, wires its events to the progress form, dialogs and
 * post-process tools, shows the form and starts the task. When the worker returns, OnCompleted
 * hides the form, shows the report and publishes the result on Completed. The service passes
 * itself to the Worker as its image processor, and Process runs each image through the image
 * processor service on the UI scheduler. A cancel flag guarded by pauseLock is set from the form's
 * cancel button and checked when Process starts.
 */
using System;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using Mars.Common;
using Mars.Common.Logging;
using Mars.Common.Processing;
using Mars.Common.Tools;
using Mars.inPhoto.Core;
using Mars.inPhoto.Core.Processing;
using Mars.inPhoto.Core.Protection;
using Mars.inPhoto.Core.Services;
using Mars.inPhoto.PhotoProcessor.Gui.Properties;
using Mars.inPhoto.PhotoProcessor.Services;
using IFileSystemService = Mars.inPhoto.PhotoProcessor.Services.IFileSystemService;
using Settings = Mars.inPhoto.PhotoProcessor.Properties.Settings;

namespace Mars.inPhoto.PhotoProcessor.Gui.Services
{
	public class CapturingService : ICapturingService, IService, IImageProcessor, ICapturingServiceUI
	{
		readonly ISubject< CaptureResult > completed = new Subject< CaptureResult >();
		readonly object pauseLock                    = new object();

		/// <summary>
		/// Holds 0 or 1 so Interlocked can swap it atomically, and Canceled reads it as a bool.
		/// </summary>
		int canceled;

		bool Canceled
		{
			get => canceled == 1;
			set => Interlocked.Exchange(ref canceled, value ? 1 : 0);
		}

		public IObservable< CaptureResult > Completed => completed;
		public System.Reactive.Concurrency.IScheduler UIScheduler { get; set; }
		public IMessagingService MessagingService { get; set; }
		public IAuthorizationService AuthService { get; set; }
		public IProgressFormService ProgressForm { get; set; }
		public IFileSystemService FileSystem { get; set; }
		public IExternalToolsService ExternalToolsService { get; set; }
		public Func< IImageProcessorService > ImageProcessorService { get; set; }

		public void Capture( string[] files, IFileTarget target )
		{
			// Clears any cancel left over from an earlier batch so it can't stop this one.
			Canceled = false;

			var worker = CreateWorker( files, target );
			var task   = new Task( () =>
			{
				Languages.AdjustCurrentThreadCulture();
				worker.Execute();
				OnCompleted( !Canceled, files.Length, worker );
			} );

			// Removing the handler before adding it keeps repeated captures from attaching it
			// twice, which would ask the cancel question again after the user declines.
			ProgressForm.Canceled -= OnCancelRequest;
			ProgressForm.Canceled += OnCancelRequest;
			// The label receives 1 and the file count, and the bar runs from 0 to that count.
			ProgressForm.SetText      ( string.Format( Resources.ProgressFileCount, 1, files.Length ) );
			ProgressForm.SetProgressLimit( files.Length );
			ProgressForm.SetProgress  ( 0 );
			ProgressForm.Show();

			task.Start();
		}

		void OnCompleted( bool success, int filesCount, Worker worker )
		{
			// The form and the report belong to the UI thread; the batch's task waits for them.
			Observable.Start( () =>
			{
				ProgressForm.Hide();
				ShowReport( success, filesCount, worker );
			}, UIScheduler ).First();
			// The blocking UI call above has finished by now, so subscribers see the form already
			// hidden and any report already closed.
			completed.OnNext( success ? CaptureResult.Success : CaptureResult.Failure );
		}

		void ShowReport( bool success, int filesCount, Worker worker )
		{
			// No report when statistics are turned off, or after a successful run of zero or one
			// file; a canceled run gets a report even for a single file.
			if( !Gui.Properties.Settings.Default.ShowProcessingStatistics ) return;

			if( success && filesCount <= 1) return;

			string msg;
			if( success )
			{
				msg = string.Format( Resources.SuccessReport,
				                                    filesCount, worker.SuccessCount, worker.FaceNotFoundCount, worker.CanceledCount );
			}
			else
			{
				msg = string.Format( Resources.CanceledReport,
				                                    filesCount, worker.SuccessCount, worker.FaceNotFoundCount, worker.CanceledCount );
			}

			MessagingService.Info( msg, cancellable: false );
		}

		Worker CreateWorker( string[] files, IFileTarget target )
		{
			var formatConverter = GetImageConverter();
			var worker = new Worker( new Worker.Parameters( files, target
															, Settings.Default.MoveUnprocessed
															, Settings.Default.DestinationUnprocessed
															, Settings.Default.Remove
															, Settings.Default.RemoveToRecycle ), this, formatConverter, FileSystem );

			worker.QueryFileOverwrite += QueryFileOverwrite;
			// Each handler blocks the worker thread with First() until the UI action ends, so the
			// worker continues only after the form is updated or the user has answered.
			worker.FileProcessing     += ( o, args ) =>
			{
				// Must use synchronous call here
				Observable.Start( () =>
				{
					ProgressForm.SetText( string.Format( Resources.ProgressFileCount, args.Data, files.Length ) );
				}, UIScheduler ).First();
			};
			// The bar gets the reported value minus one, e.g. a report of 3 sets it to 2.
			worker.FileProcessed += ( o, args ) =>
			{
				// Must use synchronous call here
				Observable.Start( () => ProgressForm.SetProgress( args.Data - 1 ), UIScheduler ).First();
			};
			worker.FilePostProcess += ( s, e ) =>
			{
				// Must use synchronous call here
				Observable.Start( () => ExternalToolsService.ExecutePostProcess( new[] { e.FileName } ), UIScheduler ).First();
			};
			worker.FileError += ( o, args ) =>
			{
				// Must use synchronous call here
				Observable.Start( () =>
				{
					ProgressForm.NotifyError();
					var msg = string.Format( Resources.FileProcessingError, args.FileName ) + "\n\n" + args.Error;
					// Declining the error dialog sets args.Cancel, and the worker can read it
					// because this call is waited on.
					if( !MessagingService.ErrorDialog( msg ) )
					{
						args.Cancel = true;
					}
				}, UIScheduler ).First();
			};
			worker.ProcessingError += ( o, args ) =>
			{
				// Must use synchronous call here
				Observable.Start( () => MessagingService.Exclamation( Resources.ProcessingError + "\n\n" + args.Data ), UIScheduler ).First();
			};
			worker.Completed += ( o, args ) =>
			{
				// Unlike the handlers above, this hide is queued and not waited on.
				Observable.Start( () => ProgressForm.Hide(), UIScheduler );
			};
			return worker;
		}

		void QueryFileOverwrite( object sender, FileOverwriteEventArgs e )
		{
			// Must use synchronous call here
			Observable.Start( () =>
			{
				// Replace always overwrites, Ask shows a question for each file, and any other
				// setting declines.
				var overwrite = (OverwriteFile)Settings.Default.Overwrite;
				e.ShouldOverwrite = (overwrite == OverwriteFile.Replace) ||
									(overwrite == OverwriteFile.Ask && MessagingService.QuestionDialog( string.Format( Resources.ConfirmFileOverwrite, e.FileName ) ));
			}, UIScheduler ).First();
		}

		/// <summary>
		/// Asks the same overwrite question outside the worker's events; the null sender is fine
		/// because QueryFileOverwrite never reads it.
		/// </summary>
		public bool ShouldOverwriteFile( string filePath )
		{
			var e = new FileOverwriteEventArgs { FileName = filePath };
			QueryFileOverwrite( null, e );
			return e.ShouldOverwrite;
		}

		static ImageFormatConverter GetImageConverter()
		{
			// A format setting of 0 keeps the default converter; a value n picks entry n-1 of
			// Infos, e.g. 2 selects Infos[1].
			return Settings.Default.DestinationFormat != 0 ? new ImageFormatConverter( ImageFormatConverter.Infos[ Settings.Default.DestinationFormat - 1 ] ) : ImageFormatConverter.Default;
		}

		void OnCancelRequest( object sender, EventArgs e )
		{
			CancelRequestHandler();
		}

		void CancelRequestHandler()
		{
			var msg = Resources.ConfirmCancel;

			lock( pauseLock )
			{
				// The dialog runs while pauseLock is held, so a worker entering Process waits at
				// its lock until the user answers; a request after cancellation returns without
				// asking.
				if( Canceled || !MessagingService.QuestionDialog( msg ) ) return;
				Canceled = true;
			}
		}

		public ImageProcessorResult Process( FileProcessingContext context )
		{
			lock( pauseLock )
			{
				// A canceled run returns Cancel without opening the file.
				if( Canceled ) return ImageProcessorResult.Cancel;
			}

			// Loading, processing and saving run on the UI thread while the worker waits; a
			// failure is logged and rethrown, and First() raises it on the worker thread.
			var processed = Observable.Start( () =>
			{
				try
				{
					var mode   = (ImageProcessorMode)Mars.inPhoto.Core.Properties.Settings.Default.ProcessingWindowMode;
					var result = ImageProcessorResult.Skip;
					// The bitmap is disposed before the save below, which lets go of WorkingFile
					// so the result can be written back to the same path.
					using( var bitmap = new System.Drawing.Bitmap( context.WorkingFile ) )
					{
						result = ImageProcessorService()
							.ProcessImage( bitmap
							  , context.SourceFile
							  , mode
							  , AuthService.LockedMode );
					}

					result.Image.Save( context.WorkingFile );
					// Demo text is stamped only after the processed image has been saved.
					context.ApplyInplace( DrawDemoText );
					return result;
				}
				catch( Exception e )
				{
					Log.Error( $"Internal processing error: {e}" );
					throw;
				}
			}, UIScheduler ).First();

			GCUtils.CollectAndLogUsage();
			return processed;
		}

		private static void DrawDemoText( string filename )
		{
			// Outside demo mode the file is left as it is.
			if (!ProtectionStatus.DemoMode) return;

			// The stamped image goes to a temporary name beside the file because the Bitmap still
			// holds the original open; after disposal the original is deleted and the temporary
			// file is renamed over it.
			var newFilename = filename + "____$$";

			using( var bitmap = new System.Drawing.Bitmap( filename ) )
			{
				var demoText = string.Format( TxtRes.DemoText, AppInfo.ProductName );
				DrawingUtils.DrawDemoText( bitmap, demoText );
				bitmap.Save( newFilename );
			}

			File.Delete( filename );
			File.Move( newFilename, filename );
		}
	}
}
