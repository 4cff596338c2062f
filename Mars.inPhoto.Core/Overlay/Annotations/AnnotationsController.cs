/*
 * AnnotationsController turns mouse drags into annotations. It forwards mouse events through a
 * MouseDragController adapter. On a drag start it builds a new annotation from the selected tool
 * factory and stretches it while the mouse moves. On release it adds the finished annotation both
 * to Annotations and to the ListBox. The two collections must stay index-aligned, because the
 * ListBox selection index is used directly as an index into Annotations.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Mars.Common.Controls;
using Mars.Common.Tools;

namespace Mars.inPhoto.Core.Overlay.Annotations
{
	public class AnnotationsController : IInteractionController
	{
		public List<Annotation> Annotations { get; } = new List<Annotation>();

		public Annotation CurrentAnnotation { get; protected set; }
		public Converter Converter { get; set; } = new Converter();

		/// <summary>
		/// Each event starts with a no-op handler, so it can be invoked without a null check even
		/// when nothing has subscribed.
		/// </summary>
		public event Action<Cursor> SetCursor = _ => { };
		public event Action Refresh = () => { };
		public event Action<Maybe<Annotation>> CurrentAnnotationChanged = _ => { };
		public event Action AnnotationCompleted = () => { };
		
		private readonly ListBox listBox;
		private readonly MouseDragController.Adapter adapter = new MouseDragController.Adapter();
		private readonly MouseDragController dragController;
		private Func<Annotation> createAnnotation;

		public AnnotationsController(ListBox listBox)
		{
			this.listBox = listBox;
			listBox.SelectedIndexChanged += (s, e) => UpdateCurrentAnnotation();
			dragController = new MouseDragController(adapter, CanStartAnnotation, Started, Dragging, Completed);
		}

		/// <summary>
		/// The old annotation is deselected first so it returns to frozen colours. A SelectedIndex
		/// of -1 leaves no current annotation.
		/// </summary>
		private void UpdateCurrentAnnotation()
		{
			CurrentAnnotation?.Select(false);
			CurrentAnnotation = listBox.SelectedIndex >= 0 ? Annotations[listBox.SelectedIndex] : null;
			CurrentAnnotation?.Select(true);
			CurrentAnnotationChanged.Invoke(CurrentAnnotation.ToMaybe());
			DoRefresh();
		}

		bool AnnotationToolSelected => createAnnotation != null;

		protected void DoRefresh()
		{
			Refresh();
		}

		public void OnMouseDown(MouseEventArgs e)
		{
			adapter.OnMouseDown(e);
		}

		public void OnMouseMove(MouseEventArgs e)
		{
			adapter.OnMouseMove(e);
		}

		public void OnMouseUp(MouseEventArgs e)
		{
			adapter.OnMouseUp(e);
		}

		/// <summary>
		/// CurrentAnnotation is drawn after the list: while it is being created it is not yet in
		/// the list, and when it is selected this second pass paints it on top.
		/// </summary>
		public void DrawOverlay(Graphics graphics, Rectangle bounds)
		{
			foreach (Annotation annotation in Annotations)
				annotation.Draw(graphics, Converter);
			CurrentAnnotation?.Draw(graphics, Converter);
		}

		/// <summary>
		/// A drag starts only when a tool is selected and the press lands inside the image bounds.
		/// </summary>
		private bool CanStartAnnotation(Point p) => AnnotationToolSelected && Converter.IsInBounds(p);

		private void Started(Point p)
		{
			CurrentAnnotation = createAnnotation();
			CurrentAnnotation.Create(Converter.PixelsToPercents(p));
			DoRefresh();
		}

		/// <summary>
		/// The previous point p1 is ignored. The new end is clipped along the ray from the
		/// annotation's start, in pixels, before being converted back.
		/// </summary>
		private void Dragging(Point p1, Point p2)
		{
			PointF pStart = Converter.PercentsToPixels(CurrentAnnotation.Start);
			PointF p = Converter.LimitByBounds(pStart, p2);
			CurrentAnnotation.ExtendTo(Converter.PixelsToPercents(p));
			DoRefresh();
		}

		/// <summary>
		/// Cancel discards the shape, Complete stores it in both collections, and Continue keeps it
		/// current without storing it. AnnotationCompleted is raised in every case.
		/// </summary>
		protected virtual void Completed()
		{
			switch (CurrentAnnotation.Complete())
			{
				case Annotation.CreationState.Cancel:
					CurrentAnnotation = null;
					break;
				case Annotation.CreationState.Complete:
					Annotations.Add(CurrentAnnotation);
					listBox.Items.Add(CurrentAnnotation);
					break;
				case Annotation.CreationState.Continue:
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
			DoRefresh();
			OnAnnotationCompleted();
		}

		protected void OnAnnotationCompleted()
		{
			AnnotationCompleted();
		}

		/// <summary>
		/// Annotations is trimmed first while SelectedIndex still points at the item, then the
		/// matching ListBox item is removed, which keeps the two collections aligned.
		/// </summary>
		public void DeleteCurrentAnnotation()
		{
			Annotations.RemoveAt(listBox.SelectedIndex);
			listBox.Items.RemoveAt(listBox.SelectedIndex);
			DoRefresh();
		}

		public void EditCurrentAnnotation()
		{
			CurrentAnnotation?.Edit();
			DoRefresh();
		}

		/// <summary>
		/// The factory is called once for each drag start; passing null disables drawing.
		/// </summary>
		public void SelectAnnotationTool(Func<Annotation> annotationTool)
		{
			createAnnotation = annotationTool;
		}
	}
}
