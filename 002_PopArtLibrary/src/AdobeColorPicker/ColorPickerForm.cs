using System.Drawing;
using System.Windows.Forms;
using FotoviewLibrary;

namespace AdobeColorPicker
{
	/// <summary>The colour dialog: the system's colour dialog.</summary>
	public class ColorPickerForm : ColorDialog
	{
		public ColorPickerForm(Color color, StaticVariables staticVariables)
		{
			FullOpen = true;
			Init(staticVariables, color);
		}

		public void Init(StaticVariables staticVariables, Color color)
		{
			Color = Color.FromArgb(255, color);
		}

		public Color PrimaryColor
		{
			get { return Color; }
		}
	}
}
