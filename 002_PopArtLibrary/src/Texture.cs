/*
 * Adds a tiled texture to an image. Each channel gets (texture − 128) × amount / 100. The texture
 * comes from one of three sources: a built-in texture (Index1), a built-in pattern (Index2) or a
 * custom bitmap (Image). Any of them is embossed at Angle by a shared Emboss filter. UpdateTexture
 * copies the embossed or plain version into a colour array, depending on Relief, and Apply reads
 * only that array. Loaded and embossed bitmaps are cached per index until Dispose.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using FotoviewLibrary;

namespace PopArtLibrary
{
	public class Texture : Filter
	{
		/// <summary>
		/// Kept within 0 to 255 by its setter. A value of 0 makes Apply return a plain copy.
		/// </summary>
		private int amount;
		public bool relief;
		private int index1, index2;
		/// <summary>
		/// orgImages1 holds the decoded resources in step with res1, and images1 holds their
		/// embossed versions.
		/// </summary>
		private Bitmap[] orgImages1, images1;
		private Bitmap[] orgImages2, images2;
		/// <summary>
		/// These hold the current source and its embossed version. orgImage points into a cache
		/// slot unless iscustom is set, and only then is it disposed when replaced.
		/// </summary>
		private Bitmap orgImage = null, image = null;
		/// <summary>
		/// A pixel copy of the active bitmap, indexed [x, y], which Apply tiles over the image.
		/// </summary>
		private Color[,] texture = null;
		private bool iscustom;
		public override void Init()
		{			
			effectType = EffectType.PopArt_Texture;
			// The null checks let Init run again without dropping loaded bitmaps.
			if(orgImages1 == null)
			{
				orgImages1 = new Bitmap[res1.Length];
				
			}
			if(images1 == null)
				images1 = new Bitmap[res1.Length];
			
			if(orgImages2 == null)
			{
				orgImages2 = new Bitmap[50];
			}
			if(images2 == null)
				images2 = new Bitmap[50];
			amount = 40;
			relief = true;
			// This goes through the Angle property, which also re-embosses the source if one is
			// already loaded.
			this.Angle = 70;
			index1 = 0;			
			index2 = 0;
		}
		/// <summary>
		/// The copy gets the same amount, angle and relief, then one source. A custom image is
		/// copied through the Image setter. A pattern is used when orgImage is the current
		/// pattern's cache entry. Otherwise the texture index is used. The +1 is needed because the
		/// index properties are 1-based.
		/// </summary>
		public override IFilter Clone()
		{
			Texture t = new Texture(amount, Angle, relief);
			if(iscustom && orgImage != null)
				t.Image = orgImage;
			else if(index2 > -1 && orgImage == orgImages2[index2])
				t.Index2 = index2 + 1;
			else
				t.Index1 = index1 + 1;
			return t;
		}		
		public override void Open(string file)
		{
		}
		public override string Save()
		{
			return "";
		}
		string[] res1 = new string[]{"Canvas01.jpg", "Canvas02.jpg", "Canvas03.jpg", "Canvas04.jpg", 
										"Color01.jpg", "Color02.jpg", "Color03.jpg",
										"craquele.jpg", "Fabric01.jpg", "Fabric02.jpg", "Fabric03.jpg", "ic.gif", "lepard.jpg",
										"Marble01.jpg", "Marble02.jpg", "Marble03.jpg", "Marble04.jpg", "Metal01.jpg", "Metal02.jpg", "Metal03.jpg", "Metal04.jpg",
										"Nature01.jpg", "Nature02.jpg", "Nature03.jpg", "Nature04.jpg",
										"Paper01.jpg", "Paper02.jpg", "Paper03.jpg", "Paper04.jpg",
										"Sandstone01.jpg", "Sandstone02.jpg", "Sandstone03.jpg",
										"tiger.jpg", 
										"Wall01.jpg", "Wall02.jpg", "Wall03.jpg", "Wall04.jpg",
										"Wood01.jpg", "Wood02.jpg", "Wood03.jpg", "Wood04.jpg", "zebra.jpg"};
		Emboss emboss = new Emboss(0);
		/// <summary>
		/// Selects the first texture; Index2 = 0 leaves the pattern index at −1.
		/// </summary>
		public Texture() : base()
		{
			Init();			
			Index1 = 1;
			Index2 = 0;
		}
		/// <summary>
		/// Sets the emboss angle directly, then selects no texture and no pattern, so Apply returns
		/// copies until a source is chosen.
		/// </summary>
		public Texture(int amount, int angle, bool relief) : base()
		{
			Init();
			
			this.amount = amount;			
			this.relief = relief;

			emboss.info.Int1 = angle;
			
			Index1 = 0;
			Index2 = 0;
		}
		public override void Dispose()
		{
			if(orgImages1 != null)
			{
				for(int i = 0; i < orgImages1.Length; i++)
				{
					Utility.DisposeImage(ref orgImages1[i]);
					Utility.DisposeImage(ref images1[i]);
				}
			}
			if(orgImages2 != null)
			{
				for(int i = 0; i < orgImages2.Length; i++)
				{
					if(orgImages2[i] != null)
					{
						orgImages2[i].Dispose();
						orgImages2[i] = null;
					}
					if(images2[i] != null)
					{
						images2[i].Dispose();
						images2[i] = null;
					}
				}
			}			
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
				// Values outside 0 to 255 are ignored and leave the amount unchanged.
				if(amount != value)
				{
					if(value >= 0 && value <= 255)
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
				// The embossed image is rebuilt from the current source at the new angle, and the
				// texture array is refreshed.
				Utility.DisposeImage(ref image);
				if(orgImage != null)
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
				if(relief != value)
				{
					relief = value;
					UpdateTexture();
				}
			}
		}
		public int Index1
		{
			get
			{
				return index1;
			}
			set
			{				
				// The value is 1-based, and 0 or less selects nothing and changes nothing else.
				index1 = value - 1;
				if(index1 > -1)
				{
					// The first use of an index loads its embedded resource. On failure the error
					// is shown, the slot stays null, and the current source is kept.
					if(orgImages1[index1] == null)
					{
						try
						{
							Assembly assem = Assembly.GetExecutingAssembly(); 							
							orgImages1[index1] = MyImage.FromStream(assem.GetManifestResourceStream("PopArtLibrary.Resources.Textures." + res1[index1]));						
						}
						catch(Exception ex)
						{
							MyMsgBox.ErrorBoxDev(ex);
						}							
					}
					if(orgImages1[index1] != null)
					{						
						Utility.DisposeImage(ref images1[index1]);
						// The image is embossed again each time, so it follows the current angle.
						images1[index1] = emboss.Apply(orgImages1[index1]);
						// Only a custom source is owned here, so cached bitmaps are not disposed.
						if(iscustom && orgImage != null)
							Utility.DisposeImage(ref orgImage);
						Utility.DisposeImage(ref image);
						orgImage = orgImages1[index1];
						image = images1[index1];
						iscustom = false;
						UpdateTexture();
					}
				}
			}
		}
		
		public int Index2
		{
			get
			{
				return index2;
			}
			set
			{				
				index2 = value - 1;
				if(index2 > -1)
				{
					if(orgImages2[index2] == null)
					{
						try
						{
							Assembly assem = Assembly.GetExecutingAssembly(); 																					
							// The resource name uses the zero-based index padded to two digits.
							// Index2 = 4 gives index2 3, written "03".
							orgImages2[index2] = MyImage.FromStream(assem.GetManifestResourceStream("PopArtLibrary.Resources.Patterns.Graphic " + 
								(index2 < 10 ? "0" : "") + index2.ToString() + ".gif"));
						}
						catch(Exception ex)
						{
							MyMsgBox.ErrorBoxDev(ex);
						}							
					}
					if(orgImages2[index2] != null)
					{						
						Utility.DisposeImage( ref images2[index2]);
						images2[index2] = emboss.Apply(orgImages2[index2]);
						if(iscustom && orgImage != null)
							Utility.DisposeImage(ref orgImage);
						Utility.DisposeImage(ref image);
						orgImage = orgImages2[index2];
						image = images2[index2];
						iscustom = false;
						UpdateTexture();
					}
				}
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
					if(iscustom && orgImage != null)
						Utility.DisposeImage(ref orgImage);
					Utility.DisposeImage(ref image);
					// The caller's bitmap is cloned, so the caller keeps ownership of value.
					orgImage = MyImage.Clone(value);
					
					image = emboss.Apply(orgImage);
					iscustom = true;
					UpdateTexture();
				}
				catch(Exception ex)
				{
					MyMsgBox.ErrorBoxDev(ex);
				}
			}
		}
		/// <summary>
		/// With Relief, the embossed image is copied; without it, the original is copied. If that
		/// bitmap is null, the previous array is left as it was.
		/// </summary>
		private void UpdateTexture()
		{			
			if(relief)
			{
				if(image == null) return;
				texture = null;
				texture = new Color[image.Width, image.Height];
				for(int y = 0; y < image.Height; y++)
				{
					for(int x = 0; x < image.Width; x++)
					{
						texture[x, y] = Utility.GetPixel(image, x, y);
					}
				}
			}
			else
			{
				if(orgImage == null) return;
				texture = null;
				texture = new Color[orgImage.Width, orgImage.Height];
				for(int y = 0; y < orgImage.Height; y++)
				{
					for(int x = 0; x < orgImage.Width; x++)
					{
						texture[x, y] = Utility.GetPixel(orgImage, x, y);
					}
				}
			}
		}
		
		public override unsafe Bitmap Apply(Bitmap srcImg)
		{			
			// No strength, no embossed image or no pixel array yields an unchanged copy.
			if(amount == 0 || image == null || texture == null) return (Bitmap)srcImg.Clone();			
			
			int width = srcImg.Width;
			int height = srcImg.Height;
			Bitmap destImg = (Bitmap)srcImg.Clone();			
			BitmapData dstData = destImg.LockBits(new Rectangle(0, 0, width, height),
				ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			BitmapData srcData = srcImg.LockBits(new Rectangle(0, 0, width, height), 
				ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

			int scanline = srcData.Stride - width * 4;
	        
			byte * src = (byte *)srcData.Scan0.ToPointer();
			byte * dst = (byte *)dstData.Scan0.ToPointer();
			for (int y = 0; y < height; y++)
			{
				for(int x = 0; x < width; x++)
				{      
					// The texture tiles through modulo on its own width and height.
					Color c = this.texture[x % image.Width, y % image.Height];
					*(dst + 2) = Utility.Byte((c.R - 128) * amount / 100 + *(src + 2));
					*(dst + 1) = Utility.Byte((c.G - 128) * amount / 100 + *(src + 1));
					*(dst) = Utility.Byte((c.B - 128) * amount / 100 + *(src));
					src += 4; 
					dst += 4;
				}
				src += scanline; 
				dst += scanline;
			}
			destImg.UnlockBits(dstData);
			srcImg.UnlockBits(srcData);
            
			return destImg;
		}
	}
}
