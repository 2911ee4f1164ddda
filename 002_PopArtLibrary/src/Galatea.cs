/*
 * Draws a grid of mosaic tiles over a background. Apply first builds the backdrop and then paints
 * passes of tiles that grow from small to full size. DaliStyle chooses between mapping a separate
 * crop of the source for each tile and reusing one mapped centre square everywhere. Cubes chooses
 * the MapImage effect. Save and Open handle the same five fields in the same order, and Clone
 * copies the filter through that string.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing.Imaging;
using FotoviewLibrary;
using ColorSpace;

namespace PopArtLibrary
{
	public class Galatea : Filter
	{
		public override void Init()
		{
			effectType = EffectType.Galatea;
			bgGradient.BlueGradient();
			BackGround = BackgroundType.Pattern;
			DaliStyle = true;
			Cubes = false;
			Color1 = Color.White;
			Color2 = Color.White;
		}

		#region Constructors etc
		public Galatea()
		{
			Init();
		}

		public override IFilter Clone()
		{
			Galatea dst = new Galatea();
			string data = Save();
			dst.Open(data);
			return (IFilter)dst;
		}

		/// <summary>
		/// Fields are read by position in the order Save writes them. If parsing fails partway, the
		/// fields already assigned keep their new values, and the error goes to the developer
		/// message box instead of being thrown.
		/// </summary>
		public override void Open(string file)
		{
			try
			{
				string[] values = filterIO.Split(file);
				int i = 0;
				BackGround = (BackgroundType)int.Parse(values[i++]);
				DaliStyle = bool.Parse(values[i++]);
				Cubes = bool.Parse(values[i++]);
				Color1 = filterIO.StringToColor(values[i++]);
				Color2 = filterIO.StringToColor(values[i++]);
			}
			catch (Exception ex)
			{ MyMsgBox.ErrorBoxDev(ex); }
		}

		public override string Save()
		{
			return filterIO.SaveInt1Bool2((int)BackGround, DaliStyle, Cubes) +
			filterIO.SEPERATOR + filterIO.SaveColor2(Color1, Color2);
		}

		#endregion

		#region Properties
		BackgroundType backGround;
		public BackgroundType BackGround
		{
			get { return backGround; }
			set { backGround = value; }
		}

		MCGradient bgGradient = new MCGradient();
		public MCGradient MCGradient
		{
			get { return bgGradient; }
			set { bgGradient = value; }
		}

		TextureBrush textureBrush;
		public TextureBrush TextureBrush
		{
			get { return textureBrush; }
			// Setting a new brush disposes the one held before, so the filter owns the brush it
			// was last given.
			set
			{
				if (textureBrush != null)
				{
					textureBrush.Dispose();
					textureBrush = null;
				}
				textureBrush = value;
			}
		}

		bool daliStyle;
		public bool DaliStyle
		{
			get { return daliStyle; }
			set { daliStyle = value; }
		}

		bool cubes;
		public bool Cubes
		{
			get { return cubes; }
			set { cubes = value; }
		}
		#endregion

		public override int GetParamCount()
		{ return 16; }

		/// <summary>
		/// The 16 presets are split by the index. Odd indexes use cubes, indexes below 8 use
		/// DaliStyle, and the index modulo 8, divided by 2, picks one of four backgrounds. For
		/// example, 11 gives cubes, no DaliStyle and 11 - 8 = 3, so WhiteGradient. Both colours are
		/// randomised on every call.
		/// </summary>
		public override void SetParam(int index)
		{
			Color1 = PMS.RandomColor(rand);
			Color2 = PMS.RandomColor(rand);
			Cubes = index % 2 == 1;
			if (index < 8)
				DaliStyle = true;
			else
				DaliStyle = false;

			if (index >= 8)
				index -= 8;
			if (index < 2)
				BackGround = BackgroundType.Pattern;
			else if (index < 4)
				BackGround = BackgroundType.WhiteGradient;
			else if (index < 6)
				BackGround = BackgroundType.BlueGradient;
			else
				BackGround = BackgroundType.Kleur2;
		}

		public override string GetParamName(int language, int index)
		{
			// This applies the preset to the filter, so asking for a name also changes the current
			// settings.
			SetParam(index);
			return (DaliStyle ? LP.Text(language, LanguageItem.DaliStyle) + ", " : "") +
				(Cubes ? LP.Text(language, LanguageItem.Cubes) : LP.Text(language, LanguageItem.Balls));
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			int width = srcImg.Width;
			int height = srcImg.Height;

			Bitmap dstImg = null;
			Graphics g = null;

			if (backGround == BackgroundType.Pattern)
			{
				// For Pattern, the backdrop is a fixed three-stop vertical gradient, with a
				// colour-shifted copy of the source drawn over it through the attributes from
				// GetImageAttributes(40).
				MCGradient gradient = new MCGradient();
				gradient.Count = 3;
				gradient.Angle = 90;
				gradient.SetColor(0, Color.SteelBlue);
				gradient.SetColor(1, Color.FromArgb(0x63, 0xB8, 0xFF));
				gradient.SetColor(2, Color.White);
				dstImg = gradient.Apply(srcImg);
				gradient.Dispose();
				gradient = null;

				g = Graphics.FromImage(dstImg);

				Bitmap cb = new RedGreenBlue(-25, 0, 25).Apply(srcImg);
				ImageAttributes imgAttr2 = MyGraphics.GetImageAttributes(40);
				g.DrawImage(cb, new Rectangle(0, 0, width, height), 0, 0, width, height, GraphicsUnit.Pixel, imgAttr2);
				Utility.DisposeImage(ref cb);
				imgAttr2.Dispose();
				imgAttr2 = null;
				g.Dispose();
				g = null;
			}
			else
				dstImg = Utility.GetBackGroundImage(srcImg, srcImg.Width, srcImg.Height, backGround, info.Color2, bgGradient, textureBrush);
			if (dstImg == null)
				dstImg = MyImage.NewImage(srcImg, Color.White);

			g = Graphics.FromImage(dstImg);
			g.SmoothingMode = SmoothingMode.AntiAlias;
			g.InterpolationMode = InterpolationMode.HighQualityBilinear;
			g.PixelOffsetMode = PixelOffsetMode.Half;

			MapImage map = new MapImage(cubes ? EffectType.Logo : EffectType.Mosaic);
			int rows = 5;
			// Wider images get more columns, capped at 8. A 1200x800 image passes 1200 > 666 and
			// gets min(8, 9) = 8, while a 600x800 image stays at 5.
			if (width > 5 * height / 6)
				rows = Math.Min(8, width * 6 / height);

			int maxSize = Math.Min(width, height) / 5;
			Bitmap bmp = null;
			if (!daliStyle)
			{
				int minSize = Math.Min(width, height);
				Bitmap bb = srcImg.Clone(new Rectangle((width - minSize) / 2, (height - minSize) / 2, minSize, minSize),
					PixelFormat.Format32bppArgb);
				bmp = map.Apply(bb);
				Utility.DisposeImage(ref bb);
			}
			// Tile size is maxSize*2/(largest+1), so the passes run from 2*maxSize/13 up to
			// maxSize, and larger tiles are painted over smaller ones. Passes with largest from 9
			// to 12 skip the first three rows.
			for (int largest = 13 - 1; largest >= 1; largest--)
			{
				for (int column = 0; column < rows; column++)
				{
					for (int row = 0; row < 100; row++)
					{
						if (row >= 3 || largest <= 8)
						{
							// Ends a column once row times maxSize, not this pass's tile size,
							// passes the bottom edge.
							if (row * maxSize > height)
								break;

							int size = maxSize * 2 / (largest + 1);
							int offsetx = Math.Max(0, (width - rows * size) / 2);
							int x1 = offsetx + column * size;
							// The vertical start reuses the horizontal centring offset. Rows from
							// the fourth on are drawn a third of maxSize further left.
							int y1 = offsetx + row * size;

							if (daliStyle)
							{
								// The crop is clamped to stay inside the source. The mapped result
								// is centred in its tile using its own width and height.
								Bitmap bb = srcImg.Clone(new Rectangle(Math.Min(width - size, x1), Math.Min(height - size, y1), size, size),
									PixelFormat.Format32bppArgb);
								Bitmap bmp2 = map.Apply(bb);
								g.DrawImage(bmp2, x1 - (row >= 3 ? maxSize / 3 : 0) + (size - bmp2.Width) / 2, y1 + (size - bmp2.Height) / 2, bmp2.Width, bmp2.Height);
								Utility.DisposeImage(ref bmp2);
								Utility.DisposeImage(ref bb);
							}
							else
							{
								int olds = size;
								// The reused tile is shrunk and centred in its slot. A 160-pixel
								// slot gets a 101-pixel tile offset by 29.
								size = size * 637 / 1000;
								g.DrawImage(bmp, new Rectangle(x1 - (row >= 3 ? maxSize / 3 : 0) + (olds - size) / 2, y1 + (olds - size) / 2, size, size),
									0, 0, bmp.Width, bmp.Height, GraphicsUnit.Pixel);
							}
						}
					}
				}
			}
			g.Dispose();
			g = null;
			Utility.DisposeImage(ref bmp);

			return dstImg;
		}
	}
}
