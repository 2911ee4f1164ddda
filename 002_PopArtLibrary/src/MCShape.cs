/*
 * Renders a pattern of repeated shapes over an image, using a palette of up to twenty colors, and
 * keeps its settings as '#'-separated text. Settings come from Init, from a preset or saved string
 * through Open, from random generation in RandomValues, or from copying another instance; Save
 * writes them back in the order Open reads them. Apply clones the source bitmap, lets Draw paint
 * into the clone, then hands both bitmaps to the base ApplyBrush. Draw has one branch for each
 * whole-area type (star, pies, sunburst, nested circles or rectangles, radiating circles, stripes)
 * and otherwise tiles a grid of cells, cycling through the first ColorCount palette entries. The
 * Opacity setter writes its alpha into every palette entry, the background color and the pen
 * colors, so colors set before it are re-tinted.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using FotoviewLibrary;

namespace PopArtLibrary
{
    #region MCShape

    public class MCShape : Filter
    {
        /// <summary>
        /// Backing field of Type; Method looks it up in SHAPE_TYPE and Draw branches on it.
        /// </summary>
        public ShapeType shapeType = ShapeType.Star;
        public static int MIN_COLORS = 2;
        public static int MAX_COLORS = 20;
        /// <summary>
        /// Upper bound the TotCount setter clamps to.
        /// </summary>
        public static int MAX_COUNT = 100;
        /// <summary>
        /// Order matters here. Method returns the position of the current type in this list.
        /// RandomValues treats the first eight entries (Star through LM) as whole-area types that
        /// get no outline and full size. Kaleidoscope mode draws only from the leading entries.
        /// </summary>
        public ShapeType[] SHAPE_TYPE = new ShapeType[] {ShapeType.Star, ShapeType.Pie, ShapeType.PerspectiveSunburst, ShapeType.Circle, 
                                                         ShapeType.Rectangles, ShapeType.RectangleClip, ShapeType.RadiationsSuperimposed, ShapeType.LM,
                                                         ShapeType.ColorBlob, ShapeType.SwatchesMS1, ShapeType.Swatches, ShapeType.SwatchesMS,
                                                         ShapeType.SwatchesMS2, ShapeType.SwatchesMS3, ShapeType.SwatchesMS4, ShapeType.SwatchesMS5,
                                                         ShapeType.XDots, ShapeType.XLines, ShapeType.XThick, ShapeType.Pinwheel,
                                                         ShapeType.Diamonds, ShapeType.Spiral, ShapeType.ConcentricCirclesSuperimposed, ShapeType.Radiations,
                                                         ShapeType.LMHex, ShapeType.Dog, ShapeType.Twirl, ShapeType.House,
                                                         ShapeType.EdgyFlower, ShapeType.FlowBar, ShapeType.OcelliSlash, ShapeType.PinwheelSmooth,
                                                         ShapeType.Motif113, ShapeType.Motif114, ShapeType.Motif41, ShapeType.Motif42,
                                                         ShapeType.Motif43, ShapeType.Motif44, ShapeType.Motif45, ShapeType.Motif46,
                                                         ShapeType.Motif47, ShapeType.Motif48, ShapeType.Motif49, ShapeType.Motif50,
                                                         ShapeType.Motif51, ShapeType.Motif52, ShapeType.Motif53, ShapeType.Motif54,
                                                         ShapeType.Motif55, ShapeType.Motif117, ShapeType.Motif56, ShapeType.Motif57,
                                                         ShapeType.Motif58, ShapeType.Motif59, ShapeType.Motif60, ShapeType.Motif61,
                                                         ShapeType.Motif62, ShapeType.Motif63, ShapeType.Motif64, ShapeType.Motif65,
                                                         ShapeType.Motif66, ShapeType.Motif67, ShapeType.Motif150, ShapeType.Motif68,
                                                         ShapeType.Motif69, ShapeType.Motif115, ShapeType.Motif116, ShapeType.Motif70,
                                                         ShapeType.Motif71, ShapeType.Motif72, ShapeType.Motif73, ShapeType.Motif74,
                                                         ShapeType.Motif75, ShapeType.Motif76, ShapeType.Motif77, ShapeType.Motif78,
                                                         ShapeType.Motif79, ShapeType.Motif80, ShapeType.Motif34, ShapeType.Motif103,
                                                         ShapeType.Motif104, ShapeType.Motif105, ShapeType.Motif106, ShapeType.Motif107,
                                                         ShapeType.Motif108, ShapeType.Motif109, ShapeType.Motif110, ShapeType.Motif111,
                                                         ShapeType.Motif112};
        /// <summary>
        /// Palette of MAX_COLORS entries whose alpha comes from GetAlpha. Draw uses indices
        /// 0..ColorCount-1 in rotation, and several branches also clear the surface with entry 0
        /// when opacity is 100.
        /// </summary>
        public Color[] COLORS = new Color[MAX_COLORS];
        /// <summary>
        /// count is the number of rings, slices, stripes or grid divisions; colorcount is the point
        /// where Draw's color index wraps back to zero.
        /// </summary>
        private int count, colorcount;
        private bool curve; 
        /// <summary>
        /// width and height are the percentages (0..100) of a grid cell that a shape occupies;
        /// angle is in degrees.
        /// </summary>
        private int width, height, angle;
        /// <summary>
        /// border enables outlines drawn with brushPen. Draw ignores a cleared fill unless an
        /// outline is actually drawn, because it fills whenever border is off or BorderWidth is
        /// zero.
        /// </summary>
        private bool border, fill;       
        /// <summary>
        /// Outline pen and gap color. BorderWidth, BorderColor and GapColor read and write it
        /// directly, and Save appends its own serialized form last.
        /// </summary>
        public FotoviewLibrary.BrushPen brushPen = new FotoviewLibrary.BrushPen(Color.Black, Color.White, 2.0f, false);   
        /// <summary>
        /// fillOut adds one extra column and row so partial cells reach the right and bottom edges;
        /// background makes Draw paint Color3 over the layout area first.
        /// </summary>
        private bool antialias, fillOut, background;
        /// <summary>
        /// Negated angle in radians, kept in step with angle by the Angle setter; Star and
        /// RadiationsSuperimposed use it.
        /// </summary>
        private double radangle;
        /// <summary>
        /// When set, the grid gets an extra column starting one cell to the left, and even rows
        /// move left by half a cell, which staggers the layout.
        /// </summary>
        private bool shift;
        /// <summary>
        /// Built-in presets, one '#'-separated settings string each, in the token layout Open
        /// parses; PresetCount returns their number.
        /// </summary>
        private String[] preset = new String[] {"248,102,19#244,98,173#32,143,255#206,207,18#255,0,0#255,255,0#154,103,20#100,100,150#205,233,146#97,46,147#0,128,0#218,161,239#191,174,5#142,160,4#233,186,178#53,99,252#123,166,123#233,138,100#228,179,14#107,140,235#24#18#65#65#False#11#0#100#3#0#False#False#255,255,255#187,178,5",
                                                "53,52,153#149,114,50#224,217,155#207,115,62#144,80,245#163,20,144#154,110,84#223,158,108#157,19,16#241,167,14#248,157,1#3,139,139#65,255,91#8,187,231#188,9,31#170,203,169#23,93,3#210,36,77#129,86,150#44,247,95#70#8#80#80#False#10#90#100#0#0#False#True#0,23,99#191,188,214",
                                                "255,0,0#255,128,0#128,64,0#255,255,0#0,164,0#128,255,0#247,42,50#186,39,225#126,41,207#232,5,65#124,240,118#120,64,177#206,218,24#144,184,171#215,213,60#45,78,101#233,37,72#185,159,55#62,18,177#253,16,213#14#24#67#67#False#6#90#100#1#0#True#False#162,76,161#92,97,191",
                                                "0,128,164#0,128,164#32,32,32#32,32,32#0,128,164#0,128,164#0,200,0#0,200,0#255,255,255#0,200,0#0,200,0#120,64,177#206,218,24#144,184,171#215,213,60#45,78,101#233,37,72#185,159,55#62,18,177#253,16,213#14#44#67#67#False#11#90#100#1#0#True#False#162,76,161#92,97,191",
                                                "255,255,255#255,255,255#255,0,0#255,255,255#255,255,255#0,128,0#255,255,255#255,255,255#255,255,0#255,255,255#255,255,255#0,128,255#206,218,24#144,184,171#215,213,60#45,78,101#233,37,72#185,159,55#62,18,177#253,16,213#14#46#67#67#False#12#90#100#1#0#True#False#162,76,161#92,97,191",
                                                "142,155,255#0,53,155#156,51,255#255,255,0#255,0,0#255,128,255#158,204,56#255,255,128#135,94,38#255,128,0#255,255,0#255,0,0#255,49,156#192,192,192#255,49,156#0,0,255#190,1,0#255,128,0#255,202,0#96,96,96#14#20#65#70#True#20#90#100#0#0#False#False#170,41,1#187,33,247",
                                                "255,0,0#255,255,255#0,0,255#255,128,0#215,13,47#89,128,189#33,34,112#55,71,23#198,233,11#222,61,73#54,243,179#142,184,208#74,175,21#206,45,105#121,156,99#208,95,143#199,93,44#100,37,147#229,106,159#229,94,72#14#9#67#67#False#4#0#100#1#0#True#False#162,76,161#92,97,191",
                                                "154,155,126#161,2,22#230,153,127#244,21,1#98,176,48#64,38,121#61,110,230#59,207,99#164,68,199#110,95,116#132,233,186#70,88,99#130,104,35#46,20,109#195,160,37#238,118,216#182,163,202#4,155,95#48,94,204#26,253,189#1#15#100#100#True#4#0#100#0#0#False#False#227,240,126#216,206,22",
                                                "205,37,200#154,154,112#121,7,194#134,86,202#23,190,222#251,129,140#224,27,158#170,67,62#250,56,66#248,210,162#213,180,73#161,5,40#200,111,44#36,94,11#73,19,224#156,0,48#156,213,132#131,175,134#142,35,225#138,160,97#24#12#88#88#False#11#0#100#0#0#True#True#208,5,16#143,162,45",
                                                "50,91,144#116,221,176#197,81,57#141,197,250#83,184,137#157,203,210#72,49,197#71,10,254#168,21,11#104,4,127#73,115,245#252,222,80#134,106,92#223,43,34#78,55,183#163,138,66#142,243,129#131,180,162#108,235,80#145,204,200#24#8#88#88#True#4#0#100#0#0#False#True#144,77,85#253,211,49"};
         
        #region others

        /// <summary>
        /// Resets every setting to its default. The palette is assigned before Opacity because the
        /// Opacity setter rewrites the alpha of all palette entries and of the pen colors of the
        /// brushPen created here.
        /// </summary>
        public override void Init()
        {
            effectType = EffectType.HREffectsJohnMaeda;
            // The default palette runs through the hues from red at index 0 to blue at index 7,
            // mirrors back to red at index 14, then rises again to cyan at index 19.
            COLORS[0] = COLORS[14] = Color.FromArgb(255, 0, 0);
            COLORS[1] = COLORS[13] = COLORS[15] = Color.FromArgb(255, 128, 0);
            COLORS[2] = COLORS[12] = COLORS[16] = Color.FromArgb(255, 255, 0);
            COLORS[3] = COLORS[11] = COLORS[17] = Color.FromArgb(128, 255, 0);
            COLORS[4] = COLORS[10] = COLORS[18] = Color.FromArgb(0, 255, 128);
            COLORS[5] = COLORS[9] = COLORS[19] = Color.FromArgb(0, 255, 255);
            COLORS[6] = COLORS[8] = Color.FromArgb(0, 128, 255);
            COLORS[7] = Color.FromArgb(0, 0, 255);
            Type = ShapeType.Motif67;
            TotCount = 20;
            ColorCount = 4;
            Curve = false;
            Width = 100;
            Height = 100;
            Angle = 0;
            Border = false;
            // Releases the pen built by the field initializer before replacing it with a fresh
            // black/white pen of width 2.
            brushPen.Dispose();
            brushPen = new FotoviewLibrary.BrushPen(Color.Black, Color.White, 2.0f, false);
            Fill = true;
            Antialias = true;
            FillOut = true;
            Opacity = 100;
            Background = true;
            // These fields are set directly, bypassing the setters; angle is already 0 from Angle
            // = 0 above, so radangle = 0 matches it.
            shift = false;
            radangle = 0;
        }

        /// <summary>
        /// Copies through the copy constructor, which gives the new filter a clone of brushPen
        /// instead of the same pen.
        /// </summary>
        public override IFilter Clone()
        {
            return new MCShape(this);
        }

        public override Int32 PresetCount()
        {
            return preset.Length;
        }

        /// <summary>
        /// Loads preset number index. An out-of-range index or a malformed preset is reported
        /// through MyMsgBox.ErrorBoxDev instead of being thrown, and any fields parsed before the
        /// failure keep their new values.
        /// </summary>
        public override void Open(Int32 index)
        {
            try
            {
                Open(preset[index]);
            }
            catch (Exception e)
            {
                MyMsgBox.ErrorBoxDev(e);
            }
        }

        /// <summary>
        /// Reads tokens strictly in order through i: 20 palette colors, the shape type as a
        /// ShapeProvider integer, TotCount, Width, Height, Curve, ColorCount, Angle, Opacity,
        /// border width, dash style, Border, Background, Color3 and BorderColor. A missing or
        /// malformed required token throws to the caller. Shift and the pen string are optional
        /// trailing tokens; when they are absent the current values stay.
        /// </summary>
        public override void Open(String file)
        {
            String[] tokens = file.Split('#');
            int i = 0;
            for (int k = 0; k < MAX_COLORS; k++)
            {
                COLORS[k] = filterIO.StringToColor(tokens[i++]);
            }
            // The type is stored as an integer and mapped through ShapeProvider, matching
            // ShapeTypeToInt in Save.
            Type = ShapeProvider.IntToShapeType(int.Parse(tokens[i++]));
            TotCount = int.Parse(tokens[i++]);      // 20
            Width = int.Parse(tokens[i++]);         // 100
            Height = int.Parse(tokens[i++]);        // 100
            Curve = bool.Parse(tokens[i++]);        // false
            ColorCount = int.Parse(tokens[i++]);    // 4
            Angle = int.Parse(tokens[i++]);         // 0
            // Opacity is read after the palette, so its setter stamps the alpha onto the colors
            // read above. Color3 and BorderColor, read later, get the same alpha through their own
            // setters.
            Opacity = int.Parse(tokens[i++]);       // 100
            BorderWidth = int.Parse(tokens[i++]);
            // The integer token is cast straight to the DashStyle enumeration.
            brushPen.pen.DashStyle = (DashStyle)int.Parse(tokens[i++]);   // 0
            Border = bool.Parse(tokens[i++]);       // false
            Background = bool.Parse(tokens[i++]);   // true
            Color3 = filterIO.StringToColor(tokens[i++]);
            BorderColor = filterIO.StringToColor(tokens[i++]);
            // Parse errors in the optional tokens are reported but do not stop loading.
            try
            {
                if (i < tokens.Length)
                {
                    Shift = bool.Parse(tokens[i++]);        // false
                }
            }
            catch (Exception e)
            {
                MyMsgBox.ErrorBoxDev(e);
            }
            try
            {
                if (i < tokens.Length)
                {
                    brushPen.BrushPenIO(false, tokens[i++]);
                }
            }
            catch (Exception e)
            {
                MyMsgBox.ErrorBoxDev(e);
            }
        }

        /// <summary>
        /// Builds the settings string by concatenation with '#' separators, grouping the values in
        /// the order Open reads them. The slot Open reads as dash style is written as the constant
        /// 0, and BorderWidth is truncated to an integer.
        /// </summary>
        public override String Save()
        {
            FilterIO io = new FilterIO('#');
            String file = "";
            for (int k = 0; k < MAX_COLORS; k++)
            {
                file += io.SaveColor1(COLORS[k]) + io.SEPERATOR;
            }
            file += io.SaveInt4Bool1(ShapeProvider.ShapeTypeToInt(Type), TotCount, Width, Height, Curve) + io.SEPERATOR;
            file += io.SaveInt3(ColorCount, Angle, Opacity) + io.SEPERATOR;
            file += io.SaveInt2Bool2((int)BorderWidth, 0, Border, Background) + io.SEPERATOR;
            file += io.SaveColor2(Color3, BorderColor) + io.SEPERATOR;
            file += io.SaveBool1(Shift) + io.SEPERATOR;
            // The pen's serialized text goes last, matching the final optional token that Open
            // passes to BrushPenIO.
            file += brushPen.BrushPenIO(true, "");
            return file;
        }

        /// <summary>
        /// Fixed number of parameter variants offered; SetParam ignores which one is requested.
        /// </summary>
        public override int GetParamCount()
        {
            return 60;
        }

        /// <summary>
        /// Each index produces a new random setting sized for the effect browser's image width,
        /// with the background forced on.
        /// </summary>
        public override void SetParam(int index)
        {
            RandomValues(Settings.EFFECT_BROWSER_IMG_SIZE, false);            
            Background = true;
        }

        /// <summary>
        /// Values saved by ScaleFilter and restored by ScaleBack. Each ScaleFilter call overwrites
        /// them, so calls must alternate.
        /// </summary>
        private float orgBorderWidth;
        private int orgCount;
        /// <summary>
        /// Temporarily adapts the filter to a scale given in percent. BorderWidth 3 at aScale 50
        /// becomes (int)1.5 = 1, and a zero border width is left alone. A nonzero par1 caps the
        /// shape count for types that ShapeProvider.IsShape accepts.
        /// </summary>
        public override void ScaleFilter(float aScale, int par1)
        {
            orgBorderWidth = BorderWidth;
            orgCount = TotCount;
            if (BorderWidth != 0)
            {
                BorderWidth = (int)(BorderWidth * aScale / 100);
            }
            if (par1 != 0 && ShapeProvider.IsShape(Type))
            {
                TotCount = Math.Min(par1, TotCount);
            }
        }

        /// <summary>
        /// Restores the values saved by the last ScaleFilter. Without an earlier ScaleFilter call,
        /// the saved values are still 0, so BorderWidth becomes 0 and TotCount clamps to 1.
        /// </summary>
        public override void ScaleBack()
        {
            BorderWidth = orgBorderWidth;
            TotCount = orgCount;
        }

        #endregion

        #region constructor

        /// <summary>
        /// New instances start from the defaults and then get random settings from RandomValues
        /// with no image width.
        /// </summary>
        public MCShape()
        {
            Init();
            RandomValues(0, false);
        }

        /// <summary>
        /// Builds from a settings string. Init first supplies values for the optional tokens Open
        /// may not find.
        /// </summary>
        public MCShape(String file)
        {
            Init();
            Open(file);
        }

        /// <summary>
        /// Copies every setting from mcShape. The palette is copied with its alpha unchanged.
        /// Opacity is assigned afterwards, so its setter re-applies the alpha to the palette,
        /// Color3 and the pen colors. brushPen is replaced by a clone of the source pen instead of
        /// the same reference.
        /// </summary>
        public MCShape(MCShape mcShape)
        {
            Init();
            for (int i = 0; i < MAX_COLORS; i++)
            {
                COLORS[i] = mcShape.COLORS[i];
            }
            Type = mcShape.Type;
            TotCount = mcShape.TotCount;
            ColorCount = mcShape.ColorCount;
            Curve = mcShape.Curve;
            Width = mcShape.Width;
            Height = mcShape.Height;
            Angle = mcShape.Angle;
            Border = mcShape.Border;
            brushPen.Dispose();
            brushPen = mcShape.brushPen.Clone();
            Fill = mcShape.Fill;
            Color3 = mcShape.Color3;
            Background = mcShape.Background;
            Antialias = mcShape.Antialias;
            FillOut = mcShape.FillOut;
            Opacity = mcShape.Opacity;
            Shift = mcShape.Shift;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Position of the current type in SHAPE_TYPE, or 0 when the type is not in that list (for
        /// example LMsmooth). RandomValues then treats such a type like the first eight entries.
        /// </summary>
        public Int32 Method
        {
            get
            {
                for (int i = 0; i < SHAPE_TYPE.Length; i++)
                {
                    if (shapeType == SHAPE_TYPE[i])
                    {
                        return i;
                    }
                }
                return 0;
            }
        }

        public ShapeType Type
        {
            get
            {
                return shapeType;
            }
            set
            {
                shapeType = value;
            }
        }

        /// <summary>
        /// Clamped to 1..MAX_COUNT, so Draw's divisions by count never see zero: 0 becomes 1 and
        /// 150 becomes 100.
        /// </summary>
        public int TotCount
        {
            get
            {
                return count;
            }
            set
            {
                count = Utility.Clamp(value, 1, MAX_COUNT);
            }
        }

        /// <summary>
        /// Stored without checks. Draw indexes COLORS with values up to ColorCount-1 before
        /// wrapping, so the value needs to lie in 1..MAX_COLORS.
        /// </summary>
        public int ColorCount
        {
            get
            {
                return colorcount;
            }
            set
            {
                colorcount = value;
            }
        }

        /// <summary>
        /// Values outside 0..360 are ignored and the previous angle stays. radangle is the negated
        /// radian form, so 90 gives -PI/2.
        /// </summary>
        public int Angle
        {
            get
            {
                return angle;
            }
            set
            {
                if (value >= 0 && value <= 360)
                {
                    angle = value;
                    radangle = -angle * Math.PI / 180.0;
                }
            }
        }

        /// <summary>
        /// Percentage of a grid cell's width the shape occupies, clamped to 0..100.
        /// </summary>
        public int Width
        {
            get
            {
                return width;
            }
            set
            {
                width = Utility.Clamp(value, 0, 100);
            }
        }

        public int Height
        {
            get
            {
                return height;
            }
            set
            {
                height = Utility.Clamp(value, 0, 100);
            }
        }

        public Boolean Curve
        {
            get
            {
                return curve;
            }
            set
            {
                curve = value;
            }
        }

        public Boolean Border
        {
            get
            {
                return border;
            }
            set
            {
                border = value;
            }
        }

        /// <summary>
        /// Stored in brushPen rather than in this class, so replacing brushPen also replaces this
        /// value.
        /// </summary>
        public float BorderWidth
        {
            get
            {
                return brushPen.Width;
            }
            set
            {
                brushPen.Width = value;
            }
        }

        public Boolean Fill
        {
            get
            {
                return fill;
            }
            set
            {
                fill = value;
            }
        }

        /// <summary>
        /// The setter replaces the given alpha with the one for the current opacity; the getter
        /// returns the tinted color.
        /// </summary>
        public Color BorderColor
        {
            get
            {
                return brushPen.Color;
            }
            set
            {
                brushPen.Color = Color.FromArgb(GetAlpha(), value);
            }
        }

        public Color GapColor
        {
            get
            {
                return brushPen.GapColor;
            }
            set
            {
                brushPen.GapColor = Color.FromArgb(GetAlpha(), value);
            }
        }

        /// <summary>
        /// Values outside 0..100 are ignored. A valid value re-tints all twenty palette entries,
        /// Color3, and the pen and gap colors with the matching alpha. The self-assignments below
        /// send the current colors back through setters that apply GetAlpha.
        /// </summary>
        public int Opacity
        {
            get
            {
                return opacity;
            }
            set
            {
                if (value >= 0 && value <= 100)
                {
                    opacity = value;

                    for (int i = 0; i < MAX_COLORS; i++)
                    {
                        COLORS[i] = Color.FromArgb(GetAlpha(), COLORS[i].R, COLORS[i].G, COLORS[i].B);
                    }
                    Color3 = info.Color3;
                    BorderColor = BorderColor;
                    GapColor = GapColor;
                }
            }
        }

        public Boolean Antialias
        {
            get
            {
                return antialias;
            }
            set
            {
                antialias = value;
            }
        }

        public Boolean FillOut
        {
            get
            {
                return fillOut;
            }
            set
            {
                fillOut = value;
            }
        }

        public Boolean Background
        {
            get
            {
                return background;
            }
            set
            {
                background = value;
            }
        }

        /// <summary>
        /// Background color, held in the base class's info. The setter keeps only the RGB part of
        /// value and applies the current alpha.
        /// </summary>
        public override Color Color3
        {
            get
            {
                return info.Color3;
            }
            set
            {
                info.Color3 = Color.FromArgb(GetAlpha(), value.R, value.G, value.B);
            }
        }

        public Boolean Shift
        {
            get
            {
                return shift;
            }
            set
            {
                shift = value;
            }
        }

        /// <summary>
        /// Indices at or above MAX_COLORS return black. A negative index throws inside the try, is
        /// reported, and also returns black.
        /// </summary>
        public Color GetColor(Int32 index)
        {
            try
            {
                if (index < MAX_COLORS)
                {
                    return COLORS[index];
                }
            }
            catch (Exception e)
            {
                MyMsgBox.ErrorBoxDev(e);
            }
            return Color.Black;
        }

        /// <summary>
        /// Stores the RGB part with the current alpha; an out-of-range index is reported rather
        /// than thrown.
        /// </summary>
        public void SetColor(Int32 index, Color color)
        {
            try
            {
                COLORS[index] = Color.FromArgb(GetAlpha(), color.R, color.G, color.B);
            }
            catch (Exception e)
            {
                MyMsgBox.ErrorBoxDev(e);
            }
        }

        #endregion 

        #region Miscellaneous

        /// <summary>
        /// Refills all twenty entries from ColorSpace.PMS using the shared rand; these colors are
        /// not passed through GetAlpha.
        /// </summary>
        public void RandomColors()
        {
            for (int i = 0; i < MAX_COLORS; i++)
            {
                COLORS[i] = ColorSpace.PMS.RandomColor(rand);
            }
        }

        public void RandomValues(Boolean kaleidoscope)
        {
            RandomValues(0, kaleidoscope);
        }

        /// <summary>
        /// Randomizes the settings. w is the target image width used to bound the border width;
        /// with w = 0 the bound is a fixed Utility.Rand(rand, 4). kaleidoscope restricts the type
        /// to the leading entries and uses three shapes per color. For grid types, Width and Height
        /// are chosen twice: the first pass feeds the border-width formula and the second sets the
        /// final size.
        /// </summary>
        public void RandomValues(int w, Boolean kaleidoscope)
        {
            if (kaleidoscope)
            {
                Type = SHAPE_TYPE[Utility.Rand(rand, 9)];
                ColorCount = 3 + Utility.Rand(rand, 4);
                TotCount = 3 * ColorCount;
                Background = true;
            }
            else
            {
                // Half the time the type stays among the first eight entries; otherwise any entry
                // may be picked. The i < 8 test below gives those eight types a larger random
                // TotCount range.
                int i = Utility.Rand(rand, 8);
                if (Utility.Rand(rand, 2) == 0)
                {
                    i = Utility.Rand(rand, SHAPE_TYPE.Length);
                }
                Type = SHAPE_TYPE[i];
                ColorCount = 3 + Utility.Rand(rand, 8);
                if (i < 8)
                {
                    TotCount = ColorCount + Utility.Rand(rand, 2 * MAX_COLORS);
                }
                else
                {
                    TotCount = ColorCount + Utility.Rand(rand, MAX_COLORS);
                }
                Background = Utility.Rand(rand, 2) == 0;
            }
            // Uses the Angle value that holds before Angle is randomized further down. At
            // multiples of 180 the shrink comes from Utility.Rand(rand, 21); at other angles it
            // starts at 20.
            Width = (100 - (Angle % 180 == 0 ? Utility.Rand(rand, 21) : 20 + Utility.Rand(rand, 11)));
            if (Utility.Rand(rand, 2) == 0)
            {
                Height = Math.Max(0, Math.Min(100, Width - 50 + Utility.Rand(rand, 100)));
            }
            else
            {
                Height = Width;
            }
            Curve = Utility.Rand(rand, 100) < 25;
            // Half the time 0, otherwise a multiple of 45 degrees; the setter also updates
            // radangle.
            Angle = (Utility.Rand(rand, 2) == 0) ? 0 : Utility.Rand(rand, 8) * 45;
            // Whole-area types ignore outlines and cell size, so they are reset to no border and
            // full size.
            if (Method < 8)
            {
                Border = false;
                BorderWidth = 0;
                Width = Height = 100;
            }
            else
            {
                Border = Utility.Rand(rand, 2) == 0 ? false : true;
                if (count > 0)
                {
                    if (w == 0)
                    {
                        BorderWidth = (int)(Border ? Utility.Rand(rand, 4) : 0);
                    }
                    else
                    {
                        // The border width is bounded by the space a shape leaves free in its
                        // cell. For example, w = 200, Width = 90 and count = 9 give 200 * 10 / 100
                        // / 10 = 2 as the random bound; Math.Max keeps the bound at least 1.
                        BorderWidth = (int)(Border ? Utility.Rand(rand, Math.Max(1, w * (100 - Width) / 100 / (count + 1))) : 0);
                    }
                }
                // Second pass, which sets the final width; angles that are not multiples of 180
                // start from a shrink of 30 instead of 20.
                Width = (100 - (Angle % 180 == 0 ? Utility.Rand(rand, 21) : 30 + Utility.Rand(rand, 11)));
                if (Utility.Rand(rand, 100) < 33)
                {
                    Height = Math.Max(0, Math.Min(100, Width - 50 + (Angle % 180 == 0 ? Utility.Rand(rand, 100) : Utility.Rand(rand, 70))));
                }
                else
                {
                    Height = Width;
                }
            }

            // FillOut is off only for a single shape.
            FillOut = count == 1 ? false : true;
            // Filling can be turned off only when there is an outline and kaleidoscope mode is
            // off, and then only when Utility.Rand(rand, 100) is below 25.
            Fill = (!Border || kaleidoscope) ? true : ((Utility.Rand(rand, 100) < 25) ? false : true);
            brushPen.pen.DashStyle = DashStyle.Solid;
            brushPen.Color = ColorSpace.PMS.RandomColor(rand);
            brushPen.GapColor = ColorSpace.PMS.RandomColor(rand);
            // Curved shapes always get round joins and caps; straight ones get them half the time,
            // and otherwise get mitred joins and flat caps.
            if (Curve || Utility.Rand(rand, 2) == 0)
            {
                brushPen.pen.LineJoin = LineJoin.Round;
                brushPen.pen.EndCap = brushPen.pen.StartCap = LineCap.Round;
                brushPen.pen.DashCap = DashCap.Round;
            }
            else
            {
                brushPen.pen.LineJoin = LineJoin.Miter;
                brushPen.pen.EndCap = brushPen.pen.StartCap = LineCap.Flat;
                brushPen.pen.DashCap = DashCap.Flat;
            }
            Shift = (Utility.Rand(rand, 2) == 0);
            Color3 = ColorSpace.PMS.RandomColor(rand);
            RandomColors();
        }

        /// <summary>
        /// Draws onto a clone so srcImg itself is not painted. The Graphics is disposed before
        /// ApplyBrush receives both bitmaps.
        /// </summary>
        public override Bitmap Apply(Bitmap srcImg)
        {
            Bitmap drawingImage = (Bitmap)srcImg.Clone();
            Graphics g = Graphics.FromImage(drawingImage); 
            Draw(g, new RectangleF(0, 0, srcImg.Width, srcImg.Height));
            g.Dispose();
            g = null;
            return ApplyBrush(srcImg, drawingImage);
        }
        #endregion

        /// <summary>
        /// Overload with no clipping path and no rotation, so the background fills the whole
        /// rectangle.
        /// </summary>
        public void Draw(Graphics g, RectangleF layoutRectangle)
        {
            Draw(g, layoutRectangle, null, 0.0f);
        }

        #region main

        /// <summary>
        /// Paints the pattern into layoutRectangle. The optional path only shapes the background
        /// fill. rotationAngle only decides whether antialiasing is dropped for axis-aligned clips,
        /// stripes and screens. Any exception is reported through MyMsgBox.ErrorBoxDev and ends the
        /// drawing.
        /// </summary>
        public override void Draw(Graphics g, RectangleF layoutRectangle, GraphicsPath layoutGraphicsPath, float rotationAngle)
        {
            try
            {
                float x = layoutRectangle.X;
                float y = layoutRectangle.Y;
                float w = layoutRectangle.Width;
                float h = layoutRectangle.Height;
                SolidBrush brush = new SolidBrush(Color.Black);

                // The background goes down first with Color3. Several branches below call g.Clear
                // when opacity is 100, which repaints the whole surface with COLORS[0] and covers
                // this fill.
                if (background)
                {
                    brush.Color = info.Color3;
                    if (layoutGraphicsPath == null)
                    {
                        g.FillRectangle(brush, layoutRectangle);
                    }
                    else
                    {
                        g.FillPath(brush, layoutGraphicsPath);
                    }
                }
                // TotCount is at least 1, so this handles exactly one shape: the rectangle, not
                // the path, is filled with the first palette color.
                if (count < 2)
                {
                    brush.Color = COLORS[0];
                    g.FillRectangle(brush, layoutRectangle);
                    brush.Dispose();
                    brush = null;
                    return;
                }

                // k walks the palette and wraps at colorcount; each branch advances it once per
                // shape drawn.
                int k = 0;

                g.SmoothingMode = antialias ? SmoothingMode.HighQuality : SmoothingMode.HighSpeed;

                // Nested circles, largest first, each smaller one shifted further along the angle
                // direction. For a 90-pixel square and count 5: d0 = 90/9 = 10, the diameters are
                // 90, 70, 50, 30 and 10, and d2 = (10 - 10/25)/2 = 4.8 gives center offsets 0,
                // 4.8, 9.6, 14.4 and 19.2.
                if (shapeType == ShapeType.Star)
                {
                    float minwh = Math.Min(w, h);
                    float minx = x + w / 2.0f;
                    float miny = y + h / 2.0f;
                    float d0 = minwh / (2 * count - 1);
                    float d2 = (d0 - d0 / (count * count)) / 2;
                    {
                        float d1, d3;                        
					    for (int c = count - 1; c >= 0; c--)
                        {
                            d1 = (2 * c + 1) * d0;
                            d3 = (count - 1 - c) * d2;
                            brush.Color = COLORS[k++];
                            if (k == colorcount)
                            {
						        k = 0;
                            }
						    // -radangle is the angle in radians again, so the offsets point along
						    // Angle.
						    g.FillEllipse(brush, (float)(minx + d3 * Math.Cos(-radangle) - d1 / 2), 
                                (float)(miny + d3 * Math.Sin(-radangle) - d1 / 2), d1, d1);
                        }
                    }
                }
                else if (shapeType == ShapeType.Pie)
                {
                    // Slices of 360/count whole degrees. The sweep is widened by one degree, or by
                    // two when count does not divide 360, so truncation leaves no gap. Count 7
                    // gives 51-degree steps starting at 0, 51, …, 308, and the last 53-degree
                    // sweep reaches 361.
                    for (int c = 0; c < count; c++)
                    {
					    brush.Color = COLORS[k++];
					    if (k == colorcount)
                        {
						    k = 0;
                        }
                        if (360 % count == 0)
                        {
                            g.FillPie(brush, x, y, w, h, c * 360 / count, 360/count+1);
                        }
                        else
                        {
                            g.FillPie(brush, x, y, w, h, c * 360 / count, 360/count+2);
                        }
                    }
                }
                else if (shapeType == ShapeType.PerspectiveSunburst)
                {
                    // Same slicing as Pie, drawn on an ellipse twice the size around the same
                    // center, so the slice edges run out past the layout rectangle.
                    if (opacity == 100)
                    {
                        g.Clear(COLORS[0]);
                    }
                    RectangleF enlargeRect = layoutRectangle;
                    enlargeRect.X -= 0.5f * enlargeRect.Width;
                    enlargeRect.Y -= 0.5f * enlargeRect.Height;
                    enlargeRect.Width *= 2.0f;
                    enlargeRect.Height *= 2.0f;

                    for (int c = 0; c < count; c++)
                    {
					    brush.Color = COLORS[k++];
					    if (k == colorcount)
                        {
						    k = 0;
                        }
                        if (360 % count == 0)
                        {
                            g.FillPie(brush, enlargeRect.X, enlargeRect.Y, enlargeRect.Width, enlargeRect.Height, c * 360 / count, 360/count + 1);
                        }
                        else
                        {
                            g.FillPie(brush, enlargeRect.X, enlargeRect.Y, enlargeRect.Width, enlargeRect.Height, c * 360 / count, 360/count + 2);
                        }
                    }
                }
                else if ((shapeType == ShapeType.Circle) || (shapeType == ShapeType.Rectangles) || (shapeType == ShapeType.RectangleClip))
                {
                    if ((shapeType == ShapeType.Circle) || (shapeType == ShapeType.RectangleClip))
                    {
                        if (opacity == 100)
                        {
                            g.Clear(COLORS[0]);
                        }
                    }
                    if (shapeType == ShapeType.RectangleClip)
                    {
                        // Axis-aligned clips are drawn without antialiasing, so neighbouring
                        // rectangles get hard edges.
                        if (rotationAngle % 90 == 0)
                        {
                            g.SmoothingMode = SmoothingMode.None;
                        }
                    }
                    float offsetX = count > 1 ? w / count : w;
                    float offsetY = count > 1 ? h / count : h;
                    float x1 = 0, y1 = 0, w1 = 0, h1 = 0;
                    int total = count;
                    if (shapeType == ShapeType.Circle)
                    {
                        total *= 3;
                    }
                    for (int c = 0; c < total; c++)
                    {
                        if (shapeType == ShapeType.Circle)
                        {
                            w1 = 3 * w - c * offsetX;
                            h1 = 3 * h - c * offsetY;
                            x1 = (w - w1) / 2;
                            y1 = (h - h1) / 2;
                        }
                        else
                        {
                            // Rectangle sizes are truncated to whole pixels; Circle keeps
                            // fractional sizes.
                            w1 = (int)(w - c * offsetX);
                            h1 = (int)(h - c * offsetY);
                            x1 = (w - w1) / 2;
                            y1 = (h - h1) / 2;
                        }
                        if ((w1 >= offsetX) && (h1 >= offsetY))
                        {
						    brush.Color = COLORS[k++];
						    if (k == colorcount)
                            {
							    k = 0;
                            }
                            if (shapeType == ShapeType.Circle)
                            {
							    g.FillEllipse(brush, x + x1, y + y1, w1, h1);
                            }
                            else
                            {
                                g.FillRectangle(brush, x + x1, y + y1, w1, h1);
                            }
	                    }
	                }
                }
                else if (shapeType == ShapeType.RadiationsSuperimposed)
                {
                    // Draws count circles of diameter (w + h)/2. Their centers sit on a ring of
                    // that radius around (x + radius, y + h/2), stepped by 2π/count and rotated by
                    // radangle. For a 200 by 200 area and count 4, each circle is 200 wide and
                    // centered 100 pixels from the middle.
                    if (opacity == 100)
                    {
                        g.Clear(COLORS[0]);
                    }
                    float radius = (w + h) / 4;
                    // This local angle is the step between circles and hides the angle field
                    // inside this branch.
                    double angle = 2 * Math.PI / count;
                    float x1, y1;
                    for (int i = 1; i < count + 1; i++)
                    {
                        x1 = (float)(radius * Math.Cos(i * angle + radangle));
                        y1 = (float)(radius * Math.Sin(i * angle + radangle));
                        brush.Color = COLORS[k++];
                        if (k == colorcount)
                        {
                            k = 0;
                        }
                        g.FillEllipse(brush, x + radius + x1 - radius, y + h / 2 + y1 - radius, 2 * radius, 2 * radius);
                    }
                }
                else if (shapeType == ShapeType.LM || shapeType == ShapeType.LMsmooth)
                {       
                    if (opacity == 100)
                    {
                        g.Clear(COLORS[0]);
                    }
                    RectangleF rect = new RectangleF(layoutRectangle.X, layoutRectangle.Y, layoutRectangle.Width, layoutRectangle.Height);
                    // Edges are axis-aligned only when both the stripe angle and the caller's
                    // rotation are multiples of 90; only then is antialiasing switched off.
                    if (angle % 90 == 0 && rotationAngle % 90 == 0)
                    {
                        g.SmoothingMode = SmoothingMode.None;
                    }                    
                    // Worked case for a 100 by 100 area at angle 0. diagonal = 141.4, gamma = phi
                    // = PI/4, x3 = 141.4, y3 = 100, r3 = 86.6 and c3 = 0.955. This gives P1 =
                    // (-20.7, 100), P2 = (120.7, 100), P3 = (120.7, 0) and P4 = (-20.7, 0). So the
                    // stripes are horizontal bands, wider than the area, stacked upward from the
                    // bottom.
                    double theta = angle % 180 * Math.PI / 180;
                    double diagonal = MyMath.Pythagoras(rect.Width, rect.Height);
                    double gamma = Math.Acos(rect.Width / diagonal);
                    double phi = Math.PI / 2 - theta - gamma;
                    double x3 = (theta > Math.PI / 2) ? diagonal * Math.Sin(phi) : diagonal;
                    double y3 = (theta > Math.PI / 2) ? diagonal : diagonal * Math.Cos(phi);
                    double r3 = Math.Sqrt(x3 * x3 + y3 * y3) / 2;
                    double c3 = Math.Atan(x3 / y3);
                    double startAngle = gamma + phi + c3;
                    double endAngle = gamma + phi - c3;
                    PointF center = new PointF(rect.X + rect.Width / 2.0f, rect.Y + rect.Height / 2.0f);
                    PointF P1 = new PointF((float)(center.X + r3 * Math.Cos(startAngle)), (float)(center.Y + r3 * Math.Sin(startAngle)));
                    PointF P2 = new PointF((float)(center.X + r3 * Math.Cos(endAngle)), (float)(center.Y + r3 * Math.Sin(endAngle)));
                    PointF P3 = new PointF((float)(center.X + r3 * Math.Cos(startAngle - Math.PI)), (float)(center.Y + r3 * Math.Sin(startAngle - Math.PI)));
                    PointF P4 = new PointF((float)(center.X + r3 * Math.Cos(endAngle - Math.PI)), (float)(center.Y + r3 * Math.Sin(endAngle - Math.PI)));
                    // offset is one stripe's step from the P1–P2 edge toward the P4–P3 edge;
                    // stripe i spans edge positions i and i + 1.
                    PointF offset = new PointF((P4.X - P1.X) / count, (P4.Y - P1.Y) / count);
                    PointF[] pts = new PointF[4] { new PointF(P1.X, P1.Y), new PointF(P2.X, P2.Y), new PointF(P3.X, P3.Y), new PointF(P4.X, P4.Y) };
                    for (int i = 0; i < count; i++)
                    {
                        // Angles below 180 walk the palette backwards from entry colorcount-1, so
                        // the band order is reversed compared with 180 and above.
                        if (angle >= 180)
                        {
                            brush.Color = COLORS[k];                            
                        }
                        else
                        {
                            brush.Color = COLORS[colorcount - 1 - k];
                        }
                        k++;
                        if (k == colorcount)
                        {
                            k = 0;
                        }
                        pts[0].X = P1.X + i * offset.X;
                        pts[0].Y = P1.Y + i * offset.Y;
                        pts[1].X = P2.X + i * offset.X;
                        pts[1].Y = P2.Y + i * offset.Y;
                        pts[2].X = P2.X + (i + 1) * offset.X;
                        pts[2].Y = P2.Y + (i + 1) * offset.Y;
                        pts[3].X = P1.X + (i + 1) * offset.X;
                        pts[3].Y = P1.Y + (i + 1) * offset.Y;
                        g.FillPolygon(brush, pts);
                    }
                }
                else
                {
                    // Every other type is a tiled grid of square cells whose side is min(w,
                    // h)/count, at least 1 pixel. For w = 300, h = 200 and count 10, the cells are
                    // 20 wide, with across = 15 and down = 10, each plus 1 when fillOut is set.
                    if (shapeType == ShapeType.DiamondScreen)
                    {
                        if (angle % 90 == 0 && rotationAngle % 90 == 0)
                        {
                            g.SmoothingMode = SmoothingMode.None;
                        }                        
                    }
                    float maxx = Math.Max(1, Math.Min(w, h) / count);
                    float w1, h1, w2, h2;
                    if (count == 1)
                    {
                        w2 = w1 = w;
                        h2 = h1 = h;
                    }
                    else
                    {
                        w2 = w1 = h2 = h1 = maxx;
                    }

                    // centerX, centerY, w2 and h2 carry over from cell to cell; they are
                    // recomputed per cell only when Width or Height is below 100.
                    float centerX = w2 / 2;
                    float centerY = h2 / 2;
                    
                    int across = (int)(w / w2) + (fillOut ? 1 : 0);
                    int down = (int)(h / h1) + (fillOut ? 1 : 0);

                    float x1 = 0, y1 = 0;
                    PointF center = new PointF(x1 + centerX, y1 + centerY);
                    int start = 0;
                    // Staggering needs at least two columns and two rows. It adds a column on the
                    // left (p = -1) and one at the end, so shifted rows still cover both edges.
                    if (shift && across > 1 && down > 1)
                    {
                        start = -1;
                        across++;
                    }
                    for (int p = start; p < across; p++)
                    {
                        for (int q = 0; q < down; q++)
                        {                                           
                            brush.Color = COLORS[k++];
                            if (k == colorcount)
                            {
                                k = 0;
                            }
                            // Even rows move half a cell to the left when staggering.
                            x1 = x + p * w1 - ((start == -1 && q % 2 == 0) ? w1/2 : 0);
                            y1 = y + q * h1;
                            center.X = x1 + centerX;
                            center.Y = y1 + centerY;
                            
                            // ConcentricLMs first fills the whole cell in two halves, then draws
                            // the shrunken shape on top.
                            if (shapeType == ShapeType.ConcentricLMs)
                            {
                                g.FillRectangle(brush, x1, y1, w1/2, h1);
                                g.FillRectangle(brush, x1 + w1/2, y1, w1/2, h1);
                            }

                            // Shrinks the shape within its cell and re-centers it: a 20-pixel cell
                            // with Width 80 gives w2 = 16 and moves x1 right by 2.
                            if (Width != 100)
                            {
                                w2 = w1 * Width / 100;
                                centerX = w2 / 2;
                                x1 += (w1 - w2) / 2;
                                center.X = x1 + centerX;
                            }
                            if (Height != 100)
                            {
                                h2 = h1 * Height / 100;
                                centerY = h2 / 2;
                                y1 += (h1 - h2) / 2;
                                center.Y = y1 + centerY;
                            }

                            // Two 180-degree half pies together cover a full ellipse.
                            if ((shapeType == ShapeType.ConcentricCircles) || (shapeType == ShapeType.ConcentricLMs))
                            {
                                g.FillPie(brush, x1, y1, w2, h2, 90, 180);
                                g.FillPie(brush, x1, y1, w2, h2, 270, 180);
                                if (border && (BorderWidth != 0))
                                {
                                    brushPen.DrawEllipse(g, x1, y1, w2, h2);
                                }
                            }
                            else if (shapeType == ShapeType.Cross)
                            {
                                g.FillEllipse(brush, x1, y1, w2, h2);
                                if (border && (BorderWidth != 0))
                                {
                                    brushPen.DrawEllipse(g, x1, y1, w2, h2);
                                }
                            }
                            else if (shapeType == ShapeType.DiamondScreen)
                            {
                                g.FillRectangle(brush, x1, y1, w2, h2);
                            }
                            else if (shapeType == ShapeType.SquareScreen)
                            {
                                g.FillRectangle(brush, x1, y1, w2, h2);
                            }
                            else if (shapeType == ShapeType.Pinwheel)
                            {
                                // The shape is filled whenever no outline will be drawn. The
                                // 315-degree pie leaves a 45-degree notch from angle + 315 to
                                // angle + 360.
                                if (fill || !border || (BorderWidth == 0))
                                {
                                    g.FillPie(brush, x1, y1, w2, h2, angle, 315);
                                }
                                if (border && (BorderWidth != 0))
                                {
                                    brushPen.DrawPie(g, x1, y1, w2, h2, angle, 315);
                                }
                            }
                            else if (shapeType == ShapeType.ColorBlob)
                            {
                                if (fill || !border || (BorderWidth == 0))
                                {
                                    g.FillEllipse(brush, x1, y1, w2, h2);
                                }
                                if (border && (BorderWidth != 0))
                                {
                                    brushPen.DrawEllipse(g, x1, y1, w2, h2);
                                }
                            }

                            else if (curve && (shapeType != ShapeType.XDots) && (shapeType != ShapeType.XLines)
                                && (shapeType != ShapeType.XThick) && (shapeType != ShapeType.ColorBlob))
                            {
                                PointF[] pts = ShapeProvider.GetShape(shapeType, x1, y1, w2, h2, angle, true);
                                if (fill || !border || (BorderWidth == 0))
                                {
                                    g.FillClosedCurve(brush, pts);
                                }
                                if (border && (BorderWidth != 0))
                                {
                                    brushPen.DrawClosedCurve(g, pts);
                                }
                            }
                            else
                            {
                                // Polygon outline from ShapeProvider for the cell, with angle
                                // passed through.
                                PointF[] pts = ShapeProvider.GetShape(shapeType, x1, y1, w2, h2, angle, false);
                                if (fill || !border || (BorderWidth == 0))
                                {
                                    g.FillPolygon(brush, pts);
                                }
                                if (border && (BorderWidth != 0))
                                {
                                    brushPen.DrawPolygon(g, pts);
                                }
                            }
                        }
                    }
                }
                brush.Dispose();
                brush = null;
            }
            catch (Exception e)
            {
                MyMsgBox.ErrorBoxDev(e);
            }
        }

        #endregion

        #region internal methods

        /// <summary>
        /// Maps opacity 0..100 to alpha 0..255 with integer division: 50 gives 127 and 100 gives
        /// 255.
        /// </summary>
        private Int32 GetAlpha()
        {
            return opacity * 255 / 100;
        }

        #endregion
    }

    #endregion
}
