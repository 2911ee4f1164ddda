using System.Windows.Forms;

using AdobeColorPicker;
using FotoviewLibrary;

namespace PopArtBooth
{
	/// <summary>
	/// Helpers of the booth's effect dialogs.
	/// </summary>
	public static class Util
	{
		/// <summary>
		/// The colour button of an effect dialog was clicked: the library's Utility.SetColor
		/// picks its colour with colorPickerForm, given the dialog's updating flag and the
		/// booth's shared StaticVariables.
		/// </summary>
		public static void SetColor(bool updating, ColorPickerForm colorPickerForm, Button button)
		{
			Utility.SetColor(updating, colorPickerForm, button, FormMain.staticVariables);
		}
	}
}
