/*
 * A dialog whose progress bar, label and cancel button come from its designer setup.
 */
using System.Windows.Forms;

namespace Mars.inPhoto.PhotoProcessor.Gui.Controls
{
	public partial class ProgressForm : Form
	{
		public ProgressForm()
		{
			InitializeComponent();
		}
	}
}
