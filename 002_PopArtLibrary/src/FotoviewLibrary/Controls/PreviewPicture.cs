using System.Windows.Forms;

namespace FotoviewLibrary.Controls
{
	/// <summary>Shows its image stretched; Utility.FitPicture sizes it.</summary>
	public class PreviewPicture : PictureBox
	{
		public PreviewPicture()
		{
			SizeMode = PictureBoxSizeMode.StretchImage;
		}
	}
}
