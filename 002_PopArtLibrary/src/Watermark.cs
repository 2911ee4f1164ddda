/*
 * Blends either text or a stored image into a picture, as an embossed relief or a plain overlay.
 * Text mode renders TextTool into a full-size template, positioned through alignment from anchor.
 * It then either embosses the template and adds it as an offset from mid-grey, or draws it with
 * opacity from amount. Image mode uses texture, a pixel copy of the embossed or original image
 * chosen by relief, added the same way, tiled or once at an anchored spot. The Image, Angle and
 * Relief setters rebuild image and texture.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using FotoviewLibrary;

namespace PopArtLibrary
{
	public class Watermark: Filter
	{
		/// <summary>
		/// In the relief and image paths this is a percentage gain on the grey offset. In plain
		/// text mode it is an opacity, with 255 drawing fully opaque.
		/// </summary>
		private int amount; // 0..255
		public bool relief;
		private bool tile;
		/// <summary>
		/// A 3×3 grid position read row by row. 0–2 are top, 3–5 middle and 6–8 bottom, and the
		/// column picks left, centre or right.
		/// </summary>
		private int anchor;
		private bool useImage;
		/// <summary>
		/// orgImage is a private copy of the caller's bitmap, and image is its embossed version.
		/// Dispose releases both.
		/// </summary>
		private Bitmap orgImage;
		private Bitmap image;
		/// <summary>
		/// A pixel cache indexed [x, y], filled from image when relief is on and from orgImage
		/// otherwise.
		/// </summary>
		private Color[,] texture;
		private Emboss emboss;
		public TextTool textTool;

		public override void Init()
		{
			effectType = EffectType.Watermark;
			emboss = new Emboss(0);
			textTool = new TextTool(Color.Black, Color.White, 0f);
			textTool.FamilyName = Fonts.ArialFontFamilyName;
			textTool.TextSize = 48;
			textTool.Bold	= true;
			textTool.Text = "Watermark"; 
			amount = 30;
			relief = true;
			// The Angle setter writes into emboss, so emboss must already exist here.
			Angle = 45;
			Tile = false;
			Anchor = 4;
			UseImage = false;
		}
		public override IFilter Clone()
		{
			return new Watermark(this);
		}
		/// <summary>
		/// No settings are persisted, so Clone uses the copy constructor instead of a Save/Open
		/// round trip.
		/// </summary>
		public override void Open (string file)
		{
		}
		public override string Save()
		{
			return "";
		}
		public Watermark() : base()
		{
			Init();
		}
		public Watermark(Watermark watermark) : base()
		{
			// Init is not called. Bitmaps are cloned, emboss and textTool are copied when present,
			// and texture is rebuilt once at the end.
			effectType = EffectType.Watermark;
			if (watermark.orgImage != null)
			{
				orgImage = (Bitmap) watermark.orgImage.Clone();
			}
			if (watermark.image != null)
			{
				image = (Bitmap) watermark.image.Clone();
			}
			if (watermark.emboss != null)
			{
				emboss = new Emboss(watermark.emboss);
			}
			if (watermark.textTool != null)
			{
				textTool = new TextTool(watermark.textTool);
			}
			amount = watermark.Amount;
			relief = watermark.Relief;
			Tile = watermark.Tile;
			Anchor = watermark.Anchor;
			UseImage = watermark.UseImage;
			UpdateTexture();
		}
		public override void Dispose()
		{
			Utility.DisposeImage(ref orgImage);
			Utility.DisposeImage(ref image);
		}
		public int Amount
		{
			get
			{
				return amount;
			}
			set
			{
				// Values outside 0–255 are ignored, leaving amount unchanged.
				if (amount != value && value >= 0 && value <= 255)
				{
					amount = value;
				}
			}
		}
		public int Angle
		{
			get
			{
				return emboss.info.Int1;
			}
			set
			{
				emboss.info.Int1 = value;
				// A new angle re-embosses orgImage so image and texture follow it. Without
				// orgImage, image is left null.
				Utility.DisposeImage(ref image);
				if (orgImage != null)
				{
					image = emboss.Apply(orgImage);
					UpdateTexture();
				}
			}
		}
		public bool Relief
		{
			get
			{
				return relief;
			}
			set
			{
				if (relief != value)
				{
					relief = value;
					UpdateTexture();
				}
			}
		}
		public bool Tile
		{
			get
			{
				return tile;
			}
			set
			{
				tile = value;
			}
		}
		public int Anchor
		{
			get
			{
				return anchor;
			}
			set
			{
				anchor = value;
			}
		}
		public bool UseImage
		{
			get
			{
				return useImage;
			}
			set
			{
				useImage = value;
			}
		}
		public Bitmap Image
		{
			get
			{
				return orgImage;
			}
			set
			{
				try
				{
					// The setter stores a private copy and its embossed version. On an exception
					// the error is shown and the fields keep whatever state was reached.
					Utility.DisposeImage(ref orgImage);
					Utility.DisposeImage(ref image);
					orgImage = MyImage.Clone(value);
					image = emboss.Apply(orgImage);
					UpdateTexture();
				}
				catch (Exception er)
				{
					MyMsgBox.ErrorBoxDev(er);
				}
			}
		}
		private void UpdateTexture()
		{
			// A missing source bitmap returns early, leaving the previous texture in place.
			if (relief)
			{
				if (image == null)
				{
					return;
				}
				texture = null;
				texture = new Color[image.Width, image.Height];
				for (int y = 0; y < image.Height; y++)
				{
					for (int x = 0; x < image.Width; x++)
					{
						texture[x, y] = Utility.GetPixel(image, x, y);
					}
				}
			}
			else
			{
				if (orgImage == null)
				{
					return;
				}
				texture = null;
				texture = new Color[orgImage.Width, orgImage.Height];
				for (int y = 0; y < orgImage.Height; y++)
				{
					for (int x = 0; x < orgImage.Width; x++)
					{
						texture[x, y] = Utility.GetPixel(orgImage, x, y);
					}
				}
			}
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			Bitmap dstImg = (Bitmap) srcImg.Clone();
			int width = srcImg.Width;
			int height = srcImg.Height;
			unsafe
			{
				try
				{
					// Text mode returns before the texture-based code and never reads texture.
					if (!useImage && textTool != null)
					{
						// For example, anchor 5 gives Far horizontally and Center vertically, so
						// the text sits right-middle.
						if (anchor == 0 || anchor == 3 || anchor == 6)
						{
							textTool.Alignment = StringAlignment.Near;
						}
						else if (anchor == 1 || anchor == 4 || anchor == 7)
						{
							textTool.Alignment = StringAlignment.Center;
						}
						else if (anchor == 2 || anchor == 5 || anchor == 8)
						{
							textTool.Alignment = StringAlignment.Far;
						}
						if (anchor == 0 || anchor == 1 || anchor == 2)
						{
							textTool.LineAlignment = StringAlignment.Near;
						}
						else if (anchor == 3 || anchor == 4 || anchor == 5)
						{
							textTool.LineAlignment = StringAlignment.Center;
						}
						else if (anchor == 6 || anchor == 7 || anchor == 8)
						{
							textTool.LineAlignment = StringAlignment.Far;
						}
						if (relief)
						{
							// Shadow and background are switched off on the shared textTool and
							// stay off. The text is drawn on a white template that is then
							// embossed.
							textTool.DropShadow = textTool.Background = false;
							Bitmap templateImg = MyImage.NewImage(srcImg, Color.White);
							Graphics mGraph = Graphics.FromImage(templateImg);
							textTool.Draw(mGraph, new RectangleF(0f, 0f, templateImg.Width, templateImg.Height));
							mGraph.Dispose();
							mGraph = null;
							Bitmap embossedTemplate = templateImg;
							templateImg = emboss.Apply(embossedTemplate);
							Utility.DisposeImage(ref embossedTemplate);
							BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
							BitmapData srcData = srcImg.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
							int scanline = srcData.Stride - (width * 4);
							byte* src = (byte*)srcData.Scan0.ToPointer();
							byte* dst = (byte*)dstData.Scan0.ToPointer();
							for (int y = 0; y < height; y++)
							{
								for (int x = 0; x < width; x++)
								{
									Color mTexturePixel = Utility.GetPixel(templateImg, x%templateImg.Width, y%templateImg.Height);
									// Each channel adds (template − 128)·amount/100 in integer
									// math, so 128 leaves the pixel unchanged and 200 with amount
									// 30 adds 21. Alpha keeps the cloned value.
									dst[2] = Utility.Byte((float) ((mTexturePixel.R - 128) * amount / 100 + src[2]));
									dst[1] = Utility.Byte((float) ((mTexturePixel.G - 128) * amount / 100 + src[1]));
									dst[0] = Utility.Byte((float) ((mTexturePixel.B - 128) * amount / 100 + src[0]));
									src += 4;
									dst += 4;
								}
								src += scanline;
								dst += scanline;
							}
							dstImg.UnlockBits(dstData);
							srcImg.UnlockBits(srcData);
							Utility.DisposeImage(ref templateImg);
						}
						else
						{
							// At 255 the text is drawn straight onto the copy. Otherwise it goes
							// on a blank template drawn with amount rescaled to 0–100 (30 gives
							// 11).
							if (amount == 255)
							{
								Graphics mGraph = Graphics.FromImage(dstImg);
								textTool.Draw(mGraph, new RectangleF(0f, 0f, dstImg.Width, dstImg.Height));
								mGraph.Dispose();
								mGraph = null;
							}
							else
							{
								Bitmap templateImg = MyImage.NewImage(srcImg);
								Graphics tempGraph = Graphics.FromImage(templateImg);
								textTool.Draw(tempGraph, new RectangleF(0f, 0f, templateImg.Width, templateImg.Height));
								tempGraph.Dispose();
								tempGraph = null;
								ImageAttributes mAttributes = MyGraphics.GetImageAttributes((int) (amount / 2.55f));
								Graphics mGraph = Graphics.FromImage(dstImg);
								mGraph.DrawImage(templateImg, new Rectangle(0, 0, dstImg.Width, dstImg.Height), 0, 0, templateImg.Width, templateImg.Height, GraphicsUnit.Pixel, mAttributes);
								mGraph.Dispose();
								mGraph = null;
								Utility.DisposeImage(ref templateImg);
								mAttributes.Dispose();
								mAttributes = null;
							}
						}
						return dstImg;
					}
					else if (amount == 0 || image == null || texture == null)
					{
						return dstImg;
					}
					BitmapData mDstData = dstImg.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
					BitmapData mSrcData = srcImg.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
					int mScanline = mSrcData.Stride - (width * 4);
					byte* mSrc = (byte*)mSrcData.Scan0.ToPointer();
					byte* mDst = (byte*)mDstData.Scan0.ToPointer();
					// Tiling repeats the texture from the top-left corner via modulo.
					if (tile)
					{
						Color mTexturePixel;
						for (int y = 0; y < height; y++)
						{
							for (int x = 0; x < width; x++)
							{
								mTexturePixel = texture[x%image.Width, y%image.Height];
								mDst[2] = Utility.Byte((float) ((mTexturePixel.R - 128) * amount / 100 + mSrc[2]));
								mDst[1] = Utility.Byte((float) ((mTexturePixel.G - 128) * amount / 100 + mSrc[1]));
								mDst[0] = Utility.Byte((float) ((mTexturePixel.B - 128) * amount / 100 + mSrc[0]));
								mSrc += 4;
								mDst += 4;
							}
							mSrc += mScanline;
							mDst += mScanline;
						}
					}
					else
					{
						// The texture is placed once. When the image is wider than the texture, bx
						// follows the anchor's column. For width 800 and texture 300 this gives 0,
						// 250 or 500, and unknown anchors centre. Otherwise bx stays 0 and the
						// texture covers the image from its left edge.
						int bx = 0;
						int by = 0;
						int maxX = width;
						int maxY = height;
						if (width > texture.GetLength(0))
						{
							maxX = texture.GetLength(0);
							int width2 = (width - maxX)/2;
							int width3 = width - maxX;
							if (anchor == 0)
							{
								bx = 0;
							}
							else if (anchor == 1)
							{
								bx = width2;
							}
							else if (anchor == 2)
							{
								bx = width3;
							}
							else if (anchor == 3)
							{
								bx = 0;
							}
							else if (anchor == 4)
							{
								bx = width2;
							}
							else if (anchor == 5)
							{
								bx = width3;
							}
							else if (anchor == 6)
							{
								bx = 0;
							}
							else if (anchor == 7)
							{
								bx = width2;
							}
							else if (anchor == 8)
							{
								bx = width3;
							}
							else
							{
								bx = width2;
							}
						}
						// The vertical placement follows the anchor's row the same way.
						if (height > texture.GetLength(1))
						{
							maxY = texture.GetLength(1);
							int height2 = (height - maxY)/2;
							int height3 = height - maxY;
							if (anchor == 0)
							{
								by = 0;
							}
							else if (anchor == 1)
							{
								by = 0;
							}
							else if (anchor == 2)
							{
								by = 0;
							}
							else if (anchor == 3)
							{
								by = height2;
							}
							else if (anchor == 4)
							{
								by = height2;
							}
							else if (anchor == 5)
							{
								by = height2;
							}
							else if (anchor == 6)
							{
								by = height3;
							}
							else if (anchor == 7)
							{
								by = height3;
							}
							else if (anchor == 8)
							{
								by = height3;
							}
							else
							{
								by = height2;
							}
						}
						// dx and dy count texture coordinates only inside the placed area. dy
						// advances only on rows that fell inside it.
						int dy = 0;
						for (int y = 0; y < height; y++)
						{
							bool doIt = (y >= by && y < by + maxY);
							int dx = 0;
							for (int x = 0; x < width; x++)
							{
								if (x >= bx && x < bx + maxX)
								{
									if (doIt)
									{
										Color mTexturePixel = texture[dx%image.Width, dy%image.Height];
										mDst[2] = Utility.Byte((float) ((mTexturePixel.R - 128) * amount / 100 + mSrc[2]));
										mDst[1] = Utility.Byte((float) ((mTexturePixel.G - 128) * amount / 100 + mSrc[1]));
										mDst[0] = Utility.Byte((float) ((mTexturePixel.B - 128) * amount / 100 + mSrc[0]));
										dx++;
									}
								}
								mSrc += 4;
								mDst += 4;
							}
							if (doIt)
							{
								dy++;
							}
							mSrc += mScanline;
							mDst += mScanline;
						}
					}
					dstImg.UnlockBits(mDstData);
					srcImg.UnlockBits(mSrcData);
				}
				catch (Exception er)
				{
					// Any exception is reported through ErrorBoxDev, and the copy is returned as
					// far as it was processed.
					MyMsgBox.ErrorBoxDev(er);
				}
			}
			return dstImg;
		}
	}
}
