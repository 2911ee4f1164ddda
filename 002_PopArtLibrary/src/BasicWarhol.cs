/*
 * Builds Warhol-style pop-art grids. A source picture is reduced to a few flat tones and drawn
 * repeatedly into a width-by-height grid of tiles, each tile recoloured with one of the palettes
 * kept for the chosen style. Ten styles share one class: the current style index selects a row in
 * the working palette table wc, the preset table oc used for resets, and a per-palette check flag
 * that decides which palettes the tiles cycle through. Posterize caches a poster and a gray image
 * that Apply reuses; Andy draws one picture, and Andy2 lays several pictures into one grid using
 * other instances' caches. Open and Save move settings through a '|'-separated string, and
 * rotation tables let SetParams permute which tone receives which palette colour.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

using FotoviewLibrary;

namespace PopArtLibrary
{
    public class BasicWarhol : Filter
    {
        /// <summary>
        /// Style indices. Each one is a row in wc, oc, wc_len, checkBoxes and the rotation tables,
        /// so a style value must stay within 0 to FILTER_COUNT-1. They are public static fields
        /// rather than constants, so assigning one elsewhere would change how every instance maps
        /// styles.
        /// </summary>
        static public int FILTER_CHE          = 0;
        static public int FILTER_MARILYN      = 1;
        static public int FILTER_TEN_MARILYNS = 2;
        static public int FILTER_COUPE        = 3;
        static public int FILTER_SELF_PORTRAIT1= 4;
        static public int FILTER_MERCEDES     = 5;
        static public int FILTER_COCACOLA     = 6;
        static public int FILTER_SELF_PORTRAIT2= 7;
        static public int FILTER_MAO          = 8;
        static public int FILTER_DOLLAR_SIGN  = 9;
        static public int FILTER_COUNT        = 10;
        /// <summary>
        /// Upper bound on palettes per style. It sizes the second dimension of wc, oc and
        /// checkBoxes, and Open reads palette entries only when the stored count is at most this
        /// value.
        /// </summary>
        public const int COLOR_COUNT          = 10;

        /// <summary>
        /// Shared settings object. Only its maxImageSize is read here, as the pixel budget that
        /// Andy and Andy2 scale the output down to.
        /// </summary>
        StaticVariables staticVariables;

        /// <summary>
        /// Current style. It selects which row of the per-style tables every method reads and
        /// writes, and which drawing branch Andy and Andy2 take.
        /// </summary>
        public int filter = FILTER_CHE;

        /// <summary>
        /// Grid size in tiles across and down, not in pixels. Andy2 declares local variables named
        /// width and height that hold pixel sizes, so inside it these fields are reached through
        /// this.
        /// </summary>
        public int width = 3;
        public int height = 3;
        /// <summary>
        /// Gap factor between tiles. Andy turns it into pixels as
        /// (tileWidth+tileHeight)*spacing/200, so 0 makes the tiles touch.
        /// </summary>
        public int spacing = 3;
        public Color backcolor = Color.White;
        public Color textcolor = Color.Black;
        /// <summary>
        /// Colour last painted into signatureImg. GetSignatureImg repaints only when textcolor
        /// differs from it.
        /// </summary>
        public Color curTextcolor = Color.Black;

        /// <summary>
        /// When multiply is true, every tile shows the whole poster. When it is false, the poster
        /// is cut into width×height pieces and each tile shows its own piece. combine lets Apply
        /// take the multi-image path.
        /// </summary>
        public bool multiply = true;
        public bool combine = false;
        public bool signature = false;
        /// <summary>
        /// contrast and blur go to Poster when the poster is built; blur is also multiplied by 10
        /// as a Gaussian radius for the Coupe and first self-portrait styles. transparency lowers
        /// tile colour alpha by 20 per step. levels is multiplied by 8 for Coupe. threshold and
        /// binarizationMethod drive the first self-portrait's black-and-white conversion.
        /// </summary>
        public int contrast = 8;
        public int transparency = 0;
        public int blur = 0;
        public int levels = 8;
        public int threshold = 128;
        public int binarizationMethod = 0;

        /// <summary>
        /// oc holds the palettes as InitColors builds them and is read back by Init and
        /// ResetColors. wc holds the working palettes that RandomColors, SetColor, CopyColors and
        /// Open edit and that drawing reads. Only the first wc_len[style] entries of a style's row
        /// are filled by InitColors.
        /// </summary>
        public MyColors[,] oc = new MyColors[FILTER_COUNT, COLOR_COUNT];
        public MyColors[,] wc = new MyColors[FILTER_COUNT, COLOR_COUNT];
        public int[] wc_len = new int[FILTER_COUNT];
        /// <summary>
        /// For each style and palette, whether tiles may use that palette. Andy and Andy2 skip
        /// unchecked palettes and return null when none is checked.
        /// </summary>
        bool[,] checkBoxes = new bool[FILTER_COUNT, COLOR_COUNT];

        /// <summary>
        /// Per-style permutations deciding which poster tone receives which palette colour: rotate2
        /// for two-slot mappings, rotate3 for three-slot and rotate4 for four-slot. ResetRotation
        /// sets them to the identity, and Rotate advances the current style's entries.
        /// </summary>
        int[,] rotate2 = new int[FILTER_COUNT, 2];
        int[,] rotate3 = new int[FILTER_COUNT, 3];
        int[,] rotate4 = new int[FILTER_COUNT, 4];
        /// <summary>
        /// All six orderings of three slots. Rotate steps rot3 through these rows, so repeated
        /// rotations visit every assignment of three colours before one repeats.
        /// </summary>
        int[,] rotate3matrix = { { 0, 1, 2}, { 0, 2, 1},
                                 { 1, 0, 2}, { 1, 2, 0},
                                 { 2, 0, 1}, { 2, 1, 0}, };
        /// <summary>
        /// Row into rotate3matrix for each style, kept in 0..5 by Rotate.
        /// </summary>
        int[] rot3 = new int[FILTER_COUNT];
        int[] rot4 = new int[FILTER_COUNT];

        /// <summary>
        /// Cached outputs of Posterize for the current source. posterImg is the flat-tone poster
        /// that gets recoloured; grayImg is a grayscale version drawn under it when tiles are
        /// translucent. For Coupe and the first self-portrait both are plain clones of the source.
        /// Andy2 reads, and fills on demand, the caches of other instances.
        /// </summary>
        Bitmap posterImg = null;
        Bitmap grayImg = null;

        Grayscale grayScale = new Grayscale();

        /// <summary>
        /// Palette selected for GetColor, SetColor and Init.
        /// </summary>
        public int index = 0;
        /// <summary>
        /// When true, Apply rebuilds the poster on every call instead of reusing the cache.
        /// </summary>
        public bool disposeImages = false;
        /// <summary>
        /// Loaded from disk on first need and recoloured in place to textcolor.
        /// </summary>
        Bitmap signatureImg = null;

        /// <summary>
        /// InitColors must run before Init, because Init copies from oc, which InitColors fills.
        /// Every palette of every style starts checked.
        /// </summary>
        public BasicWarhol(StaticVariables staticVariables, int filter)
        {
            this.staticVariables = staticVariables;
            this.filter = filter;
            InitCheckboxes(true, true);
            InitColors();
            Init();
        }

        /// <summary>
        /// Releases the cached poster and gray images.
        /// </summary>
        public override void Dispose()
        {
            DisposeImages();
        }

        public void DisposeImages()
        {
            Utility.DisposeImage(ref posterImg);
            Utility.DisposeImage(ref grayImg);
        }
        /// <summary>
        /// Restores up to four colours of the selected palette from oc. The colour count is read
        /// from palette 0 of the current style; InitColors builds every palette of a style with the
        /// same number of arguments.
        /// </summary>
        public override void Init()
        {
            if (count >= 1)
            {
                wc[filter, index].color[0] = oc[filter, index].color[0];
            }
            if (count >= 2)
            {
                wc[filter, index].color[1] = oc[filter, index].color[1];
            }
            if (count >= 3)
            {
                wc[filter, index].color[2] = oc[filter, index].color[2];
            }
            if (count >= 4)
            {
                wc[filter, index].color[3] = oc[filter, index].color[3];
            }
        }
        /// <summary>
        /// Colours per palette for the current style, read from palette 0. In InitColors, Coupe
        /// palettes take three arguments, the first self-portrait six, the two Marilyn styles
        /// twelve, and the remaining styles nine.
        /// </summary>
        public int count
        {
            get
            {
                return wc[filter, 0].count;
            }
        }

        /// <summary>
        /// Same value as the public index field; the setter does no range check.
        /// </summary>
        public int Index
        {
            get
            {
                return index;
            }
            set
            {
                index = value;
            }
        }

        /// <summary>
        /// i is one-based: GetColor(1) returns color[0] of the selected palette. No range check is
        /// made.
        /// </summary>
        public Color GetColor(int i)
        {
            return wc[filter, index].color[i - 1];
        }

        /// <summary>
        /// Also one-based. A value of i outside 1..count matches no branch and the call changes
        /// nothing; for example, with count 3, SetColor(4, c) is ignored.
        /// </summary>
        public void SetColor(int i, Color color)
        {
            if (count >= 1 && i == 1)
            {
                wc[filter, index].color[0] = color;
            }
            if (count >= 2 && i == 2)
            {
                wc[filter, index].color[1] = color;
            }
            if (count >= 3 && i == 3)
            {
                wc[filter, index].color[2] = color;
            }
            if (count >= 4 && i == 4)
            {
                wc[filter, index].color[3] = color;
            }
        }

        /// <summary>
        /// Fills wc with the palettes for all ten styles, records each filled entry in oc so
        /// ResetColors and Init can restore it, then resets rotation. Each wc_len value must equal
        /// the number of entries written below it, because every loop over palettes stops at
        /// wc_len.
        /// </summary>
        public void InitColors()
        {
            int w;

            //-- Che
            w = FILTER_CHE;
            // Che: nine palettes; Andy reads colours 0 to 2 of each.
            wc_len[w] = 9;
            // Coppia di colori #1
            wc[w, 0] = new MyColors( 42, 58, 154,
                                     254, 242, 0,
                                     128, 192, 64);
            // Coppia di colori #2
            wc[w, 1] = new MyColors( 232, 10, 145,
                                     1, 174, 240,
                                     254, 242, 0);
            // Coppia di colori #3
            wc[w, 2] = new MyColors( 237, 31, 43,
                                     42, 58, 154,
                                     250, 154, 192);
            // Coppia di colori #4
            wc[w, 3] = new MyColors( 132, 100, 164,
                                     249, 145, 34,
                                     110, 210, 245);
            // Coppia di colori #5
            wc[w, 4] = new MyColors( 0, 0, 0,
                                     237, 31, 43,
                                     255, 255, 255);
            // Coppia di colori #6
            wc[w, 5] = new MyColors( 246, 128, 40,
                                     130, 200, 68,
                                     255, 255, 180);
            // Coppia di colori #7
            wc[w, 6] = new MyColors( 232, 10, 145,
                                     1, 135, 108,
                                     255, 255, 230);
            // Coppia di colori #8
            wc[w, 7] = new MyColors( 237, 31, 43,
                                     254, 242, 0,
                                     140, 200, 100);
            // Coppia di colori #9
            wc[w, 8] = new MyColors( 42, 58, 154,
                                     232, 10, 145,
                                     246, 128, 40);

            //-- Marilyn
            w = FILTER_MARILYN;
            // Marilyn: nine palettes. Andy reads colours 0 to 3 of each, matching the four-tone
            // remap table it builds for this style.
            wc_len[w] = 9;
            // Coppia di colori #1
            wc[w, 0] = new MyColors( 0, 120, 192,
                                     200, 0, 0,
                                     255, 234, 210,
                                     200, 0, 0);
            // Coppia di colori #2
            wc[w, 1] = new MyColors( 0, 20, 0,
                                     64, 212, 212,
                                     255, 224, 0,
                                     255, 218, 224);
            // Coppia di colori #3
            wc[w, 2] = new MyColors( 200, 0, 0,
                                     0, 184, 0,
                                     255, 200, 0,
                                     0, 136, 0);
            // Coppia di colori #4
            wc[w, 3] = new MyColors( 0, 130, 190,
                                     160, 190, 200,
                                     172, 200, 172,
                                     20, 180, 210);
            // Coppia di colori #5
            wc[w, 4] = new MyColors( 0, 0, 70,
                                     234, 0, 128,
                                     180, 0, 0,
                                     200, 176, 0);
            // Coppia di colori #6
            wc[w, 5] = new MyColors( 0, 130, 0,
                                     250, 230, 200,
                                     255, 224, 0,
                                     64, 212, 212);
            // Coppia di colori #7
            wc[w, 6] = new MyColors( 0, 180, 210,
                                     0, 160, 210,
                                     255, 180, 0,
                                     255, 224, 224);
            // Coppia di colori #8
            wc[w, 7] = new MyColors( 0, 150, 0,
                                     0, 130, 190,
                                     130, 220, 220,
                                     236, 0, 136);
            // Coppia di colori #9
            wc[w, 8] = new MyColors( 0, 0, 0,
                                     220, 0, 0,
                                     255, 224, 0,
                                     255, 224, 170);

            //-- Ten Marilyns
            w = FILTER_TEN_MARILYNS;
            // Ten Marilyns uses all COLOR_COUNT slots; the entry labelled #0 is the tenth, at
            // index 9.
            wc_len[w] = 10;
            // Coppia di colori #1
            wc[w, 0] = new MyColors( 0, 120, 192,
                                     200, 0, 0,
                                     255, 234, 210,
                                     200, 0, 0);
            // Coppia di colori #2
            wc[w, 1] = new MyColors( 0, 20, 0,
                                     64, 212, 212,
                                     255, 224, 0,
                                     255, 218, 224);
            // Coppia di colori #3
            wc[w, 2] = new MyColors( 16, 16, 16,
                                     20, 50, 40,
                                     90, 120, 130,
                                     138, 158, 166);
            // Coppia di colori #4
            wc[w, 3] = new MyColors( 200, 0, 0,
                                     0, 184, 0,
                                     255, 200, 0,
                                     0, 120, 66);
            // Coppia di colori #5
            wc[w, 4] = new MyColors( 0, 84, 120,
                                     80, 140, 140,
                                     100, 160, 140,
                                     48, 140, 174);
            // Coppia di colori #6
            wc[w, 5] = new MyColors( 0, 0, 0,
                                     220, 50, 60,
                                     96, 52, 52,
                                     62, 88, 74);
            // Coppia di colori #7
            wc[w, 6] = new MyColors( 100, 110, 40,
                                     228, 192, 192,
                                     212, 136, 44,
                                     140, 188, 212);
            // Coppia di colori #8
            wc[w, 7] = new MyColors( 0, 180, 210,
                                     0, 160, 210,
                                     255, 180, 0,
                                     255, 224, 224);
            // Coppia di colori #9
            wc[w, 8] = new MyColors( 40, 100, 80,
                                     0, 120, 180,
                                     130, 220, 220,
                                     240, 30, 90);
            // Coppia di colori #0
            wc[w, 9] = new MyColors( 60, 30, 40,
                                     200, 30, 130,
                                     255, 224, 0,
                                     240, 170, 160);

            //-- Coupe
            w = FILTER_COUPE;
            // Coupe: eight palettes with three arguments each. Andy passes the red, green and blue
            // of color[0] to the Coupe filter for each tile.
            wc_len[w] = 8;
            // Coppia di colori #1
            wc[w, 0] = new MyColors( 80, 180, 170);
            // Coppia di colori #2
            wc[w, 1] = new MyColors( 90, 150, 230);
            // Coppia di colori #3
            wc[w, 2] = new MyColors( 245, 215, 30);
            // Coppia di colori #4
            wc[w, 3] = new MyColors( 250, 50, 40);
            // Coppia di colori #5
            wc[w, 4] = new MyColors( 230, 230, 230);
            // Coppia di colori #6
            wc[w, 5] = new MyColors( 250, 140, 166);
            // Coppia di colori #7
            wc[w, 6] = new MyColors( 236, 170, 190);
            // Coppia di colori #8
            wc[w, 7] = new MyColors( 240, 212, 200);

            //-- Self Portrait #1
            w = FILTER_SELF_PORTRAIT1;
            // First self-portrait: eight palettes. Andy maps colours 0 and 1 of each onto the
            // black and white of the binarized image.
            wc_len[w] = 8;
            // Coppia di colori #1
            wc[w, 0] = new MyColors( 214, 22, 34,
                                     230, 130, 158);
            // Coppia di colori #2
            wc[w, 1] = new MyColors( 180, 36, 44,
                                     230, 76, 44);
            // Coppia di colori #3
            wc[w, 2] = new MyColors( 150, 0, 0,
                                     17, 157, 144);
            // Coppia di colori #4
            wc[w, 3] = new MyColors( 17, 157, 144,
                                     246, 246, 246);
            // Coppia di colori #5
            wc[w, 4] = new MyColors( 0, 0, 0,
                                     255, 110, 40);
            // Coppia di colori #6
            wc[w, 5] = new MyColors( 16, 16, 16,
                                     80, 190, 192);
            // Coppia di colori #7
            wc[w, 6] = new MyColors( 0, 0, 0,
                                     151, 176, 217);
            // Coppia di colori #8
            wc[w, 7] = new MyColors( 0, 0, 0,
                                     255, 255, 255);

            //-- Mercedes
            w = FILTER_MERCEDES;
            // Mercedes: the first colour of every palette is black, and Andy always sends color[0]
            // to the black slot without rotation.
            wc_len[w] = 8;
            // Coppia di colori #1
            wc[w, 0] = new MyColors( 0, 0, 0,
                                     248, 60, 30,
                                     160, 200, 175);
            // Coppia di colori #2
            wc[w, 1] = new MyColors( 0, 0, 0,
                                     240, 20, 20,
                                     248, 210, 10);
            // Coppia di colori #3
            wc[w, 2] = new MyColors( 0, 0, 0,
                                     240, 20, 20,
                                     248, 92, 134);
            // Coppia di colori #4
            wc[w, 3] = new MyColors( 0, 0, 0,
                                     240, 30, 36,
                                     255, 140, 120);
            // Coppia di colori #5
            wc[w, 4] = new MyColors( 0, 0, 0,
                                     244, 132, 50,
                                     58, 56, 132);
            // Coppia di colori #6
            wc[w, 5] = new MyColors( 0, 0, 0,
                                     240, 30, 36,
                                     230, 188, 200);
            // Coppia di colori #7
            wc[w, 6] = new MyColors( 0, 0, 0,
                                     248, 92, 134,
                                     240, 44, 86);
            // Coppia di colori #8
            wc[w, 7] = new MyColors( 0, 0, 0,
                                     242, 68, 120,
                                     242, 54, 28);

            //-- Coca Cola
            w = FILTER_COCACOLA;
            // Coca-Cola: ten palettes that reorder the same four colours.
            wc_len[w] = 10;
            // Coppia di colori #1
            wc[w, 0] = new MyColors( 88, 151, 205,
                                     204, 0, 64,
                                     242, 242, 192);
            // Coppia di colori #2
            wc[w, 1] = new MyColors( 204, 0, 64,
                                     20, 34, 78,
                                     88, 151, 205);
            // Coppia di colori #3
            wc[w, 2] = new MyColors( 88, 151, 205,
                                     242, 242, 192,
                                     204, 0, 64);
            // Coppia di colori #4
            wc[w, 3] = new MyColors( 242, 242, 192,
                                     20, 34, 78,
                                     204, 0, 64);
            // Coppia di colori #5
            wc[w, 4] = new MyColors( 20, 34, 78,
                                     242, 242, 192,
                                     88, 151, 205);
            // Coppia di colori #6
            wc[w, 5] = new MyColors( 242, 242, 192,
                                     88, 151, 205,
                                     20, 34, 78);
            // Coppia di colori #7
            wc[w, 6] = new MyColors( 88, 151, 205,
                                     204, 0, 64,
                                     20, 34, 78);
            // Coppia di colori #8
            wc[w, 7] = new MyColors( 242, 242, 192,
                                     88, 151, 205,
                                     204, 0, 64);
            // Coppia di colori #9
            wc[w, 8] = new MyColors( 204, 0, 64,
                                     88, 151, 205,
                                     242, 242, 192);
            // Coppia di colori #0
            wc[w, 9] = new MyColors( 20, 34, 78,
                                     204, 0, 64,
                                     242, 242, 192);

            //-- Self Portrait #2
            w = FILTER_SELF_PORTRAIT2;
            // Second self-portrait: nine palettes; Andy reads colours 0 to 2 of each.
            wc_len[w] = 9;
            // Coppia di colori #1
            wc[w, 0] = new MyColors( 90, 24, 16,
                                     239, 66, 41,
                                     239, 115, 123);
            // Coppia di colori #2
            wc[w, 1] = new MyColors( 156, 24, 16,
                                     198, 190, 115,
                                     123, 156, 188);
            // Coppia di colori #3
            wc[w, 2] = new MyColors( 90, 16, 8,
                                     222, 74, 115,
                                     49, 90, 99);
            // Coppia di colori #4
            wc[w, 3] = new MyColors( 156, 24, 16,
                                     148, 181, 206,
                                     255, 115, 82);
            // Coppia di colori #5
            wc[w, 4] = new MyColors( 156, 24, 16,
                                     255, 165, 107,
                                     206, 222, 222);
            // Coppia di colori #6
            wc[w, 5] = new MyColors( 115, 16, 8,
                                     148, 173, 107,
                                     255, 230, 94);
            // Coppia di colori #7
            wc[w, 6] = new MyColors( 132, 16, 8,
                                     181, 189, 90,
                                     41, 74, 90);
            // Coppia di colori #8
            wc[w, 7] = new MyColors( 57, 8, 0,
                                     239, 41, 24,
                                     132, 156, 90);
            // Coppia di colori #9
            wc[w, 8] = new MyColors( 115, 16, 8,
                                     189, 49, 41,
                                     66, 99, 115);

            //-- Mao
            w = FILTER_MAO;
            // Mao: six palettes. Andy keeps black unchanged and spreads these three colours over
            // the red, yellow and white tones.
            wc_len[w] = 6;
            // Coppia di colori #1
            wc[w, 0] = new MyColors( 98, 110, 108,
                                     116, 164, 62,
                                     240, 110, 100);
            // Coppia di colori #2
            wc[w, 1] = new MyColors( 250, 180, 56,
                                     248, 182, 148,
                                     184, 190, 206);
            // Coppia di colori #3
            wc[w, 2] = new MyColors( 56, 74, 146,
                                     106, 156, 192,
                                     58, 90, 58);
            // Coppia di colori #4
            wc[w, 3] = new MyColors( 220, 138, 70,
                                     222, 150, 36,
                                     212, 72, 60);
            // Coppia di colori #5
            wc[w, 4] = new MyColors( 200, 70, 90,
                                     174, 168, 188,
                                     218, 160, 60);
            // Coppia di colori #6
            wc[w, 5] = new MyColors( 114, 138, 74,
                                     250, 248, 200,
                                     236, 58, 44);

            //-- Dollar Sign
            w = FILTER_DOLLAR_SIGN;
            // Dollar Sign: every palette shares the same third colour. RandomColors keeps this
            // rule for the style by copying palette 0's third colour to the others.
            wc_len[w] = 9;
            // Coppia di colori #1
            wc[w, 0] = new MyColors( 191, 19, 57,
                                     210, 90, 60,
                                     246, 196, 74);
            // Coppia di colori #2
            wc[w, 1] = new MyColors( 20, 20, 30,
                                     142, 178, 71,
                                     246, 196, 74);
            // Coppia di colori #3
            wc[w, 2] = new MyColors( 61, 99, 153,
                                     216, 86, 75,
                                     246, 196, 74);
            // Coppia di colori #4
            wc[w, 3] = new MyColors( 64, 54, 98,
                                     192, 48, 64,
                                     246, 196, 74);
            // Coppia di colori #5
            wc[w, 4] = new MyColors( 192, 48, 64,
                                     64, 84, 114,
                                     246, 196, 74);
            // Coppia di colori #6
            wc[w, 5] = new MyColors( 115, 134, 192,
                                     142, 178, 71,
                                     246, 196, 74);
            // Coppia di colori #7
            wc[w, 6] = new MyColors( 200, 60, 64,
                                     56, 64, 96,
                                     246, 196, 74);
            // Coppia di colori #8
            wc[w, 7] = new MyColors( 60, 60, 88,
                                     229, 148, 183,
                                     246, 196, 74);
            // Coppia di colori #9
            wc[w, 8] = new MyColors( 216, 86, 75,
                                     61, 99, 153,
                                     246, 196, 74);


            // Records the presets in oc for each filled palette; slots beyond wc_len are left
            // alone. CopyColors and ResetColors use the same bounds.
            for(int w1= 0; w1< FILTER_COUNT; w1++)
            {
                for(int w2= 0; w2< wc_len[w1]; w2++)
                {
                    for(int w3= 0; w3< wc[w1, w2].count; w3++)
                    {
                        oc[w1, w2] = new MyColors(wc[w1, w2]);
                    }
                }
            }

            // Every style starts with the identity colour assignment.
            ResetRotation();
        }

        /// <summary>
        /// Copies colour values slot by slot, for every style, from another instance's working
        /// palettes into this one's. The bounds come from this instance's wc_len and counts, which
        /// match the other instance's because InitColors fills both alike.
        /// </summary>
        public void CopyColors(BasicWarhol bw)
        {
            for(int w1= 0; w1< FILTER_COUNT; w1++)
            {
                for(int w2= 0; w2< wc_len[w1]; w2++)
                {
                    for(int w3= 0; w3< wc[w1, w2].count; w3++)
                    {
                        wc[w1, w2].color[w3] = bw.wc[w1, w2].color[w3];
                    }
                }
            }
        }

        /// <summary>
        /// When all is true, value is written to every palette slot of every style; otherwise only
        /// to the current style's row. Slots past wc_len are set too, though drawing reads only the
        /// first wc_len.
        /// </summary>
        public void InitCheckboxes(bool value, bool all)
        {
            if(all)
            {
                for(int w1= 0; w1< FILTER_COUNT; w1++)
                {
                    for(int w= 0; w< COLOR_COUNT; w++)
                    {
                        checkBoxes[w1, w]= value;
                    }
                }
            }
            else
            {
                for(int w= 0; w< COLOR_COUNT; w++)
                {
                    checkBoxes[filter, w]= value;
                }
            }
        }

        /// <summary>
        /// Copies the check flags of all styles from another instance; Clone relies on this.
        /// </summary>
        public void CopyCheckboxes(BasicWarhol bw)
        {
            for(int w1= 0; w1< FILTER_COUNT; w1++)
            {
                for(int w= 0; w< COLOR_COUNT; w++)
                {
                    checkBoxes[w1, w]= bw.checkBoxes[w1, w];
                }
            }
        }

        /// <summary>
        /// The index is clamped to 0..COLOR_COUNT-1, so Checked(12) reads slot 9 and Checked(-1)
        /// reads slot 0.
        /// </summary>
        public bool Checked(int index)
        {
            return checkBoxes[filter, Utility.Clamp(index, 0, checkBoxes.GetLength(1)-1)];
        }

        /// <summary>
        /// Writes with the same clamping, so an out-of-range index silently changes an end slot.
        /// </summary>
        public void Checked(int index, bool value)
        {
            checkBoxes[filter, Utility.Clamp(index, 0, checkBoxes.GetLength(1)-1)]= value;
        }

        /// <summary>
        /// Replaces the current style's working palettes with random pop-art colours, picks which
        /// palettes stay enabled, then resets rotation. Only the current style's row of wc changes.
        /// oc keeps the presets, so ResetColors can undo this.
        /// </summary>
        public void RandomColors()
        {
            int i, j;
            // r is 0, 1 or 2 and decides how many palettes stay checked below.
            int r = Utility.Rand(rand, 100)%3;

            for(i= 0; i< checkBoxes.GetLength(1); i++)
            {
                // When r is 0, only palette 0 is checked; when r is 1, palettes 0 and 1; when r is
                // 2, all slots. For example, r = 1 gives true, true, false, false, and so on.
                Checked(i, (i<1 && r==0) || (i<2 && r==1) || (r==2) ? true : false);
            }

            int[] high = new int[3];
            int[] rgb = new int[3];

            for(j= 0; j< wc_len[filter]; j++)
            {
                // Each palette gets a fresh light colour and a dark colour chosen against it; the
                // slots below are derived from this pair.
                int count = wc[filter, j].count;
                Color light = ColorSpace.PMS.GetLightPopArtColor(rand);
                Color dark = ColorSpace.PMS.GetDarkPopArtColor(rand, light);

                // With more than one colour per palette, the first slot takes the dark colour. A
                // one-colour palette instead draws random channel values and redraws them while
                // both red and blue are below 192, so the result always has red or blue at 192 or
                // above; green is unconstrained.
                if(count > 1)
                {
                    high[0] = dark.R;
                    high[1] = dark.G;
                    high[2] = dark.B;
                }
                else
                {
                    high[0] = Utility.Rand(rand, 256);
                    high[1] = Utility.Rand(rand, 256);
                    high[2] = Utility.Rand(rand, 256);

                    while(high[0] < 192 && high[2] < 192)
                    {
                        high[0] = Utility.Rand(rand, 256);
                        high[1] = Utility.Rand(rand, 256);
                        high[2] = Utility.Rand(rand, 256);
                    }
                }

                for(i= 0; i< count; i++)
                {
                    // Slot 0 is the dark colour, slot 1 the channel-wise mean of light and dark,
                    // slot 2 the light colour. For example, light (240,200,100) and dark
                    // (40,20,10) give a middle slot of (140,110,55).
                    if(i==0) // High PMS Warhol Dollar Sign Color
                    {
                        rgb[0] = high[0];
                        rgb[1] = high[1];
                        rgb[2] = high[2];
                    }
                    else if(i==1) // Medium PMS Warhol Dollar Sign Color
                    {
                        rgb[0] = (light.R + dark.R) / 2;
                        rgb[1] = (light.G + dark.G) / 2;
                        rgb[2] = (light.B + dark.B) / 2;
                    }
                    else if(i==2) // Light PMS Warhol Dollar Sign Color
                    {
                        rgb[0] = light.R;
                        rgb[1] = light.G;
                        rgb[2] = light.B;
                    }
                    else if(i==3)
                    {
                        // A fourth slot, used by four-colour palettes, takes the mean of a second
                        // light colour and a dark colour picked against the first light colour.
                        Color light1 = ColorSpace.PMS.GetLightPopArtColor(rand);
                        Color dark1 = ColorSpace.PMS.GetDarkPopArtColor(rand, light);

                        rgb[0] = (light1.R + dark1.R) / 2;
                        rgb[1] = (light1.G + dark1.G) / 2;
                        rgb[2] = (light1.B + dark1.B) / 2;
                    }

                    // Each channel is capped at 255 before the colour is built.
                    wc[filter, j].color[i] = Color.FromArgb(Math.Min(255, rgb[0]), Math.Min(255, rgb[1]), Math.Min(255, rgb[2]));
                }
            }


            // For Dollar Sign, every palette's third colour is set equal to palette 0's, matching
            // the shared third colour of the presets.
            if(filter == FILTER_DOLLAR_SIGN)
            {
                for(j= 1; j< wc_len[filter]; j++)
                {
                    wc[filter, j].color[2] = wc[filter, 0].color[2];
                }
            }
            else if(wc[filter, 0].count > 2 && Utility.Rand(rand, 2)==0)
            {
                // For other styles with more than two colours, half the time all palettes are
                // re-checked and one random slot t is copied from palette 0 to every palette, so
                // all tiles share that colour. This overrides the check pattern chosen above.
                InitCheckboxes(true, false);
                int t = Utility.Rand(rand, wc[filter, 0].count);
                for(j= 1; j< wc_len[filter]; j++)
                {
                    wc[filter, j].color[t] = wc[filter, 0].color[t];
                }
            }

            // New colours start from the identity assignment, so slot order matches the order in
            // which they were generated.
            ResetRotation();
        }

        /// <summary>
        /// Resets spacing and the background and text colours, then all palettes. Grid size and the
        /// other numeric settings keep their values. The spacing set here is 5, while the field
        /// starts at 3.
        /// </summary>
        public void Reset()
        {
            spacing = 5;
            backcolor = Color.White;
            textcolor = Color.Black;
            ResetColors();
        }

        /// <summary>
        /// Only the current style's checkboxes are re-enabled, but the colours of every style are
        /// restored from oc.
        /// </summary>
        public void ResetColors()
        {
            for(int i= 0; i< checkBoxes.GetLength(1); i++)
            {
                checkBoxes[filter, i]= true;
            }

            for(int i= 0; i< FILTER_COUNT; i++)
            {
                for(int j= 0; j< wc_len[i]; j++)
                {
                    for(int k= 0; k< wc[i, j].count; k++)
                    {
                        wc[i, j].color[k] = oc[i, j].color[k];
                    }
                }
            }
            ResetRotation();
        }

        /// <summary>
        /// Sets every style's permutation tables to the identity (a rotate3 row becomes 0,1,2) and
        /// zeroes the counters.
        /// </summary>
        void ResetRotation()
        {
            for(int w= 0; w< FILTER_COUNT; w++)
            {
                for(int i= 0; i< 2; i++)
                {
                    rotate2[w, i] = i;
                }
                for(int i= 0; i< 3; i++)
                {
                    rotate3[w, i] = i;
                }
                for(int i= 0; i< 4; i++)
                {
                    rotate4[w, i] = i;
                }
                rot3[w] = 0;
                rot4[w] = 0;
            }
        }

        /// <summary>
        /// Advances the current style's colour assignment by one step; Coupe, which draws only
        /// color[0], is left alone. rotate2 swaps its two entries, rotate3 moves to the next of the
        /// six orderings, and rotate4 shifts cyclically, so 0,1,2,3 becomes 1,2,3,0. Errors are
        /// reported through the message box rather than thrown.
        /// </summary>
        void Rotate()
        {
             try
            {
                if(filter== FILTER_COUPE)
                {
                    return;
                }
                for(int i= 0; i< 2; i++)
                {
                    rotate2[filter, i] = (rotate2[filter, i]+1)%2;
                }
                // rot3 wraps after 5: from row 5 (2,1,0) it returns to row 0 (0,1,2).
                rot3[filter] = (rot3[filter]+1)%6;
                for(int i= 0; i< 3; i++)
                {
                    rotate3[filter, i] = rotate3matrix[rot3[filter], i];
                }
                for(int i= 0; i< 4; i++)
                {
                    rotate4[filter, i] = (rotate4[filter, i]+1)%4;
                }
            }
            catch(Exception e)
            {
                MyMsgBox.ErrorBoxDev(e);
            }
       }

        /// <summary>
        /// Maps the style index to its effect type and stores it in the inherited effectType. For
        /// an index outside the ten styles no branch runs, and the previously stored value is
        /// returned.
        /// </summary>
        public override EffectType GetEffectType()
        {
            if(filter == FILTER_CHE)
            {
                effectType = EffectType.warholChe;
            }
            else if(filter == FILTER_MARILYN)
            {
                effectType = EffectType.warholMarilyn;
            }
            else if(filter == FILTER_TEN_MARILYNS)
            {
                effectType = EffectType.warholTenMarilyns;
            }
            else if(filter == FILTER_COUPE)
            {
                effectType = EffectType.warholCoupe;
            }
            else if(filter == FILTER_SELF_PORTRAIT1)
            {
                effectType = EffectType.warholSelfPortrait1;
            }
            else if(filter == FILTER_MERCEDES)
            {
                effectType = EffectType.warholMercedes;
            }
            else if(filter == FILTER_COCACOLA)
            {
                effectType = EffectType.warholCocaCola;
            }
            else if(filter == FILTER_SELF_PORTRAIT2)
            {
                effectType = EffectType.warholSelfPortrait2;
            }
            else if(filter == FILTER_MAO)
            {
                effectType = EffectType.warholMao;
            }
            else if(filter == FILTER_DOLLAR_SIGN)
            {
                effectType = EffectType.warholDollarSign;
            }

            return effectType;
        }


        /// <summary>
        /// Localized display name for the current style's effect type.
        /// </summary>
        public override string Name(int language)
        {
            return LP.Name(language, GetEffectType());
        }

        /// <summary>
        /// Restores settings from a '|'-separated string in the order Save writes them: style, grid
        /// width and height, multiply, combine, contrast, transparency, blur, levels, threshold,
        /// binarization method and palette count. Then come, per palette, a check flag and four
        /// colours, followed by optional spacing, signature, background and text colour. A parse
        /// failure is reported and keeps the fields already read.
        /// </summary>
        public override void Open(string file)
        {
            // Init runs before filter is read from the string, so it restores a palette of the
            // style that was active before the call.
            Init();
            
            int j=0;
            string[] pars = file.Split('|');

            try
            {
                filter = int.Parse(pars[j++]);
                width = int.Parse(pars[j++]);
                height = int.Parse(pars[j++]);
                multiply = bool.Parse(pars[j++]);
                combine = bool.Parse(pars[j++]);
                contrast = int.Parse(pars[j++]);
                transparency = int.Parse(pars[j++]);
                blur = int.Parse(pars[j++]);
                levels = int.Parse(pars[j++]);
                threshold = int.Parse(pars[j++]);
                binarizationMethod = int.Parse(pars[j++]);
                // Palettes go into the loaded style's row, with entry i of the string filling slot
                // i.
                int cnt = int.Parse(pars[j++]);
                for(int i= 0; i< cnt; i++)
                {
                    if(cnt<= COLOR_COUNT)
                    {
                        checkBoxes[filter, i]= bool.Parse(pars[j++]);
                        wc[filter, i].color[0] = filterIO.StringToColor(pars[j++]);
                        wc[filter, i].color[1] = filterIO.StringToColor(pars[j++]);
                        wc[filter, i].color[2] = filterIO.StringToColor(pars[j++]);
                        wc[filter, i].color[3] = filterIO.StringToColor(pars[j++]);
                    }
                }
            }
            catch(Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }

            // The trailing fields sit in a separate try and are each read only if present. A
            // string that ends after the palettes still loads, keeping the current spacing,
            // signature and colours.
            try
            {

                if(j < pars.Length)
                {
                    spacing = int.Parse(pars[j++]);
                }
                if(j < pars.Length)
                {
                    signature = bool.Parse(pars[j++]);
                }
                if(j < pars.Length)
                {
                    backcolor = filterIO.StringToColor(pars[j++]);
                }
                if(j < pars.Length)
                {
                    textcolor = filterIO.StringToColor(pars[j++]);
                }
            }
            catch(Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }

        /// <summary>
        /// Serializes the settings and the current style's palettes in the field order Open parses.
        /// Palettes of other styles are not saved. Four colours are always written per palette,
        /// matching Open's four reads.
        /// </summary>
        public override string Save()
        {
            string s;
            int cnt;
            int i;

            s  = filterIO.SaveInt1(filter) + filterIO.SEPERATOR;
            s += filterIO.SaveInt2Bool2(width, height, multiply, combine) + filterIO.SEPERATOR;
            s += filterIO.SaveInt6(contrast, transparency, blur, levels, threshold, binarizationMethod) + filterIO.SEPERATOR;

            cnt = wc_len[filter];
            s += filterIO.SaveInt1(cnt) + filterIO.SEPERATOR;
            for(i= 0; i< cnt; i++)
            {
                s += filterIO.SaveBool1(checkBoxes[filter, i]) + filterIO.SEPERATOR;
                s += filterIO.SaveColor4(wc[filter, i].color[0], wc[filter, i].color[1], wc[filter, i].color[2], wc[filter, i].color[3]) + filterIO.SEPERATOR;
            }
            s += filterIO.SaveInt1Bool1Color2(spacing, signature, backcolor, textcolor);

            return s;
        }

        /// <summary>
        /// Builds a fresh instance for the same style and copies the settings, working colours and
        /// check flags. The selected palette index, rotation state and cached images are not
        /// copied. The clone therefore starts with the identity rotation and posterizes on its
        /// first Apply.
        /// </summary>
        public override IFilter Clone()
        {
            BasicWarhol r = new BasicWarhol(staticVariables, filter);
            try
            {
                r.width = this.width;
                r.height = this.height;
                r.spacing = this.spacing;
                r.backcolor = this.backcolor;
                r.textcolor = this.textcolor;
                r.multiply = this.multiply;
                r.combine = this.combine;
                r.signature = this.signature;
                r.contrast = this.contrast;
                r.transparency = this.transparency;
                r.blur = this.blur;
                r.levels = this.levels;
                r.threshold = this.threshold;
                r.binarizationMethod = this.binarizationMethod;
                r.CopyColors(this);
                r.CopyCheckboxes(this);
            }
            catch(Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
            return r;
        }

        /// <summary>
        /// Copies all layout and effect settings in one call. With rotate true it also advances the
        /// colour assignment once, so repeated calls with rotate cycle through the permutations.
        /// </summary>
        public void SetParams(int width, int height, int spacing,
                              Color backcolor, Color textcolor,
                              bool multiply, bool combine, bool signature,
                              int contrast, int transparency,
                              int blur, int levels, int threshold,
                              int binarizationMethod,
                              bool rotate)
        {
            this.width = width;
            this.height = height;
            this.spacing = spacing;
            this.backcolor = backcolor;
            this.textcolor = textcolor;
            this.multiply = multiply;
            this.combine = combine;
            this.signature = signature;
            this.contrast = contrast;
            this.transparency = transparency;
            this.blur = blur;
            this.levels = levels;
            this.threshold = threshold;
            this.binarizationMethod = binarizationMethod;

            if(rotate)
            {
                Rotate();
            }
        }

        /// <summary>
        /// Rebuilds the cache using this instance's own style, contrast and blur.
        /// </summary>
        public void Posterize(Bitmap srcImg)
        {
            Posterize(srcImg, this.filter, this.contrast, this.blur);
        }

        /// <summary>
        /// Replaces the cached poster and gray images for srcImg, with style f choosing the method.
        /// Andy2 calls this on other instances with the combining instance's settings.
        /// </summary>
        public void Posterize(Bitmap srcImg, int f, int c, int b)
        {
            // Create poster from source image
            Utility.DisposeImage(ref posterImg);
            Utility.DisposeImage(ref grayImg);
            // Coupe and the first self-portrait work from the unmodified picture, so both caches
            // become clones of it. The other styles get a Poster built with contrast c and blur b,
            // plus a grayscale copy.
            if(f == FILTER_COUPE || f == FILTER_SELF_PORTRAIT1)
            {
                posterImg = (Bitmap)srcImg.Clone();
                grayImg = (Bitmap)srcImg.Clone();
            }
            else
            {
                Poster poster = new Poster(f, c, b);
                posterImg = poster.Apply(srcImg);
                grayImg = grayScale.Apply(srcImg);
            }
        }

        /// <summary>
        /// Loads the signature image the first time it is needed, then repaints it whenever
        /// textcolor has changed since the last repaint. Callers draw the signature only when
        /// signatureImg is not null.
        /// </summary>
        void GetSignatureImg()
        {
            if(signatureImg == null)
            {
                signatureImg = MyImage.FromFile(Application.StartupPath+ @"\Resources\Images\warhol_signature.png");
            }
            if(signatureImg != null)
            {
                try
                {
                    // Only red, green and blue are compared. Because curTextcolor starts as black,
                    // a black textcolor leaves the loaded pixels as they came from the file.
                    if(curTextcolor.R!= textcolor.R || curTextcolor.G!= textcolor.G || curTextcolor.B!= textcolor.B)
                    {
                        int w = signatureImg.Width;
                        int h = signatureImg.Height;

                        unsafe
                        {
                            // The image is locked as 32-bit ARGB, where each pixel is four bytes
                            // in blue, green, red, alpha order. Alpha is never written, so the
                            // signature keeps its shape through its transparency while every pixel
                            // takes the text colour.
                            BitmapData dstData = signatureImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
                            // Bytes of row padding after the w*4 pixel bytes. Skipping them at the
                            // end of each row moves ptr to the first pixel of the next row.
                            int dstOffset = dstData.Stride - w * 4;
                            byte * ptr;
                            int x, y;
                            ptr = (byte*)dstData.Scan0.ToPointer();
                            for(y= 0; y< h; y++)
                            {
                                for(x= 0; x< w; x++, ptr+= 4)
                                {
                                    ptr[2] = textcolor.R;
                                    ptr[1] = textcolor.G;
                                    ptr[0] = textcolor.B;
                                }
                                ptr+= dstOffset;
                            }
                            signatureImg.UnlockBits(dstData);
                        }
                        // Recording the colour avoids repainting on the next call with the same
                        // textcolor.
                        curTextcolor = textcolor;
                    }
                }
                catch(Exception e)
                {
                    MyMsgBox.ErrorBoxDev(e);
                }
            }
        }

        /// <summary>
        /// Single-image entry point: with no other images, Apply never takes the combining path.
        /// </summary>
        public override Bitmap Apply(Bitmap srcImg)
        {
            return Apply(srcImg, null, null);
        }

        /// <summary>
        /// Returns the composed grid, or null if no tile could be drawn. Exceptions are reported
        /// through the message box and not rethrown.
        /// </summary>
        public Bitmap Apply(Bitmap srcImg, Bitmap[] images, BasicWarhol[] basicWarhol)
        {
           Bitmap dstImg = null;

            try
            {
                // The cache is rebuilt when it is missing or when disposeImages asks for a fresh
                // poster on every call.
                if(posterImg==null || grayImg==null || disposeImages)
                {
                    Posterize(srcImg);
                }
                // Andy2 is used only when both arrays are given, combine is on and the grid has
                // more than one tile.
                if(images==null || basicWarhol==null || !combine || (width==1 && height==1))
                {
                    dstImg = Andy(srcImg);
                    // When Andy returns null, it is retried on a bilinear-resized copy, halving
                    // the divisor each round while both sides stay above one pixel. A 1000×800
                    // source is retried at 500×400, then 250×200, and so on. Each retry posterizes
                    // the smaller copy, then discards the poster, gray image and copy, so the next
                    // Apply rebuilds the cache from the full source.
                    for(int d=2; dstImg==null && ((srcImg.Width/d) > 1 && (srcImg.Height/d) > 1); d*=2)
                    {
                        // The local named filter is a Resize and hides the filter field inside
                        // this loop.
                        Resize filter = new Resize(srcImg.Width/d, srcImg.Height/d, System.Drawing.Drawing2D.InterpolationMode.Bilinear);
                        Bitmap img = filter.Apply(srcImg);
                        Posterize(img);
                        dstImg = Andy(img);
                        Utility.DisposeImage(ref img);
                        Utility.DisposeImage(ref posterImg);
                        Utility.DisposeImage(ref grayImg);
                    }
                }
                else
                {
                    dstImg = Andy2(srcImg, images, basicWarhol);
                }
            }
            catch(Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
            return dstImg;
        }

        /// <summary>
        /// Draws one picture into the whole grid. It works out tile and canvas sizes and prepares a
        /// style-specific remap table from the poster's fixed tones to palette colours. For each
        /// tile it then picks the next checked palette, fills the table according to the current
        /// rotation and draws the cached images through it. Requires posterImg and grayImg from
        /// Posterize.
        /// </summary>
        Bitmap Andy(Bitmap srcImg)
        {
            // select colors
            int n = 0;
            // ns[i] is i for a checked palette and -1 otherwise; the tile loop uses it to skip
            // unchecked palettes.
            int[] ns = new int[wc_len[filter]];
            for(int i= 0; i< ns.Length; i++)
            {
                if(checkBoxes[filter, i])
                {
                    n++;
                    ns[i] = i;
                }
                else
                {
                    ns[i] = -1;
                }
            }

            // if no collors selected return null
            if(n == 0)
            {
                 return null;
            }

            // set transparency
            int alpha = 255-(transparency*20);
            // Each transparency step removes 20 from alpha, so 3 gives 195. From 13 upward the
            // value would go negative and is held at 0.
            if(alpha < 0) alpha = 0;

            // get dst size
            Rectangle rect;
            // With multiply, each tile is the full poster size unless the whole grid would exceed
            // maxImageSize pixels; then both sides shrink by the square root of the overshoot. A
            // 3×3 grid of a 1000×1000 poster is 9,000,000 pixels; with a budget of 4,000,000 the
            // factor is 1.5 and each tile is 666×666. Without multiply the poster is divided, so a
            // 900×600 poster in a 3×3 grid gives 300×200 tiles.
            if(multiply)
            {
                if(width*height*posterImg.Width*posterImg.Height <= staticVariables.maxImageSize)
                {
                    rect = new Rectangle(0, 0, posterImg.Width, posterImg.Height);
                }
                else
                {
                    double factor = Math.Sqrt((double)(width*height*posterImg.Width*posterImg.Height)/staticVariables.maxImageSize);
                    rect = new Rectangle(0, 0, (int)(posterImg.Width/factor), (int)(posterImg.Height/factor));
                }
            }
            else
            {
                rect = new Rectangle(0, 0, posterImg.Width/width, posterImg.Height/height);
            }

            // Total pixel area covered by tiles, before gaps are added.
            int w = rect.Width*width;
            int h = rect.Height*height;

            int space = 0;
            if(spacing > 0)
            {
                // Gap in pixels, from tile size: 600×400 tiles with spacing 5 give (1000*5)/200 =
                // 25.
                space = (rect.Width+rect.Height)*spacing/200;
            }

            int sigW = 0;
            int sigH = 0;
            if(signature)
            {
                GetSignatureImg();
                if(signatureImg != null)
                {
                    // The signature spans 90% of one tile's width, with its height following the
                    // image's aspect ratio.
                    sigW = rect.Width*9/10;
                    sigH = sigW*signatureImg.Height/signatureImg.Width;
                }
            }

            // create new image
            Bitmap dstImg = MyImage.NewImage(srcImg, w+(width+1)*space, h+(height+1)*space+(signature? sigH-space: 0), backcolor);
            // The canvas adds a gap before, between and after the tiles in each direction: width+1
            // gaps across and height+1 down. With a signature, the bottom gap is replaced by the
            // signature's height. For example, 3 tiles of 200 px with 10 px gaps give 600+40 = 640
            // px across.
            if(dstImg == null) return null;

            // Working copies the tile loop draws from for Coupe and the first self-portrait. Both
            // are disposed after the loop, leaving the cached images unchanged. For the first
            // self-portrait the copy is taken from srcImg rather than from grayImg.
            Bitmap grayCoupeImg = filter == FILTER_COUPE ? (Bitmap)grayImg.Clone() : null;
            Bitmap grayImgCopy = filter == FILTER_SELF_PORTRAIT1 ? (Bitmap)srcImg.Clone() : null;

            // create a Graphics object
            Graphics g = Graphics.FromImage(dstImg);

            // color map
            ColorMap[] colorMap = null;
            // OldColor entries name the poster tones to replace; GDI+ remaps only pixels that
            // exactly equal an OldColor. Three-tone styles use black, red and white.
            if(filter == FILTER_CHE || filter == FILTER_MERCEDES || filter == FILTER_COCACOLA || filter == FILTER_SELF_PORTRAIT2 || filter == FILTER_DOLLAR_SIGN)
            {
                colorMap = new ColorMap[3];
                colorMap[0] = new ColorMap();
                colorMap[0].OldColor = Color.Black;
                colorMap[1] = new ColorMap();
                colorMap[1].OldColor = Color.Red;
                colorMap[2] = new ColorMap();
                colorMap[2].OldColor = Color.White;
            }
            else if(filter == FILTER_MARILYN || filter == FILTER_TEN_MARILYNS || filter == FILTER_MAO)
            {
                // Four-tone styles add pure yellow between red and white.
                colorMap = new ColorMap[4];
                colorMap[0] = new ColorMap();
                colorMap[0].OldColor = Color.Black;
                colorMap[1] = new ColorMap();
                colorMap[1].OldColor = Color.Red;
                colorMap[2] = new ColorMap();
                colorMap[2].OldColor = Color.FromArgb(255,255,0);
                colorMap[3] = new ColorMap();
                colorMap[3].OldColor = Color.White;
            }
            else if(filter == FILTER_COUPE)
            {
                // Coupe uses no remap table. Its copy is blurred once here, with a radius of 10
                // per blur step, and tinted per tile below.
                if(blur > 0)
                {
                    grayCoupeImg = FilterBlur(grayCoupeImg, 10*blur);
                }
            }
            else if(filter == FILTER_SELF_PORTRAIT1)
            {
                // Black and white are the two tones remapped on the binarized copy.
                colorMap = new ColorMap[2];
                colorMap[0] = new ColorMap();
                colorMap[0].OldColor = Color.Black;
                colorMap[1] = new ColorMap();
                colorMap[1].OldColor = Color.White;

                // Method 0 blurs and then thresholds at threshold; methods 1 to 4 pick a dithering
                // filter; any other value leaves the copy as an unbinarized clone of the source.
                // Each helper disposes its input, so the variable is reassigned with the result.
                if(binarizationMethod == 0)
                {
                    if(blur > 0)
                    {
                        grayImgCopy = FilterBlur(grayImgCopy, 10*blur);
                    }
                    grayImgCopy = FilterThreshold(grayImgCopy, threshold);
                }
                else if(binarizationMethod == 1)
                {
                    grayImgCopy = FilterOrderedDithering(grayImgCopy);
                }
                else if(binarizationMethod == 2)
                {
                    grayImgCopy = FilterFloydSteinbergDithering(grayImgCopy);
                }
                else if(binarizationMethod == 3)
                {
                    grayImgCopy = FilterBurkesDithering(grayImgCopy);
                }
                else if(binarizationMethod == 4)
                {
                    grayImgCopy = FilterStuckiDithering(grayImgCopy);
                }
            }

            // k is the palette for the current tile and idx the next position to look at in ns.
            // idx carries over between tiles and rows.
            int k= 0;
            int idx= 0;

            for(int ry= 0; ry< height; ry++)
            {
                for(int rx=0; rx< width; rx++)
                {
                    k = ns[idx];
                    // Skips unchecked palettes cyclically. The loop ends because n > 0 guarantees
                    // at least one checked entry. For example, ns = [0, -1, 2] gives the tiles
                    // palettes 0, 2, 0, 2 and so on across the grid.
                    while(k==-1)
                    {
                        idx++;
                        if(idx==wc_len[filter])
                        {
                            idx= 0;
                        }
                        k= ns[idx];
                    }
                    // Moves past the palette just used, wrapping to 0 at wc_len.
                    idx++;
                    if(idx==wc_len[filter])
                    {
                        idx= 0;
                    }

                    // Current rotation for this style. It is the same for every tile of one call,
                    // because only Rotate changes it.
                    int r0 = rotate2[filter, 0];
                    int r1 = rotate2[filter, 1];
                    int c0 = rotate3[filter, 0];
                    int c1 = rotate3[filter, 1];
                    int c2 = rotate3[filter, 2];
                    int d0 = rotate4[filter, 0];
                    int d1 = rotate4[filter, 1];
                    int d2 = rotate4[filter, 2];
                    int d3 = rotate4[filter, 3];

                    if(filter != FILTER_COUPE)
                    {
                        // First self-portrait: the two palette colours go to the black and white
                        // slots chosen by rotate2, always fully opaque, so transparency has no
                        // effect on this style.
                        if(filter == FILTER_SELF_PORTRAIT1)
                        {
                            colorMap[r0].NewColor= Color.FromArgb(255,
                                                                  wc[filter, k].color[0].R,
                                                                  wc[filter, k].color[0].G,
                                                                  wc[filter, k].color[0].B);
                            colorMap[r1].NewColor= Color.FromArgb(255,
                                                                  wc[filter, k].color[1].R,
                                                                  wc[filter, k].color[1].G,
                                                                  wc[filter, k].color[1].B);
                        }
                        else if(filter == FILTER_CHE || filter == FILTER_COCACOLA || filter== FILTER_SELF_PORTRAIT2 || filter== FILTER_DOLLAR_SIGN)
                        {
                            // Three-tone styles: palette colour 0 replaces the tone in slot c0,
                            // and so on. With row (1,0,2), colour 0 replaces red and colour 1
                            // replaces black. Alpha from transparency is applied.
                            colorMap[c0].NewColor= Color.FromArgb(alpha,
                                                                  wc[filter, k].color[0].R,
                                                                  wc[filter, k].color[0].G,
                                                                  wc[filter, k].color[0].B);
                            colorMap[c1].NewColor= Color.FromArgb(alpha,
                                                                  wc[filter, k].color[1].R,
                                                                  wc[filter, k].color[1].G,
                                                                  wc[filter, k].color[1].B);
                            colorMap[c2].NewColor= Color.FromArgb(alpha,
                                                                  wc[filter, k].color[2].R,
                                                                  wc[filter, k].color[2].G,
                                                                  wc[filter, k].color[2].B);
                        }
                        else if(filter== FILTER_MARILYN || filter== FILTER_TEN_MARILYNS)
                        {
                            // Marilyn styles: four colours over black, red, yellow and white in
                            // the cyclic order given by rotate4. After one Rotate, colour 0 goes
                            // to red and colour 3 to black.
                            colorMap[d0].NewColor= Color.FromArgb(alpha,
                                                                  wc[filter, k].color[0].R,
                                                                  wc[filter, k].color[0].G,
                                                                  wc[filter, k].color[0].B);
                            colorMap[d1].NewColor= Color.FromArgb(alpha,
                                                                  wc[filter, k].color[1].R,
                                                                  wc[filter, k].color[1].G,
                                                                  wc[filter, k].color[1].B);
                            colorMap[d2].NewColor= Color.FromArgb(alpha,
                                                                  wc[filter, k].color[2].R,
                                                                  wc[filter, k].color[2].G,
                                                                  wc[filter, k].color[2].B);
                            colorMap[d3].NewColor= Color.FromArgb(alpha,
                                                                  wc[filter, k].color[3].R,
                                                                  wc[filter, k].color[3].G,
                                                                  wc[filter, k].color[3].B);
                        }
                        else if(filter == FILTER_MERCEDES)
                        {
                            // Mercedes: colour 0 always replaces black. Colours 1 and 2 go to red
                            // and white, swapped after an odd number of rotations.
                            colorMap[0].NewColor= Color.FromArgb(alpha,
                                                                 wc[filter, k].color[0].R,
                                                                 wc[filter, k].color[0].G,
                                                                 wc[filter, k].color[0].B);
                            colorMap[r0+1].NewColor= Color.FromArgb(alpha,
                                                                    wc[filter, k].color[1].R,
                                                                    wc[filter, k].color[1].G,
                                                                    wc[filter, k].color[1].B);
                            colorMap[r1+1].NewColor= Color.FromArgb(alpha,
                                                                    wc[filter, k].color[2].R,
                                                                    wc[filter, k].color[2].G,
                                                                    wc[filter, k].color[2].B);
                        }
                        else if(filter == FILTER_MAO)
                        {
                            // Mao: black stays black, and the palette's three colours spread over
                            // red, yellow and white. Colour 0 goes to slot c1+1, colour 1 to c2+1
                            // and colour 2 to c0+1. With the identity row, that puts colour 2 on
                            // red, colour 0 on yellow and colour 1 on white.
                            colorMap[0].NewColor = Color.Black;
                            colorMap[c1+1].NewColor= Color.FromArgb(alpha,
                                                                    wc[filter, k].color[0].R,
                                                                    wc[filter, k].color[0].G,
                                                                    wc[filter, k].color[0].B);
                            colorMap[c2+1].NewColor= Color.FromArgb(alpha,
                                                                    wc[filter, k].color[1].R,
                                                                    wc[filter, k].color[1].G,
                                                                    wc[filter, k].color[1].B);
                            colorMap[c0+1].NewColor= Color.FromArgb(alpha,
                                                                    wc[filter, k].color[2].R,
                                                                    wc[filter, k].color[2].G,
                                                                    wc[filter, k].color[2].B);
                        }
                    }

                    // Tile origin. Since w is rect.Width*width, rx*w/width equals rx*rect.Width,
                    // plus one gap for each tile to the left and one for the outer margin. With
                    // 200 px tiles and 10 px gaps, column 2 starts at 400+30 = 430.
                    rect.X = rx*w/width + (rx+1)*space;
                    rect.Y = ry*h/height + (ry+1)*space;
                    ImageAttributes imageAttr = new ImageAttributes();

                    if(filter == FILTER_COUPE)
                    {
                        // Coupe tints the blurred gray copy with the palette's first colour,
                        // passing 8 per levels step as the level. A new tinted image is made for
                        // each tile and disposed after drawing.
                        Coupe coupe = new Coupe(wc[filter, k].color[0].R,
                                                wc[filter, k].color[0].G,
                                                wc[filter, k].color[0].B,
                                                8*levels);
                        Bitmap grayCoupeImg1 = coupe.Apply(grayCoupeImg);
                        coupe.Dispose();

                        // With multiply the whole image is scaled into the tile; otherwise the
                        // rect-sized piece at (rx*rect.Width, ry*rect.Height) is cut out of the
                        // source.
                        if(multiply)
                        {
                            g.DrawImage(grayCoupeImg1, rect,
                                        0, 0, grayCoupeImg1.Width, grayCoupeImg1.Height,
                                        GraphicsUnit.Pixel,
                                        imageAttr);
                        }
                        else
                        {
                            g.DrawImage(grayCoupeImg1, rect,
                                        rx*rect.Width, ry*rect.Height, rect.Width, rect.Height,
                                        GraphicsUnit.Pixel,
                                        imageAttr);
                        }
                        Utility.DisposeImage(ref grayCoupeImg1);
                    }
                    else if(filter == FILTER_SELF_PORTRAIT1)
                    {
                        // Same whole-or-piece choice, drawn through the two-tone remap table.
                        imageAttr.SetRemapTable(colorMap);
                        if(multiply)
                        {
                            g.DrawImage((Bitmap)grayImgCopy, rect,
                                        0, 0, grayImgCopy.Width, grayImgCopy.Height,
                                        GraphicsUnit.Pixel,
                                        imageAttr);
                        }
                        else
                        {
                            g.DrawImage((Bitmap)grayImgCopy, rect,
                                        rx*rect.Width, ry*rect.Height, rect.Width, rect.Height,
                                        GraphicsUnit.Pixel,
                                        imageAttr);
                        }
                    }
                    else
                    {
                        // When tiles are translucent, the unmapped grayscale picture is drawn
                        // first so it shows through the recoloured poster drawn on top. Fully
                        // opaque tiles skip this layer.
                        if(alpha != 255)
                        {
                            if(multiply)
                            {
                                g.DrawImage(grayImg, rect,
                                            0, 0, posterImg.Width, posterImg.Height,
                                            GraphicsUnit.Pixel,
                                            imageAttr);
                            }
                            else
                            {
                                g.DrawImage(grayImg, rect,
                                            rx*rect.Width, ry*rect.Height, rect.Width, rect.Height,
                                            GraphicsUnit.Pixel,
                                            imageAttr);
                            }
                        }
                        imageAttr.SetRemapTable(colorMap);
                        if(multiply)
                        {
                            g.DrawImage(posterImg, rect,
                                        0, 0, posterImg.Width, posterImg.Height,
                                        GraphicsUnit.Pixel,
                                        imageAttr);
                        }
                        else
                        {
                            g.DrawImage(posterImg, rect,
                                        rx*rect.Width, ry*rect.Height, rect.Width, rect.Height,
                                        GraphicsUnit.Pixel,
                                        imageAttr);
                        }
                    }
                    // Each tile gets its own ImageAttributes, released here. The colorMap array is
                    // reused and overwritten for each tile.
                    imageAttr.Dispose();
                    imageAttr = null;
                }
            }

            // clean up
            colorMap = null;
            ns = null;
            // Only the working copies are disposed; posterImg and grayImg stay cached for the next
            // Apply.
            Utility.DisposeImage(ref grayCoupeImg);
            Utility.DisposeImage(ref grayImgCopy);

            if(signature && signatureImg != null)
            {
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                // The signature is centred under the last column: its x is the canvas's right edge
                // minus its width, minus half the part of the tile width it leaves free, minus the
                // outer gap. Its bottom sits on the canvas bottom, in the strip added for it.
                int x = dstImg.Width-sigW-(rect.Width-sigW)/2-space;
                int y = dstImg.Height-sigH;
                g.DrawImage(signatureImg, new Rectangle(x, y, sigW, sigH),
                            0, 0, signatureImg.Width, signatureImg.Height, GraphicsUnit.Pixel);
            }

            if(g != null)
            {
                g.Dispose();
                g = null;
            }

            return dstImg;
        }

        /// <summary>
        /// Lays several pictures into one grid. Tiles take pictures round-robin from images,
        /// skipping null entries, and take colours from the next checked palette as in Andy. Row
        /// heights and total width come from MultipyImages, and tile widths follow each picture's
        /// aspect ratio. Posters and gray images are read from the matching entry of basicWarhol
        /// and created there on demand, so that array needs an instance wherever images has a
        /// picture.
        /// </summary>
        Bitmap Andy2(Bitmap srcImg, Bitmap[] images, BasicWarhol[] basicWarhol)
        {
            // Without images there is nothing to combine, so the single-image layout is used.
            if(images == null)
            {
                return Andy(srcImg);
            }
            // select colors
            int n = 0;
            int[] ns = new int[wc_len[filter]];
            for(int i= 0; i< ns.Length; i++)
            {
                if(checkBoxes[filter, i])
                {
                    n++;
                    ns[i] = i;
                }
                else
                {
                    ns[i] = -1;
                }
            }

            // if no collors selected return null
            if(n == 0)
            {
                 return null;
            }

            // set transparency
            int alpha = 255-(transparency*20);
            if(alpha < 0) alpha = 0;

            int idx = 0;
            int k = 0;
            int l = 0;
            int left = 0;
            int top = 0;
            // From here, width and height are local pixel sizes of the unscaled combined picture,
            // and the grid counts are this.width and this.height. height is the sum of each row's
            // height from MultipyImages.
            int width = MultipyImages.GetWidth(images, this.width);
            int height = 0;
            for(int j = 0; j < this.height; j++)
            {
                height += MultipyImages.GetHeight(images, this.width, width, j);
            }

            double factor;
            // Scale factor that keeps the output within maxImageSize pixels, using the same
            // square-root rule as Andy. It is 1 when the picture is already small enough.
            if(width*height <= staticVariables.maxImageSize)
            {
                factor = 1;
            }
            else
            {
                factor = Math.Sqrt((double)(width*height)/staticVariables.maxImageSize);
            }

            // create new image
            Rectangle r = new Rectangle(0, 0, 0, 0);
            int w = (int)(width/factor);
            int h = (int)(height/factor);

            int space = 0;
            if(spacing > 0)
            {
                // Gap from the average tile size. With w 1200 and h 900 in a 3×3 grid and spacing
                // 5, the gap is (2000 + 1500)/200 = 17 px.
                space = (w*spacing/this.width + h*spacing/this.height)/200;
            }

            int sigW = 0;
            int sigH = 0;
            if(signature)
            {
                GetSignatureImg();
                if(signatureImg != null)
                {
                    // The signature spans 90% of the average tile width.
                    sigW = w/this.width*9/10;
                    sigH = sigW*signatureImg.Height/signatureImg.Width;
                }
            }

            // create new image
            Bitmap dstImg = MyImage.NewImage(srcImg, w+(this.width+1)*space, h+(this.height+1)*space+(signature? sigH-space: 0), backcolor);
            // Same canvas rule as Andy: width+1 and height+1 gaps, with the bottom gap replaced by
            // the signature strip when one is shown.
            if(dstImg == null) return null;

            // create a Graphics object
            Graphics g = Graphics.FromImage(dstImg);

            // color map
            ColorMap[] colorMap = null;
            // The remap tables match those in Andy; Coupe needs none.
            if(filter == FILTER_CHE || filter == FILTER_MERCEDES || filter == FILTER_COCACOLA || filter== FILTER_SELF_PORTRAIT2 || filter== FILTER_DOLLAR_SIGN)
            {
                colorMap = new ColorMap[3];
                colorMap[0] = new ColorMap();
                colorMap[0].OldColor = Color.Black;
                colorMap[1] = new ColorMap();
                colorMap[1].OldColor = Color.Red;
                colorMap[2] = new ColorMap();
                colorMap[2].OldColor = Color.White;
            }
            else if(filter == FILTER_MARILYN || filter == FILTER_TEN_MARILYNS || filter == FILTER_MAO)
            {
                colorMap = new ColorMap[4];
                colorMap[0] = new ColorMap();
                colorMap[0].OldColor = Color.Black;
                colorMap[1] = new ColorMap();
                colorMap[1].OldColor = Color.Red;
                colorMap[2] = new ColorMap();
                colorMap[2].OldColor = Color.FromArgb(255,255,0);
                colorMap[3] = new ColorMap();
                colorMap[3].OldColor = Color.White;
            }
            else if(filter == FILTER_SELF_PORTRAIT1)
            {
                colorMap = new ColorMap[2];
                colorMap[0] = new ColorMap();
                colorMap[0].OldColor = Color.Black;
                colorMap[1] = new ColorMap();
                colorMap[1].OldColor = Color.White;
            }

            // left and top track where the next tile starts, excluding gaps, which are added from
            // x and y.
            for(int y= 0; y< this.height; y++)
            {
                for(int x=0; x< this.width; x++)
                {
                    k = ns[idx];
                    while(k==-1)
                    {
                        idx++;
                        if(idx==wc_len[filter])
                        {
                            idx= 0;
                        }
                        k= ns[idx];
                    }
                    idx++;
                    if(idx==wc_len[filter])
                    {
                        idx= 0;
                    }

                    int r0 = rotate2[filter, 0];
                    int r1 = rotate2[filter, 1];
                    int c0 = rotate3[filter, 0];
                    int c1 = rotate3[filter, 1];
                    int c2 = rotate3[filter, 2];
                    int d0 = rotate4[filter, 0];
                    int d1 = rotate4[filter, 1];
                    int d2 = rotate4[filter, 2];
                    int d3 = rotate4[filter, 3];

                    if(filter != FILTER_COUPE)
                    {
                        if(filter== FILTER_SELF_PORTRAIT1)
                        {
                            colorMap[r0].NewColor= Color.FromArgb(255,
                                                                  wc[filter, k].color[0].R,
                                                                  wc[filter, k].color[0].G,
                                                                  wc[filter, k].color[0].B);
                            colorMap[r1].NewColor= Color.FromArgb(255,
                                                                  wc[filter, k].color[1].R,
                                                                  wc[filter, k].color[1].G,
                                                                  wc[filter, k].color[1].B);
                        }
                        else if(filter== FILTER_CHE || filter== FILTER_COCACOLA || filter== FILTER_SELF_PORTRAIT2 || filter== FILTER_DOLLAR_SIGN)
                        {
                            colorMap[c0].NewColor= Color.FromArgb(alpha,
                                                                  wc[filter, k].color[0].R,
                                                                  wc[filter, k].color[0].G,
                                                                  wc[filter, k].color[0].B);
                            colorMap[c1].NewColor= Color.FromArgb(alpha,
                                                                  wc[filter, k].color[1].R,
                                                                  wc[filter, k].color[1].G,
                                                                  wc[filter, k].color[1].B);
                            colorMap[c2].NewColor= Color.FromArgb(alpha,
                                                                  wc[filter, k].color[2].R,
                                                                  wc[filter, k].color[2].G,
                                                                  wc[filter, k].color[2].B);
                        }
                        else if(filter== FILTER_MARILYN || filter== FILTER_TEN_MARILYNS)
                        {
                            colorMap[d0].NewColor= Color.FromArgb(alpha,
                                                                  wc[filter, k].color[0].R,
                                                                  wc[filter, k].color[0].G,
                                                                  wc[filter, k].color[0].B);
                            colorMap[d1].NewColor= Color.FromArgb(alpha,
                                                                  wc[filter, k].color[1].R,
                                                                  wc[filter, k].color[1].G,
                                                                  wc[filter, k].color[1].B);
                            colorMap[d2].NewColor= Color.FromArgb(alpha,
                                                                  wc[filter, k].color[2].R,
                                                                  wc[filter, k].color[2].G,
                                                                  wc[filter, k].color[2].B);
                            colorMap[d3].NewColor= Color.FromArgb(alpha,
                                                                  wc[filter, k].color[3].R,
                                                                  wc[filter, k].color[3].G,
                                                                  wc[filter, k].color[3].B);
                        }
                        else if(filter == FILTER_MERCEDES)
                        {
                            colorMap[0].NewColor= Color.FromArgb(alpha,
                                                                 wc[filter, k].color[0].R,
                                                                 wc[filter, k].color[0].G,
                                                                 wc[filter, k].color[0].B);
                            colorMap[r0+1].NewColor= Color.FromArgb(alpha,
                                                                    wc[filter, k].color[1].R,
                                                                    wc[filter, k].color[1].G,
                                                                    wc[filter, k].color[1].B);
                            colorMap[r1+1].NewColor= Color.FromArgb(alpha,
                                                                    wc[filter, k].color[2].R,
                                                                    wc[filter, k].color[2].G,
                                                                    wc[filter, k].color[2].B);
                        }
                        else if(filter == FILTER_MAO)
                        {
                            colorMap[0].NewColor = Color.Black;
                            colorMap[c1+1].NewColor= Color.FromArgb(alpha,
                                                                    wc[filter, k].color[0].R,
                                                                    wc[filter, k].color[0].G,
                                                                    wc[filter, k].color[0].B);
                            colorMap[c2+1].NewColor= Color.FromArgb(alpha,
                                                                    wc[filter, k].color[1].R,
                                                                    wc[filter, k].color[1].G,
                                                                    wc[filter, k].color[1].B);
                            colorMap[c0+1].NewColor= Color.FromArgb(alpha,
                                                                    wc[filter, k].color[2].R,
                                                                    wc[filter, k].color[2].G,
                                                                    wc[filter, k].color[2].B);
                        }
                   }

                    // Starting from l, the next non-null picture is taken, wrapping at the end of
                    // the array; l then moves past it so pictures are used in turn. For example,
                    // images [A, null, B] give A, B, A, B and so on.
                    int t = l;
                    while(images[t]==null)
                    {
                        t++;
                        if(t == images.Length)
                        {
                            t= 0;
                        }
                    }

                    // Height of row y from MultipyImages, before scaling.
                    int ah = MultipyImages.GetHeight(images, this.width, width, y);

                    r.X = left + (x+1)*space;
                    r.Y = top + (y+1)*space;

                    // The last row and last column take whatever height or width remains, so
                    // rounding in the scaled sizes leaves no strip at the bottom or right edge.
                    // Other tiles use the scaled row height and a width matching picture t's
                    // aspect ratio; a 400×300 picture in a 150 px row is 200 px wide.
                    if(y == this.height-1)
                    {
                        r.Height = (int)(height/factor - top);
                    }
                    else
                    {
                        r.Height = (int)(ah/factor);
                    }
                    if(x == this.width-1)
                    {
                        r.Width = (int)(width/factor - left);
                    }
                    else
                    {
                        r.Width= images[t].Width*r.Height/images[t].Height;
                    }

                    ImageAttributes imageAttr = new ImageAttributes();

                    if(filter == FILTER_COUPE)
                    {
                        // Coupe: the partner instance's gray image is posterized on demand with
                        // this instance's contrast and blur. It is then cloned, blurred and tinted
                        // afresh for each tile, so the partner's cache is not altered.
                        BasicWarhol bw = basicWarhol[t];
                        if(bw.posterImg == null || bw.grayImg == null)
                        {
                            bw.Posterize(images[t], filter, contrast, blur);
                        }
                        Bitmap gray = (Bitmap)basicWarhol[t].grayImg.Clone();
                        if(blur > 0)
                        {
                            gray = FilterBlur(gray, 10*blur);
                        }
                        gray = FilterCoupe(gray, wc[filter, k].color[0].R, wc[filter, k].color[0].G, wc[filter, k].color[0].B, 8*levels);
                        g.DrawImage(gray, r, 0, 0, gray.Width, gray.Height, GraphicsUnit.Pixel, imageAttr);
                        Utility.DisposeImage(ref gray);
                    }
                    else if(filter == FILTER_SELF_PORTRAIT1)
                    {
                        // The first self-portrait works from a clone of the picture itself and
                        // binarizes it per tile with the same methods as Andy.
                        Bitmap gray = (Bitmap)images[t].Clone();
                        if(binarizationMethod == 0)
                        {
                            if(blur > 0)
                            {
                                gray = FilterBlur(gray, 10*blur);
                            }
                            gray = FilterThreshold(gray, threshold);
                        }
                        else if(binarizationMethod == 1)
                        {
                            gray = FilterOrderedDithering(gray);
                        }
                        else if(binarizationMethod == 2)
                        {
                            gray = FilterFloydSteinbergDithering(gray);
                        }
                        else if(binarizationMethod == 3)
                        {
                            gray = FilterBurkesDithering(gray);
                        }
                        else if(binarizationMethod == 4)
                        {
                            gray = FilterStuckiDithering(gray);
                        }
                        imageAttr.SetRemapTable(colorMap);
                        g.DrawImage(gray, r, 0, 0, gray.Width, gray.Height, GraphicsUnit.Pixel, imageAttr);
                        Utility.DisposeImage(ref gray);
                    }
                    else
                    {
                        // Other styles draw the partner's cached poster, building it on demand
                        // with this instance's settings, over the gray layer when tiles are
                        // translucent. Pictures are always drawn whole on this path, so multiply
                        // has no effect here. The remap table is set after the gray draw, so it
                        // applies only to the poster.
                        BasicWarhol bw = basicWarhol[t];
                        if(bw.posterImg == null || bw.grayImg == null)
                        {
                            bw.Posterize(images[t], filter, contrast, blur);
                        }
                        if(alpha != 255)
                        {
                            g.DrawImage(basicWarhol[t].grayImg, r, 0, 0, basicWarhol[t].posterImg.Width, basicWarhol[t].posterImg.Height, GraphicsUnit.Pixel, imageAttr);
                        }
                        imageAttr.SetRemapTable(colorMap);
                        g.DrawImage(basicWarhol[t].posterImg, r, 0, 0, basicWarhol[t].posterImg.Width, basicWarhol[t].posterImg.Height, GraphicsUnit.Pixel, imageAttr);
                    }
                    // The next search starts after the picture just used.
                    l= t+1;
                    if(l == images.Length)
                    {
                        l =0;
                    }
                    // At the end of a row, left returns to 0 and top moves down by that row's
                    // height; otherwise left moves right by the tile width.
                    if(x == this.width-1)
                    {
                        left = 0;
                        top += r.Height;
                    }
                    else
                    {
                        left += r.Width;
                    }
                    imageAttr.Dispose();
                    imageAttr= null;
                }
            }

            // clean up
            colorMap = null;
            ns = null;

            if(signature && signatureImg != null)
            {
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                // The signature is centred under the last column, taking the canvas width divided
                // by the column count as the column width.
                int x = dstImg.Width-sigW-(dstImg.Width/this.width-sigW)/2;
                int y = dstImg.Height-sigH;
                g.DrawImage(signatureImg, new Rectangle(x, y, sigW, sigH),
                            0, 0, signatureImg.Width, signatureImg.Height, GraphicsUnit.Pixel);
            }

            if(g != null)
            {
                g.Dispose();
                g = null;
            }

            return dstImg;
        }

      /// <summary>
      /// Single-filter helpers. Each returns a new image and disposes its input, so callers write x
      /// = FilterBlur(x, r) and must not use the old reference afterwards. This one tints with the
      /// given colour and level, as Andy2 does for Coupe tiles.
      /// </summary>
      static public Bitmap FilterCoupe(Bitmap srcImg, int r, int g, int b, int level)
        {
            Coupe filter = new Coupe(r, g, b, level);
            Bitmap dstImg = filter.Apply(srcImg);
            Utility.DisposeImage(ref srcImg);
            filter.Dispose();
            filter = null;
            return dstImg;
        }

        /// <summary>
        /// Gaussian blur with the given radius; Andy and Andy2 pass 10 per blur step.
        /// </summary>
        static public Bitmap FilterBlur(Bitmap srcImg, int radius)
        {
            GaussianBlur filter = new GaussianBlur(radius);
            Bitmap dstImg = filter.Apply(srcImg);
            Utility.DisposeImage(ref srcImg);
            filter.Dispose();
            filter = null;
            return dstImg;
        }

        /// <summary>
        /// Thresholds at min; called with the threshold field for binarization method 0.
        /// </summary>
        static public Bitmap FilterThreshold(Bitmap srcImg, int min)
        {
            Threshold filter = new Threshold(min);
            Bitmap dstImg = filter.Apply(srcImg);
            Utility.DisposeImage(ref srcImg);
            filter.Dispose();
            filter = null;
            return dstImg;
        }
        /// <summary>
        /// Binarization method 1.
        /// </summary>
        static public Bitmap FilterOrderedDithering(Bitmap srcImg)
        {
            OrderedDithering filter = new OrderedDithering();
            Bitmap dstImg = filter.Apply(srcImg);
            Utility.DisposeImage(ref srcImg);
            filter.Dispose();
            filter = null;
            return dstImg;
        }
        /// <summary>
        /// Binarization method 2.
        /// </summary>
        static public Bitmap FilterFloydSteinbergDithering(Bitmap srcImg)
        {
            FloydSteinbergDithering filter = new FloydSteinbergDithering();
            Bitmap dstImg = filter.Apply(srcImg);
            Utility.DisposeImage(ref srcImg);
            filter.Dispose();
            filter = null;
            return dstImg;
        }
        /// <summary>
        /// Binarization method 3.
        /// </summary>
        static public Bitmap FilterBurkesDithering(Bitmap srcImg)
        {
            BurkesDithering filter = new BurkesDithering();
            Bitmap dstImg = filter.Apply(srcImg);
            Utility.DisposeImage(ref srcImg);
            filter.Dispose();
            filter = null;
            return dstImg;
        }
        /// <summary>
        /// Binarization method 4.
        /// </summary>
        static public Bitmap FilterStuckiDithering(Bitmap srcImg)
        {
            StuckiDithering filter = new StuckiDithering();
            Bitmap dstImg = filter.Apply(srcImg);
            Utility.DisposeImage(ref srcImg);
            filter.Dispose();
            filter = null;
            return dstImg;
        }

        /// <summary>
        /// Grayscale conversion, with the same input-disposing contract.
        /// </summary>
        static public Bitmap FilterGray(Bitmap srcImg)
        {
            Grayscale filter = new Grayscale();
            Bitmap dstImg = filter.Apply(srcImg);
            Utility.DisposeImage(ref srcImg);
            filter.Dispose();
            filter = null;
            return dstImg;
        }

        /// <summary>
        /// Builds the old colour from the three channel bytes and replaces it with newColor,
        /// disposing the input like the other helpers.
        /// </summary>
        static public Bitmap FilterReplaceColor(Bitmap srcImg, byte oldR, byte oldG, byte oldB, Color newColor)
        {
            ReplaceColor filter = new ReplaceColor(Color.FromArgb(oldR, oldG, oldB), newColor, 0, false);
            Bitmap dstImg = filter.Apply(srcImg);
            Utility.DisposeImage(ref srcImg);
            filter.Dispose();
            filter = null;
            return dstImg;
        }
    }
}
