/*
 * Renders an engraving look: a line pattern is drawn on a white mask with a `RenderWaves` variant
 * chosen by `effectType` and `List1`, and `GetLineImage` turns it into two-color lines whose
 * thickness follows a grayscale copy of the source. For `List1` 0 a second pattern turned by 90 is
 * overlaid as crosshatching. Dark areas below `Int1` are then filled with `Color1`, the result is
 * blurred and passed to `ApplyBrush`. The `grayscale`, `gammaCorrection` and `gaussianBlur` fields
 * are shared by `Apply` and `GetLineImage`, which reset their settings before each use.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using FotoviewLibrary;
namespace PopArtLibrary
{
	public class Engraved : Filter
	{
		/// <summary>
		/// Used as the wave settings when plain `Engraved` draws pattern 5, because in that mode
		/// `Init` leaves the wavelength and amplitude slots null.
		/// </summary>
		const int DEF_WaveLength = 200;
		const int DEF_Amplitude = 20;
		
		public override void Init()
		{
			// Each mode leaves slots null: `Engraved` has no wavelength and amplitude, and
			// `Engraved_Waves` has no pattern list. `RandomValues` and `GetParamCount` rely on
			// those nulls.
			info = new FilterInfo(effectType, false, false, true,
			                      new IntParameter(1176, 40, 0, 100, 595),
			                      new IntParameter(910, 2, 1, 100, 909, "px"),
			                      new IntParameter(1286, 4, 0, 500, 1285, "px"),
			                      new IntParameter(674, 30, 0, 180, 133),
			                      this.effectType == EffectType.Engraved ? null : new IntParameter(861, DEF_WaveLength, 5, 1000, 645),
			                      this.effectType == EffectType.Engraved ? null : new IntParameter(860, DEF_Amplitude, 1, 1000, 128),
			                      new BoolParameter(964, false, 609), null, null, null, null,
			                      new ColorParameter(734, Color.FromArgb(8,8,8), 298),
			                      new ColorParameter(678, Color.White, 146), null, null, null, null,
			                      this.effectType == EffectType.Engraved_Waves ? null : new ListParameter(1282, 0, 566, "",1278, 1279, 194, 1280, 1281, 648), null, null );
		}
		public override void RandomValues()
		{
			info.Int1 = 25 + Utility.Rand(rand, 31);
			info.Int2 = 2 + Utility.Rand(rand, 2);
			// Spacing is a whole multiple of the line width `Int2`, so lines never overlap. For
			// example, `Int2` 3 with factor 2 gives `Int3` 6.
			info.Int3 = info.Int2 * (2+Utility.Rand(rand, 2));
			info.Int4 = Utility.Rand(rand, 181);
			
			if(info.intPar[4] != null)
			{
				info.Int5 = 50 + Utility.Rand(rand, 251);    // Wavelength
			}
			if(info.intPar[5] != null)
			{
				// Amplitude follows wavelength. For example, `Int5` 150 gives `Int6` 15.
				info.Int6 = info.Int5 / 10;   // Amplitude
			}
			
			info.Color1 = ColorSpace.PMS.GetDarkColor(rand);
			info.Color2 = ColorSpace.PMS.RandomColor(rand);
			
			
			if(info.listPar[0] != null)
				info.List1 = Utility.Rand(rand, 100) > 75 ? Utility.Rand(rand, info.listPar[0].Maximum) : Utility.Rand(rand, 2);

		}
		public override IFilter Clone()
		{
			return info.Clone(new Engraved(effectType));
		}
		public override int GetParamCount()
		{
			// Wave mode has 10 wavelength presets. Otherwise there are 5 threshold steps for each
			// list entry.
			if(effectType == EffectType.Engraved_Waves)
				return 10;
			
			return 5*info.listPar[0].Maximum;
		}
		public override int GetParamMainIndex()
		{
			return 3;
		}
		public override void SetParam(int index)
		{
			if(effectType == EffectType.Engraved_Waves)
			{
				info.Int1 = 40;
				info.Int2 = 1;
				info.Int3 = 4;
				info.Int4 = 30;
				// Index 4 gives wavelength 30 and amplitude 6.
				info.Int5 = 10 + 5 * index;
				info.Int6 = info.Int5 /5;
				info.Bool1 = false;
				info.Color1 = Color.FromArgb(8,8,8);
				info.Color2 = Color.White;
				return;
			}

			// The index is split into threshold and pattern. For example, index 7 gives `Int1` 40
			// and `List1` 1.
			info.Int1 = 30 + 5* (index % 5);
			info.Int2 = 1;
			info.Int3 = 4;
			info.Int4 = 30;
			info.Bool1 = false;
			info.Color1 = Color.FromArgb(8,8,8);
			info.Color2 = Color.White;
			info.List1 = index / 5;
		}
		public override string GetParamName(int language, int index)
		{
			// `SetParam` writes into `info`, so naming a preset also leaves the filter set to it.
			SetParam(index);
			if(effectType == EffectType.Engraved_Waves)
				return info.TextInt2(language, 5,6);
			
			return info.listPar[0].Text(language, info.List1) + ", "+info.TextInt1(language, 1);
		}
		
		Grayscale grayscale = new Grayscale();
		GammaCorrection gammaCorrection = new GammaCorrection(60);
		GaussianBlur gaussianBlur = new GaussianBlur();
		
		public Engraved(EffectType effectType)
		{
			this.effectType = effectType;
			Init();
		}
		unsafe public override Bitmap Apply(Bitmap srcImg)
		{
			int fWidth = srcImg.Width;
			int fHeight = srcImg.Height;
			
			// Vytvorenie masky
			
			Bitmap maskImg = MyImage.NewImage(srcImg, Color.White);
			Bitmap geomImg = null;
			
			// Geometria
			
			if(effectType == EffectType.Engraved_Waves || info.List1 == 5)
			{
				RenderWaves rw = new RenderWaves(EffectType.Waves1);

				rw.info.Int1 = info.Int2;
				rw.info.Int2 = info.Int3;
				rw.info.Int3 = info.Int4;

				if(effectType == EffectType.Engraved_Waves)
				{
					rw.info.Int4 = info.Int5;
					rw.info.Int5 = info.Int6;
				}
				else
				{
					rw.info.Int4 = DEF_WaveLength;
					rw.info.Int5 = DEF_Amplitude;
				}
				rw.Apply(ref maskImg);
			}
			else if(info.List1 == 2 || info.List1 == 3)
			{
				RenderWaves rw = new RenderWaves(EffectType.Waves2);

				rw.info.Int1 = info.Int2;
				rw.info.Int2 = info.Int3;
				if(info.List1 == 3)
					rw.info.Bool2 = true;

				rw.Apply(ref maskImg);
			}
			else if(info.List1 == 4)
			{
				RenderWaves rw = new RenderWaves(EffectType.Waves4);

				rw.info.Int1 = info.Int2;
				rw.info.Int2 = info.Int3;

				
				rw.Apply(ref maskImg);
			}
			else if(effectType == EffectType.Engraved)
			{ 
				if(info.List1 == 0 || info.List1 == 1)
				{
					RenderWaves rw = new RenderWaves(EffectType.Waves3);

					rw.info.Int1 = info.Int2;
					rw.info.Int2 = info.Int3;
					rw.info.Int3 = info.Int4;

					rw.Apply(ref maskImg);

					// Pattern 0 renders the same lines again on a fresh mask with `Int4` raised by
					// 90, which gives a crossing set.
					if(info.List1 == 0)
					{
						geomImg = MyImage.NewImage(srcImg, Color.White);
						rw.info.Int3 = info.Int4 + 90;
						rw.Apply(ref geomImg);
					}
				}
			}

			
			Bitmap grayImg = grayscale.Apply(srcImg);
			// The `min` argument sets the threshold level. For `Int1` 40 it is 180 + 25 - 20 = 185
			// here, and 165 for the crosshatch pass.
			Bitmap engravedImg = GetLineImage(grayImg, maskImg, 180);
			
			Utility.DisposeImage(ref maskImg);
			
			if(geomImg != null)
			{
				Bitmap lineImg = GetLineImage(grayImg, geomImg, 160);
				
				// `Color2` of the crosshatch image is processed by `ReplaceColor` before being
				// drawn over `engravedImg`, so that pass contributes its lines onto the first one.
				ReplaceColor rc = new ReplaceColor(info.Color2, Color.Black, 0, true);
				rc.Apply(ref lineImg);
	
				Graphics lineGraph = Graphics.FromImage(engravedImg);
				lineGraph.DrawImage(lineImg, 0,0);
				lineGraph.Dispose();
				lineGraph = null;
				
				Utility.DisposeImage(ref geomImg);
				Utility.DisposeImage(ref lineImg);
			}
			
			// Maska kontur
			
			BitmapData gimgData = grayImg.LockBits(new Rectangle(0,0,fWidth, fHeight), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData engravedImgData = engravedImg.LockBits(new Rectangle(0,0,fWidth, fHeight), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			int gimgOffset = gimgData.Stride - fWidth * 4;
			
			try
			{
				byte* ptrGimg = (byte *)gimgData.Scan0.ToPointer();
				byte* ptrEngravedImg = (byte *)engravedImgData.Scan0.ToPointer();
				int y,x;
				for( y = 0; y < fHeight; y++)
				{
					for( x = 0; x < fWidth; x++)
					{
						if(*(ptrGimg + 2) < info.Int1) // Threshold 25-55
						{
							// Cierna
							
							*(ptrEngravedImg + 2) = info.Color1.R;
							*(ptrEngravedImg + 1) = info.Color1.G;
							*(ptrEngravedImg + 0) = info.Color1.B;
	
						}
						else if(info.Bool1)
						{
							// Biela
							if(*(ptrEngravedImg + 2) == Color2.R)
								if(*(ptrEngravedImg + 1) == Color2.G)
									if(*(ptrEngravedImg + 0) == Color2.B)
									{
										*(ptrEngravedImg + 3) = 0;
									}
							
							
						}
						ptrEngravedImg += 4;
						ptrGimg += 4;
					}
					// This skips stride padding at each row end so both pointers stay on the same
					// pixel.
					ptrEngravedImg += engravedImgData.Stride - engravedImgData.Width*4;
					ptrGimg += gimgOffset;
				}
			}
			catch(Exception ex)
			{
				MyMsgBox.ErrorBoxDev(ex);
			}
			
			grayImg.UnlockBits(gimgData);
			engravedImg.UnlockBits(engravedImgData);
				
			// Vyhladenie
			
			gaussianBlur.info.Int1 = 6;
			gaussianBlur.Apply(ref engravedImg);
				
			Utility.DisposeImage(ref grayImg);

			
			return ApplyBrush(srcImg, engravedImg);
		}
		/// <summary>
		/// Draws the mask on white and lifts it with gamma (65 for crosshatch pattern 0, else 55).
		/// It then blurs it with a radius that grows with line width (`Int2` 2 gives 16) and
		/// thresholds it to `Color1` and `Color2`. The returned bitmap is new and owned by the
		/// caller.
		/// </summary>
		Bitmap GetLineImage(Bitmap grayImg, Bitmap maskImg, int min)
		{
			MyGraphics.MergeMaskAndSource(grayImg, maskImg);
			
			Bitmap graySoftImg = (Bitmap)grayImg.Clone();
			Graphics grayGraph = Graphics.FromImage(graySoftImg);
			grayGraph.Clear(Color.White);
			grayGraph.DrawImage(maskImg,0,0);
			grayGraph.Dispose();
			grayGraph = null;
			
			gammaCorrection.info.Int1 = info.List1==0 ? 65 : 55;
			gammaCorrection.Apply(ref graySoftImg);
			
			gaussianBlur.info.Int1 = 8 * info.Int2;
			gaussianBlur.Apply(ref graySoftImg);

			Threshold threshold = new Threshold(min + 25 - info.Int1/2, 255, info.Color1, info.Color2);
			threshold.Apply(ref graySoftImg);
			
			return graySoftImg;
		}
		
	}
}
