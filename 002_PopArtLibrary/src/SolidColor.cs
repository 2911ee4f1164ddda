/*
 * Fills an image, or a rectangle or path in a Graphics, with one of three brushes: a texture brush
 * from a loaded image, a solid brush of the foreground color, or a hatch brush of foreground on
 * background. Opacity is folded into the alpha of both colors. The color, fill style and opacity
 * setters rebuild the affected brushes at once, so Draw only needs to recreate them after Dispose
 * has cleared them. Open and Save turn the settings into and out of a separator-joined string, and
 * the copy constructor rebuilds the same state, reloading the image by its name.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using FotoviewLibrary;

namespace PopArtLibrary
{
    /// <summary>
    /// Summary description for SolidColor.
    /// </summary>
    public class SolidColor : Filter
    {
        /// <summary>
        /// Once Opacity or the color setters have run, these colors carry the alpha taken from
        /// opacity, not the alpha passed in.
        /// </summary>
        Color foreColor, backColor;
        HatchStyle hatchStyle;
        bool solid;
        /// <summary>
        /// Built from the colors and rebuilt whenever they change; Dispose releases them and Draw
        /// recreates them if needed.
        /// </summary>
        SolidBrush solidBrush;
        HatchBrush hatchBrush;

        bool useImage; // use image instead of forecolor/solidcolor
        /// <summary>
        /// The loaded image and the texture brush the Image setter builds from it; imgBrush stays
        /// null until an image loads.
        /// </summary>
        Bitmap image;
        TextureBrush imgBrush;

        /// <summary>
        /// Initialize the various components of this class
        /// </summary>
        override public void Init()
        {
            effectType = EffectType.SolidColor;

            foreColor = Color.Black;
            backColor = Color.White;
            hatchStyle = HatchStyle.BackwardDiagonal;
            UseImage = false;
            // Going through the Opacity setter applies alpha to the default colors and builds both
            // brushes, so a fresh object can draw at once.
            Opacity = 100;
            Solid = true;
        }

        public override FotoviewLibrary.IFilter Clone()
        {
            return new SolidColor(this);
        }

        public override void Open(string file)
        {
            // Init resets colors, style and flags but not imageName, which keeps its current value
            // when the string has only five fields.
            Init();

            string[] arg = filterIO.Split(file);
            int index = 0;
            // Fields are read in the order Save writes them; fewer than five fields, or an
            // unparsable number or flag, throws out of Open.
            foreColor = filterIO.StringToColor(arg[index++]);
            backColor = filterIO.StringToColor(arg[index++]);
            hatchStyle = MyGraphics.GetHatchStyle(arg[index++]);
            // The raw field is set here, and alpha is applied by the Opacity assignment at the
            // end, once both colors are known.
            opacity = Int32.Parse(arg[index++]);
            Solid = Boolean.Parse(arg[index++]);
            if (index < arg.Length)
                imageName = arg[index++];
            // Loading the image turns useImage on, but a stored flag read next overrides it.
            if (imageName.Length != 0)
                Image = imageName;
            if (index < arg.Length)
                UseImage = Boolean.Parse(arg[index++]);

            // Reapplies alpha to the colors read above and rebuilds the brushes, for values from 0
            // to 100.
            Opacity = opacity;
        }

        public override string Save()
        {
            // Written as fore and back colors, hatch style name, opacity and solid flag, image
            // name and use-image flag, the order Open reads them back; an empty image name still
            // takes its field.
            string res =
                filterIO.SaveColor2(ForeColor, BackColor) +
                filterIO.SEPERATOR +
                Enum.GetName(typeof(HatchStyle), hatchStyle) +
                filterIO.SEPERATOR +

                filterIO.SaveInt1Bool1(Opacity, Solid) +
                filterIO.SEPERATOR +


                // the image
                imageName + 
                filterIO.SEPERATOR +
                filterIO.SaveBool1(UseImage); // use the image?
            return res;
        }


        /// <summary>
        /// Construct a new SolidColor object
        /// </summary>
        public SolidColor()
        {
            Init();
        }

        /// <summary>
        /// Construct a new SolidColor object with the given foreground and background colors and fill style
        /// </summary>
        /// <param name="aForeColor">Foreground color</param>
        /// <param name="aBackColor">Background color</param>
        /// <param name="aHatchStyle">Fill style</param>
        public SolidColor(Color aForeColor, Color aBackColor, HatchStyle aHatchStyle, int aOpacity, bool aSolid)
        {
            Init();

            // The colors are stored raw and get their alpha from the Opacity assignment next,
            // which also rebuilds both brushes; an opacity outside 0 to 100 is ignored and leaves
            // the brushes built in Init.
            foreColor = aForeColor;
            backColor = aBackColor;
            hatchStyle = aHatchStyle;
            Opacity = aOpacity;
            Solid = aSolid;
        }


        /// <summary>
        /// Open "SolidColor" filter from file
        /// </summary>
        public SolidColor(string file)
        {
            Init();
            Open(file);
        }

        private string imageName = ""; // name of the image
        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="solidColor"></param>
        public SolidColor(SolidColor solidColor)
        {
            // Assigning Image reloads the file by name and sets useImage, which the source's
            // UseImage then overrides; the final Opacity assignment reapplies alpha and rebuilds
            // the brushes.
            Init();

            foreColor = solidColor.ForeColor;
            backColor = solidColor.BackColor;
            hatchStyle = solidColor.hatchStyle;
            opacity = solidColor.Opacity;
            Solid = solidColor.Solid;
            imageName = solidColor.Image;
            if (imageName.Length != 0)
                Image = imageName;
            UseImage = solidColor.UseImage;

            Opacity = opacity;
        }


        /// <summary>
        /// Set the foreground color
        /// </summary>
        public Color ForeColor
        {
            get { return foreColor; }
            set
            {
                // Only the RGB of value is kept, and alpha always comes from the current opacity;
                // both brushes are rebuilt because the hatch brush also uses the foreground.
                foreColor = Color.FromArgb(
                    MyGraphics.GetAlpha(opacity),
                    value.R, value.G, value.B);
                CreateSolidBrush();
                CreateHatchBrush();
            }
        }

        /// <summary>
        /// Set the background color
        /// </summary>
        public Color BackColor
        {
            get { return backColor; }
            set
            {
                // As in ForeColor, alpha comes from opacity and both brushes are rebuilt, though
                // only the hatch brush uses the background.
                backColor = Color.FromArgb(
                    MyGraphics.GetAlpha(opacity),
                    value.R, value.G, value.B);
                CreateSolidBrush();
                CreateHatchBrush();
            }
        }

        /// <summary>
        /// use solid brush instead of hatch brush
        /// </summary>
        public bool Solid
        {
            get { return solid; }
            set
            {
                // Only picks between the solid and hatch brush in Draw; no brush is rebuilt.
                solid = value;
            }
        }




        /// <summary>
        /// Set the fill style
        /// </summary>
        public HatchStyle FillStyle
        {
            get { return hatchStyle; }
            set
            {
                hatchStyle = value;
                // Only the hatch brush depends on the style.
                CreateHatchBrush();
            }
        }


        private void CreateSolidBrush()
        {
            // The old brush is disposed before it is replaced.
            if (solidBrush != null)
            {
                solidBrush.Dispose();
            }
            solidBrush = new SolidBrush(foreColor);

        }

        private void CreateHatchBrush()
        {
            if (hatchBrush != null)
            {
                hatchBrush.Dispose();
            }
            hatchBrush = new HatchBrush(
                hatchStyle,
                foreColor,
                backColor);
        }





        /// <summary>
        /// Use the image instead of the colors.
        /// </summary>
        public bool UseImage
        {
            get { return useImage; }
            set
            {
                useImage = value;
            }
        }

        /// <summary>
        /// Load an image from file.
        /// </summary>
        public string Image
        {
            get { return imageName; }
            set
            {
                try
                {
                    // The previous image is passed to Utility.DisposeImage before the new file is
                    // loaded.
                    Utility.DisposeImage(ref image);

                    image = MyImage.FromFile(value);
                    // When loading gives null, the name, brush and flag stay as they were.
                    if (image != null)
                    {
                        if (imgBrush != null) imgBrush.Dispose();

                        imgBrush = new TextureBrush(image);
                        imageName = value;
                        useImage = true;
                    }
                }
                catch
                {
                    // Any failure drops the texture brush and clears the name and flag, so Draw
                    // falls back to the color brushes.
                    if (imgBrush != null)
                    {
                        imgBrush.Dispose();
                        imgBrush = null;
                    }
                    imageName = "";
                    useImage = false;
                }
            }
        }

        /// <summary>
        /// opacity
        /// </summary>
        public int Opacity
        {
            get { return opacity; }
            set
            {
                // Values outside 0 to 100 are ignored without error; reassigning both colors
                // through their setters applies the new alpha and rebuilds the brushes.
                if (value >= 0 && value <= 100)
                {
                    opacity = value;
                    ForeColor = foreColor;
                    BackColor = backColor;
                }
            }
        }




        /// <summary>
        /// Dispose of the SolidColor object.
        /// </summary>
        public override void Dispose()
        {
            // Releases the two color brushes and nulls them so Draw can recreate them later.
            if (solidBrush != null)
            {
                solidBrush.Dispose();
                solidBrush = null;
            }
            if (hatchBrush != null)
            {
                hatchBrush.Dispose();
                hatchBrush = null;
            }
        }

        /// <summary>
        /// Apply a solid color over an image
        /// </summary>
        /// <param name="srcImg">Source image</param>
        /// <returns>Destination image</returns>
        public override Bitmap Apply(Bitmap srcImg)
        {
            // The fill is drawn on a clone of the source, which is returned; with no path passed,
            // the whole image rectangle is filled.
            Bitmap destImg = (Bitmap)srcImg.Clone();
            Graphics g = Graphics.FromImage(destImg);

            this.Draw(g, new RectangleF(0, 0, destImg.Width, destImg.Height), null, 0);
            g.Dispose();
            g = null;

            return destImg;
        }

        /// <summary>
        /// Paint the fill to a graphics object
        /// </summary>
        /// <param name="g">Graphics object to paint to</param>
        /// <param name="layoutRectangle">Rectangle describing where the object will be painted</param>
        public override void Draw(Graphics g, RectangleF layoutRectangle, GraphicsPath layoutGraphicsPath, float rotationAngle)
        {
            try
            {
                Brush brush = null;

                // The image brush wins when it is enabled and loaded; otherwise Solid picks the
                // solid or hatch brush, which is created here if Dispose cleared it.
                if (useImage && imgBrush != null)
                {
                    brush = imgBrush;
                }
                else if (solid)
                {
                    if (solidBrush == null)
                        CreateSolidBrush();

                    brush = solidBrush;
                }
                else
                {
                    if (hatchBrush == null)
                        CreateHatchBrush();

                    brush = hatchBrush;
                }

                if (brush == null)
                    return;

                // A given path limits the fill to its shape; otherwise the rectangle is filled.
                if (layoutGraphicsPath == null)
                    g.FillRectangle(brush, layoutRectangle);
                else
                    g.FillPath(brush, layoutGraphicsPath);
            }
            catch (Exception ex)
            {
                // Drawing errors are caught and passed to MyMsgBox.ErrorBoxDev instead of
                // propagating.
                MyMsgBox.ErrorBoxDev(ex);
            }
        }
    }
}
