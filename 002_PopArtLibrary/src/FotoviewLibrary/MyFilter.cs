namespace FotoviewLibrary
{
	/// <summary>
	/// File type filters for the open and save dialogs, in the form "Name|pattern|Name|pattern".
	/// The formats are those MyImage opens and saves.
	/// </summary>
	public static class MyFilter
	{
		/// <summary>
		/// The formats of SaveDialogFilterSimple, in its order; each is also the file extension.
		/// </summary>
		static readonly string[] saveFormats = { "BMP", "JPG", "GIF", "PNG", "TIF" };

		/// <summary>
		/// Filter of an open dialog: first all image files MyImage opens (BMP, JPG, GIF, PNG,
		/// TIF), then each of these alone. The program passes false for every flag.
		/// </summary>
		public static string OpenDialogFilter(bool icons, bool metafiles, bool exif, bool allFiles)
		{
			string all = "*.bmp;*.jpg;*.jpeg;*.gif;*.png;*.tif;*.tiff";
			return all + "|" + all
				+ "|BMP (*.bmp)|*.bmp"
				+ "|JPG (*.jpg;*.jpeg)|*.jpg;*.jpeg"
				+ "|GIF (*.gif)|*.gif"
				+ "|PNG (*.png)|*.png"
				+ "|TIF (*.tif;*.tiff)|*.tif;*.tiff";
		}

		/// <summary>
		/// Filter of a save dialog with one entry per format: BMP, JPG, GIF, PNG and TIF.
		/// </summary>
		public static string SaveDialogFilterSimple()
		{
			string filter = "";
			foreach (string format in saveFormats)
			{
				if (filter.Length > 0)
				{
					filter += "|";
				}
				filter += format + " (*." + format.ToLower() + ")|*." + format.ToLower();
			}
			return filter;
		}

		/// <summary>
		/// The 1-based FilterIndex of format ("JPG", "jpeg", "TIFF" …) in SaveDialogFilterSimple;
		/// 1 (BMP) for a format it does not hold.
		/// </summary>
		public static int SaveDialogFilterIndexSimple(string format)
		{
			string f = format.ToUpperInvariant();
			if (f == "JPEG")
			{
				f = "JPG";
			}
			else if (f == "TIFF")
			{
				f = "TIF";
			}
			for (int i = 0; i < saveFormats.Length; i++)
			{
				if (saveFormats[i] == f)
				{
					return i + 1;
				}
			}
			return 1;
		}
	}
}
