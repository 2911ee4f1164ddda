using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;

namespace FotoviewLibrary
{
	/// <summary>Makes, loads and saves bitmaps; each is Format32bppArgb and owns its pixels.</summary>
	public static class MyImage
	{
		#region New images

		public static Bitmap NewImage(Bitmap srcImg)
		{
			return NewImage(srcImg, srcImg.Width, srcImg.Height);
		}

		public static Bitmap NewImage(Bitmap srcImg, Color color)
		{
			return NewImage(srcImg, srcImg.Width, srcImg.Height, color);
		}

		public static Bitmap NewImage(Bitmap srcImg, int width, int height)
		{
			return NewImage(width, height, srcImg.HorizontalResolution, srcImg.VerticalResolution);
		}

		public static Bitmap NewImage(Bitmap srcImg, int width, int height, Color color)
		{
			return NewImage(width, height, color, srcImg.HorizontalResolution, srcImg.VerticalResolution);
		}

		public static Bitmap NewImage(Graphics g, int width, int height)
		{
			return NewImage(width, height, g.DpiX, g.DpiY);
		}

		public static Bitmap NewImage(Graphics g, int width, int height, Color color)
		{
			return NewImage(width, height, color, g.DpiX, g.DpiY);
		}

		/// <summary>A resolution of 0, which Mono reports for pictures without one, gives 96 dpi.</summary>
		public static Bitmap NewImage(int width, int height, float dpiX, float dpiY)
		{
			Bitmap img = new Bitmap(width, height, PixelFormat.Format32bppArgb);
			if (dpiX > 0 && dpiY > 0)
				img.SetResolution(dpiX, dpiY);
			else
				img.SetResolution(96, 96);
			return img;
		}

		public static Bitmap NewImage(int width, int height, Color color, float dpiX, float dpiY)
		{
			Bitmap img = NewImage(width, height, dpiX, dpiY);
			Clear(img, color);
			return img;
		}

		#endregion

		#region Clear and copy

