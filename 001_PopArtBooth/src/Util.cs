using System.Windows.Forms;

using AdobeColorPicker;
using FotoviewLibrary;

namespace PopArtBooth
{
	public static class Util
	{
		/// <summary>Utility.SetColor with the booth's shared StaticVariables.</summary>
		public static void SetColor(bool updating, ColorPickerForm colorPickerForm, Button button)
		{
			Utility.SetColor(updating, colorPickerForm, button, FormMain.staticVariables);
		}
	}
}
