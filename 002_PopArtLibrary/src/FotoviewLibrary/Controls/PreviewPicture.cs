using System.Windows.Forms;

namespace FotoviewLibrary.Controls
{
	/// <summary>
	/// A small picture that shows its image stretched to its own size; Utility.FitPicture sizes
	/// it to the image's proportions.
	/// </summary>
	public class PreviewPicture : PictureBox
	{
		public PreviewPicture()
		{
			SizeMode = PictureBoxSizeMode.StretchImage;
		}
	}
}
