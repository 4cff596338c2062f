/*
 * PreviewAnnotationsController uses a private hidden ListBox and keeps at most one annotation per
 * concrete type. A completed annotation replaces any earlier one of the same type, and any other
 * outcome clears the current annotation.
 */
using System.Linq;
using System.Windows.Forms;

namespace Mars.inPhoto.Core.Overlay.Annotations
{
	public class PreviewAnnotationsController : AnnotationsController
	{
		public PreviewAnnotationsController()
			: base(new ListBox())
		{
		}

		protected override void Completed()
		{
			if (CurrentAnnotation.Complete() == Annotation.CreationState.Complete)
			{
				// The match is on exact runtime type, so a LineAnnotation and a
				// CalibrationLineAnnotation do not replace each other.
				Annotation existing = Annotations.FirstOrDefault(a => a.GetType() == CurrentAnnotation.GetType());
				if (existing != null)
					Annotations.Remove(existing);
				Annotations.Add(CurrentAnnotation);
			}
			else
			{
				CurrentAnnotation = null;
			}

			DoRefresh();
			OnAnnotationCompleted();
		}
	}
}
