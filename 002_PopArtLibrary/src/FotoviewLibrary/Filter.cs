/*
 * Base for image effects: a subclass builds a new bitmap in Apply(Bitmap), and Apply(ref Bitmap)
 * swaps that result in for the caller's image. Each filter keeps its parameters in a FilterInfo,
 * which Open and Save turn into text and back, and presets are chosen through SetParam. Subclasses
 * finish by passing the source and their result to ApplyBrush, which blends the two by the
 * filter's opacity, the info's opacity and an optional brush mask. The static sampling methods
 * read one interpolated pixel from a locked 32-bit buffer.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace FotoviewLibrary
{
	/// <summary>Base of every effect; mixes its result with the original through ApplyBrush.</summary>
	public abstract class Filter : IFilter
	{
		/// <summary>
		/// Shared by every instance through rand, so all filters draw from one sequence unless a
		/// subclass replaces rand.
		/// </summary>
		protected static Random random = new Random();

		public EffectType effectType = EffectType.None;
		public FilterInfo info = new FilterInfo();
		protected Random rand = random;
		protected FilterIO filterIO = new FilterIO('|');
		/// <summary>
		/// Percent, multiplied with info.Opacity in ApplyBrush.
		/// </summary>
		protected int opacity = 100;
		protected bool isPreview = true;
		protected int brushIndex;
		/// <summary>
		/// Read by ApplyBrush, where it turns the mask weights around.
		/// </summary>
		protected bool brushInvert;
		/// <summary>A colour key that no parameter colour equals (see CheckColor).</summary>
		protected Color tpcColor = Color.FromArgb(255, 0, 255);
		protected SolidBrush shadowBrush;
		/// <summary>
		/// Border sizes in pixels that DrawOrgImage leaves around the source image.
		/// </summary>
		protected int frameWidth;
		protected int frameHeight;
		protected ShapeType frameShapeType;

		#region Overridables

		public virtual void Init()
		{
		}

		public abstract Bitmap Apply(Bitmap srcImg);

		/// <summary>Replaces img by the filtered image, disposing the old one.</summary>
		public void Apply(ref Bitmap img)
		{
			// If the filter returns the same bitmap it was given, that bitmap stays alive;
			// otherwise the old one is disposed and the reference points at the result.
			Bitmap dstImg = Apply(img);
			if (dstImg != img)
				img.Dispose();
			img = dstImg;
		}

		/// <summary>Paint tools draw on srcImg from the original orgImg.</summary>
		public virtual void Apply(Bitmap srcImg, Bitmap orgImg)
		{
		}

		public virtual void Draw(Graphics g, RectangleF layoutRectangle, GraphicsPath layoutGraphicsPath, float rotationAngle)
		{
		}

		public abstract IFilter Clone();

		public virtual void Dispose()
		{
		}

		public virtual EffectType GetEffectType()
		{
			return effectType;
		}

		public virtual EffectBrushType GetEffectBrushType()
		{
			return EffectBrushType.Image;
		}

		public virtual string Name(int language)
		{
			return LP.Name(language, effectType);
		}

		public virtual void Open(string text)
		{
			info.Open(text, false);
		}

		public virtual string Save()
		{
			return info.Save();
		}

		public virtual void RandomValues()
		{
			info.RandomValues(rand);
		}

		/// <summary>The number of presets (SetParam(0) …).</summary>
		public virtual int GetParamCount()
		{
			return 0;
		}

		public virtual int GetParamMainIndex()
		{
			return 0;
		}

		public virtual void SetParam(int index)
		{
		}

		public virtual string GetParamName(int language, int index)
		{
			// Leaves the filter set to preset index, since the name is read from the state
			// SetParam produces.
			SetParam(index);
			return Name(language);
		}

		public virtual int PresetCount()
		{
			return GetParamCount();
		}

		public virtual void Open(int index)
		{
			SetParam(index);
		}

		/// <summary>Scales sizes in pixels by scale percent; ScaleBack undoes it.</summary>
		public virtual void ScaleFilter(float scale, int par1)
		{
		}

		public virtual void ScaleBack()
		{
		}

		public virtual Color Color1 { get { return info.Color1; } set { info.Color1 = value; } }
		public virtual Color Color2 { get { return info.Color2; } set { info.Color2 = value; } }
		public virtual Color Color3 { get { return info.Color3; } set { info.Color3 = value; } }
		public virtual Color Color4 { get { return info.Color4; } set { info.Color4 = value; } }

		#endregion

		#region IFilter

		public FilterInfo GetFilterInfo()
		{
			return info;
		}

		public void IsPreview(bool preview)
		{
			isPreview = preview;
		}

		public int GetBrushIndex()
		{
			return brushIndex;
		}

		public void SetBrushIndex(int index)
		{
			brushIndex = index;
		}

		public bool GetBrushInvert()
		{
			return brushInvert;
		}

		public void SetBrushInvert(bool invert)
		{
			brushInvert = invert;
		}

		#endregion

		#region Helpers for filters

		/// <summary>Mixes dstImg over srcImg by the opacities and the brush mask; returns dstImg.</summary>
		protected Bitmap ApplyBrush(Bitmap srcImg, Bitmap dstImg)
		{
			// Both opacities are percents, so dividing by 10000 maps 100 × 100 to 255; e.g. 100
			// and 50 give 1275000 / 10000 = 127.
			int alpha = opacity * info.Opacity * 255 / 10000;
			// A brush (index 1 and up) weighs the mix by its mask's brightness; 0 is the whole image.
			Bitmap mask = brushIndex > 0 ? Settings.GetMaskFile(brushIndex) : null;
			// Full opacity with no mask means the result fully replaces the source, so dstImg is
			// returned untouched.
			if (alpha >= 255 && mask == null)
				return dstImg;
			// Only the overlap of the two images is blended; pixels of dstImg outside it keep the
			// filter's result.
			int w = Math.Min(srcImg.Width, dstImg.Width);
			int h = Math.Min(srcImg.Height, dstImg.Height);
			Bitmap weights = null;
			if (mask != null)
			{
				// The mask is stretched over the overlap so every pixel has a weight; the bitmap
				// from Settings is disposed once drawn.
				weights = new Bitmap(w, h, PixelFormat.Format32bppArgb);
				using (Graphics g = Graphics.FromImage(weights))
				{
					g.InterpolationMode = InterpolationMode.HighQualityBilinear;
					g.PixelOffsetMode = PixelOffsetMode.HighQuality;
					g.DrawImage(mask, new Rectangle(0, 0, w, h), 0, 0, mask.Width, mask.Height, GraphicsUnit.Pixel);
				}
				mask.Dispose();
			}
			BitmapData srcData = srcImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			BitmapData maskData = weights != null ? weights.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb) : null;
			unsafe
			{
				for (int y = 0; y < h; y++)
				{
					byte* s = (byte*)srcData.Scan0 + y * srcData.Stride;
					byte* d = (byte*)dstData.Scan0 + y * dstData.Stride;
					if (maskData == null)
					{
						// Without a mask every byte, alpha included, moves from source toward
						// result by alpha/255; e.g. s = 100, d = 200, alpha = 127 gives 100 + 100
						// * 127 / 255 = 149.
						for (int x = 0; x < w * 4; x++)
							d[x] = (byte)(s[x] + (d[x] - s[x]) * alpha / 255);
						continue;
					}
					byte* m = (byte*)maskData.Scan0 + y * maskData.Stride;
					for (int x = 0; x < w; x++, s += 4, d += 4, m += 4)
					{
						// The first three bytes are blue, green and red in this pixel format, so
						// weight is the mask's grey level: white lets the full alpha through,
						// black keeps the source.
						int weight = (m[0] + m[1] + m[2]) / 3;
						if (brushInvert)
							weight = 255 - weight;
						// e.g. alpha 255 and weight 128 give a = 128, about half way from source
						// to result.
						int a = alpha * weight / 255;
						for (int c = 0; c < 4; c++)
							d[c] = (byte)(s[c] + (d[c] - s[c]) * a / 255);
					}
				}
			}
			srcImg.UnlockBits(srcData);
			dstImg.UnlockBits(dstData);
			if (weights != null)
			{
				weights.UnlockBits(maskData);
				weights.Dispose();
			}
			return dstImg;
		}

		protected Bitmap ApplyFill(Bitmap srcImg, Color color)
		{
			// The plain colour image is the result, so with a brush this paints the colour only
			// where the mask is light.
			return ApplyBrush(srcImg, MyImage.NewImage(srcImg, color));
		}

		/// <summary>The soft parameters are off unless a dialog turns them on, so the image is final.</summary>
		protected Bitmap ApplySoft(Bitmap img)
		{
			return img;
		}

		/// <summary>invert swaps the two colours.</summary>
		protected Bitmap GetThresholdImg(Bitmap srcImg, Threshold threshold, bool invert)
		{
			// After the call Color2 takes the value now in Color1, the original Color2, and Color1
			// gets the saved original back, so the threshold's info ends as it began.
			if (!invert)
				return threshold.Apply(srcImg);
			Color color1 = threshold.info.Color1;
			threshold.info.Color1 = threshold.info.Color2;
			threshold.info.Color2 = color1;
			Bitmap dstImg = threshold.Apply(srcImg);
			threshold.info.Color2 = threshold.info.Color1;
			threshold.info.Color1 = color1;
			return dstImg;
		}

		/// <summary>Chooses tpcColor unlike the colours 1 to n of info.</summary>
		protected void CheckColor(int n)
		{
			for (int i = 0; i < n; i++)
			{
				// A clash lowers the key's red by one and sets i to -1 so the scan restarts at 0
				// against every colour; e.g. a parameter colour of 255,0,255 moves the key to
				// 254,0,255. Each clash needs a different parameter colour, so at most n steps
				// occur.
				if (info.GetColor(i).ToArgb() == tpcColor.ToArgb())
				{
					tpcColor = Color.FromArgb(255, tpcColor.R - 1, tpcColor.G, tpcColor.B);
					i = -1;
				}
			}
		}

		protected void CopyAlpha(Bitmap srcImg, Bitmap dstImg)
		{
			// The rectangle comes from srcImg, so dstImg must be at least that large for LockBits
			// to succeed.
			Rectangle r = new Rectangle(0, 0, srcImg.Width, srcImg.Height);
			BitmapData srcData = srcImg.LockBits(r, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData dstData = dstImg.LockBits(r, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			unsafe
			{
				for (int y = 0; y < r.Height; y++)
				{
					// Offset 3 is the alpha byte of each 4-byte pixel, so only transparency is
					// copied and dstImg keeps its colours.
					byte* s = (byte*)srcData.Scan0 + y * srcData.Stride + 3;
					byte* d = (byte*)dstData.Scan0 + y * dstData.Stride + 3;
					for (int x = 0; x < r.Width; x++, s += 4, d += 4)
						*d = *s;
				}
			}
			srcImg.UnlockBits(srcData);
			dstImg.UnlockBits(dstData);
		}

		protected void DrawFrame(Graphics g, Color color, int w, int h, int horizontal, int vertical)
		{
			using (SolidBrush brush = new SolidBrush(color))
			{
				// Top and bottom strips span the full width and the side strips only the height
				// between them; e.g. w = 100, h = 80, horizontal = 10, vertical = 5 puts the sides
				// at x 0..10 and 90..100 over y 5..75.
				g.FillRectangle(brush, 0, 0, w, vertical);
				g.FillRectangle(brush, 0, h - vertical, w, vertical);
				g.FillRectangle(brush, 0, vertical, horizontal, h - 2 * vertical);
				g.FillRectangle(brush, w - horizontal, vertical, horizontal, h - 2 * vertical);
			}
		}

		protected void DrawOrgImage(Graphics g, Bitmap srcImg, Bitmap dstImg)
		{
			// e.g. a 400 by 300 result with frameWidth 20 and frameHeight 10 gets the source
			// scaled into 360 by 280 at 20,10.
			g.DrawImage(srcImg, new Rectangle(frameWidth, frameHeight, dstImg.Width - 2 * frameWidth, dstImg.Height - 2 * frameHeight));
		}

		#endregion

		#region Sampling

		/// <summary>Pixel (x, y) of src (32 bits a pixel), bilinear, clamped to the edge.</summary>
		public static unsafe void ClampBilinear(int w, int h, double x, double y, byte* dst, byte* src, int stride)
		{
			// Coordinates outside the image read the nearest edge pixel; at the right or bottom
			// edge x1 or y1 equals x0 or y0.
			x = Math.Max(0, Math.Min(w - 1, x));
			y = Math.Max(0, Math.Min(h - 1, y));
			int x0 = (int)x, y0 = (int)y;
			int x1 = Math.Min(x0 + 1, w - 1), y1 = Math.Min(y0 + 1, h - 1);
			double fx = x - x0, fy = y - y0;
			byte* p00 = src + y0 * stride + x0 * 4;
			byte* p10 = src + y0 * stride + x1 * 4;
			byte* p01 = src + y1 * stride + x0 * 4;
			byte* p11 = src + y1 * stride + x1 * 4;
			for (int c = 0; c < 4; c++)
			{
				// e.g. x = 2.25 gives fx = 0.25, so neighbours of 100 and 200 give a top value of
				// 125; adding 0.5 rounds the final value before the cast.
				double top = p00[c] + (p10[c] - p00[c]) * fx;
				double bottom = p01[c] + (p11[c] - p01[c]) * fx;
				dst[c] = (byte)(top + (bottom - top) * fy + 0.5);
			}
		}

		/// <summary>As ClampBilinear, bicubic.</summary>
		public static unsafe void ClampBicubic(int w, int h, double x, double y, byte* dst, byte* src, int stride)
		{
			x = Math.Max(0, Math.Min(w - 1, x));
			y = Math.Max(0, Math.Min(h - 1, y));
			int x0 = (int)x, y0 = (int)y;
			double fx = x - x0, fy = y - y0;
			for (int c = 0; c < 4; c++)
			{
				double sum = 0;
				// Sums a 4 by 4 neighbourhood, one pixel before to two after, with each index
				// clamped to the edge and weighted separately along y and x.
				for (int j = -1; j <= 2; j++)
				{
					int yy = Math.Max(0, Math.Min(h - 1, y0 + j));
					double wy = Cubic(j - fy);
					for (int i = -1; i <= 2; i++)
					{
						int xx = Math.Max(0, Math.Min(w - 1, x0 + i));
						sum += src[yy * stride + xx * 4 + c] * Cubic(i - fx) * wy;
					}
				}
				// The kernel has negative lobes, so the sum can overshoot and is clamped to
				// 0..255.
				dst[c] = (byte)Math.Max(0, Math.Min(255, sum + 0.5));
			}
		}

		/// <summary>
		/// Keys cubic kernel with a = -0.5: it is 1 at distance 0 and 0 at distances 1 and 2, so a
		/// whole-pixel coordinate returns that pixel unchanged.
		/// </summary>
		private static double Cubic(double t)
		{
			t = Math.Abs(t);
			if (t <= 1)
				return 1.5 * t * t * t - 2.5 * t * t + 1;
			if (t < 2)
				return -0.5 * t * t * t + 2.5 * t * t - 4 * t + 2;
			return 0;
		}

		#endregion
	}
}
