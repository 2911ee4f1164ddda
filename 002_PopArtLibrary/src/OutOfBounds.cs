/*
 * Draws the source image inside a four-corner polygon with a blurred black shadow and a coloured
 * outline. The backdrop is either that shadow image alone or a generated gradient. Corner
 * positions live in info.points. Save writes the points, outline colour, gradient flag and
 * gradient state as separated strings, and Open reads them back in the same order. Clone depends
 * on that round trip.
 */
using FotoviewLibrary;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PopArtLibrary
{
	public class OutOfBounds : BasicDistort
	{
		public override void Init()
		{
			effectType = EffectType.OutOfBounds;
			PointF[,] points = new PointF[4, 1];
			InitPoints(points);
			bgGradient.SilverGradient();

			this.info = new FilterInfo(effectType, false, false, true,
				null, null,
				new BoolParameter(LanguageItem.POP_GRAD, false, LanguageItem.POP_GR),
				null, null, null, null, null,
				new ColorParameter(LanguageItem.POP_KLEUR, Color.White, LanguageItem.POP_LIJN),
				points
				);
		}
		public override void InitPoints()
		{
			InitPoints(info.points);
		}
		private void InitPoints(PointF[,] points)
		{
			// Default corners in the units that CalculatePoint converts to pixel positions in
			// Apply.
			points[0, 0] = new PointF(2000, 1000);
			points[1, 0] = new PointF(7000, 500);
			points[2, 0] = new PointF(1000, 9000);
			points[3, 0] = new PointF(9000, 8500);
		}
		public override IFilter Clone()
		{
			OutOfBounds mFilter = new OutOfBounds();
			string mFile = Save();
			mFilter.Open(mFile);
			return mFilter;
		}
		public override void Open(string file)
		{
			int i = 0;
			string[] saveValues = filterIO.Split(file);
			InitPoints();
			for (int j = 0; j < info.points.GetLength(0); j++)
			{
				// Reads must follow Save's order: four points, colour, flag, then the gradient's
				// own string.
				SetPointF(j, filterIO.StringToPointF(saveValues[i++]));
			}
			info.Color1 = filterIO.StringToColor(saveValues[i++]);
			info.Bool1 = bool.Parse(saveValues[i++]);
			bgGradient.Open(saveValues[i++]);
		}
		public override string Save()
		{
			string save = "";
			for (int j = 0; j < info.points.GetLength(0); j++)
			{
				save += filterIO.SavePointF(info.points[j, 0], 4) + filterIO.SEPERATOR;
			}
			save += filterIO.SaveColor1(info.Color1) + filterIO.SEPERATOR;
			save += filterIO.SaveBool1(info.Bool1) + filterIO.SEPERATOR;
			save += bgGradient.Save();
			return save;
		}
		public override int GetParamCount()
		{
			return 10 + 10;
		}
		public override void SetParam(int index)
		{
			// Preset 0 uses the shadow as background. Every other preset uses the gradient with
			// new random colours.
			if (index == 0)
			{
				info.Bool1 = true;
				return;
			}
			info.Bool1 = false;
			bgGradient.RandomColors();
		}
		public OutOfBounds()
			: base()
		{
			Init();
		}
		public override Bitmap Apply(Bitmap srcImg)
		{
			int width = srcImg.Width;
			int height = srcImg.Height;
			PointF[] points = new PointF[4];
			for (int i = 0; i < 4; i++)
			{
				points[i] = CalculatePoint(info.points, i, width, height);
			}
			// Swapping corners 2 and 3 makes the polygon run around its edge. The defaults go
			// top-left, top-right, bottom-right, bottom-left instead of crossing into a bow-tie.
			PointF tempPoint = points[2];
			points[2] = points[3];
			points[3] = tempPoint;

			// Scales with image size and is at least 1. For 800×600, integer division gives
			// 1400/200 = 7, so the pen is 21 wide.
			float delta = Math.Max(1, (width + height) / 200);

			Pen shadowPen = new Pen(Color.FromArgb(0, 0, 0), delta * 3);
			shadowPen.LineJoin = LineJoin.Miter;

			Bitmap shadowImg = MyImage.NewImage(srcImg);
			Graphics shadow = Graphics.FromImage(shadowImg);
			shadow.SmoothingMode = SmoothingMode.AntiAlias;
			shadow.FillPolygon(shadowBrush, points);
			shadow.DrawPolygon(shadowPen, points);
			shadow.Dispose();
			shadow = null;
			// The blur radius is the larger of 2·delta and 50. For 800×600 this is max(14, 50) =
			// 50.
			new GaussianBlur(Math.Max((int) (2 * delta), 50)).Apply(ref shadowImg);

			Bitmap dstImg = null;
			// With Bool1 set, the blurred shadow image itself becomes the canvas and is returned.
			// Otherwise it is drawn over the gradient, shifted by (-delta/4, delta/4), and then
			// disposed.
			if (info.Bool1)
			{
				dstImg = shadowImg;
				shadow = Graphics.FromImage(dstImg);
				shadow.SmoothingMode = SmoothingMode.AntiAlias;
			}
			else
			{
				//Create ImgGradient:
				dstImg = bgGradient.Apply(srcImg);
				shadow = Graphics.FromImage(dstImg);
				shadow.SmoothingMode = SmoothingMode.AntiAlias;

				shadow.DrawImage(shadowImg, -delta / 4, delta / 4);
				Utility.DisposeImage(ref shadowImg);
			}
			// The texture brush fills the polygon with the source at its own pixel positions. The
			// outline reuses the shadow pen's width in the chosen colour.
			TextureBrush brush = new TextureBrush(srcImg);
			shadowPen.Color = info.Color1;
			shadow.FillPolygon(brush, points);
			shadow.DrawPolygon(shadowPen, points);

			shadow.Dispose();
			shadow = null;
			brush.Dispose();
			brush = null;
			shadowPen.Dispose();
			shadowPen = null;
			return dstImg;
		}
		private void Lijn(PointF p1, PointF p0, ref double rc, ref double c)
		{
			Lijn(p1.X, p1.Y, p0.X, p0.Y, ref rc, ref c);
		}
		private void Lijn(float x1, float y1, float x0, float y0, ref double rc, ref double c)
		{
			// Gives slope rc and intercept c of the line y = rc·x + c through both points.
			// Near-vertical pairs (x gap ≤ 0.1) give 0 and 0.
			if (Math.Abs(x1 - x0) <= 0.1)
			{
				rc = 0;
				c = 0;
				return;
			}
			rc = ((double) y1 - y0) / (x1 - x0);
			c = y0 - rc * x0;
		}
		private void Snijpunt(double c1, double rc1, double c2, double rc2, ref double x, ref double y)
		{
			// Intersects y = c1 + rc1·x with y = c2 + rc2·x. Equal intercepts return (0, c1), and
			// equal slopes return MaxValue for both.
			if (c1 == c2)
			{
				x = 0;
				y = c1;
				return;
			}
			if (rc2 == rc1)
			{
				x = double.MaxValue;
				y = double.MaxValue;
				return;
			}
			x = ((c1 - c2) / (rc2 - rc1));
			y = c1 + rc1 * x;
		}
	}
}
