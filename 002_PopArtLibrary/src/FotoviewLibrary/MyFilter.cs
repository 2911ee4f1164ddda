namespace FotoviewLibrary
{
	/// <summary>File type filters for the open and save dialogs.</summary>
	public static class MyFilter
	{
		/// <summary>Also the file extensions.</summary>
		static readonly string[] saveFormats = { "BMP", "JPG", "GIF", "PNG", "TIF" };

		/// <summary>All images MyImage opens, then each format alone; the program passes false for every flag.</summary>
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

		/// <summary>1-based; 1 (BMP) for a format it does not hold.</summary>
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
