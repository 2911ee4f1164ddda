/*
 * Keeps one picture as a source bitmap held to at most MAX_SIZE pixels, a filtered copy built on
 * first request, and a thumbnail fitted to a control rectangle. When the source is not in memory
 * it is reloaded from path; an empty path at construction marks an image captured from the webcam.
 * The cached size field is filled by ScaleImage or GetScaledSize, and Width, Height and Size fill
 * it on demand. DisposeSrc writes a webcam image to a JPG cache file before releasing it, so
 * srcImg can later reload it through path, and Dispose deletes that file.
 */
namespace PopArtLibrary
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;
	using System.IO;
	using FotoviewLibrary;

	public class WebcamImage
	{
		public Bitmap thumb; //thumbnail
		public string path; //thumbnail cache path

		private Bitmap src; //28Apr2016
		private Bitmap dst; //28Apr2016
		/// <summary>
		/// Pixel budget: larger images are shrunk to about this many pixels, keeping their aspect
		/// ratio.
		/// </summary>
		private readonly int MAX_SIZE = 1920000; //1,8M Pixel

		/// <summary>
		/// A zero dimension means the size is not known yet, so the size properties call GetSize.
		/// </summary>
		private Size size = new Size(0, 0); //actually used size of the image
		private int controlHeight;
		private bool isWebcamImage; //added 06Sep2012
		public bool remove; 

		public WebcamImage(Bitmap newImg, string path)
		{
			src = ScaleImage(newImg); //Sep2012
			this.path = path; //Apr2016
			// Only images built with an empty path are saved to the cache by DisposeSrc and have
			// that file deleted by Dispose.
			isWebcamImage = (path.Length == 0); //added 06Sep2012
		}

		public int Width
		{
			get { if(size.Width == 0) GetSize();; return size.Width; }
		}
		public int Height
		{
			get { if(size.Height == 0) GetSize(); return size.Height; }
		}
		public Size Size
		{
			get
			{
				if(size.Width == 0 || size.Height == 0) GetSize();
				return size;
			}
		}

		/// <summary>
		/// When the source is not in memory, the file is loaded only to compute its scaled size and
		/// is then disposed, so size matches what srcImg would produce without keeping the bitmap.
		/// </summary>
		private void GetSize()
		{
			try
			{
				if(src == null)
				{
					if(path.Length > 0) //added 17Oct2012
					{
						Bitmap img = MyImage.FromFile(path);
						if(img != null)
						{
							GetScaledSize(img);
							Utility.DisposeImage(ref img);
						}
					}
				}
				else size = new Size(src.Width, src.Height);
			}
			catch(Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
		}

		public Bitmap srcImg //29Apr2016
		{
			get
			{
				if(src == null && path.Length > 0)
				{
					Bitmap img = MyImage.FromFile(path); //Apr2016 added size
					// A file that cannot be loaded leaves src null and sets remove.
					if(img == null) remove = true; else src = ScaleImage(img);
				}
				return src;
			}
		}
		public bool SrcNull //added 23Sep2012
		{
			get { if(src == null) return true; else return false; }
		}
		public Bitmap dstImg(IFilter filter1, IFilter filter2) //29Apr2016
		{
			// Once built, the same bitmap is returned even if other filters are passed later,
			// until DisposeDst clears it.
			if(dst == null) dst = GetImage(filter1, filter2);
			return dst;
		}

		public bool ThumbNull(Rectangle rect) //29Apr2016
		{
			if(thumb == null || controlHeight != rect.Height) return true;
			return false;
		}
		public Bitmap GetThumb(Rectangle rect, int d, bool dispose)
		{
			try
			{
				// If the control got shorter, the existing thumbnail is shrunk instead of being
				// rebuilt from the source.
				if(thumb != null && rect.Height < controlHeight)
				{
					RectangleF cropRect = Utility.FitPicture(rect, thumb.Width, thumb.Height, d);
					Filter resize = new Resize((int)cropRect.Width, (int)cropRect.Height, InterpolationMode.HighQualityBilinear);
					Bitmap bm = resize.Apply(thumb);
					Utility.DisposeImage(ref thumb);
					thumb = bm;
				}
				else if(thumb == null || controlHeight != rect.Height)
				{
					Utility.DisposeImage(ref thumb);
					bool srcLoaded = false;
					if(src == null && path.Length > 0) //if the image was not loaded to the memory
					{
						// With dispose set, the file is loaded unscaled just for the thumbnail and
						// released afterwards; otherwise srcImg loads the scaled source and keeps
						// it.
						if(dispose)
						{
							src = MyImage.FromFile(path); //Apr2016 scaled size not needed for thumbnail
							if(src != null) GetScaledSize(src); //Apr2016
							srcLoaded = true;
						}
						else { Bitmap img = srcImg; } //Apr2016
					}
					if(src != null)
					{
						RectangleF cropRect = Utility.FitPicture(rect, src.Width, src.Height, d);
						Filter resize = new Resize((int)cropRect.Width, (int)cropRect.Height, InterpolationMode.HighQualityBilinear);
						thumb = resize.Apply(src);
						if(srcLoaded) { if(dispose) Utility.DisposeImage(ref src); else {} } //Apr2016
					}
				}
			}
			catch(Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
			// Recorded so ThumbNull and the next call can tell that the control height changed.
			controlHeight = rect.Height;
			return thumb;
		}

		private Bitmap ScaleImage(Bitmap newImg) //Apr2016
		{
			Bitmap img = newImg; //Apr2016
			try
			{
				if(img != null)
				{
					if(img.Width * img.Height > MAX_SIZE)
					{
						GetScaledSize(img);
						Filter resize = new Resize(size.Width, size.Height, InterpolationMode.HighQualityBilinear);
						Bitmap img1 = resize.Apply(img);
						Utility.DisposeImage(ref img);
						img = img1;
					}
					else size = new Size(img.Width, img.Height);
				}
			}
			catch(Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
			return img;
		}
		private void GetScaledSize(Bitmap bm)
		{
			try
			{
				if(bm != null)
				{
					if(bm.Width * bm.Height > MAX_SIZE)
					{
						// Example: 3200x2400 is 7,680,000 pixels, divided by 1,920,000 gives 4,
						// whose root is 2, so the size becomes 1600x1200.
						double factor = Math.Sqrt((double)bm.Width * bm.Height / MAX_SIZE);
						size = new Size((int)(bm.Width / factor), (int)(bm.Height / factor));
					}
					else size = new Size(bm.Width, bm.Height);
				}
			}
			catch(Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
		}

		/// <summary>
		/// filter2 runs on filter1's result, or on the source if filter1 returned null, and the
		/// intermediate bitmap is disposed; with no filters, or after an exception, a clone is
		/// returned so src stays separate.
		/// </summary>
		private Bitmap GetImage(IFilter filter1, IFilter filter2)
		{
			try
			{
				if(srcImg == null) return null;

				Bitmap dst;
				if(filter1 != null)
				{
					dst = filter1.Apply(srcImg);
					if(filter2 != null)
					{
						if(dst == null) dst = filter2.Apply(srcImg);
						else
						{
							Bitmap tmp = filter2.Apply(dst);
							Utility.DisposeImage(ref dst);
							dst = tmp;
						}
					}
					return dst;
				}
				else
				{
					if(filter2 != null) return filter2.Apply(srcImg);
				}
			}
			catch(Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
			return (Bitmap)srcImg.Clone();
		}

		/// <summary>
		/// Sums the pixel counts of whichever of the three bitmaps are currently held.
		/// </summary>
		public int GetPixels() //added 13Sep2012
		{
			int pixels = 0;
			try
			{
				if(src != null) pixels += src.Width * src.Height;
				if(dst != null) pixels += dst.Width * dst.Height;
				if(thumb != null) pixels += thumb.Width * thumb.Height;
			}
			catch(Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
			return pixels;
		}

		public void Dispose()
		{
			try
			{
				Utility.DisposeImage(ref src);
				Utility.DisposeImage(ref dst);
				Utility.DisposeImage(ref thumb);
				if(isWebcamImage && path.Length > 0) File.Delete(path);
			}
			catch(Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
		}

		public void DisposeSrc(StaticVariables staticVariables) //added 06Sep2012
		{
			try
			{
				// path is empty only until the first save, so later calls just release the bitmap,
				// which srcImg can reload from the cache file.
				if(isWebcamImage && path.Length == 0) //save PA3-Webcam-Score image
				{
					string cache = Application.StartupPath + @"\ImageCache\";
					if(!Directory.Exists(cache)) { try { Directory.CreateDirectory(cache); } catch(Exception) { } }
					// If the cache folder beside the application cannot be created, a folder under
					// the system temp path is used instead.
					if(!Directory.Exists(cache))
					{
						cache = Path.GetTempPath() + @"PopArtBooth\";
						//create temp directory if it does not exist
						if(!Directory.Exists(cache)) Directory.CreateDirectory(cache);
					}
					if(Directory.Exists(cache)) //created or alread existed?
					{
						path = cache + @"img_" + Guid.NewGuid().ToString() + ".jpg";
						MyImage.Save(staticVariables, src, path, "JPG", 100/*quality*/, 128, 7); //line added again 19May2016
					}
				}
				Utility.DisposeImage(ref src);
			}
			catch(Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
		}
		public void DisposeDst() //added 06Sep2012
		{
			Utility.DisposeImage(ref dst);
		}
		public void DisposeThumb() //added 06Sep2012
		{
			Utility.DisposeImage(ref thumb);
		}
	}
}
