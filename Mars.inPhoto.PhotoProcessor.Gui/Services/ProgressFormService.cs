/*
 * Hosts a ProgressForm as a child of the owner window and drives both the form and the owner's
 * taskbar button. Setup in the constructor runs on the owner's thread. Show and Hide open and
 * close the form through the busy indicator, SetProgress mirrors the bar onto the taskbar, and the
 * cancel button raises Canceled.
 */
using System;
using System.Windows.Forms;
using Mars.inPhoto.Core;
using Mars.inPhoto.Core.Services;
using Mars.inPhoto.PhotoProcessor.Gui.Controls;
using static Mars.inPhoto.PhotoProcessor.Gui.Services.TaskbarProgress;

namespace Mars.inPhoto.PhotoProcessor.Gui.Services
{
	public class ProgressFormService : IProgressFormService, IService
	{
		/// <summary>
		/// An empty starting handler lets Canceled be raised without a null check.
		/// </summary>
		public event EventHandler Canceled = (s, e) => {};

		/// <summary>
		/// The setup touches the owner's handle and creates controls, so it runs on the owner's UI
		/// thread; from another thread it runs there and is waited for.
		/// </summary>
		public ProgressFormService( Form owner, IBusyIndicatorService busyIndicator)
		{
			if( owner.InvokeRequired )
			{
				owner.Invoke( (Action)(() => { DoCtor( owner, busyIndicator ); }) );
			}
			else
			{
				DoCtor( owner, busyIndicator );
			}
		}

		public void Show()
		{
			disposable = busyIndicator.Show( form );
			TaskbarProgress.SetState( ownerHandle, TaskbarState.Normal );
		}

		public void SetText( string text )
		{
			form.label1.Text = text;
		}

		public void SetProgress( int value )
		{
			form.progressBar.Value = value;
			// The taskbar gets the same value and maximum as the bar, e.g. 2 of 5.
			TaskbarProgress.SetValue( ownerHandle, value, form.progressBar.Maximum );
		}

		public void SetProgressLimit( int value )
		{
			form.progressBar.Maximum = value;
		}

		public void NotifyError()
		{
			TaskbarProgress.SetState(ownerHandle, TaskbarState.Error);
		}

		public void Paused()
		{
			TaskbarProgress.SetState( ownerHandle, TaskbarState.Paused );
		}

		public void Continue()
		{
			TaskbarProgress.SetState( ownerHandle, TaskbarState.Normal );
		}

		public void Hide()
		{
			// Hide must come after Show, which stores the disposable closed here.
			disposable.Dispose();
			TaskbarProgress.SetState( ownerHandle, TaskbarState.NoProgress );
		}

		IBusyIndicatorService busyIndicator;
		ProgressForm          form;
		IDisposable           disposable;
		IntPtr                ownerHandle;

		private void DoCtor(Form owner, IBusyIndicatorService busyIndicator)
		{
			this.busyIndicator = busyIndicator;
			this.busyIndicator.SetParent( owner );
			ownerHandle = owner.Handle;
			// TopLevel false lets the form sit inside the owner as a child control.
			form = new ProgressForm { TopLevel = false, Parent = owner };
			form.btnCancel.Click += (s, e) => Canceled( this, EventArgs.Empty );
		}
	}
}
