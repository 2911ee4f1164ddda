/*
 * Static helpers for the filters and dialogs: saturating byte conversions and clamps, edge-aware
 * pixel access, rectangle fitting and a pixel limit for tile grids. It also covers image disposal
 * and validity, an open-file dialog, background bitmaps of several kinds, localized direction
 * names and small window and control helpers. The class keeps no state between calls; the only
 * shared value is the pixel limit.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace FotoviewLibrary
{
	/// <summary>Helpers shared by the filters and dialogs.</summary>
	public static class Utility
	{
		/// <summary>The most pixels a grid of tiles may hold, as StaticVariables.maxImageSize.</summary>
		const int maxPixels = 19200000;

		#region Numbers

		/// <summary>max wins when the range is empty.</summary>
		public static int Clamp(int value, int min, int max)
		{
			// Min is applied before max, so Clamp(5, 10, 0) first gives 10 and then 0.
			return Math.Min(max, Math.Max(min, value));
		}

		public static byte Byte(int value)
		{
			return (byte)(value < 0 ? 0 : (value > 255 ? 255 : value));
		}

		public static byte Byte(float value)
		{
			// Values inside the range are truncated by the cast, so 12.9 becomes 12.
			return (byte)(value <= 0f ? 0f : (value >= 255f ? 255f : value));
		}

		public static byte Byte(double value)
		{
			return (byte)(value <= 0.0 ? 0.0 : (value >= 255.0 ? 255.0 : value));
		}

		/// <summary>
		/// Gives the same saturation as Byte(int).
		/// </summary>
		public static byte ClampToByte(int value)
		{
			return Byte(value);
		}

		public static byte ClampToByte(float value)
		{
			return Byte(value);
		}

		/// <summary>0 to max - 1; 0 for a max of 0 or less.</summary>
		public static int Rand(Random rand, int max)
		{
			// Random.Next excludes max, so Rand(r, 3) gives 0, 1 or 2.
			return max <= 0 ? 0 : rand.Next(max);
		}

		#endregion

		#region Pixels and rectangles

		/// <summary>A position outside the image takes the nearest edge pixel.</summary>
		public static Color GetPixel(Bitmap img, int x, int y)
		{
			return img.GetPixel(Clamp(x, 0, img.Width - 1), Clamp(y, 0, img.Height - 1));
		}

		/// <summary>A position outside the image is ignored.</summary>
		public static void SetPixel(Bitmap img, int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < img.Width && y < img.Height)
				img.SetPixel(x, y, color);
		}

		public static RectangleF RectangleFromCenter(PointF center, float radius)
		{
			// Here radius is half the side; the other overload takes the full side.
			return new RectangleF(center.X - radius, center.Y - radius, 2 * radius, 2 * radius);
		}

		public static RectangleF RectangleFromCenter(float x, float y, float size)
		{
			return new RectangleF(x - size / 2f, y - size / 2f, size, size);
		}

		/// <summary>The largest rectangle of width x height's proportions centred in rect less margin.</summary>
		public static RectangleF FitPicture(Rectangle rect, int width, int height, int margin)
		{
			float availableWidth = Math.Max(0, rect.Width - 2 * margin);
			float availableHeight = Math.Max(0, rect.Height - 2 * margin);
			// A picture without a positive size fills the whole area inside the margin.
			if (width <= 0 || height <= 0)
				return new RectangleF(rect.X + margin, rect.Y + margin, availableWidth, availableHeight);

			// Example: panel 400 × 300, margin 10, picture 800 × 400. The area is 380 × 280, and
			// scale min(0.475, 0.7) = 0.475 gives 380 × 190, placed at (10, 55).
			float scale = Math.Min(availableWidth / width, availableHeight / height);
			float w = width * scale;
			float h = height * scale;
			return new RectangleF(rect.X + (rect.Width - w) / 2f, rect.Y + (rect.Height - h) / 2f, w, h);
		}

		/// <summary>Shows image in picture, fitted into panel less margin.</summary>
		public static void FitPicture(Panel panel, FotoviewLibrary.Controls.PreviewPicture picture, Bitmap image, int margin)
		{
			RectangleF rect = FitPicture(panel.ClientRectangle, image.Width, image.Height, margin);
			// Rounded to whole pixels and at least 1 × 1, so the control never gets an empty size.
			picture.Bounds = new Rectangle((int)Math.Round(rect.X), (int)Math.Round(rect.Y), Math.Max(1, (int)Math.Round(rect.Width)), Math.Max(1, (int)Math.Round(rect.Height)));
			picture.Image = image;
		}

		/// <summary>One tile of a grid, shrunk when the grid would exceed maxPixels.</summary>
		public static Size MaxImageSize(int width, int height, int columns, int rows)
		{
			// The product is computed in double so large grids cannot overflow int.
			double pixels = (double)width * columns * height * rows;
			if (pixels <= maxPixels)
				return new Size(width, height);
			// Both sides shrink by the same root so the grid just fits. Example: a 4000 × 3000
			// tile in a 2 × 2 grid makes 48,000,000 pixels, the factor is √0.4 ≈ 0.632, and the
			// tile becomes 2529 × 1897.
			double factor = Math.Sqrt(maxPixels / pixels);
			return new Size(Math.Max(1, (int)(width * factor)), Math.Max(1, (int)(height * factor)));
		}

		#endregion

		#region Images

		public static void DisposeImage<T>(ref T image) where T : Image
		{
			// The caller's variable is set to null, so a second call does nothing.
			if (image != null)
			{
				image.Dispose();
				image = null;
			}
		}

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

		/// <summary>Asks for an image file to open; "" when cancelled.</summary>
		public static string OpenFile(string file)
		{
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				const string images = "*.bmp;*.jpg;*.jpeg;*.gif;*.png;*.tif;*.tiff";
				// Each filter entry is a description followed by a pattern. The image patterns
				// serve as their own description, followed by an entry for all files.
				dialog.Filter = images + "|" + images + "|*.*|*.*";
				dialog.CheckFileExists = true;
				if (!string.IsNullOrEmpty(file))
				{
					string folder = Path.GetDirectoryName(file);
					// The start folder is used only when it still exists; the file name is
					// proposed either way.
					if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder))
						dialog.InitialDirectory = folder;
					dialog.FileName = Path.GetFileName(file);
				}
				return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : "";
			}
		}

		/// <summary>A new background of width x height of the given type.</summary>
		public static Bitmap GetBackGroundImage(Bitmap srcImg, int width, int height, BackgroundType backgroundType, Color color, MCGradient mcGradient, TextureBrush textureBrush)
		{
			// For Transparent, nothing is drawn on the bitmap from MyImage.NewImage.
			Bitmap img = MyImage.NewImage(srcImg, width, height);
			RectangleF rect = new RectangleF(0, 0, width, height);
			using (Graphics g = Graphics.FromImage(img))
			{
				switch (backgroundType)
				{
					case BackgroundType.Transparent:
						break;
					case BackgroundType.CurrentImage:
						g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear;
						// Stretches the whole source to the new size, regardless of its
						// proportions.
						g.DrawImage(srcImg, new Rectangle(0, 0, width, height), 0, 0, srcImg.Width, srcImg.Height, GraphicsUnit.Pixel);
						break;
					case BackgroundType.Image:
					case BackgroundType.TextureBrush:
						// Without a texture brush, the plain colour is used.
						if (textureBrush != null)
							g.FillRectangle(textureBrush, rect);
						else
							g.Clear(color);
						break;
					case BackgroundType.Gradient:
					case BackgroundType.Pattern:
					case BackgroundType.DottedGradient:
						// Clearing first leaves color as the base when mcGradient is null.
						g.Clear(color);
						if (mcGradient != null)
							mcGradient.Draw(g, rect);
						if (backgroundType == BackgroundType.DottedGradient)
						{
							// Dot size is a sixtieth of the shorter side, at least 2. Example: for
							// 600 × 400 it is 6.67, with a dot every 13.3 px in both directions.
							float size = Math.Max(2, Math.Min(width, height) / 60f);
							using (SolidBrush dot = new SolidBrush(Color.FromArgb(90, 255, 255, 255)))
							{
								g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
								for (float y = size / 2; y < height; y += 2 * size)
									for (float x = size / 2; x < width; x += 2 * size)
										g.FillEllipse(dot, x, y, size, size);
							}
						}
						break;
					case BackgroundType.BlueGradient:
					case BackgroundType.WhiteGradient:
						MCGradient gradient = new MCGradient();
						if (backgroundType == BackgroundType.BlueGradient)
						{
							gradient.BlueGradient();
						}
						else
						{
							gradient.Angle = 90;
							gradient.SetColor(0, Color.White);
							gradient.SetColor(1, Color.FromArgb(200, 200, 208));
						}
						gradient.Draw(g, rect);
						// Only the local gradient is disposed here; a passed-in mcGradient is left
						// to the caller.
						gradient.Dispose();
						break;
					case BackgroundType.DaliStyle:
						// The sky fills the top two thirds and reaches one row past the horizon
						// under the sand, which covers the rest.
						float horizon = height * 2 / 3f;
						using (System.Drawing.Drawing2D.LinearGradientBrush sky = new System.Drawing.Drawing2D.LinearGradientBrush(
							new RectangleF(0, 0, width, horizon + 1), Color.FromArgb(20, 40, 110), Color.FromArgb(250, 225, 170), 90f))
							g.FillRectangle(sky, 0, 0, width, horizon + 1);
						using (System.Drawing.Drawing2D.LinearGradientBrush sand = new System.Drawing.Drawing2D.LinearGradientBrush(
							new RectangleF(0, horizon, width, height - horizon + 1), Color.FromArgb(210, 160, 90), Color.FromArgb(110, 65, 30), 90f))
							g.FillRectangle(sand, 0, horizon, width, height - horizon);
						break;
					default:
						g.Clear(color);
						break;
				}
			}
			return img;
		}

		#endregion

		#region Texts

		/// <summary>0 top, 1 bottom, 2 left, 3 right.</summary>
		public static string GetDirection(int language, int index)
		{
			// An index outside 0 to 3 throws IndexOutOfRangeException.
			LanguageItem[] directions = { LanguageItem.TOP, LanguageItem.BOTTOM, LanguageItem.LEFT, LanguageItem.RIGHT };
			return LP.Text(language, directions[index]);
		}

		#endregion

		#region Controls and windows

		/// <summary>The program knows no order page, so it says the function needs the full version.</summary>
		public static void Order()
		{
			Settings settings = new Settings();
			// Reads the language from a fresh Settings, falling back to English.
			int language = settings.GetInt32("Language", (int)global::Language.English);
			MessageBox.Show(LP.Text(language, LanguageItem.li_FullVersionOnly),
				settings.NAME_VERSION + " - " + LP.Name(language, EffectType.et_Order),
				MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		/// <summary>Lets the user choose the button's colour; nothing happens while updating.</summary>
		public static void SetColor(bool updating, AdobeColorPicker.ColorPickerForm colorPickerForm, Button button, StaticVariables staticVariables)
		{
			// While updating is true, the picker is not shown and the colour stays.
			if (updating)
				return;
			colorPickerForm.Init(staticVariables, button.BackColor);
			// Only OK changes the button's colour; cancelling keeps it.
			if (colorPickerForm.ShowDialog() == DialogResult.OK)
				button.BackColor = colorPickerForm.PrimaryColor;
		}

		public static void RaiseEvent(Control sender, EventHandler handler)
		{
			// With no subscribers nothing is called; otherwise the event is raised with
			// EventArgs.Empty.
			if (handler != null)
				handler(sender, EventArgs.Empty);
		}

		public static void InitTabControl(TabControl tabControl)
		{
			foreach (TabPage page in tabControl.TabPages)
			{
				// Visual-style back colour must be off for BackColor to take effect.
				page.UseVisualStyleBackColor = false;
				page.BackColor = SystemColors.Control;
			}
		}

		/// <summary>Sizes form, no larger than the screen's working area, and centres it.</summary>
		public static void SetWindowSize(Form form, int width, int height)
		{
			Rectangle area = Screen.PrimaryScreen.WorkingArea;
			// The centring applies when the form is shown. A size larger than the primary screen's
			// working area is cut to it.
			form.StartPosition = FormStartPosition.CenterScreen;
			form.Size = new Size(Math.Min(width, area.Width), Math.Min(height, area.Height));
		}

		public static void SetWindowSize(Form form)
		{
			// Reapplies the current size so it is cut to the screen.
			SetWindowSize(form, form.Width, form.Height);
		}

		/// <summary>Gives the dialog the main window's icon.</summary>
		public static void GetIcon(StaticVariables staticVariables, Form form, EffectType effectType)
		{
			UseMainIcon(form);
		}

		public static void GetIcon(StaticVariables staticVariables, Form form, IFilter filter)
		{
			UseMainIcon(form);
		}

		static void UseMainIcon(Form form)
		{
			// The first open form is taken as the main window. With no open forms, or when form is
			// that window, nothing changes.
			if (Application.OpenForms.Count == 0)
				return;
			Form main = Application.OpenForms[0];
			if (main != form && main.Icon != null)
				form.Icon = main.Icon;
		}

		#endregion
	}
}
