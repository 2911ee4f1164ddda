/*
 * Paints a black-and-white mask on dest along the angle Int2, merges it with the source through
 * MyGraphics.MergeMaskAndSource, and draws its drop shadow and then the mask over a filtered copy
 * of the source. The copy comes from filter, which is Grayscale by default, unless Bool1 is set or
 * filter is null; it is resized back to the source size when its size differs. dropShadow is kept
 * between calls and gets new offsets and size before each use. The result goes through ApplyBrush.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D ;
using System.Linq;
using FotoviewLibrary ;

namespace PopArtLibrary
{
	public class FadeToEffect : Filter
	{
		public override void Init ()
		{
			effectType = EffectType.FADE_TO_EFFECT ;
			// List2 picks the mask shape: 0 a straight band Int1 percent deep, 1 and 2 a half band
			// with a circular bite cut out or added, 3 a zigzag and 4 a smooth curve, each with
			// one side flood-filled.
			info = new FilterInfo (effectType, false, false, true,
				new IntParameter (LanguageItem.BRIGHTNESS, 40, 0, 100, LanguageItem.COUNT, "%"),	// int1
				new IntParameter (LanguageItem.GRADUATION, 15, 0, 360, LanguageItem.DEGREE, ""),	// int2
				new IntParameter (LanguageItem.SHADOW, 80, 5, 200, LanguageItem.RANGE, ""),	// int3
				(IntParameter) null,
				(IntParameter) null,
				(IntParameter) null,
				new BoolParameter (LanguageItem.ROTATE, false, LanguageItem.IMAGE),					// bool1
				(BoolParameter) null,
				(BoolParameter) null,
				(BoolParameter) null,
				(BoolParameter) null,
				(ColorParameter) null,
				(ColorParameter) null,
				(ColorParameter) null,
				(ColorParameter) null,
				(ColorParameter) null,
				(ColorParameter) null,
				(ListParameter) null,
				new ListParameter (LanguageItem.GRADATION, 4, LanguageItem.TYPE,
					"", new LanguageItem[] {LanguageItem.SOLID, LanguageItem.HORIZONTAL, LanguageItem.VERTICAL, LanguageItem.BOTH, LanguageItem.RANDOM}),
				(ListParameter) null) ;
		}

		public override IFilter Clone ()
		{
			return info.Clone (new FadeToEffect ()) ;
		}

		public override int GetParamCount ()
		{
			return 40 ;
		}

		public override int GetParamMainIndex ()
		{
			return 32 ;
		}

		/// <summary>
		/// The 40 presets are eight angles in 45-degree steps times five List2 shapes: index 19
		/// gives angle 135 with List2 2, and the main index 32 gives angle 0 with List2 4.
		/// </summary>
		public override void SetParam (int index)
		{
			info.Int1 = 40 ;
			info.Int2 = 45*(index % 8) ;
			info.Int3 = 80 ;
			info.Bool1 = false ;
			info.List2 = index / 8 ;
		}

		public override string GetParamName (int language, int index)
		{
			SetParam (index) ;
			return info.TextInt1 (language, 2) ;
		}

		DropShadow dropShadow = new DropShadow () ;

		IFilter filter = new Grayscale () ;

		public FadeToEffect ()
		{
			Init () ;
		}

		/// <summary>
		/// IFilter を取得／設定
		/// </summary>
		public IFilter Filter
		{
			get { return filter ; }
			set { filter = value ; }
		}

		public override Bitmap Apply (Bitmap srcImg)
		{
			Bitmap img ;
			if (info.Bool1 || filter == null)
			{
				img = MyImage.NewImage (srcImg) ;
			} else
			{
				img = filter.Apply (srcImg) ;
			}
			if (img.Width != srcImg.Width || img.Height != srcImg.Height)
			{
				(new Resize (srcImg.Width, srcImg.Height, InterpolationMode.Bicubic)).Apply (ref img) ;
			}
			Bitmap dest = MyImage.NewImage (img, Color.White) ;

			int w = img.Width ;
			int h = img.Height ;
			int d = Math.Max (1, Math.Min (w, h)) ;
			float r = MyMath.Pythagoras (w, h) ;

			Graphics gx ;
			Graphics g = Graphics.FromImage (dest) ;
			g.SmoothingMode = SmoothingMode.AntiAlias ;
			int angle = - info.Int2 ;
			double rad = angle*Math.PI/180 ;

			Matrix mat = new Matrix () ;

			if (info.List2 < 3)
			{
				mat.RotateAt (angle, new PointF (w/2, h/2)) ;
				g.Transform = mat ;
				// The square of side r, the image diagonal, covers the image at any rotation; its
				// top part is filled black, Int1 percent of r deep for shape 0 or half of r for
				// shapes 1 and 2.
				float len = (info.List2 > 0 ? r/2 : info.Int1*r/100) ;
				g.FillRectangle (Brushes.Black, (w - r)/2, (h - r)/2, r, len) ;
			}

			if (info.List2 > 0)
			{
				// Any exception while drawing these shapes is swallowed, and the mask keeps
				// whatever was drawn before it.
				try	{
					RectangleF rect = new RectangleF (0, 0, w, h) ;
					PointF pt1 = new PointF (w/2f, h/2f) ;
					PointF pt2 = new PointF (pt1.X + r*(float) Math.Cos (rad), pt1.Y + r*(float) Math.Sin (rad)) ;
					// ptx holds where the line from the centre at angle rad meets the image
					// border, so len is the chord across the image.
					PointF[] ptx = MyMath.LineIntercept (rect, pt1, pt2) ;
					if (ptx != null)
					{
						g.ResetTransform () ;
						float len = MyMath.Pythagoras (ptx[0].X - ptx[1].X, ptx[0].Y - ptx[1].Y) ;
						float rr = info.Int1*len/200 ;
						// ww is the diameter of a circle whose arc rises rr above a chord of
						// length len: for len 1000 and Int1 40, rr is 200 and ww is 200 +
						// 1000000/800 = 1450.
						float ww = rr + len*len/(4*rr) ;
						if (info.List2 == 1 || info.List2 == 2)
						{
							mat.Reset () ;
							mat.Translate (pt1.X, pt1.Y) ;
							mat.Rotate (angle) ;
							g.Transform = mat ;
							if (info.List2 == 1)
							{
								g.FillEllipse (Brushes.White, -ww/2, -rr, ww, ww) ;
							} else
							{
								g.FillEllipse (Brushes.Black, -ww/2, rr - ww, ww, ww) ;
							}
						} else if (info.List2 == 3 || info.List2 == 4)
						{
							rr = rr/2 ;
							float xx = -rr*(float) Math.Sin (rad) ;
							float yy = rr*(float) Math.Cos (rad) ;
							PointF[] ptx2 = new PointF[4] ;
							ptx2[0] = ptx[0] ;
							// The inner points lie halfway to each end and are pushed rr/2 to
							// opposite sides of the line, making an S-shaped edge.
							ptx2[1] = new PointF ((pt1.X + ptx[0].X)/2 + xx, (pt1.Y + ptx[0].Y)/2 + yy) ;
							ptx2[2] = new PointF ((pt1.X + ptx[1].X)/2 - xx, (pt1.Y + ptx[1].Y)/2 - yy) ;
							ptx2[3] = ptx[1] ;

							Pen p = new Pen (Color.Black, 3) ;
							p.StartCap = p.EndCap = LineCap.Round ;

							if (info.List2 == 3)
							{
								g.DrawLines (p, ptx2) ;
							} else
							{
								g.DrawCurve (p, ptx2, 0.5f) ;
							}
							p.Dispose () ;
							p = null ;

							// The flood fill starts 5 pixels from the centre, perpendicular to the
							// line, so it colours the region on one side of the drawn edge.
							Point pt3 = new Point ((int) (pt1.X + 5*Math.Sin (rad)), (int) (pt1.Y - 5*Math.Cos (rad))) ;
							PaintBucket pb = new PaintBucket (pt3, Color.Black, 0, 254, 100, false) ;
							pb.Apply (ref dest) ;

						}
					}
				} catch
				{
				}
			}

			MyGraphics.MergeMaskAndSource (srcImg, dest) ;

			g.Dispose () ;
			g = null ;

			// Shadow size and offset grow with the shorter side d; for 800x600 and Int3 80, shadow
			// is 110 and displace is 3 + 5 + 3 = 11, the divisions being integer ones.
			int shadow = info.Int3 + d/20 ;
			float displace = 3 + shadow/20 + d/200 ;
			dropShadow.info.Int1 = (int) (-displace*Math.Sin (rad)) ;
			dropShadow.info.Int2 = (int) (displace*Math.Cos (rad)) ;
			dropShadow.info.Int3 = shadow ;
			// The shadow is drawn shifted by -pt so it lines up with dest, and dest is then drawn
			// over it.
			Point pt = dropShadow.OrgImagePosition (dest) ;
			Bitmap shadowImg = dropShadow.Apply (dest) ;

			gx = Graphics.FromImage (img) ;
			gx.DrawImage (shadowImg, -pt.X, -pt.Y) ;
			gx.DrawImage (dest, 0, 0) ;
			gx.Dispose () ;
			gx = null ;

			Utility.DisposeImage (ref dest) ;
			Utility.DisposeImage (ref shadowImg) ;

			return ApplyBrush (srcImg, img) ;
		}
	}
}
