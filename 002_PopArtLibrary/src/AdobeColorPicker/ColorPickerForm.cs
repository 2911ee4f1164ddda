using System.Drawing;
using System.Windows.Forms;
using FotoviewLibrary;

namespace AdobeColorPicker
{
	/// <summary>
	/// The colour dialog: the system's colour dialog, opened at the colour it is given.
	/// PrimaryColor is the chosen colour.
	/// </summary>
	public class ColorPickerForm : ColorDialog
	{
		public ColorPickerForm(Color color, StaticVariables staticVariables)
		{
			FullOpen = true;
			Init(staticVariables, color);
		}

		/// <summary>
		/// Starts the dialog from color.
		/// </summary>
		public void Init(StaticVariables staticVariables, Color color)
		{
			Color = Color.FromArgb(255, color);
		}

		/// <summary>
		/// The chosen colour.
		/// </summary>
		public Color PrimaryColor
		{
			get { return Color; }
		}
	}
}