		/// <summary>Sets every pixel, alpha included, without a Graphics.</summary>
		public static unsafe void Clear(Bitmap img, Color color)
		{
			BitmapData data = img.LockBits(new Rectangle(0, 0, img.Width, img.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			int argb = color.ToArgb();
			for (int y = 0; y < data.Height; y++)
			{
				int* p = (int*)((byte*)data.Scan0 + y * data.Stride);
				for (int x = 0; x < data.Width; x++)
					p[x] = argb;
			}
			img.UnlockBits(data);
		}

		public static void Clear(Bitmap img, Rectangle rect)
		{
			using (Graphics g = Graphics.FromImage(img))
			{
				g.CompositingMode = CompositingMode.SourceCopy;
				using (SolidBrush brush = new SolidBrush(Color.Transparent))
				{
					g.FillRectangle(brush, rect);
				}
			}
		}

		/// <summary>A copy with its own pixels, also for a bitmap that wraps memory it does not own.</summary>
		public static Bitmap Clone(Bitmap img)
		{
			return Copy(img);
		}

		static Bitmap Copy(Image img)
		{
			int width = img.Width;
			int height = img.Height;
			Bitmap copy = NewImage(width, height, img.HorizontalResolution, img.VerticalResolution);
			using (Graphics g = Graphics.FromImage(copy))
			{
				g.CompositingMode = CompositingMode.SourceCopy;
				g.InterpolationMode = InterpolationMode.NearestNeighbor;
				g.DrawImage(img, new Rectangle(0, 0, width, height), 0, 0, width, height, GraphicsUnit.Pixel);
			}
			return copy;
		}

		#endregion

		#region Load

		/// <summary>Null when the file is missing or not an image; the file is not kept open.</summary>
		public static Bitmap FromFile(string path)
		{
			try
			{
				using (MemoryStream stream = new MemoryStream(File.ReadAllBytes(path)))
				{
					return FromStream(stream);
				}
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>Null when there is no such resource or it is not an image.</summary>
		public static Bitmap FromResource(Assembly assembly, string name)
		{
			try
			{
				using (Stream stream = assembly.GetManifestResourceStream(name))
				{
					return FromStream(stream);
				}
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>Null for a null stream; the stream is not closed.</summary>
		public static Bitmap FromStream(Stream stream)
		{
			if (stream == null)
				return null;
			using (Image img = Image.FromStream(stream))
			{
				return Copy(img);
			}
		}

		#endregion

		#region Save

		/// <summary>Saves as JPG, GIF, PNG, TIF or else BMP; JPG and BMP are laid on bgColor.</summary>
		public static void Save(StaticVariables staticVariables, Bitmap img, string path, string format, int quality, int threshold, int dithering)
		{
			// Written through a FileStream, so the path resolves as it does for reading.
			using (FileStream stream = new FileStream(path, FileMode.Create))
			switch (format.ToUpperInvariant())
			{
				case "JPG":
				case "JPEG":
					using (Bitmap flat = Flatten(img, staticVariables.bgColor))
					{
						SaveJpeg(flat, stream, quality);
					}
					break;
				case "GIF":
					using (Bitmap indexed = ToIndexed(img, threshold, dithering))
					{
						indexed.Save(stream, ImageFormat.Gif);
					}
					break;
				case "PNG":
					img.Save(stream, ImageFormat.Png);
					break;
				case "TIF":
				case "TIFF":
					img.Save(stream, ImageFormat.Tiff);
					break;
				default:
					using (Bitmap flat = Flatten(img, staticVariables.bgColor))
					{
						flat.Save(stream, ImageFormat.Bmp);
					}
					break;
			}
		}

		static void SaveJpeg(Bitmap img, Stream stream, int quality)
		{
			ImageCodecInfo codec = null;
			foreach (ImageCodecInfo info in ImageCodecInfo.GetImageEncoders())
			{
				if (info.FormatID == ImageFormat.Jpeg.Guid)
					codec = info;
			}
			if (codec == null)
			{
				img.Save(stream, ImageFormat.Jpeg);
				return;
			}
			using (EncoderParameters parameters = new EncoderParameters(1))
			{
				parameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)Math.Max(0, Math.Min(100, quality)));
				img.Save(stream, codec, parameters);
			}
		}

		static Bitmap Flatten(Bitmap img, Color background)
		{
			Bitmap flat = NewImage(img, Color.FromArgb(255, background));
			using (Graphics g = Graphics.FromImage(flat))
			{
				g.InterpolationMode = InterpolationMode.NearestNeighbor;
				g.DrawImage(img, new Rectangle(0, 0, img.Width, img.Height), 0, 0, img.Width, img.Height, GraphicsUnit.Pixel);
			}
			return flat;
		}

		/// <summary>An 8-bit copy: a 6x6x6 colour cube, 39 greys and index 255 transparent, dithered.</summary>
		static unsafe Bitmap ToIndexed(Bitmap img, int threshold, int dithering)
		{
			int width = img.Width;
			int height = img.Height;
			Bitmap indexed = new Bitmap(width, height, PixelFormat.Format8bppIndexed);
			if (img.HorizontalResolution > 0 && img.VerticalResolution > 0)
				indexed.SetResolution(img.HorizontalResolution, img.VerticalResolution);

			Color[] palette = new Color[256];
			for (int r = 0; r < 6; r++)
				for (int g = 0; g < 6; g++)
					for (int b = 0; b < 6; b++)
						palette[36 * r + 6 * g + b] = Color.FromArgb(51 * r, 51 * g, 51 * b);
			int[] greys = new int[39];
			for (int i = 0; i < greys.Length; i++)
			{
				greys[i] = (i + 1) * 255 / 40;
				palette[216 + i] = Color.FromArgb(greys[i], greys[i], greys[i]);
			}
			palette[255] = Color.FromArgb(0, 0, 0, 0);
			ColorPalette colorPalette = indexed.Palette;
			for (int i = 0; i < 256; i++)
				colorPalette.Entries[i] = palette[i];
			indexed.Palette = colorPalette;

			double strength = Math.Max(0, Math.Min(10, dithering)) / 10.0;
			// Errors of this and the next row, 3 channels a pixel, one pixel of margin each side.
			double[] errThis = new double[(width + 2) * 3];
			double[] errNext = new double[(width + 2) * 3];

			BitmapData srcData = img.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData dstData = indexed.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);
			try
			{
				for (int y = 0; y < height; y++)
				{
					byte* src = (byte*)srcData.Scan0 + y * srcData.Stride;
					byte* dst = (byte*)dstData.Scan0 + y * dstData.Stride;
					Array.Clear(errNext, 0, errNext.Length);
					for (int x = 0; x < width; x++, src += 4)
					{
						if (src[3] < threshold)
						{
							dst[x] = 255;
							continue;
						}
						int e = (x + 1) * 3;
						double r = src[2] + errThis[e];
						double g = src[1] + errThis[e + 1];
						double b = src[0] + errThis[e + 2];
						int index = Nearest(r, g, b, greys);
						dst[x] = (byte)index;
						if (strength <= 0)
							continue;
						Color c = palette[index];
						Spread(errThis, errNext, e, (r - c.R) * strength);
						Spread(errThis, errNext, e + 1, (g - c.G) * strength);
						Spread(errThis, errNext, e + 2, (b - c.B) * strength);
					}
					double[] swap = errThis;
					errThis = errNext;
					errNext = swap;
				}
			}
			finally
			{
				indexed.UnlockBits(dstData);
				img.UnlockBits(srcData);
			}
			return indexed;
		}

		/// <summary>Floyd-Steinberg: 7/16 right, 3/16, 5/16, 1/16 below.</summary>
		static void Spread(double[] errThis, double[] errNext, int e, double error)
		{
			errThis[e + 3] += error * 7 / 16;
			errNext[e - 3] += error * 3 / 16;
			errNext[e] += error * 5 / 16;
			errNext[e + 3] += error * 1 / 16;
		}

		static int Nearest(double r, double g, double b, int[] greys)
		{
			int ri = Level(r), gi = Level(g), bi = Level(b);
			int best = 36 * ri + 6 * gi + bi;
			double bestDistance = Square(r - 51 * ri) + Square(g - 51 * gi) + Square(b - 51 * bi);
			double mean = (r + g + b) / 3.0;
			for (int i = 0; i < greys.Length; i++)
			{
				if (Math.Abs(greys[i] - mean) > 13)
					continue;
				double distance = Square(r - greys[i]) + Square(g - greys[i]) + Square(b - greys[i]);
				if (distance < bestDistance)
				{
					bestDistance = distance;
					best = 216 + i;
				}
			}
			return best;
		}

		static int Level(double value)
		{
			int level = (int)Math.Round(value / 51.0);
			return level < 0 ? 0 : (level > 5 ? 5 : level);
		}

		static double Square(double value)
		{
			return value * value;
		}

		#endregion

		#region Save dialogs

		/// <summary>Asks for the JPEG quality (0..100); false on cancel.</summary>
		public static bool JPGQuality(System.Windows.Forms.IWin32Window owner, ref PreviewForm1 form, StaticVariables staticVariables, Bitmap img, ref int quality)
		{
			SavedImage filter = new SavedImage(staticVariables, "JPG");
			filter.info = new FilterInfo(EffectType.et_Save, false, false, true,
				new IntParameter(LanguageItem.DEFINITION, Math.Max(0, Math.Min(100, quality)), 0, 100, LanguageItem.BETTER_DETAIL, "%"));
			if (form == null)
				form = new PreviewForm1(staticVariables, null);
			form.Filter = filter;
			form.Image = img;
			bool ok = form.ShowDialog(owner) == System.Windows.Forms.DialogResult.OK;
			if (ok)
				quality = filter.info.Int1;
			return ok;
		}

		/// <summary>Asks for the GIF transparency threshold (0..255) and dithering (0..10); false on cancel.</summary>
		public static bool GIFQuality(System.Windows.Forms.IWin32Window owner, ref PreviewForm2 form, StaticVariables staticVariables, Bitmap img, ref int threshold, ref int dithering)
		{
			SavedImage filter = new SavedImage(staticVariables, "GIF");
			filter.info = new FilterInfo(EffectType.et_Save, false, false, true,
				new IntParameter(LanguageItem.csThreshold, Math.Max(0, Math.Min(255, threshold)), 0, 255, LanguageItem._threshold_hint),
				new IntParameter(LanguageItem.csDithering, Math.Max(0, Math.Min(10, dithering)), 0, 10, LanguageItem.csDithering));
			if (form == null)
				form = new PreviewForm2(staticVariables, null);
			form.Filter = filter;
			form.Image = img;
			bool ok = form.ShowDialog(owner) == System.Windows.Forms.DialogResult.OK;
			if (ok)
			{
				threshold = filter.info.Int1;
				dithering = filter.info.Int2;
			}
			return ok;
		}

		/// <summary>Shows an image as Save writes it.</summary>
		class SavedImage : Filter
		{
			private StaticVariables staticVariables;
			private string format;

			public SavedImage(StaticVariables staticVariables, string format)
			{
				this.staticVariables = staticVariables;
				this.format = format;
				effectType = EffectType.et_Save;
			}

			public override IFilter Clone()
			{
				return info.Clone(new SavedImage(staticVariables, format));
			}

			public override string Name(int language)
			{
				return LP.Name(language, effectType) + " " + format;
			}

			public override Bitmap Apply(Bitmap srcImg)
			{
				string path = Path.GetTempFileName();
				try
				{
					if (format == "GIF")
						MyImage.Save(staticVariables, srcImg, path, format, 0, info.Int1, info.Int2);
					else
						MyImage.Save(staticVariables, srcImg, path, format, info.Int1, 0, 0);
					return MyImage.FromFile(path) ?? MyImage.Clone(srcImg);
				}
				finally
				{
					File.Delete(path);
				}
			}
		}

		#endregion
	}
}
