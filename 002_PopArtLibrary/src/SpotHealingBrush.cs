/*
 * Repairs the pixels that a mask of the same size marks with a red channel other than 255, filling
 * them from the colours of unmarked pixels that touch them. A first pass over the mask collects
 * those border pixels, each once, and their colours are copied into arrays. A second pass replaces
 * each marked pixel with a distance-weighted average of the border colours, blended back toward
 * its own colour. The pull toward the average grows with Amount (Int1) and with how far the colour
 * would move. Without a matching MaskImage, Apply returns a plain copy.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using FotoviewLibrary;

namespace PopArtLibrary
{
	/// <summary>
	/// Spothealing brush cleans the image on the mask.
	/// 
	/// START DOCUMENTATION
	/// START USER
	/// With this filter you can paint your photos to eliminate imperfections.
	/// You will see red in the image editor and you should paint them over with the paint tool.
	/// Choose the same "Amount" in both filters.
	/// END USER
	/// START DEVELOPER
	/// :Filter types
	/// Adjustment
	/// END DEVELOPER
	/// START LANGUAGE
	/// :Language
	/// English          | Spot healing brush
	/// Magyar           | Foltjavító ecset
	/// Nederlands       | Penseel voor het verwijderen van imperfecties
	/// Deutsch          | Fleckenfleck
	/// Français         | Brosse de soin de spot
	/// Español          | Belleza
	/// Svenska          | Fläckborst
	/// END LANGUAGE
	/// END DOCUMENTATION
	/// </summary>
	public class SpotHealingBrush : Filter
	{
		private Bitmap mskImg;

		public override void Init()
		{
			effectType = EffectType.SpotHealingBrush;
			info = new FilterInfo(effectType, false, false, true,
				new IntParameter(LanguageItem.Amount, 75, 0, 100, LanguageItem.AmountInfo, ""));
		}

		public override IFilter Clone()
		{
			return info.Clone(new SpotHealingBrush());
		}

		public SpotHealingBrush()
		{
			Init();
		}

		public Bitmap MaskImage
		{
			set { mskImg = value; }
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			if (mskImg == null || mskImg.Width != srcImg.Width || mskImg.Height != srcImg.Height)
				return (Bitmap)srcImg.Clone();
			
			int w = srcImg.Width;
			int h = srcImg.Height;
			
			Bitmap outputImg = (Bitmap)srcImg.Clone();

			// Both bitmaps are locked as 32bpp ARGB, so in each pixel byte 2 is red, byte 1 is
			// green and byte 0 is blue.
			BitmapData dataImg = outputImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			BitmapData dataMsk = mskImg.LockBits(new Rectangle(0, 0, w, h), System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			// s is the padding past w*4 bytes in each row; it is applied to the mask as well
			// because both bitmaps are locked with the same width and format.
			int s = dataImg.Stride - w * 4;
			unsafe
			{
				byte* ptrImg = (byte*)dataImg.Scan0.ToPointer();
				byte* ptrr = (byte*)ptrImg;
				byte* ptrMsk = (byte*)dataMsk.Scan0.ToPointer();
				byte* ptrm = ptrMsk;
				List<Point> points = new List<Point>();
				bool[,] doneXY = new bool[w, h];
				int[] start = { -1, 0, 1 };
				#region Which pixels should be healed?
				// Here x walks rows and y walks columns, the reverse of their names; the neighbour
				// coordinates below swap them back into image x and y.
				for (int x = 0; x < h; x++)
				{
					for (int y = 0; y < w; y++)
					{
						if (*(ptrm + 2) != 255)
						{
							for (int i = 0; i < 3; i++)
							{
								for (int j = 0; j < 3; j++)
								{
									int x2 = y + start[i];
									int y2 = x + start[j];
									if (x2 == y && y2 == x) continue;
									if (x2 < 0 || x2 >= w || y2 < 0 || y2 >= h) continue;
									// doneXY marks every neighbour visited, whether or not it is a
									// border pixel, so each border pixel enters points only once.
									if (doneXY[x2, y2]) continue;
									if (*(byte*)(ptrMsk + y2 * (dataMsk.Stride) + x2 * 4 + 2) == 255)
										points.Add(new Point(x2, y2));
									doneXY[x2, y2] = true;
								}
							}
						}
						ptrm += 4;
					}
					ptrm += s;
				}
				#endregion
				
				int c = points.Count;
				// A mask that marks nothing, or marks every pixel, yields no border pixels and
				// leaves the copy unchanged.
				if (c == 0)
				{
					outputImg.UnlockBits(dataImg);
					mskImg.UnlockBits(dataMsk);
					return outputImg;
				}

				double[] redValues = new double[c];
				double[] greenValues = new double[c];
				double[] blueValues = new double[c];
				double area = 0;
				double strengthOfHighPass = 0;
				double r2 = 0;
				double g3 = 0;
				double b4 = 0;
				#region Get borders of healing
				// Border colours are read before any pixel is written. Healed pixels are never
				// border pixels, so the in-place writes below cannot feed back into the source
				// colours.
				for (int i = 0; i < c; i++)
				{
					ptrr = ptrImg + points[i].Y * dataImg.Stride + 4 * points[i].X;
					redValues[i] = *(ptrr + 2);
					greenValues[i] = *(ptrr + 1);
					blueValues[i] = *ptrr;
				}
				#endregion
				ptrr = ptrImg;
				ptrm = ptrMsk;

				#region Healing
				for (int y = 0; y < h; y++)
				{
					for (int x = 0; x < w; x++)
					{
						if (*(ptrm + 2) != 255)
						{
							r2 = 0;
							g3 = 0;
							b4 = 0;
							area = 0;
							strengthOfHighPass = 0;
							// minDistance ends up as the smallest squared distance from this pixel
							// to any border pixel.
							double minDistance = 100000;
							#region Counting the average of red, green and blue areas
							for (int i = 0; i < c; i++)
							{
								double dx = Math.Abs(points[i].X - x);
								double dy = Math.Abs(points[i].Y - y);
								double distanceSquared = dx * dx + dy * dy;
								if (distanceSquared < minDistance) minDistance = distanceSquared;
								// The weight falls with the sixth power of the distance and is
								// zero where dx equals dy, so border pixels on an exact diagonal
								// contribute nothing.
								strengthOfHighPass = (Math.Abs(dx - dy)) / distanceSquared / distanceSquared / distanceSquared;
								if (strengthOfHighPass > 0)
								{
									r2 += redValues[i] * strengthOfHighPass;
									g3 += greenValues[i] * strengthOfHighPass;
									b4 += blueValues[i] * strengthOfHighPass;
									area += strengthOfHighPass;
								}
							}
							#endregion
							if (area > 0)
							{
								int oldR = *(ptrr + 2);
								int oldG = *(ptrr + 1);
								int oldB = *ptrr;
								r2 /= area;
								g3 /= area;
								b4 /= area;
								// Mixes the original colour back in: next to a border pixel
								// (minDistance 1), the result is one sixth average and five sixths
								// original, and the average dominates farther in.
								r2 = (minDistance * r2 + 5 * oldR) / (minDistance + 5);
								g3 = (minDistance * g3 + 5 * oldG) / (minDistance + 5);
								b4 = (minDistance * b4 + 5 * oldB) / (minDistance + 5);
								double dr = Math.Abs(oldR - r2);
								double dg = Math.Abs(oldG - g3);
								double db = Math.Abs(oldB - b4);
								double baseWeight = 6.93;
								// With Amount 75 and a colour change of 40, changeWeight is 30, so
								// the value written is about 81% blended colour and 19% original.
								double changeWeight = ((double)info.Int1) / 100* Math.Sqrt(dr * dr + dg * dg + db * db);
								area = baseWeight + changeWeight;
								*(ptrr + 2) = (byte)((baseWeight * oldR + changeWeight * r2) / area);
								*(ptrr + 1) = (byte)((baseWeight * oldG + changeWeight * g3) / area);
								*ptrr = (byte)((baseWeight * oldB + changeWeight * b4) / area);
							}
						}
						ptrr += 4;
						ptrm += 4;
					}
					ptrr += s;
					ptrm += s;
				}
				#endregion
			}
			outputImg.UnlockBits(dataImg);
			mskImg.UnlockBits(dataMsk);
			return outputImg;
		}
	}
}
