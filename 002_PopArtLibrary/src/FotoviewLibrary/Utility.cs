using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace FotoviewLibrary
{
	/// <summary>
	/// Helpers shared by the filters and dialogs: numbers, random values, pixels, rectangles,
	/// images, events and windows.
	/// </summary>
	public static class Utility
	{
		/// <summary>
		/// The most pixels a grid of tiles may hold in MaxImageSize, the same limit the booth
		/// sets as StaticVariables.maxImageSize.
		/// </summary>
		const int maxPixels = 19200000;

		#region Numbers

		/// <summary>
		/// value limited to min..max.
		/// </summary>
		public static int Clamp(int value, int min, int max)
		{
			return value < min ? min : (value > max ? max : value);
		}

		/// <summary>
		/// value limited to 0..255: -3 gives 0, 300 gives 255.
		/// </summary>
		public static byte Byte(int value)
		{
			return (byte)(value < 0 ? 0 : (value > 255 ? 255 : value));
		}

		/// <summary>
		/// value limited to 0..255, with the fraction cut off: 12.7 gives 12.
		/// </summary>
		public static byte Byte(float value)
		{
			return (byte)(value <= 0f ? 0f : (value >= 255f ? 255f : value));
		}

		/// <summary>
		/// value limited to 0..255, with the fraction cut off.
		/// </summary>
		public static byte Byte(double value)
		{
			return (byte)(value <= 0.0 ? 0.0 : (value >= 255.0 ? 255.0 : value));
		}

		/// <summary>
		/// Same as Byte(value).
		/// </summary>
		public static byte ClampToByte(int value)
		{
			return Byte(value);
		}

		/// <summary>
		/// Same as Byte(value).
		/// </summary>
		public static byte ClampToByte(float value)
		{
			return Byte(value);
		}

		/// <summary>
		/// A whole number from 0 to max - 1: Rand(rand, 2) is 0 or 1. A max of 0 or less
		/// gives 0.
		/// </summary>
		public static int Rand(Random rand, int max)
		{
			return max <= 0 ? 0 : rand.Next(max);
		}

		#endregion

		#region Pixels and rectangles

		/// <summary>
		/// The pixel at (x, y); a position outside the image takes the nearest edge pixel.
		/// </summary>
		public static Color GetPixel(Bitmap img, int x, int y)
		{
			return img.GetPixel(Clamp(x, 0, img.Width - 1), Clamp(y, 0, img.Height - 1));
		}

		/// <summary>
		/// Sets the pixel at (x, y); a position outside the image is ignored.
		/// </summary>
		public static void SetPixel(Bitmap img, int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < img.Width && y < img.Height)
				img.SetPixel(x, y, color);
		}

		/// <summary>
		/// The square of the given radius around center: radius 2 around (10, 10) gives
		/// (8, 8, 4, 4).
		/// </summary>
		public static RectangleF RectangleFromCenter(PointF center, float radius)
		{
			return new RectangleF(center.X - radius, center.Y - radius, 2 * radius, 2 * radius);
		}

		/// <summary>
		/// The square of side size centred on (x, y): size 4 around (10, 10) gives
		/// (8, 8, 4, 4).
		/// </summary>
		public static RectangleF RectangleFromCenter(float x, float y, float size)
		{
			return new RectangleF(x - size / 2f, y - size / 2f, size, size);
		}

		/// <summary>
		/// The largest rectangle of the proportions width x height that fits in rect less
		/// margin on every side, centred in rect. A 400 x 300 image in (0, 0, 260, 196) with
		/// margin 0 gives (0, 0.5, 260, 195).
		/// </summary>
		public static RectangleF FitPicture(Rectangle rect, int width, int height, int margin)
		{
			float availableWidth = Math.Max(0, rect.Width - 2 * margin);
			float availableHeight = Math.Max(0, rect.Height - 2 * margin);
			if (width <= 0 || height <= 0)
				return new RectangleF(rect.X + margin, rect.Y + margin, availableWidth, availableHeight);

			float scale = Math.Min(availableWidth / width, availableHeight / height);
			float w = width * scale;
			float h = height * scale;
			return new RectangleF(rect.X + (rect.Width - w) / 2f, rect.Y + (rect.Height - h) / 2f, w, h);
		}

		/// <summary>
		/// The size of one tile of a columns x rows grid of width x height tiles, shrunk in
		/// proportion when the whole grid would hold more than 19,200,000 pixels.
		/// </summary>
		public static Size MaxImageSize(int width, int height, int columns, int rows)
		{
			double pixels = (double)width * columns * height * rows;
			if (pixels <= maxPixels)
				return new Size(width, height);
			double factor = Math.Sqrt(maxPixels / pixels);
			return new Size(Math.Max(1, (int)(width * factor)), Math.Max(1, (int)(height * factor)));
		}

		#endregion

		#region Images

		/// <summary>
		/// Disposes image, if any, and sets the reference to null.
		/// </summary>
		public static void DisposeImage<T>(ref T image) where T : Image
		{
			if (image != null)
			{
				image.Dispose();
				image = null;
			}
		}

		/// <summary>
		/// True for a bitmap that exists, is not disposed and has pixels.
		/// </summary>
		public static bool ValidBitmap(Bitmap bitmap)
		{
			if (bitmap == null)
				return false;
			try
			{
				return bitmap.Width > 0 && bitmap.Height > 0;
			}
			catch (ArgumentException)
			{
				// A disposed bitmap throws on Width.
				return false;
			}
		}

		/// <summary>
		/// Asks for an image file to open, starting in the folder of file when file names one.
		/// Returns the chosen path, or "" when the dialog is cancelled.
		/// </summary>
		public static string OpenFile(string file)
		{
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				const string images = "*.bmp;*.jpg;*.jpeg;*.gif;*.png;*.tif;*.tiff";
				dialog.Filter = images + "|" + images + "|*.*|*.*";
				dialog.CheckFileExists = true;
				if (!string.IsNullOrEmpty(file))
				{
					string folder = Path.GetDirectoryName(file);
					if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder))
						dialog.InitialDirectory = folder;
					dialog.FileName = Path.GetFileName(file);
				}
				return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : "";
			}
		}

		#endregion

		#region Texts

		/// <summary>
		/// The name of direction index in the order of the direction lists: 0 top, 1 bottom,
		/// 2 left, 3 right.
		/// </summary>
		public static string GetDirection(int language, int index)
		{
			LanguageItem[] directions = { LanguageItem.TOP, LanguageItem.BOTTOM, LanguageItem.LEFT, LanguageItem.RIGHT };
			return LP.Text(language, directions[index]);
		}

		#endregion

		#region Controls and windows

		/// <summary>
		/// Calls handler, if any is attached, with sender and no event data.
		/// </summary>
		public static void RaiseEvent(Control sender, EventHandler handler)
		{
			if (handler != null)
				handler(sender, EventArgs.Empty);
		}

		/// <summary>
		/// Gives every page of tabControl the plain dialog background instead of the themed
		/// one, so the controls on it look the same as on the form.
		/// </summary>
		public static void InitTabControl(TabControl tabControl)
		{
			foreach (TabPage page in tabControl.TabPages)
			{
				page.UseVisualStyleBackColor = false;
				page.BackColor = SystemColors.Control;
			}
		}

		/// <summary>
		/// Sizes form to width x height, but no larger than the working area of the screen, and
		/// centres it there when it is shown.
		/// </summary>
		public static void SetWindowSize(Form form, int width, int height)
		{
			Rectangle area = Screen.PrimaryScreen.WorkingArea;
			form.StartPosition = FormStartPosition.CenterScreen;
			form.Size = new Size(Math.Min(width, area.Width), Math.Min(height, area.Height));
		}

		/// <summary>
		/// Keeps the designed size of form, limited to the working area of the screen, and
		/// centres it there when it is shown.
		/// </summary>
		public static void SetWindowSize(Form form)
		{
			SetWindowSize(form, form.Width, form.Height);
		}

		/// <summary>
		/// Gives the dialog of an effect the icon of the program's main window, when that is
		/// open and is another form.
		/// </summary>
		public static void GetIcon(StaticVariables staticVariables, Form form, EffectType effectType)
		{
			UseMainIcon(form);
		}

		/// <summary>
		/// Gives the dialog of filter the icon of the program's main window, as GetIcon does for
		/// an effect type.
		/// </summary>
		public static void GetIcon(StaticVariables staticVariables, Form form, IFilter filter)
		{
			UseMainIcon(form);
		}

		static void UseMainIcon(Form form)
		{
			if (Application.OpenForms.Count == 0)
				return;
			Form main = Application.OpenForms[0];
			if (main != form && main.Icon != null)
				form.Icon = main.Icon;
		}

		#endregion
	}
}
