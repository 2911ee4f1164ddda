/*
 * Builds a decorated poster on a canvas 1.5 times the size of the source. A gradient background
 * gets black vertical bars, and those bars are then swapped for a second gradient through a black
 * color key. A light-blue border and two yellow star shapes go on top. The source is set into a
 * centred ellipse with a yellow outline. A white outer frame is added, and the result goes through
 * `ApplyBrush`. Images and pens are disposed as soon as each step is done.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using FotoviewLibrary;
namespace PopArtLibrary
{
	public class Whisky6 : Filter
	{
		public override void Init()
		{
			effectType = EffectType.Whisky6;
			
			info = new FilterInfo(effectType, false,false, true);
		}
		public override IFilter Clone()
		{
			return info.Clone(new Whisky6());
		}
		
		public Whisky6()
		{
			Init();
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			Bitmap resImg = MyImage.NewImage(srcImg, srcImg.Width*3/2, srcImg.Height*3/2);
			Graphics graph = Graphics.FromImage(resImg);
			graph.Clear(Color.White);
			
			MCGradient mg = new MCGradient();
			mg.Open(5);
			mg.Draw(graph, new RectangleF(0,0,resImg.Width, resImg.Height));
			
			// Prerusena vertikalni cerna cara
			
			int width = resImg.Width / 9;
			for(int i = 0; i < 4; i++)
			{
				graph.FillRectangle(Brushes.Black, (2*i+1) * width, 0, width, resImg.Height);
			}
			graph.Dispose();
			graph = null;
			
			
			// Maska
			
			Bitmap maskImg = (Bitmap)resImg.Clone();
			graph = Graphics.FromImage(maskImg);
			mg.Open(6);
			mg.Draw(graph, new RectangleF(0,0,maskImg.Width, maskImg.Height));
			
			ImageAttributes ia = new ImageAttributes();
			// Black is keyed out, so the bars show gradient 6 from `maskImg` and everything else
			// shows gradient 5.
			ia.SetColorKey(Color.Black,Color.Black);
			graph.DrawImage(resImg, new Rectangle(0,0,maskImg.Width, maskImg.Height), 0,0,maskImg.Width, maskImg.Height, GraphicsUnit.Pixel, ia);
			Utility.DisposeImage(ref resImg);
			ia.Dispose();
			ia = null;
			
			// Ram
			
			width = Math.Max(1, Math.Min(srcImg.Width, srcImg.Height) / 100);
			
			int x = maskImg.Width / 36;
			int y = x;
			
			int oWidth = maskImg.Width - 2*x;
			int oHeight = maskImg.Height - 2*y;
			
			Pen pen = new Pen(Color.FromArgb(116,220,255), width);
			graph.DrawRectangle(pen, x, y, oWidth, oHeight);
			pen.Dispose();
			
			 
			// Hviezdy
			Shape star = new Shape();
			star.Open(45);
			star.BorderWidth = width;
			star.Color1 = star.Color2 = star.BorderColor = Color.Yellow;
			// Both stars extend 5 percent past every canvas edge. The first rectangle is also
			// grown by the border width plus 2 on each side.
			star.Draw(graph, new RectangleF(- maskImg.Width/20 - width - 2,- maskImg.Height/20 - width - 2, maskImg.Width * 1.1f + 2*width + 4, maskImg.Height * 1.1f + 2*width + 4));
			star.Open(45);
			star.BorderWidth = width;
			star.Draw(graph, new RectangleF(- maskImg.Width/20,- maskImg.Height/20, maskImg.Width *1.1f, maskImg.Height * 1.1f));
			star.Dispose();
			
			// 3/18 of the 1.5x canvas is a quarter of the source size, so an image-sized box
			// placed here is centred.
			x = maskImg.Width * 3/18;
			y = maskImg.Height * 3/18;
			
			int fWidth = srcImg.Width;
			int fHeight = srcImg.Height;
			
			Bitmap renderImg = (Bitmap)srcImg.Clone();
			Graphics gRender = Graphics.FromImage(renderImg);
			// `renderImg` first takes the canvas area under where it will sit. The ellipse filled
			// with the source texture then covers it, so the corners outside the ellipse blend
			// into the background.
			gRender.DrawImage(maskImg, new Rectangle(0, 0, fWidth, fHeight), x,y, fWidth, fHeight, GraphicsUnit.Pixel);
			gRender.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			TextureBrush tb = new TextureBrush(srcImg);
			gRender.FillEllipse(tb, 0,0, fWidth, fHeight);
			tb.Dispose();
			gRender.Dispose();
			gRender = null;

			graph.DrawImage(renderImg, new Rectangle(x,y, fWidth, fHeight),0,0,fWidth, fHeight, GraphicsUnit.Pixel);
			
			// Ram ellipse
			
			pen = new Pen(Color.Yellow, width);
			graph.DrawEllipse(pen,x,y, fWidth, fHeight);
			pen.Dispose();
			
			Utility.DisposeImage(ref renderImg);
			
			graph.Dispose();
			graph = null;
			
			// The white outer frame is 5 percent of the source's shorter side on each edge.
			width = Math.Min(srcImg.Width, srcImg.Height) / 20;
			OutsideFrame of = new OutsideFrame(width, width,Color.White);
			renderImg = of.Apply(maskImg);
			of.Dispose();
			of = null;
			
			Utility.DisposeImage(ref maskImg);
			
			return ApplyBrush(srcImg, renderImg);
		}
		
		
		
	}
}
