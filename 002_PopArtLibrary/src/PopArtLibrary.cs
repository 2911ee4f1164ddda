/*
 * Turns a bitmap into pop-art style variants: posterised colour bands with an optional text strip
 * and frame, two-tone vertical strips, blurred cloud lettering, a snow overlay, an enlarging
 * frame, and a row-wise horizontal shear. Each class derives from Filter and builds its FilterInfo
 * in Init, which the constructors call before anything else. The FilterInfo holds every setting
 * that Apply reads. GetParamCount, SetParam and GetParamName expose a numbered set of presets that
 * write straight into that info. Helper filters kept as fields, or created inside Apply, are
 * configured through their own info before each call. Pixel loops lock bitmaps as 32bpp ARGB and
 * write the blue, green and red bytes at offsets 0, 1 and 2, leaving alpha as it was.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FotoviewLibrary;
using ColorSpace;

namespace PopArtLibrary
{
	////////////////////////////////////////////////////////////////
	public class YesWeCan : Filter
	{
		/// <summary>
		/// Reused on every Apply call, and used only when Bool2 is set.
		/// </summary>
		private EdgePreservingBlur edgePreservingBlur = new EdgePreservingBlur();
		/// <summary>
		/// Reused on every Apply call; its Int1 is overwritten from this filter's Int1 just before
		/// each use.
		/// </summary>
		private GammaCorrection gammaCorrection = new GammaCorrection(100);

		//----------------------------------------------------------
		public YesWeCan() 
		{
			Init();
		}

		//----------------------------------------------------------
		public override void Init()
		{
			effectType = EffectType.YesWeCan;
            // Apply uses Int1 as the gamma value, and 100 skips the correction. Bool1 adds the
            // frame, Bool2 the edge-preserving blur and Bool3 the text strip. Color1 to Color4 run
            // from the darkest tonal band to the brightest. Color1 also fills the text strip,
            // Color3 colours the text, and Color4 colours the frame.
            info = new FilterInfo(effectType, false, false, true, 
                new IntParameter(LanguageItem.LightSensitivity, 100, 10, 500, LanguageItem.Gamma, ""),
                null, // intPar2
                null, // intPar3
                null, // intPar4
                null, // intPar5
                new BoolParameter(LanguageItem.BevelImage, true, LanguageItem.Yes), // boolPar1
                new BoolParameter(LanguageItem.SmoothImage, true, LanguageItem.SmoothingMethodEnum), // boolPar2
                new BoolParameter(LanguageItem.AddText, true, LanguageItem.String), // boolPar3
                null, // boolPar4
                null, // boolPar5             
                new ColorParameter(LanguageItem.DarkColor, 
                Color.FromArgb(0, 50, 77), LanguageItem.Shadows), // colPar1   dark blue
                new ColorParameter(LanguageItem.MiddleDarkColor, 
                Color.FromArgb(215, 26, 33), LanguageItem.Midtones), // colPar2   red
                new ColorParameter(LanguageItem.MiddleLightColor, 
                Color.FromArgb(124, 164, 174), LanguageItem.Band),  // colPar3      grey
                new ColorParameter(LanguageItem.LightColor, 
                Color.FromArgb(252, 228, 168), LanguageItem.Time),  // colPar4      cream
                null, // colPar5
                null, // listPar1
                null, // listPar2
                null, // listPar3
                new StringParameter(LanguageItem.Text, "HOPE", LanguageItem.String),
                "Arial Black", 10, FontStyle.Bold);
		}

		//----------------------------------------------------------
		/// <summary>
		/// Select a random set of parameters.
		/// </summary>
		public override void RandomValues()
		{
			// The generic randomisation runs first, then Int1 and all four colours are replaced.
			// This keeps Color1 dark and Color4 light, matching their shadow and highlight roles
			// in Apply.
			info.RandomValues(rand);

            info.Int1 = 80 + Utility.Rand(rand, 41);

            info.Color1 = PMS.GetDarkColor(rand);
            info.Color2 = PMS.RandomColor(rand);
            info.Color3 = PMS.RandomColor(rand);
            info.Color4 = PMS.GetLightColor(rand);
		}

		//----------------------------------------------------------
		public override IFilter Clone()
		{
			return info.Clone(new YesWeCan());
		}

		//-------------------------------------------------------
		public override int GetParamCount()
		{
			return 20;
		}

		//-------------------------------------------------------
		public override void SetParam(int index)
		{
			// With 20 presets the index runs 0..19, giving Int1 from 50 to 240 in steps of 10;
			// index 5 gives 100, the value at which Apply skips gamma correction.
			info.Int1 = 50 + 10 * index;
		}

		//-------------------------------------------------------
		public override string GetParamName(int language, int index)
		{
			// SetParam writes into info, so asking for a preset's name also leaves that preset's
			// value active.
			SetParam(index);
			return info.TextInt1(language, 1);	
		}

		//----------------------------------------------------------
		private bool Darker(int val, int r, int g, int b)
		{
			// True when at least two of the three channels are below val, a majority vote rather
			// than an average. For red 70, green 90, blue 75 and val 80, red and blue are below,
			// so the result is true.
			if ((r < val && g < val) || (r < val && b < val) || (g < val && b < val))
			{
                return true;
			}
            return false;
		}

		//----------------------------------------------------------
		public unsafe override Bitmap Apply(Bitmap srcImg)
		{
			int width = srcImg.Width;
			int height = srcImg.Height;

			// smoothy the image
			Bitmap tmpImg = null;
			// The tonal analysis reads tmpImg, a blurred copy or a plain clone, so srcImg itself
			// is not modified.
			if (info.Bool2) tmpImg = edgePreservingBlur.Apply(srcImg);
			else tmpImg = (Bitmap)srcImg.Clone();
            // Gamma correction replaces tmpImg through the ref parameter and is skipped at the
            // neutral value 100.
            if (info.Int1 != 100)
            {
                gammaCorrection.info.Int1 = info.Int1;
                gammaCorrection.Apply(ref tmpImg);
            }

			// dstImg starts as a clone of the unsmoothed source. The loop overwrites the colour
			// bytes of every pixel, so only the alpha byte keeps its original value.
			Bitmap dstImg = (Bitmap) srcImg.Clone();
			System.Drawing.Imaging.BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, width, height), 
                System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppArgb); 
            System.Drawing.Imaging.BitmapData srcData = tmpImg.LockBits(new Rectangle(0, 0, width, height), 
                System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            // Stride can include padding past width*4 bytes, and that padding is skipped at each
            // row end. dst is advanced by the same amount because both buffers are locked over the
            // same rectangle in the same format.
            int scanlineSrc = srcData.Stride - width * 4;

			// Stripe height in rows for the fourth tonal band, growing by one row per 600 rows of
			// image height. For a 1200-row image it is 3, so rows 0-2 take Color3, rows 3-5
			// Color4, and so on.
			int waveWidth = 1 + height / 600;

            byte* src = (byte*)srcData.Scan0.ToPointer();
            byte* dst = (byte*)dstData.Scan0.ToPointer();

            for (int y = 0; y < height; ++y)
            {
                for (int x = 0; x < width; ++x)
                {
					// The tests run from the lowest threshold upward and the first match wins. A
					// pixel is therefore classed by the smallest of 80, 120, 160 or 200 that at
					// least two of its channels fall under. Bytes are stored as B, G, R, so src[2]
					// is red.
					if (Darker(80, src[2], src[1], src[0]))
                    {
                        dst[2] = info.Color1.R;
                        dst[1] = info.Color1.G;
                        dst[0] = info.Color1.B;
                    }
					else if (Darker(120, src[2], src[1], src[0]))
                    {
                        dst[2] = info.Color2.R;
                        dst[1] = info.Color2.G;
                        dst[0] = info.Color2.B;
                    }
					else if (Darker(160, src[2], src[1], src[0]))
                    {
                        dst[2] = info.Color3.R;
                        dst[1] = info.Color3.G;
                        dst[0] = info.Color3.B;
                    }
					else if (Darker(200, src[2], src[1], src[0]))
                    {
						// Pixels classed at the 200 threshold alternate between Color3 and Color4
						// in horizontal stripes, forming a transition between the two lightest
						// colours.
						if (y / waveWidth % 2 == 0)
						{
							dst[2] = info.Color3.R;
							dst[1] = info.Color3.G;
							dst[0] = info.Color3.B;
						}
						else
						{
							dst[2] = info.Color4.R;
							dst[1] = info.Color4.G;
							dst[0] = info.Color4.B;
						}
                    }
					else
                    {
                        dst[2] = info.Color4.R;
                        dst[1] = info.Color4.G;
                        dst[0] = info.Color4.B;
                    }
                    // Four single-byte steps move both pointers past the B, G, R and A bytes of
                    // one pixel.
                    ++src;
					++dst;
					++src;
					++dst;
					++src;
					++dst;
					++src;
					++dst;
                }
                src += scanlineSrc;
                dst += scanlineSrc;
            }
            dstImg.UnlockBits(dstData);
			tmpImg.UnlockBits(srcData);
			Utility.DisposeImage(ref tmpImg);

			Bitmap tmpImg2 = null;
			// The text strip is added only when Bool3 is set and String1 is non-empty; otherwise
			// the else branch below runs.
			if (info.Bool3 && info.String1.Length > 0)
			{
				try 
				{
					// The strip height starts at 22.8% of the image height, so a 1000-row image
					// gets a 228-pixel strip.
					float height2 = dstImg.Height * 228.0f / 1000.0f;

					// body font                     
					Font font = Fonts.GetFont(this.info.familyName, this.info.fontStyle, 
						dstImg.Width, 0, height2, this.info.String1);
			
					if (font != null)
					{
						// The measured text height plus about 5% (20/19) is compared with half the
						// strip. If it fits, the font is replaced by one a third of the strip tall
						// in pixels and the strip keeps its height; otherwise the strip takes the
						// measured height. For example, a 228 strip and a measured height of 95
						// give 100 ≤ 114, so the new font is 76 pixels.
						Size bodySize = Fonts.MeasureString(font, this.info.String1);
						float height3 = bodySize.Height * 20.0f / 19.0f;
						if (height3 <= height2 / 2f) 
						{
							// make it smaller
							font = Fonts.GetFont(this.info.familyName,
								height2 / 3f, this.info.fontStyle, GraphicsUnit.Pixel);
						}
						else height2 = height3;
					}

					// The new canvas is the posterised image plus the strip below it; the int cast
					// drops any fraction of the strip height.
					tmpImg2 = MyImage.NewImage(srcImg, dstImg.Width, dstImg.Height + (int) height2);
					Graphics tmpGraphicsImg2 = Graphics.FromImage(tmpImg2);

					RectangleF rect2 = new RectangleF(0, dstImg.Height, dstImg.Width, height2);

					SolidBrush brush2 = new SolidBrush(this.info.Color1);
					tmpGraphicsImg2.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
					// The strip is filled with Color1 while smoothing is off, giving hard edges.
					// Anti-aliasing is switched on only afterwards, for the image copy and the
					// text.
					tmpGraphicsImg2.FillRectangle(brush2, rect2);
					tmpGraphicsImg2.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
					// Copies the posterised image into the top part. The source rectangle is one
					// column narrower than the destination, so the image is stretched by that
					// column.
					tmpGraphicsImg2.DrawImage(dstImg,
						new Rectangle(0, 0, dstImg.Width, dstImg.Height),
						0, 0, dstImg.Width-1, dstImg.Height, GraphicsUnit.Pixel);

					// With no font found, the strip stays a plain Color1 band without text.
					if (font != null)
					{
						brush2.Color = this.info.Color3;
						tmpGraphicsImg2.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
						StringFormat sf = Fonts.GetStringFormat(StringAlignment.Center, StringAlignment.Center);
						// The text is centred both ways within the strip and painted in Color3.
						tmpGraphicsImg2.DrawString(this.info.String1, font, brush2, rect2, sf);
						brush2.Dispose(); brush2 = null;
						sf.Dispose(); sf = null;
						font.Dispose(); font = null;
					}
					tmpGraphicsImg2.Dispose(); tmpGraphicsImg2 = null;
				}
                catch (Exception e)
				{
					// On failure tmpImg2 may still be null or only partly drawn; if it is null,
					// a copy of the posterised image is used instead.
					MyMsgBox.ErrorBoxDev(e); 
					if (tmpImg2 == null) tmpImg2 = (Bitmap) dstImg.Clone();
				}
			}
			else 
			{
				// Without text, tmpImg2 is a same-size copy, and the drawing applies the same
				// one-column stretch used in the text branch.
				tmpImg2 = (Bitmap) dstImg.Clone();
				Graphics tmpGraphicsImg2 = Graphics.FromImage(tmpImg2);
				tmpGraphicsImg2.DrawImage(dstImg,
					new Rectangle(0, 0, dstImg.Width, dstImg.Height),
					0, 0, dstImg.Width-1, dstImg.Height, GraphicsUnit.Pixel);
				tmpGraphicsImg2.Dispose(); tmpGraphicsImg2 = null;
			}
			// tmpImg2 now holds the whole composition, so dstImg can be released and the name
			// reused for the framed result.
			Utility.DisposeImage(ref dstImg);

			if (this.info.Bool1)
			{
				// Frame thickness is min(width, height)*46/1348 in integer pixels, for example 46
				// when the short side is 1348. A short side of 29 pixels or less gives 0, in which
				// case OutsideFrame returns a plain clone.
				int frame = Math.Min(tmpImg2.Width, tmpImg2.Height) * 46 / 1348;
				OutsideFrame frameFilter = new OutsideFrame(frame, frame, info.Color4);
				dstImg = frameFilter.Apply(tmpImg2);
				frameFilter.Dispose(); frameFilter = null;
				// The framed image replaces tmpImg2, which is disposed here.
				Utility.DisposeImage(ref tmpImg2);

				// ApplyBrush receives the original srcImg together with a result that may be
				// larger than it, because of the text strip and the frame.
				return ApplyBrush(srcImg, dstImg);
			}
			else return ApplyBrush(srcImg, tmpImg2);
		}
	}

    ////////////////////////////////////////////////////////////////
    public class PopArtGirls : Filter
    {
        /// <summary>
        /// Reused on every Apply call, and used only when Bool1 is set.
        /// </summary>
        private EdgePreservingBlur edgePreservingBlur = new EdgePreservingBlur();

        //----------------------------------------------------------
        public PopArtGirls(EffectType effectType)
        {
            // effectType has to be stored before Init, which chooses one of three palettes from
            // it.
            this.effectType = effectType;
            Init();
        }

        //----------------------------------------------------------
        public override void Init()
        {
            // PopArtGirls1 and PopArtGirls2 have their own palettes, and any other effect type
            // falls through to the last one. In each palette, Color5 is the darkest colour and
            // Color4 the lightest.
            if (effectType == EffectType.PopArtGirls1)
            {
				info = new FilterInfo(effectType, false, false, true,
					new IntParameter(LanguageItem.GrayLevelLimit, LanguageItem.Low),
					null, // intPar2
					null, // intPar3
					null, // intPar4
					new BoolParameter(LanguageItem.SmoothImage, false, LanguageItem.SmoothingMethodEnum), // boolPar1
					null, // boolPar2
					null, // boolPar3

					new ColorParameter(Color.FromArgb(88, 54, 26), LanguageItem.FirstColor), // colPar1
					new ColorParameter(Color.FromArgb(206, 139, 84), LanguageItem.SecondColor), // colPar2
					new ColorParameter(Color.FromArgb(108, 65, 31), LanguageItem.ThirdColor), // colPar3
					new ColorParameter(Color.FromArgb(242, 226, 211), LanguageItem.FourthColor), // colPar4
					new ColorParameter(Color.FromArgb(59, 36, 18), LanguageItem.FifthColor)); // colPar5
            }
            else if (effectType == EffectType.PopArtGirls2)
            {
				info = new FilterInfo(effectType, false, false, true,
					new IntParameter(LanguageItem.GrayLevelLimit, LanguageItem.Low),
					null, // intPar2
					null, // intPar3
					null, // intPar4
					new BoolParameter(LanguageItem.SmoothImage, false, LanguageItem.SmoothingMethodEnum), // boolPar1
					null, // boolPar2
					null, // boolPar3

					new ColorParameter(Color.FromArgb(160, 160, 0), LanguageItem.FirstColor), // colPar1
					new ColorParameter(Color.FromArgb(255, 255, 64), LanguageItem.SecondColor), // colPar2
					new ColorParameter(Color.FromArgb(192, 192, 0), LanguageItem.ThirdColor), // colPar3
					new ColorParameter(Color.FromArgb(255, 255, 206), LanguageItem.FourthColor), // colPar4
					new ColorParameter(Color.FromArgb(128, 128, 0), LanguageItem.FifthColor)); // colPar5
            }
            else
            {
				info = new FilterInfo(effectType, false, false, true, 
					new IntParameter(LanguageItem.GrayLevelLimit, LanguageItem.Low),
					null, // intPar2
					null, // intPar3
					null, // intPar4
					new BoolParameter(LanguageItem.SmoothImage, false, LanguageItem.SmoothingMethodEnum), // boolPar1
					null, // boolPar2
					null, // boolPar3

					new ColorParameter(Color.FromArgb(109, 4, 8), LanguageItem.FirstColor), // colPar1
					new ColorParameter(Color.FromArgb(248, 42, 52), LanguageItem.SecondColor), // colPar2
					new ColorParameter(Color.FromArgb(135, 4, 12), LanguageItem.ThirdColor), // colPar3
					new ColorParameter(Color.FromArgb(251, 201, 202), LanguageItem.FourthColor), // colPar4
					new ColorParameter(Color.FromArgb(73, 2, 6), LanguageItem.FifthColor)); // colPar5
            }
        }

        //----------------------------------------------------------
        public override IFilter Clone()
        {
            // Passing effectType makes the new instance start with the same palette before the
            // settings are copied.
            return info.Clone(new PopArtGirls(effectType));
        }

        //-------------------------------------------------------
        public override int GetParamCount()
        {
            return 20;
        }

        //-------------------------------------------------------
        public override void SetParam(int index)
        {
            // The 20 presets lower the grey threshold from 150 to 55 in steps of 5, so higher
            // indexes put fewer pixels in the dark colour.
            info.Int1 = 150 - 5 * index;
        }

        //-------------------------------------------------------
        public override string GetParamName(int language, int index)
        {
            // Like the other filters, naming a preset also applies it to info.
            SetParam(index);
            return info.TextInt1(language, 1);			
        }

        //----------------------------------------------------------
        public unsafe override Bitmap Apply(Bitmap srcImg)
        {
            Bitmap tmpImg;
            // smoothy the image
            if (info.Bool1)
                tmpImg = edgePreservingBlur.Apply(srcImg);
            else
                tmpImg = (Bitmap) srcImg.Clone();

            int width = tmpImg.Width;
            int height = tmpImg.Height;
            // Band edges are laid out on a 444-pixel reference width and scaled to the real width,
            // at columns 60, 114, 186, 330 and 390 of 444. For an 888-wide image they fall at 120,
            // 228, 372, 660 and 780, using integer division.
            int trueWidth = 444;

            int frame1 = width * 60 / trueWidth;
            int frame2 = width * 114 / trueWidth;
            int frame3 = width * 186 / trueWidth;
            int frame5 = width * (trueWidth - 54) / trueWidth;
            int frame4 = width * (trueWidth - 60 - 54) / trueWidth;

            // The loop writes into tmpImg in place, which is safe for srcImg because tmpImg is
            // always a separate copy.
            System.Drawing.Imaging.BitmapData srcData = tmpImg.LockBits(new Rectangle(0, 0, 
                width, height), System.Drawing.Imaging.ImageLockMode.ReadWrite, 
                System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            int scanline = srcData.Stride - width * 4;
            byte* src = (byte*)srcData.Scan0.ToPointer();

            float gray = 0;
            for (int y = 0; y < height; ++y)
            {
                for (int x = 0; x < width; ++x)
                {
                    // Luminance uses the BT.709 weights, which sum to 1, so gray stays within
                    // 0..255. It is computed from the B, G, R byte order.
                    gray = 0.2125f * src[2] + 0.7154f * src[1] + 0.0721f * src[0];

                    // Six vertical bands each use their own dark and light pair against the same
                    // threshold. Because the comparisons are `<=`, a boundary column belongs to
                    // the band on its left. The fifth band swaps Color1 and Color2, so its light
                    // pixels get the darker colour.
                    if (x <= frame1)
                    {
                        GetColor(src, gray, info.Int1, info.Color1, info.Color2);
                    }
                    else if (x <= frame2)
                    {
                        GetColor(src, gray, info.Int1, info.Color5, info.Color3);
                    }
                    else if (x <= frame3)
                    {
                        GetColor(src, gray, info.Int1, info.Color1, info.Color2);
                    }
                    else if (x <= frame4)
                    {
                        GetColor(src, gray, info.Int1, info.Color5, info.Color4);
                    }
                    else if (x <= frame5)
                    {
                        GetColor(src, gray, info.Int1, info.Color2, info.Color1);
                    }
                    else
                    {
                        GetColor(src, gray, info.Int1, info.Color3, info.Color2);
                    }
                    // Four byte steps move past one whole pixel.
                    ++src;
                    ++src;
                    ++src;
                    ++src;
                }
                src += scanline;
            }
            tmpImg.UnlockBits(srcData);
            return ApplyBrush(srcImg, tmpImg);
        }

        //----------------------------------------------------------
        private unsafe void GetColor(byte* dst, float v, int min, Color dark, Color light)
        {
            // The threshold is read from info.Int1. A gray of 100 with Int1 at 120 takes the dark
            // colour, and anything above 120 takes the light one. The alpha byte is left
            // unchanged.
            if (v <= info.Int1)
            {
                dst[2] = dark.R;
                dst[1] = dark.G;
                dst[0] = dark.B;
            }
            else
            {
                dst[2] = light.R;
                dst[1] = light.G;
                dst[0] = light.B;
            }
        }
    }

	////////////////////////////////////////////////////////////////
	public class SkyWriting : Filter
	{
		/// <summary>
		/// Both helper filters are reused across calls, and Apply overwrites their relevant
		/// settings each time.
		/// </summary>
		private Clouds clouds = new Clouds(EffectType.Clouds);
		private GaussianBlur gaussianBlur = new GaussianBlur(60);

		//----------------------------------------------------------
		public SkyWriting() 
		{
			Init();
		}

		//----------------------------------------------------------
		public override void Init()
		{
			effectType = EffectType.SkyWriting;
			// Apply reads Int1 and Int2 as percentages of the width and height for the text's
			// top-left corner. Int3, Int4, Color1 and Color2 are passed to the clouds filter, and
			// List1 is the font size in pixels.
			info = new FilterInfo(effectType, 
				false, true, true,
				new IntParameter(LanguageItem.Thin, 5, 0, 100, 
				LanguageItem.Percent, "%"),
				new IntParameter(LanguageItem.Bold, 2, 0, 100,
				LanguageItem.Percentage, "%"),
				new IntParameter(LanguageItem.Indent, 100, 2, 2000,
				LanguageItem.Position, "px"),
				new IntParameter(LanguageItem.Area, 80, 0, 100,
				LanguageItem.Coverage, ""),
				null, // intPar5
				null, // boolPar1
				null, // boolPar2
				null, // boolPar3
				null, // boolPar4
				null, // boolPar5               
				new ColorParameter(Color.FromArgb(208, 224, 255), LanguageItem.FirstColor),     //colPar1
				new ColorParameter(Color.FromArgb(246, 252, 255), LanguageItem.SecondColor),     //colPar2
				null,
				null,
				null,
				new ListParameter(LanguageItem.Size, 120, 1, 1000, LanguageItem.Spread, "px"),
				null, // listPar2
				null, // listPar3
				new StringParameter(LanguageItem.Text, "Thank You", LanguageItem.String),
				"Tahoma", 10, FontStyle.Bold);
		}

		//----------------------------------------------------------
		/// <summary>
		/// Select a random set of parameters.
		/// </summary>
		public override void RandomValues()
		{
			// Only the int parameters at positions 2 and 3 are randomised; every other setting
			// keeps its value.
			info.RandomInt(info.intPar[2], rand);
			info.RandomInt(info.intPar[3], rand);
		}

		//----------------------------------------------------------
		public override IFilter Clone()
		{
			return info.Clone(new SkyWriting());
		}

		//-------------------------------------------------------
		public override int GetParamCount()
		{
			return 20;
		}

		//-------------------------------------------------------
		public override int GetParamMainIndex()
		{
			return 3;
		}
        
		//-------------------------------------------------------
		public override void SetParam(int index)
		{
			// The 20 presets set the font size from 5 to 100 pixels in steps of 5.
			info.List1 = 5 + 5 * index;
		}
        
		//-------------------------------------------------------
		public override string GetParamName(int language, int index)
		{
			SetParam(index);
			// The label is assembled from the list parameter's name, List1 and its unit, giving
			// the name followed by " = 120 px" for the default size.
			return info.listPar[0].Name(language) + " = " + info.List1 + " " + info.listPar[0].Unit;
		}

		//----------------------------------------------------------
		public override Bitmap Apply(Bitmap srcImg)
		{
			int width = srcImg.Width;
			int height = srcImg.Height;
			
			// outImg starts as an untouched clone. It is what gets returned when String1 is empty,
			// the font is null or an exception is caught.
			Bitmap outImg = (Bitmap) srcImg.Clone();
			if (info.String1.Length > 0)
			{
				try 
				{
					Font font = Fonts.GetFont(this.info.familyName,
						this.info.List1, this.info.fontStyle, GraphicsUnit.Pixel);
			
					if (font != null)
					{
						// For a 1000x800 image with Int1 5 and Int2 2, the text area starts at
						// (50, 16). The rectangle reaches the bottom-right corner, and Math.Max
						// keeps it at least 1 pixel wide and tall when an offset reaches 100%.
						int left = this.info.Int1 * width / 100; 
						int top = this.info.Int2 * height / 100; 
                        Rectangle rect = new Rectangle(left, top, Math.Max(1, width - left), Math.Max(1, height - top));

						// The text is drawn black on a white canvas the size of that area, centred
						// horizontally and aligned to the top.
						Bitmap tmpImg = MyImage.NewImage(srcImg, rect.Width, rect.Height, Color.White);
						Graphics tmpGraphicsImg = Graphics.FromImage(tmpImg);
						tmpGraphicsImg.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
						StringFormat sf = Fonts.GetStringFormat(StringAlignment.Center, StringAlignment.Near);
						tmpGraphicsImg.DrawString(this.info.String1, font, Brushes.Black, new Rectangle(0, 0, rect.Width, rect.Height), sf);

						tmpGraphicsImg.Dispose();
						tmpGraphicsImg = null;

						// Blur strength follows the font size as 10 + 90*size/200, clamped to
						// 10..100. A 120-pixel font gives 10 + 54 = 64, and fonts of 200 pixels or
						// more reach 100.
						gaussianBlur.info.Int1 = Utility.Clamp((int) (10 + 90 * font.Size / 200), 10, 100);
						gaussianBlur.Apply(ref tmpImg);

						// The shared clouds filter gets this filter's Int3, Int4 and both colours
						// before it runs on the blurred text image.
						clouds.info.Int1 = this.info.Int3;
						clouds.info.Int2 = this.info.Int4;
						clouds.info.Color1 = this.info.Color1;
						clouds.info.Color2 = this.info.Color2;
						Bitmap tmpImg2 = clouds.Apply(tmpImg);

						// After the merge, tmpImg is the image drawn onto outImg at the text
						// area's corner.
						MyGraphics.MergeMaskAndSource(tmpImg2, tmpImg);

						tmpGraphicsImg = Graphics.FromImage(outImg);
						tmpGraphicsImg.DrawImage(tmpImg, left, top);

						tmpGraphicsImg.Dispose();
						tmpGraphicsImg = null;

						// The font and both temporary bitmaps are released only on this path.
						font.Dispose(); font = null;
						Utility.DisposeImage(ref tmpImg);
						Utility.DisposeImage(ref tmpImg2);
					}
				}
				catch (Exception e)
				{
					MyMsgBox.ErrorBoxDev(e); 
				}
			}
			return ApplyBrush(srcImg, outImg);
		}
	}

	////////////////////////////////////////////////////////////////
	public class Snow : Filter
	{
		//----------------------------------------------------------
		public Snow() 
		{
			Init();
		}

		//----------------------------------------------------------
		public override void Init()
		{
			// Apply uses Int1 (1..10) as a down-sampling divisor for the noise, Int2 (1..20) as
			// the value passed to Threshold, and Color1 as the tint blended in.
			effectType = EffectType.Snow;
			info = new FilterInfo(effectType, 
				false, true, true,
				new IntParameter(LanguageItem.FrostDetail, 2, 1, 10,
				LanguageItem.Position, ""),
				new IntParameter(LanguageItem.FrostSize, 8, 1, 20,
				LanguageItem.Scale, ""),
				null, // boolPar1
				null, // boolPar2      
				new ColorParameter(LanguageItem.FrostColor, Color.White, LanguageItem.Tint));
		}

		//----------------------------------------------------------
		public override IFilter Clone()
		{
			return info.Clone(new Snow());
		}

		//-------------------------------------------------------
		public override int GetParamCount()
		{
			return 12;
		}

		//-------------------------------------------------------
		public override int GetParamMainIndex()
		{
			return 7; // scale
		}

		//-------------------------------------------------------
		public override void SetParam(int index)
		{
			// Detail is fixed at 2, and the 12 presets set Int2 from 3 to 14.
			info.Int1 = 2; // detail
			info.Int2 = 3 + index; // size
		}

		//-------------------------------------------------------
		public override string GetParamName(int language, int index)
		{
			SetParam(index);
			return info.TextInt12(language);
		}

		//----------------------------------------------------------
		public unsafe override Bitmap Apply(Bitmap srcImg)
		{
			int width = srcImg.Width;
			int height = srcImg.Height;

			int div = this.info.Int1;
			// The noise canvas is the image size divided by Int1, so 1200x900 with a divisor of 3
			// gives 400x300. A divisor of 1 keeps the full size, and larger divisors give bigger
			// specks once the canvas is scaled back up.
			Bitmap tmpImg = div == 1 ? MyImage.NewImage(srcImg, Color.Black) : 
				MyImage.NewImage(srcImg, width / div, height / div, Color.Black);

			AddNoise noise = new AddNoise();
			noise.info.Int1 = 300;

			noise.Apply(ref tmpImg);

			// Scaling back to the source size is needed because the LockBits below covers the full
			// source rectangle.
			if (tmpImg.Width != width || tmpImg.Height != height)
			{
				Resize resize = new Resize(width, height, System.Drawing.Drawing2D.InterpolationMode.Bilinear);
				resize.Apply(ref tmpImg);
			}

			// Thresholding and then blurring produce a black-and-white mask with soft edges. The
			// blur value grows with the divisor, from 7 to 16.
			Threshold threshold = new Threshold(this.info.Int2);
			threshold.Color1 = Color.White;
			threshold.Color2 = Color.Black;
			threshold.Apply(ref tmpImg);

			GaussianBlur blur = new GaussianBlur(6 + div);
			blur.Apply(ref tmpImg);

			Bitmap dstImg = (Bitmap) srcImg.Clone();
			System.Drawing.Imaging.BitmapData srcData = tmpImg.LockBits(new Rectangle(0, 0, width, height), 
				System.Drawing.Imaging.ImageLockMode.ReadOnly, 
				System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			System.Drawing.Imaging.BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, width, height), 
				System.Drawing.Imaging.ImageLockMode.ReadWrite, 
				System.Drawing.Imaging.PixelFormat.Format32bppArgb);

			int scanlineSrc = srcData.Stride - width * 4;

			byte* src = (byte*)srcData.Scan0.ToPointer();
			byte* dst = (byte*)dstData.Scan0.ToPointer();

			// The tint is read once, outside the pixel loop.
			int red = this.info.Color1.R, green = this.info.Color1.G, blue = this.info.Color1.B;
			int srcRed, srcGreen, srcBlue;
			int inv;

			for (int y = 0; y < height; ++y)
			{
				for (int x = 0; x < width; ++x)
				{
					// The mask is grey, so only its red byte is read as the blend weight m, giving
					// out = ((255 - m) * original + m * tint) / 255. A weight of 255 gives pure
					// tint and 0 keeps the original. A weight of 128 over a black pixel with a
					// white tint gives 128.
					srcRed = src[2];
					inv = 255 - srcRed;
					dst[2] = Utility.ClampToByte((inv * dst[2] + srcRed * red) / 255);
					dst[1] = Utility.ClampToByte((inv * dst[1] + srcRed * green) / 255);
					dst[0] = Utility.ClampToByte((inv * dst[0] + srcRed * blue) / 255);

					++src;
					++dst;
					++src;
					++dst;
					++src;
					++dst;
					++src;
					++dst;
				}
				// Both buffers cover the same size and format, so the same row padding is skipped
				// in each.
				src += scanlineSrc;
				dst += scanlineSrc;
			}
			dstImg.UnlockBits(dstData);
			tmpImg.UnlockBits(srcData);		

			Utility.DisposeImage(ref tmpImg);

			return ApplyBrush(srcImg, dstImg);
		}
	}

	////////////////////////////////////////////////////////////////
	public class OutsideFrame : Filter
	{
		//----------------------------------------------------------
		public OutsideFrame() 
		{
			Init();
		}

		//----------------------------------------------------------
		public OutsideFrame(
			int width, int height, Color color) 
		{
			// Init replaces info, so the caller's values can only be written after it.
			Init();
			this.info.Int1 = width;
			this.info.Int2 = height;
			this.info.Color1 = color;
		}

		//----------------------------------------------------------
		public override void Init()
		{
			effectType = EffectType.OutsideFrame;
			info = new FilterInfo(effectType, 
				true, true, true, 
				new IntParameter(LanguageItem.Horizontal, 10, 0, 1000,
				LanguageItem.Width, "px"),
				new IntParameter(LanguageItem.Vertical, 10, 0, 1000,
				LanguageItem.Thickness, "px"),
				null, // boolPar1
				null, // boolPar2       
				new ColorParameter(LanguageItem.Frame, Color.Black, LanguageItem.Color),
				null); // colPar2
		}

		//----------------------------------------------------------
		public override IFilter Clone()
		{
			return info.Clone(new OutsideFrame());
		}

		//-------------------------------------------------------
		public override int GetParamCount()
		{
			return 12;
		}

		//-------------------------------------------------------
		public override void SetParam(int index)
		{
			// The 12 presets set both frame sizes from 4 to 26 pixels. Each call also picks a
			// random colour, so the same index can produce a different colour.
			info.Int1 = 4 + 2 * index;
			info.Int2 = 4 + 2 * index;
            info.Color1 = PMS.RandomColor(rand);
		}

		//-------------------------------------------------------
		public override string GetParamName(int language, int index)
		{
			// Does not call SetParam, so it reports Int1 and Int2 as they currently stand.
			return info.TextInt12(language);
		}

		//----------------------------------------------------------
		public override Bitmap Apply(Bitmap srcImg)
		{
			int horizontal = this.info.Int1;
			int vertical = this.info.Int2;

			// With no border requested, a plain clone is returned and ApplyBrush is not called.
			if (horizontal == 0 && vertical == 0)
                return (Bitmap) srcImg.Clone();
			
			// The canvas grows by the frame size on each side, so 800x600 with 10 and 10 becomes
			// 820x620.
			Bitmap tempImg = MyImage.NewImage(srcImg, 
				srcImg.Width + 2 * horizontal, srcImg.Height + 2 * vertical);
			Graphics dstGraphicsImg = Graphics.FromImage(tempImg);
            // The frame is painted first and the source is drawn over the centre afterwards, so
            // the source covers whatever DrawFrame painted inside that area.
            DrawFrame(dstGraphicsImg, info.Color1, tempImg.Width, tempImg.Height, horizontal, vertical);
			dstGraphicsImg.DrawImage(srcImg, horizontal, vertical, 
				srcImg.Width, srcImg.Height);
			dstGraphicsImg.Dispose(); dstGraphicsImg = null;

			return ApplyBrush(srcImg, tempImg);
		}
	}

	////////////////////////////////////////////////////////////////
	public class Shift : Filter
	{
		//----------------------------------------------------------
		public Shift() 
		{
			Init();
		}

		//----------------------------------------------------------
		public Shift(int horizontal, int vertical) 
		{
			// Init replaces info, so the caller's values are written after it.
			Init();
			this.info.Int1 = horizontal;
			this.info.Int2 = vertical;
		}

		//----------------------------------------------------------
		public override void Init()
		{
			effectType = EffectType.Shift;
			info = new FilterInfo(effectType, 
				false, false, true, 
				new IntParameter(LanguageItem.Offset, 20, 0, 500,
				LanguageItem.Width, "px"),
				new IntParameter(LanguageItem.Period, 4, 1, 100, LanguageItem.Thickness, "px"));
		}

		//----------------------------------------------------------
		public override IFilter Clone()
		{
			return info.Clone(new Shift());
		}

		//-------------------------------------------------------
		public override int GetParamCount()
		{
			return 16;
		}

		//-------------------------------------------------------
		public override void SetParam(int index)
		{
			// The 16 presets set the shift from 2 to 32 pixels and the period from 1 to 16 rows.
			info.Int1 = 2 + 2 * index;
			info.Int2 = 1 + index;
		}

		//-------------------------------------------------------
		public override string GetParamName(int language, int index)
		{
			SetParam(index);
			return info.TextInt12(language);
		}

		//----------------------------------------------------------
		public override Bitmap Apply(Bitmap srcImg)
		{
			int shift = info.Int1, period = info.Int2;
			// A zero shift returns a plain copy without going through ApplyBrush.
			if (shift == 0) return (Bitmap) srcImg.Clone();

			int width = srcImg.Width;
			int height = srcImg.Height;

			// Holds one Point per pixel, so a 4000x3000 image needs 12 million entries.
			Point[,] map = new Point[width, height];
			int x2, shift2;
			for (int y = 0; y < height; ++y)
			{
				// Rows are grouped in strips of period rows. Even strips use +shift and odd strips
				// -shift, so a period of 4 moves rows 0-3 one way and rows 4-7 the other.
				shift2 = (y / period) % 2 == 0 ? shift : -shift;
                for (int x = 0; x < width; ++x)
                {
					// Wraps around the row. With width 100 and shift 20, x = 90 maps to 110 and
					// wraps to 10; with -20, x = 5 maps to -15 and wraps to 85. A single add or
					// subtract handles shifts no larger than the width.
					x2 = x + shift2;
					if (x2 < 0) x2 = width + x2;
					if (x2 > (width - 1)) x2 -= width;
                    map[x, y].X = x2; // dirty, but..
                    map[x, y].Y = y;
                }
			}
			// The map holds absolute coordinates, each paired with its pixel in the same row, and
			// is handed to Deform.OffsetFilterAbs before ApplyBrush.
			return ApplyBrush(srcImg, Deform.OffsetFilterAbs(srcImg, map));
		}
	}
}
