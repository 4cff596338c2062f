/*
 * MouseDragController turns press, move and release into drag callbacks. A left press that passes
 * canStart calls started. Each later move calls dragging with the previous and current points, and
 * the next left release ends the drag and calls completed. Events come either from a control
 * through the Rx helpers or from an Adapter whose subjects the host feeds by hand. Each accepted
 * press creates a separate move subscription that lasts until that release.
 */
using System;
using System.Drawing;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Windows.Forms;

namespace Mars.inPhoto.Core.Overlay.Annotations
{
	public class MouseDragController
	{
		/// <summary>
		/// The Adapter lets a host forward its own mouse events. Only left presses and releases are
		/// passed on, while every move is.
		/// </summary>
		public class Adapter
		{
			internal Subject<Point> MouseDown { get; } = new Subject<Point>();
			internal Subject<Point> MouseMove { get; } = new Subject<Point>();
			internal Subject<Point> MouseUp { get; } = new Subject<Point>();

			public void OnMouseDown(MouseEventArgs e)
			{
				if (e.Button == MouseButtons.Left)
					MouseDown.OnNext(e.Location);
			}

			public void OnMouseMove(MouseEventArgs e)
			{
				MouseMove.OnNext(e.Location);
			}

			public void OnMouseUp(MouseEventArgs e)
			{
				if (e.Button == MouseButtons.Left)
					MouseUp.OnNext(e.Location);
			}
		}

		/// <summary>
		/// IsDragging is true from just after started until completed runs.
		/// </summary>
		public bool IsDragging { get; set; }

		private readonly IObservable<Point> mouseMove;
		private readonly IObservable<Point> mouseUp;
		private readonly IObservable<Point> mouseDown;
		private readonly Action<Point> started;
		private readonly Action<Point, Point> dragging;
		private readonly Action completed;

		public MouseDragController(
				Control control,
				Func<Point, bool> canStart,
				Action<Point> started, 
				Action<Point, Point> dragging, 
				Action completed)
		{
			this.started = started;
			this.dragging = dragging;
			this.completed = completed;
			mouseMove = control.GetMouseMove().Select(e => e.Location);
			mouseUp = control.GetMouseLeftButtonUp().Select(e => e.Location);
			mouseDown = control.GetMouseLeftButtonDown().Select(e => e.Location);
			// canStart is checked on each left press; a rejected press starts nothing.
			mouseDown.Where(canStart).Subscribe(DragStarted);
		}

		public MouseDragController(
				Adapter adapter,
				Func<Point, bool> canStart,
				Action<Point> started, 
				Action<Point, Point> dragging, 
				Action completed)
		{
			this.started = started;
			this.dragging = dragging;
			this.completed = completed;
			mouseMove = adapter.MouseMove;
			mouseUp = adapter.MouseUp;
			mouseDown = adapter.MouseDown;
			mouseDown.Where(canStart).Subscribe(DragStarted);
		}

		/// <summary>
		/// started runs before the move subscription so its setup exists when the first dragging
		/// call arrives. Throttle with 1 ms passes a move only after 1 ms without another, so a
		/// burst of moves collapses to its last point.
		/// </summary>
		private void DragStarted(Point start)
		{
			TimeSpan period = TimeSpan.FromMilliseconds(1);
			started(start);
			IsDragging = true;
			Point previous = start;
			// TakeUntil ends the move stream on the first left release, whose completion then
			// calls completed exactly once per drag.
			// Throttle answers on a timer thread, so the moves are handed back to the thread that
			// pressed the button, where the drag callbacks touch the control.
			mouseMove.Throttle(period)
				.ObserveOn(SynchronizationContext.Current)
				.TakeUntil(mouseUp)
				.Subscribe(current =>
				{
					// previous is advanced after the callback, so the first pair begins at the
					// press point and each later pair joins consecutive reported points.
					dragging(previous, current);
					previous = current;
				},
				() =>
				{
					IsDragging = false;
					completed();
				});
		}
	}
}
