/*
 * Rx extension methods that expose a WinForms control's mouse events as observables; each
 * subscription attaches its own handler, and disposing that subscription detaches it.
 */
using System;
using System.Reactive.Linq;
using System.Windows.Forms;

namespace Mars.inPhoto.Core.Overlay.Annotations
{
	public static class ControlReactiveHelpers
	{
		public static IObservable<MouseEventArgs> GetMouseMove(this Control control)
		{
			// The conversion lambda drops the sender and passes only the event args on to the
			// observer.
			return Observable.FromEvent<MouseEventHandler, MouseEventArgs>(
					h => (s, e) => h(e),
					h => control.MouseMove += h,
					h => control.MouseMove -= h);
		}

		public static IObservable<EventArgs> GetMouseEnter(this Control control)
		{
			return Observable
					.FromEvent<EventHandler, EventArgs>(h => (s, e) => h(e), h => control.MouseEnter += h, h => control.MouseEnter -= h);
		}

		public static IObservable<EventArgs> GetMouseLeave(this Control control)
		{
			return Observable
					.FromEvent<EventHandler, EventArgs>(h => (s, e) => h(e), h => control.MouseLeave += h, h => control.MouseLeave -= h);
		}

		public static IObservable<MouseEventArgs> GetMouseLeftButtonDown(this Control control)
		{
			var downEvent =
					Observable.FromEvent<MouseEventHandler, MouseEventArgs>(
							h => (s, e) => h(e), h => control.MouseDown += h, h => control.MouseDown -= h);
			// Presses of any button other than the left one never reach subscribers.
			return downEvent.Where(e => e.Button == MouseButtons.Left);
		}

		public static IObservable<MouseEventArgs> GetMouseLeftButtonUp(this Control control)
		{
			IObservable<MouseEventArgs> observable = Observable.FromEvent<MouseEventHandler, MouseEventArgs>(
					h => (s, e) => h(e), h => control.MouseUp += h, h => control.MouseUp -= h);
			// Like the press stream, this lets only left-button releases through.
			return observable.Where(e => e.Button == MouseButtons.Left);
		}
	}
}
