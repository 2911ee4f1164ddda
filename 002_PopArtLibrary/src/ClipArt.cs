/*
 * Renders a clip-art shape, chosen by index from a list of ClipArtItem paths, as a softly shaded
 * sprite with an optional blurred drop shadow and background. Settings live in fields behind
 * properties, several of them range-checked. RandomValues randomizes them, and Save and Open
 * round-trip them as a '#'-separated string, with both methods sharing the field order. Apply
 * clones the source bitmap and calls Draw, which either outlines the shape for selection or fills
 * a background and hands a scaled, centred box to DrawBevel. DrawBevel blurs a white-on-black mask
 * of the path, tints it per pixel with a colour, gradient or image, and fills the path with the
 * result.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.ComponentModel;

using FotoviewLibrary;
using ColorSpace;

namespace PopArtLibrary
{
	/// <summary>
	/// The current shape is clipArtItems[clipIndex].gp, indexed directly by DrawSelection,
	/// GetGraphicsPath and DrawBevel, so clipIndex must be a valid index before any drawing.
	/// </summary>
	public class ClipArt : Filter
	{
		public MCGradient gradient1		= new MCGradient();
		public MCGradient gradient2 = new MCGradient();
		/// <summary>
		/// Empty means no image is set; Open and the copy constructor load Image1 only when this is
		/// non-empty.
		/// </summary>
		private string imageName1	= "";
		
		public List<ClipArtItem> clipArtItems;
		public int clipIndex;
		
		private bool stretchClipArt;
		/// <summary>
		/// Percentage set by ScaleFilter and reset to 100 by ScaleBack.
		/// </summary>
		private float scalefilter = 100;

		// drawing
		private Pen whitePen	= new Pen(Color.White, 1);
		/// <summary>
		/// Init gives both pens a 4-on, 4-off dash pattern; DrawSelection draws a solid white
		/// outline and this dashed black one over it, so the outline reads as alternating black and
		/// white on any background.
		/// </summary>
		private Pen blackPen	= new Pen(Color.Black, 1);
		/// <summary>
		/// Chosen in Draw from the image brush, gradient1 or Color1; Draw disposes it afterwards
		/// unless it is the instance-owned imgBrush1.
		/// </summary>
		private Brush brush1;

		private bool useGradient1;
		private bool useGradient2;
			
		/// <summary>
		/// Resets the settings to their defaults and sets effectType to SPRITE, which is why every
		/// constructor, and Open, put effectType back afterwards. color6 is written to the field
		/// directly, so Gray keeps full alpha instead of the strength-derived alpha the Color6
		/// setter applies.
		/// </summary>
		public override void Init()
		{
			effectType = EffectType.SPRITE;

			Width = 100;
			Height = 100;
			Blur = 20;
			FlipX = false;
			FlipY = false;
			Opacity = 100;
			Background = true;
			Shadow = false;
			ShadowX = 10;
			ShadowY = 10;
			color6 = Color.Gray;
			ShadowStrength = 50;
			ShadowBlur = 25;
			
			blackPen.DashStyle = whitePen.DashStyle = DashStyle.Custom;
			float [] pattern = {4, 4};
			blackPen.DashPattern = whitePen.DashPattern = pattern;
		}
		public override IFilter Clone()
		{
			return new ClipArt(effectType, this);
		}
		
		/// <summary>
		/// clipArtItems is assigned before Open so that ClipArtName, read near the end of the
		/// string, can resolve to an index in the list.
		/// </summary>
		public ClipArt(EffectType effectType, string file, List<ClipArtItem> items)
		{
			this.clipArtItems = items;			
			Init();
			this.effectType = effectType;
			Open(file);
		}

		/// <summary>
		/// RandomValues(0) reads clipArtItems.Count, so items must be non-null; otherwise the
		/// exception ends up in ErrorBoxDev.
		/// </summary>
		public ClipArt(EffectType effectType, List<ClipArtItem> items)
		{
			this.clipArtItems = items;
			Init();
			this.effectType = effectType;
			RandomValues(0);
		}
		
		/// <summary>
		/// ShadowStrength is copied before Color6 because the Color6 setter derives its alpha from
		/// it. Image1 reloads the file, giving this copy its own bitmap and TextureBrush, and
		/// UseImage1 is copied after it to override the flag the load turns on. The items list
		/// reference is shared, and ClipArtIndex is set after it so the clamp uses the copied list.
		/// </summary>
		public ClipArt(EffectType effectType, ClipArt clipArt)
		{
			Init();
			this.effectType = effectType;
			Width = clipArt.Width;
			Height = clipArt.Height;
			Blur = clipArt.Blur;
			Color1 = clipArt.Color1;
			Color2 = clipArt.Color2;
			Color4 = clipArt.Color4;
			Background = clipArt.Background;
			Opacity = clipArt.Opacity;
			Shadow = clipArt.Shadow;
			ShadowX = clipArt.ShadowX;
			ShadowY = clipArt.ShadowY;
			Color6 = clipArt.Color6;
			ShadowStrength = clipArt.ShadowStrength;
			ShadowBlur = clipArt.ShadowBlur;
			UseGradient1 = clipArt.UseGradient1;
			UseGradient2 = clipArt.UseGradient2;
			GradientColor1 = clipArt.GradientColor1;
			GradientColor2 = clipArt.GradientColor2;
			imageName1 = clipArt.Image1;
			if (imageName1.Length != 0)
				Image1 = imageName1;
			UseImage1 = clipArt.UseImage1;
			clipArtItems = clipArt.clipArtItems;
			ClipArtIndex = clipArt.ClipArtIndex;
			StretchClipArt = clipArt.StretchClipArt;
			FlipX = clipArt.FlipX;
			FlipY = clipArt.FlipY;
		}

		public bool UseGradient1
		{
			get { return useGradient1;}
			set { useGradient1 = value;}
		}
		
		public bool UseGradient2
		{
			get { return useGradient2;}
			set { useGradient2 = value;}
		}
		
		/// <summary>
		/// The setter disposes the current gradient and stores a new MCGradient built from value,
		/// so the property never keeps the caller's instance.
		/// </summary>
		public MCGradient GradientColor1
		{
			get { return gradient1;}
			set {
				if (gradient1 != null)
				{
					gradient1.Dispose();
					gradient1 = null;
				}
				gradient1	 = new MCGradient(value);
			}
		}

		/// <summary>
		/// Same dispose-and-rebuild pattern as GradientColor1.
		/// </summary>
		public MCGradient GradientColor2
		{
			get { return gradient2;}
			set {
				if (gradient2 != null)
				{
					gradient2.Dispose();
					gradient2 = null;
				}
				gradient2	 = new MCGradient(value);
			}
		}
		
		bool useImage1;
		public bool UseImage1
		{
			get { return useImage1;}
			set { useImage1 = value;}
		}
		
		Bitmap image1;
		/// <summary>
		/// The old bitmap is released before loading. On success the texture brush is rebuilt, the
		/// name is recorded and UseImage1 is switched on. If loading throws, the brush, name and
		/// flag are all cleared; if FromFile returns null, the name and brush stay as they were.
		/// </summary>
		public string Image1
		{
			get { return imageName1;}
			set {
				try
				{
					Utility.DisposeImage(ref image1);
					
					image1 = MyImage.FromFile(value);
					if (image1 != null)
					{
						if (imgBrush1 != null)
							imgBrush1.Dispose();
						imgBrush1 = new TextureBrush(image1);
						imageName1 = value;
						useImage1 = true;
					}
				}
				catch
				{
					if (imgBrush1 != null)
					{
						imgBrush1.Dispose();
						imgBrush1 = null;
					}
					imageName1 = "";
					useImage1 = false;
				}
			}
		}
		
		/// <summary>
		/// Both accessors clamp into 0..Count-1 and write the result back to clipIndex: with 5
		/// items, 7 gives 4 and -3 gives 0. With an empty list Count-1 is -1, so the index becomes
		/// -1.
		/// </summary>
		public int ClipArtIndex
		{
			get {
				clipIndex = Math.Max(0, clipIndex);
				if (clipArtItems != null) clipIndex = Math.Min(clipIndex, clipArtItems.Count - 1);
				return clipIndex;
			}
			set {
				clipIndex = Math.Max(0, value);
				if (clipArtItems != null) clipIndex = Math.Min(clipIndex, clipArtItems.Count - 1);
			}
		}

		public bool StretchClipArt
		{
			get { return stretchClipArt;}
			set { stretchClipArt = value;}
		}
		
		/// <summary>
		/// The name is fontFamily, a space, then the character. The setter selects the first item
		/// whose name matches exactly and leaves the index unchanged when none matches; Save writes
		/// this name and Open reads it back, so a saved string identifies its shape by name rather
		/// than by position.
		/// </summary>
		public string ClipArtName
		{
			get {
				if (clipArtItems != null && ClipArtIndex < clipArtItems.Count)
					return clipArtItems[ClipArtIndex].fontFamily + " " + clipArtItems[ClipArtIndex].character.ToString();
				return "";
			}
			set {
				if (clipArtItems != null)
				{
					for (int i = 0 ; i < clipArtItems.Count ; i++)
					{
						if (clipArtItems[i].fontFamily + " " + clipArtItems[i].character.ToString() == value)
						{
							ClipArtIndex = i;
							return;
						}
					}
				}
			}
		}

		int width;
		/// <summary>
		/// Horizontal Size of ClipArt
		/// </summary>
		public int Width {
			get { return width;}
			// Values outside 0..100 are ignored and the previous width is kept; the value is a
			// percent of the layout width, with 100 meaning full width.
			set { if (0 <= value && value <= 100) width = value;}
		}
		
		int height;
		/// <summary>
		/// Vertical Size of ClipArt
		/// </summary>
		public int Height {
			get { return height;}
			// Same 0..100 guard as Width, as a percent of the layout height.
			set { if (0 <= value && value <= 100) height = value;}
		}

		int blur;
		/// <summary>
		/// Blur
		/// </summary>
		public int Blur {
			get { return blur;}
			// Same 0..100 guard; DrawBevel caps it at 60 in the inset factor but adds the full
			// value to the mask blur radius.
			set { if (0 <= value && value <= 100) blur = value;}
		}

		bool flipX;
		/// <summary>
		/// FlipX
		/// </summary>
		public bool FlipX {
			get { return flipX;}
			set { flipX = value;}
		}
		
		bool flipY;
		/// <summary>
		/// FlipY
		/// </summary>
		public bool FlipY {
			get { return flipY;}
			set { flipY = value;}
		}
		
		bool background;
		/// <summary>
		/// Background
		/// </summary>
		public bool Background {
			get { return background;}
			set { background = value;}
		}
		
		/// <summary>
		/// Opacity
		/// </summary>
		public int Opacity {
			get { return opacity;}
			set { opacity = value;}
		}
		
		/// <summary>
		/// The stored green always differs from the given green by one: below 255 it is raised (10
		/// becomes 11), and at 255 it is lowered to 254. FromArgb with three components also makes
		/// the result opaque.
		/// </summary>
		public override Color Color4
		{
			get {return info.Color4;}
			set {
				int v = 0;
				if (value.G < 0xFF) v = value.G + 1;
				else if (value.G > 0x00) v = value.G - 1;
				info.Color4 = Color.FromArgb((int)value.R, v, (int)value.B);
			}
		}
		
		bool shadow;
		/// <summary>
		/// Shadow
		/// </summary>
		public bool Shadow {
			get { return shadow;}
			set { shadow = value;}
		}

		int shadowX;
		/// <summary>
		/// ShadowX
		/// </summary>
		public int ShadowX {
			get { return shadowX;}
			set { shadowX = value;}
		}
		
		int shadowY;
		/// <summary>
		/// ShadowY
		/// </summary>
		public int ShadowY {
			get { return shadowY;}
			set { shadowY = value;}
		}

		int shadowStrength;
		/// <summary>
		/// ShadowStrength
		/// </summary>
		public int ShadowStrength {
			get { return shadowStrength;}
			set { shadowStrength = value;}
		}

		int shadowBlur;
		/// <summary>
		/// ShadowBlur
		/// </summary>
		public int ShadowBlur {
			get { return shadowBlur;}
			set { shadowBlur = value;}
		}
		
		Color color6;
		/// <summary>
		/// Color6
		/// </summary>
		public Color Color6 {
			get { return color6;}
			set {
				// The alpha comes from the ShadowStrength current at assignment, not from value:
				// strength 50 gives 50 * 255 / 100 = 127. Set ShadowStrength first, as Open and
				// the copy constructor do.
				color6 = Color.FromArgb((int)(shadowStrength * 255.0 / 100.0), (int)value.R, (int)value.G, (int)value.B);
			}
		}
		
		TextureBrush imgBrush1;
		
		/// <summary>
		/// Unscaled shadow offsets saved by ScaleFilter so that ScaleBack can restore them.
		/// </summary>
		int orgShadowX;
		int orgShadowY;
		
		public override int PresetCount()
		{
			return 0;
		}
		
		public override void Open(int index)
		{
		}
		
		/// <summary>
		/// Resets to the defaults while keeping effectType, then reads the fields in the order Save
		/// writes them. The first twelve are required; each later field is read only if present, so
		/// shorter strings still load, with defaults for the rest. A parse error stops reading,
		/// keeps the fields read so far and is reported through ErrorBoxDev.
		/// </summary>
		public override void Open(string file)
		{
			EffectType keepType = effectType;
			Init();
			effectType = keepType;
			int k = 0;
			string[] parts = file.Split(new char[] {'#'}); // filter

			try
			{
				Width = int.Parse(parts[k++]);
				Height = int.Parse(parts[k++]);
				Blur = int.Parse(parts[k++]);
				Opacity = int.Parse(parts[k++]);
				Color1 = filterIO.StringToColor(parts[k++]);
				Color2 = filterIO.StringToColor(parts[k++]);
				Color4 = filterIO.StringToColor(parts[k++]);
				Background = bool.Parse(parts[k++]);
				UseGradient1 = bool.Parse(parts[k++]);
				UseGradient2 = bool.Parse(parts[k++]);
				GradientColor1.Open(parts[k++]);
				GradientColor2.Open(parts[k++]);
				if (k < parts.Length) ShadowX = int.Parse(parts[k++]);
				if (k < parts.Length) ShadowY = int.Parse(parts[k++]);
				if (k < parts.Length) ShadowStrength = int.Parse(parts[k++]);
				if (k < parts.Length) ShadowBlur = int.Parse(parts[k++]);
				if (k < parts.Length) Shadow = bool.Parse(parts[k++]);
				if (k < parts.Length) Color6 = filterIO.StringToColor(parts[k++]);
				if (k < parts.Length) imageName1 =parts[k++];
				// The image is loaded only when a non-empty name was read, and the UseImage1 value
				// read next can turn it off again.
				if (imageName1.Length != 0)
					Image1 = imageName1;
				if (k < parts.Length) UseImage1 = bool.Parse(parts[k++]);
				if (k < parts.Length) ClipArtName = parts[k++];
				if (k < parts.Length) FlipX = bool.Parse(parts[k++]);
				if (k < parts.Length) FlipY = bool.Parse(parts[k++]);
				if (k < parts.Length) StretchClipArt = bool.Parse(parts[k++]);
			}
			catch (Exception e)
			{
				MyMsgBox.ErrorBoxDev(e);
			}
		}
		
		/// <summary>
		/// The write order here must match the read order in Open field for field, or the values
		/// load into the wrong properties.
		/// </summary>
		public override string Save()
		{
			FilterIO filterIO    = new FilterIO ('#');
			string result;

			result	= ( filterIO.SaveInt4(Width, Height, Blur, Opacity)) +
				filterIO.SEPERATOR +
				(filterIO.SaveColor3(Color1, Color2, Color4)) +
				filterIO.SEPERATOR +
				(filterIO.SaveBool1(Background)) +
				filterIO.SEPERATOR +
				(filterIO.SaveBool2(UseGradient1, UseGradient2)) +
				filterIO.SEPERATOR +
				(GradientColor1.Save()) +
				filterIO.SEPERATOR +
				(GradientColor2.Save()) +
				filterIO.SEPERATOR +
				filterIO.SaveInt4Bool1(ShadowX, ShadowY, ShadowStrength, ShadowBlur, Shadow) +
				filterIO.SEPERATOR +
				filterIO.SaveColor1(Color6) +
				filterIO.SEPERATOR;

			result +=
				imageName1 +
				filterIO.SEPERATOR +
				(filterIO.SaveBool1(UseImage1)) +
				filterIO.SEPERATOR;
			
			result +=
				(ClipArtName) +
				filterIO.SEPERATOR;
			result +=
				filterIO.SaveBool3(FlipX, FlipY, StretchClipArt);
							
			return result;
		}
		
		public override int GetParamCount()
		{
			return 24;
		}
		
		/// <summary>
		/// The index is ignored; the call re-randomizes all settings.
		/// </summary>
		public override void SetParam(int index)
		{
			RandomValues(Settings.EFFECT_BROWSER_IMG_SIZE);
		}
		
		public override string GetParamName(int language, int index)
		{
			// Calling this re-randomizes the instance through SetParam before returning the
			// effect's name.
			SetParam(index);
			return LP.Name(language, effectType);
		}
		
		/// <summary>
		/// Scales the shadow offsets by aScale percent and saves the originals for ScaleBack. For
		/// example, ShadowX 10 at 50 gives 5, and because the cast truncates, 3 at 50 gives 1.
		/// ScaleBack has to run before the next ScaleFilter, or the saved originals are overwritten
		/// with scaled values.
		/// </summary>
		public override void ScaleFilter(float aScale, int par1)
		{
			scalefilter = aScale;
			
			orgShadowX = ShadowX;
			orgShadowY = ShadowY;
			try
			{
				if (ShadowX != 0)
					ShadowX = (int) (ShadowX * aScale / 100);
				if (ShadowY != 0)
					ShadowY = (int) (ShadowY * aScale / 100);
			}
			catch (Exception e)
			{
				MyMsgBox.ErrorBoxDev(e);
			}
		}

		public override void ScaleBack()
		{
			scalefilter = 100;

			ShadowX = orgShadowX;
			ShadowY = orgShadowY;
		}
		
		public void RandomValues(int w)
		{
			RandomValues(true, w);
		}
		
		/// <summary>
		/// With all false, the shape, the shadow settings and the shadow colour are kept, and only
		/// size, blur, background, colours and gradients change. Width is fixed at 80, and Height
		/// equals it unless StretchClipArt is already set.
		/// </summary>
		public void RandomValues(bool all, int w)
		{
			try
			{
				if (all) clipIndex = Utility.Rand(rand, clipArtItems.Count);
	        	Width = 80;
	        	Height = StretchClipArt ? 50 + 10 * Utility.Rand(rand, 6) : Width;
				Blur = Utility.Rand(rand, 41);
				
				if (all)
				{
					Shadow = (Utility.Rand(rand, 2) == 0) ? true : false;
		        	ShadowX = -20 + Utility.Rand(rand, 41);
		        	// When this draw returns 0, ShadowY gets its own offset; otherwise it copies
		        	// ShadowX, which places the shadow on the diagonal.
		        	ShadowY = (Utility.Rand(rand, 3) == 0) ? -20 + Utility.Rand(rand, 41) : ShadowX;
					Color6 = Color.Black;
		        	ShadowStrength = 20 + Utility.Rand(rand, 61);
		        	ShadowBlur = Utility.Rand(rand, 61);
				}
				
			   Background = (Utility.Rand(rand, 2) == 0) ? true : false;
			   Color1 = PMS.RandomColor(rand);
			   Color2 = PMS.RandomColor(rand);
				
			   UseGradient1 = (Utility.Rand(rand, 2) == 0) ? true : false;
			   UseGradient2 = (Utility.Rand(rand, 3) == 0) ? true : false;
			   if (UseGradient1) gradient1.RandomValues();
			   if (UseGradient2) gradient2.RandomValues();
			}
			catch (Exception e)
			{
				MyMsgBox.ErrorBoxDev(e); 
			}
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			// Draws onto a clone over the whole bitmap, so the source bitmap is left unchanged.
			Bitmap dstImg = (Bitmap)srcImg.Clone();
			Graphics g = Graphics.FromImage(dstImg);
			Draw(g, new RectangleF(0, 0, dstImg.Width, dstImg.Height));
			g.Dispose();
			g = null;
			return dstImg;
		}

		public void Draw(Graphics g, RectangleF layoutRectangle)
		{
			// In selection mode only a dashed outline is drawn, not the rendered art.
			if (effectType == EffectType.SELECTION)
			{
				DrawSelection(g, layoutRectangle);
				return;
			}
			Draw(g, layoutRectangle, null, 0);
		}

		/// <summary>
		/// Draws the path scaled into the rectangle with no rotation and no flip. Errors are
		/// reported, and the caller's smoothing mode is restored either way.
		/// </summary>
		private void DrawSelection(Graphics g, RectangleF layoutRectangle)
		{
			SmoothingMode oldSM = g.SmoothingMode;
			
			try
			{
				g.SmoothingMode = SmoothingMode.AntiAlias;
				
				GraphicsPath gp = ShapeProvider.GetGraphicsPath(clipArtItems[clipIndex].gp, layoutRectangle.X, layoutRectangle.Y, layoutRectangle.Width, layoutRectangle.Height, 0, false, false, stretchClipArt);
				g.DrawPath(Pens.White, gp);
				g.DrawPath(blackPen, gp);
				gp.Dispose();
	        	gp = null;
			}
			catch (Exception e)
			{
				MyMsgBox.ErrorBoxDev(e);
			}
			g.SmoothingMode = oldSM;			
		}
		
		/// <summary>
		/// Fills the background over the whole layout rectangle, then centres a box of Width% by
		/// Height% of it and draws the bevel there.
		/// </summary>
		public override void Draw(Graphics g, RectangleF layoutRectangle, GraphicsPath layoutGraphicsPath, float rotationAngle) {
			SmoothingMode oldSM = g.SmoothingMode;
			
			try
			{
				// the main gradient
				if (useImage1 && imgBrush1 != null)
					brush1 = imgBrush1;
				else if (useGradient1)
					brush1 = gradient1.GetGradientBrush(layoutRectangle);
				else brush1 = new SolidBrush(info.Color1);

				// Background
				if (background)
				{
					Brush brush2;
					if (useGradient2)
						brush2 = gradient2.GetGradientBrush(layoutRectangle);
					else brush2 = new SolidBrush(info.Color2);
					g.FillRectangle(brush2, layoutRectangle);
					brush2.Dispose();
				}
				
				g.SmoothingMode = SmoothingMode.AntiAlias;

				SolidBrush s = new SolidBrush(color6);

				float px = layoutRectangle.X;
				float py = layoutRectangle.Y;
				float sx = layoutRectangle.Width;
				float sy = layoutRectangle.Height;
				
				// For example, a 200x100 layout with Width 80 and Height 50 gives a 160x50 box
				// offset by 20 and 25.
				if (Width != 100)
					sx = sx * Width / 100;
				px += (layoutRectangle.Width - sx) / 2;
				if (Height != 100)
					sy = sy * Height / 100;
				py += (layoutRectangle.Height - sy) / 2;
					
				DrawBevel(g, px, py, sx, sy);

				// imgBrush1 belongs to the instance and is reused across draws, so only brushes
				// made for this call are disposed.
				if (brush1 != null && brush1 != imgBrush1)
				{
					brush1.Dispose();
					brush1 = null;
				}
				s.Dispose();
			}
			catch (Exception e)
			{
				MyMsgBox.ErrorBoxDev(e);
			}								
			
			g.SmoothingMode = oldSM;			
		}

		/// <summary>
		/// Same path that DrawSelection and DrawBevel build, but with the caller's angle and the
		/// flip flags applied.
		/// </summary>
		public GraphicsPath GetGraphicsPath(RectangleF rect, double angle)
		{
			return ShapeProvider.GetGraphicsPath(
				clipArtItems[clipIndex].gp,
				rect.X, rect.Y, rect.Width, rect.Height,
				angle,
				flipX, flipY, stretchClipArt);
			
		}
		
		/// <summary>
		/// Works in box-local bitmaps of sx by sy pixels, then paints the result at (px, py) at the
		/// end.
		/// </summary>
		private unsafe void DrawBevel(Graphics g, float px, float py, float sx, float sy)
		{
			Color color1 = Color1;
			Bitmap newBitmap;
			
			// Margin around the shape inside the box: a 160x50 box at blur 20 gives 50 / 80 =
			// 0.625. Because blur is capped at 60 here, the divisor stays at least 40.
			float factor = Math.Min(sx, sy) / (100 - Math.Min(60, blur));
			GraphicsPath gp1 = ShapeProvider.GetGraphicsPath(
				clipArtItems[clipIndex].gp,
				factor,
				factor,
				sx - 2 * factor, sy - 2 * factor,
				0,
				flipX, flipY, stretchClipArt);

			int mw = (int)sx;
			int mh = (int)sy;
			// The shadow bitmap gains shadowBlur pixels on every side, and the path is shifted by
			// the same amount so the blur has room to spread. The bitmap is then drawn at the box
			// position plus the shadow offset, minus that margin.
			if (shadow)
			{
				// Create actual image for glowing
				mw += 2 * shadowBlur;
				mh += 2 * shadowBlur;
				Bitmap glowImg = MyImage.NewImage(g, mw, mh);
	            Graphics glowGr = Graphics.FromImage(glowImg);
	
				glowGr.SmoothingMode = SmoothingMode.AntiAlias;
				
				// Stronger shadows are both more opaque and darker: strength 50 gives alpha 127
				// and grey 32, and strength 100 gives opaque black.
				int dc2 = 64 - 64 * shadowStrength / 100;
				SolidBrush brush = new SolidBrush(Color.FromArgb(255 * shadowStrength / 100, dc2, dc2, dc2));
				// draw the Clip Art
				glowGr.TranslateTransform(shadowBlur, shadowBlur);
				glowGr.FillPath(brush, gp1);
				brush.Dispose();

				glowGr.Dispose();
				glowGr = null;

				// calc some blur
	            GaussianBlur gblur = new GaussianBlur(5 + 3 * shadowBlur / 2);
	            Bitmap newImg = gblur.Apply(glowImg);
	            gblur.Dispose();
	            Utility.DisposeImage(ref glowImg);

	            // blur result
	            // Draw the Glow back into the buffered graphics
	            g.DrawImage(
	            	newImg, 
	            	new Rectangle((int)(px + shadowX - shadowBlur), (int)(py + shadowY - shadowBlur), mw, mh),
	            	0, 0,
	            	mw, mh,
	            	GraphicsUnit.Pixel);
	            Utility.DisposeImage(ref newImg);

	            // Returns to the box size for the mask and fill bitmaps.
	            mw = (int)sx;
				mh = (int)sy;
			}
			
			// alpha mask
			Bitmap drawingImg = MyImage.NewImage(g, mw, mh, Color.Black);
            // Once blurred, the white shape on black ramps from 255 deep inside to 0 outside, and
            // that ramp becomes the shading in the pixel loops.
            Graphics drawingGr = Graphics.FromImage(drawingImg);

			drawingGr.SmoothingMode = SmoothingMode.AntiAlias;
			
			// draw the Clip Art
			drawingGr.FillPath(Brushes.White, gp1);
			drawingGr.Dispose();
			drawingGr = null;
			
			gp1.Dispose();
			gp1 = null;
			
            // calc some blur
            GaussianBlur gblur2 = new GaussianBlur(blur + Math.Min(80, Math.Min(mw, mh) / 10));
            // The radius adds a tenth of the smaller side, capped at 80, to Blur: 160x50 at blur
            // 20 gives 20 + 5 = 25.
            Bitmap newImg2 = gblur2.Apply(drawingImg);
			
            // blur it result
            Utility.DisposeImage(ref drawingImg);
            
			gblur2.Dispose();
			
			// clipart drawing
			int ashadein = 224;
			newBitmap = MyImage.NewImage(g, mw, mh);
			// When gradient1 is enabled it is rendered at the bitmap size and takes precedence;
			// otherwise the image brush is tiled over a fresh bitmap. Without either, the flat
			// Color1 branch is used.
			if (useGradient1 || useImage1 && imgBrush1 != null)
			{
				Bitmap gImg = null;
				if (useGradient1) gImg = gradient1.Apply(newBitmap);
				else if (useImage1 && imgBrush1 != null)
				{
					gImg = MyImage.NewImage(g, mw, mh);
		            Graphics gIImg = Graphics.FromImage(gImg);
		            gIImg.FillRectangle(imgBrush1, 0, 0, mw, mh);
		            gIImg.Dispose();
				}
				
				// Without a fill image nothing more is drawn.
				if (gImg == null) return;
							
				// copy both images to buffer
                BitmapData gdst = gImg.LockBits(
                    new Rectangle(0, 0, mw, mh),
                    ImageLockMode.ReadOnly,
                    PixelFormat.Format32bppArgb);
              	BitmapData dst = newBitmap.LockBits(
              		new Rectangle(0, 0, mw, mh),
              		ImageLockMode.ReadWrite,
              		PixelFormat.Format32bppArgb);
                BitmapData src = newImg2.LockBits(
                    new Rectangle(0, 0, mw, mh),
                    ImageLockMode.ReadOnly,
                    PixelFormat.Format32bppArgb);
				
              	// All three bitmaps have the same width and are locked as 32-bit ARGB, so one
              	// row-padding value advances each pointer.
              	int offset = dst.Stride - mw * 4;
                byte* gsrc = (byte *)gdst.Scan0.ToPointer();
                byte* dstpix  = (byte *)dst.Scan0.ToPointer();
                byte* srcpix  = (byte *)src.Scan0.ToPointer();
                
				for (int y = 0 ; y < mh ; y++)
				{
					for (int x = 0; x < mw; ++x)
					{
						dstpix[2] = (byte)Math.Min(255, Math.Max(32, (int)srcpix[2]) * gsrc[2] / ashadein);
						dstpix[1] = (byte)Math.Min(255, Math.Max(32, (int)srcpix[1]) * gsrc[1] / ashadein);
						dstpix[0] = (byte)Math.Min(255, Math.Max(32, (int)srcpix[0]) * gsrc[0] / ashadein);
						// Output is fully opaque; the shape's edge comes from the path fill at the
						// end, not from alpha.
						dstpix[3] = (byte)255;
						
						dstpix += 4;
						srcpix += 4;
						gsrc += 4;
					}
					dstpix += offset;
					srcpix += offset;
					gsrc += offset;
				}

				gImg.UnlockBits(gdst);
				newBitmap.UnlockBits(dst);
				newImg2.UnlockBits(src);
				
				Utility.DisposeImage(ref gImg);
				Utility.DisposeImage(ref newImg2);
			}
			else
			{
              	// Lock it
              	BitmapData dst = newBitmap.LockBits(
              		new Rectangle(0, 0, mw, mh),
              		ImageLockMode.ReadWrite,
              		PixelFormat.Format32bppArgb);
                BitmapData src = newImg2.LockBits(
                    new Rectangle(0, 0, mw, mh),
                    ImageLockMode.ReadOnly,
                    PixelFormat.Format32bppArgb);
				
              	int offset = dst.Stride - mw * 4;
                byte* dstpix  = (byte *)dst.Scan0.ToPointer();
                byte* srcpix  = (byte *)src.Scan0.ToPointer();
                
                // Same floor of 32 as the gradient branch, multiplied by the flat Color1 instead
                // of a fill image.
                int i = 32;
				for (int y = 0 ; y < mw ; y++)
				{
					for (int x = 0; x < mh; ++x)
					{
						dstpix[2] = (byte)Math.Min(255, Math.Max(i, srcpix[2]) * color1.R / ashadein);
						dstpix[1] = (byte)Math.Min(255, Math.Max(i, srcpix[1]) * color1.G / ashadein);
						dstpix[0] = (byte)Math.Min(255, Math.Max(i, srcpix[0]) * color1.B / ashadein);
						dstpix[3] = (byte)255;
						
						dstpix += 4;
						srcpix += 4;
					}
					dstpix += offset;
					srcpix += offset;
				}

				newBitmap.UnlockBits(dst);
				newImg2.UnlockBits(src);
				
				Utility.DisposeImage(ref newImg2);
			}				
			
			// A TextureBrush tiles from the Graphics origin. Translating by (px, py) before the
			// fill puts the bitmap's corner at the box corner, and the reverse translate restores
			// the caller's transform.
			TextureBrush drawingBrush = new TextureBrush(newBitmap);
			
			g.SmoothingMode = SmoothingMode.AntiAlias;
			g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			// Same size as the mask path but placed factor further right and factor/4 lower. The
			// left and top edges therefore fall deeper inside the blurred mask than the right and
			// bottom, so one side is shaded brighter.
			GraphicsPath gp2 = ShapeProvider.GetGraphicsPath(
				clipArtItems[clipIndex].gp,
				factor * 2,
				factor + factor / 4,
				sx - 2 * factor, sy - 2 * factor,
				0,
				flipX, flipY, stretchClipArt);
			g.TranslateTransform(px, py);
			g.FillPath(drawingBrush, gp2);
			g.TranslateTransform(-px, -py);
			gp2.Dispose();
			gp2 = null;
			
			drawingBrush.Dispose();
		}
	}
}
