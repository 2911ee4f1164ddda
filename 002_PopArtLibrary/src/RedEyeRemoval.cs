/*
 * Finds red-eye blobs in a 32-bit bitmap and paints a darkened, tinted copy of them into a mask
 * image that is passed to ApplyBrush with the source. Apply first marks each pixel whose red
 * channel beats green and blue by a margin set by Int1. Analyze then walks those pixels and calls
 * IsCirkel once per unexamined blob. IsCirkel grows the blob with LinearFloodFill4 and judges how
 * round it is from the spread of its edge distances. Round enough blobs, widened to three quarters
 * of their mean edge radius, are marked as pixels to recolor. The five flag arrays and edgePixels
 * are shared fields that Apply reallocates or clears before each run, so these methods only work
 * when called from Apply in that order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using FotoviewLibrary;

namespace PopArtLibrary
{
    /// <summary>
    /// Summary description for RedEyeRemoval.
    /// </summary>
    public class RedEyeRemoval : Filter
    {
        /// <summary>
        /// Per-pixel flags indexed [x, y], each sized to the image in Apply; r marks the pixels
        /// that passed Apply's red test.
        /// </summary>
        bool[,] r;
        /// <summary>
        /// Set by IsCirkel for the pixels of accepted blobs and their enlargement; Apply recolors
        /// exactly these pixels.
        /// </summary>
        bool[,] e;
        /// <summary>
        /// Marks the pixels of every blob IsCirkel has already examined, accepted or not, so
        /// Analyze starts each blob once.
        /// </summary>
        bool[,] d;
        /// <summary>
        /// The blob currently being grown by LinearFloodFill4; cleared at the start of each
        /// IsCirkel call.
        /// </summary>
        bool[,] m;
        /// <summary>
        /// Visited flags for the current flood fill, including the non-red pixels tested around the
        /// blob, so no pixel is tested twice.
        /// </summary>
        bool[,] c;

        /// <summary>
        /// Copied from the source bitmap in Apply and used as the bounds of every array scan.
        /// </summary>
        int width;
        int height;

        /// <summary>
        /// Initialize the various components of this class
        /// </summary>
        public override void Init()
        {
            effectType = EffectType.ColorRemoval;
            // Registers the effect type and the parameter list; the null entries fill parameter
            // slots that have no control.
            info = new FilterInfo(
                effectType,
                false, // no mask
                false, // don't locked
                true, // support Apply

                new IntParameter(
                    LanguageItem.strBlend,
                    50, 1, 128, // default, min, max
                    LanguageItem.strPixels
                    ),

                new IntParameter(
                    LanguageItem.strThreshold,
                    50, 0, 100, // default, min, max
                    LanguageItem.strPercent
                    ),

                    null, // empty
                    null, // empty
                    null, // empty
                    null, // empty

                new BoolParameter(
                    LanguageItem.strPaintBlack,
                    false,
                    LanguageItem.strPaintBlackHelp
                    ),

                    null, // empty
                    null, // empty
                    null, // empty
                    null, // empty

                    null, // empty
                    null, // empty
                    null, // empty
                    null, // empty
                    null, // empty
                    null, // empty

                new ListParameter(
                    LanguageItem.strMode, 0,
                    LanguageItem.strModeHelp, "",
                    LanguageItem.strBlack,
                    LanguageItem.strGray,
                    LanguageItem.strWhite,
                    LanguageItem.strNoColor
                    ),

                    null, // empty
                    null  // empty
                );
        }

        public override IFilter Clone() 
        { 
            // Hands a fresh instance, already initialised by its constructor, to info.Clone and
            // returns what that gives back.
            return info.Clone(new RedEyeRemoval());
        }

        /// <summary>
        /// Edge pixels kept by IsCirkel for every blob of 16 or more pixels, whether or not the
        /// blob is accepted; Apply averages recolored pixels found here with the source to soften
        /// the rim.
        /// </summary>
        List<Point> edgePixels = new List<Point>();

        /// <summary>
        /// Create a new RedEyeRemoval object
        /// </summary>
        public RedEyeRemoval()
        {
            Init();
        }

        /// <summary>
        /// Grows the blob m from (x, y) over pixels marked in r. It scans the row and the column
        /// through the seed, then puts unvisited red neighbours beside those runs on a stack. Every
        /// visited pixel is marked in c, so no pixel is filled twice.
        /// </summary>
        private void LinearFloodFill4(int x, int y)
        {
            // Seeds are kept on an explicit stack, so the fill does not deepen the call stack
            // however large the blob is.
            Stack<Point> seeds = new Stack<Point>();
            seeds.Push(new Point(x, y));
            while (seeds.Count > 0)
            {
            Point p = seeds.Pop();
            x = p.X;
            y = p.Y;
            // A seed can be pushed by two neighbouring runs before either is popped; this check
            // drops the later copy.
            if (c[x, y])
                continue;
            // Seeds from Analyze and from the pushes below are always red, so the seed joins the
            // blob here.
            m[x,y] = r[x,y];
            c[x,y]=true;

            int xE = x;
            int xW = x;
            int yN = y;
            int yS = y;

            do {
                // Walk west until the border, a visited pixel or a non-red pixel; that non-red
                // pixel is still marked visited with m false, which ends the loop.
                xW--;

                if (xW < 0 || c[xW,y])
                    break;
                
                m[xW,y] = r[xW,y];
                c[xW,y]=true;
            }
            while (m[xW,y]) ;

            // Step back onto the westmost pixel of the run; the pixel that stopped the walk lies
            // outside it.
            xW ++;

            do {
                xE ++;

                if (xE >= width || c[xE, y])
                    break;

                m[xE, y] = r[xE, y];
                c[xE, y]=true;
            }
            while (m[xE, y]);

            // Step back onto the eastmost pixel of the run.
            xE --;

            do {
                yN--;

                if (yN < 0 || c[x, yN])
                    break;

                m[x, yN] = r[x, yN];
                c[x, yN]=true;
            }
            while (m[x, yN]);

            // Step back onto the northmost pixel of the column run.
            yN ++;

            do {
                yS++;

                if (yS >= height || c[x, yS])
                    break;

                m[x, yS] = r[x, yS];
                c[x, yS]=true;
            }
            while (m[x, yS]);

            // Step back onto the southmost pixel of the column run.
            yS --;

            // Each pixel of the row run gets its north and south neighbours tested: red ones
            // become seeds, the rest are marked visited. The run's own ends were settled by the
            // walks, so all four neighbours of every run pixel are covered.
            for (int i = xW; i <= xE; i++)
            {
                if (y > 0 && !c[i, y - 1])
                {
                    if (r[i, y - 1])
                        seeds.Push(new Point(i, y - 1));
                    else
                        c[i, y - 1]=true;
                }

                if (y < height - 1 && !c[i, y + 1]) 
                {
                    if (r[i, y + 1]) 
                        seeds.Push(new Point(i, y + 1));
                    else 
                        c[i, y + 1]=true;
                }
            }

            // The same for the column run, testing its west and east neighbours.
            for (int i = yN; i <= yS; i++) 
            {
                if (x > 0 && !c[x - 1, i]) 
                {
                    if (r[x - 1, i]) 
                        seeds.Push(new Point(x - 1, i));
                    else 
                        c[x - 1, i]=true;
                }

                if (x < width - 1 && !c[x + 1, i]) {
                    if (r[x + 1, i]) 
                        seeds.Push(new Point(x + 1, i));
                    else 
                        c[x + 1, i]=true;
                }
            }
            }
        }

        /// <summary>
        /// Returns the first column (isX) or row at which the running count of blob pixels exceeds
        /// tot, scanning left to right or top to bottom. Called with tot = count / 2, this gives
        /// the median column or row: for 20 pixels tot is 10, and the result is the column holding
        /// the 11th pixel. If tot is not below the blob size, 0 comes back.
        /// </summary>
        private int CenterOfMass(bool isX, int tot)
        {
            int sum = 0; // sum

            if (isX) // find x
            {
                for (int x = 0; x < width; x ++)
                    for (int y = 0; y < height; y ++)
                    {
                        if (m[x, y]) sum ++;
                        if (sum > tot) return x;
                    }
            }
            else
            {
                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++) 
                    {
                        if (m[x, y]) sum ++;
                        if (sum > tot) return y;
                    }
            }

            return 0; // shouldn't happen
        }

        /// <summary>
        /// Flood-fills the blob reached from (i, j) into m. If it has at least 16 pixels, it tests
        /// the blob's roundness and, on success, marks the blob and its enlargement in e. Every
        /// blob pixel ends up in d whatever the outcome, so Analyze never starts from it again.
        /// </summary>
        private void IsCirkel(int i, int j)
        {
            // The red threshold also sets the roundness tolerance below: the further it is from
            // 50, the larger the spread that is allowed.
            int thresh = info.Int1;

            try
            {
                int x, y;

                for (x = 0; x < width; x ++)
                    for (y = 0; y < height; y ++)
                    {
                        // m and c are reused for every blob and must start empty before the fill.
                        m[x,y] = false;
                        c[x,y] = false;
                    }
                LinearFloodFill4(i, j);                 // fill area with initial pixel (i,j) 
                                                        // using the function LinearFloodFill4
                int count = 0;
                for (int a = 0; a < width; a ++)
                    for (int b = 0; b < height; b ++)
                        if (m[a,b])
                            count ++;
                
                // Blobs under 16 pixels are skipped here but still recorded in d below.
                if (count >= 16) 
                {
                    //find the center of mass of the blob
                    int x_cm = CenterOfMass(true, count / 2);
                    // Both coordinates are medians of the blob, not means; see CenterOfMass.
                    int y_cm = CenterOfMass(false, count / 2);

                    //find the pixel at the edge of the area
                    //then calculate the distance from the different pixels 
                    //to the center of mass

                    List<double> r = new List<double>();
                    // The local list r holds edge distances and hides the field r in this block;
                    // edges holds the matching points at the same indices.
                    List<Point> edges = new List<Point>();

                    int xm;
                    int ym;
                    for (xm = 0; xm < width; xm ++) 
                        for (ym = 0; ym < height; ym ++)
                        {
                            if (m[xm, ym])     // check if anyone of the four neighbours are outside
                            {
                                // A blob pixel is an edge pixel when it lies on the image border
                                // or any of its four neighbours is outside the blob.
                                if ((xm == 0) || ((xm > 0) && (!m[xm - 1, ym])) ||
                                    (xm == width  - 1) || ((xm < width  - 1) && (!m[xm + 1, ym])) ||
                                    (ym == 0) || ((ym > 0) && (!m[xm, ym - 1])) ||
                                    (ym == height - 1) || ((ym < height - 1) && (!m[xm, ym + 1]))) 
                                    {
                                        r.Add(Math.Sqrt((xm - x_cm) * (xm - x_cm) + (ym - y_cm) * (ym - y_cm)));
                                        edges.Add(new Point(xm, ym));
                                    }
                            }
                        }

                    //calculate the mean distance between the pixels
                    //at the edge, and the point in the middle

                    double res = 0;
                    for (xm = 0; xm < r.Count; xm ++)
                        res += r[xm];
                    double avr = res / r.Count;


                    // Edge pixels nearer the centre than two thirds of the mean distance count as
                    // near pixels in the next loop.
                    double limit = 2 * avr / 3;
                    res = 0;


                    //calculate the actual "continuous" area within the blob region
                    //by checking if all pixels are at least at a distance of r_limit from
                    //the edge of the blob
                    int num = 0;
                    int j1 = 0;
                    for (int k = 0; k < r.Count; k ++)
                    {
                        // Near pixels are dropped until more than count / 9 of them have been
                        // dropped; after that every edge pixel is kept. With count 90 the cap is
                        // 10, so the first 11 near pixels in scan order are dropped.
                        if (r[k] > limit || j1 > count / 9) // remove extensions
                        {
                            edgePixels.Add(edges[k]);

                            res += r[k];
                            num ++;
                        }
                        else j1 ++;
                    }
                    // Mean radius over the kept edges only; it sets both the allowed spread and
                    // the enlargement radius below.
                    avr = res / num;

                    //now using the value for this actual area
                    //calculate the standard deviation of the blob
                    //this is used to determine if the blob really is the red eye

                    double sum = 0;
                    num = 0;
                    // The spread uses only pixels beyond limit, which can differ from the kept set
                    // above once the drop cap was reached.
                    for (int k = 0; k < r.Count; k ++)
                    {
                        if (r[k] > limit)
                        {
                            double help = r[k] - avr;
                            sum += help * help;
                            num ++;
                        }
                    }

                    double std_var = Math.Sqrt(sum / num);
                    // At threshold 50 the allowed spread is a fifth of the radius, scaled by
                    // sqrt(1 + (50 - thresh)^2 / 100) with integer division inside. Threshold 0 or
                    // 100 gives 2500 / 100 = 25 and a factor of sqrt(26), about 5.1; threshold 45
                    // gives 25 / 100 = 0 and a factor of 1.
                    double max_std_var = avr / 5 * Math.Sqrt(1 + ((50 - thresh) * (50 - thresh)) / 100);

                    // The edge pixels of a circle all lie near one radius, so a small spread
                    // relative to the radius accepts the blob.
                    if (std_var < max_std_var)
                    {
                        //the std_var is not bigger than allowed from the size
                        //of the blob and the threshold selected
                        //so enlarge the blob and mark it
                        for (xm = 0; xm < width; xm ++)
                            for (ym = 0; ym < height; ym ++)
                            {
                                if (m[xm, ym]) // in the blob already
                                {
                                    e[xm, ym] = true;
                                }
                                else // enlarge
                                {
                                    // Pixels within three quarters of the mean radius of the
                                    // median centre are added, filling gaps such as non-red pixels
                                    // inside the circle.
                                    double rdist = MyMath.Pythagoras(xm - x_cm, ym - y_cm);
                                    if (rdist <= (3 * avr / 4)) // enlarge
                                    {
                                        e[xm, ym] = true;
                                    }
                                }
                            }
                    }
                }

                //now I have to update the global matrix
                //to prevent that the same area is analyzed
                //more than one time

                for (int a = 0; a < width; a ++)
                    for (int b = 0; b < height; b ++)
                        if (m[a,b])
                            d[a, b] = true;
            }
            catch (Exception ex)
            {
                // Errors are caught and passed to MyMsgBox.ErrorBoxDev, so Analyze goes on with
                // the next blob.
                MyMsgBox.ErrorBoxDev(ex);
            }           
        }

        /// <summary>
        /// Scans columns left to right, and each column top to bottom, starting IsCirkel at each
        /// red pixel not yet claimed by a blob. IsCirkel marks the whole blob in d, so each blob is
        /// examined once.
        /// </summary>
        private void Analyze()
        {
            try
            {
                // find the blobs that might be red eye
                for (int a = 0; a < width; a ++)
                    for (int b = 0; b < height; b ++)
                        if (r[a,b] && !d[a,b])
                            IsCirkel(a, b);
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            // Bool1 paints detected red pixels for display; it is switched off for any non-preview
            // run, so a final result never carries those marks.
            if (!isPreview) 
                info.Bool1 = false;

            width = srcImg.Width;
            height = srcImg.Height;

            r = new bool[width, height];
            e = new bool[width, height];
            d = new bool[width, height];
            m = new bool[width, height];
            c = new bool[width, height];
            edgePixels.Clear();

            // Format32bppArgb gives four bytes per pixel in blue, green, red, alpha order, so
            // src[2] is red, src[1] green and src[0] blue.
            BitmapData srcData = srcImg.LockBits(
                new Rectangle(0, 0, width, height),
                ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

            // Padding bytes at the end of each row, skipped after its last pixel.
            int srcOffset = srcData.Stride - width * 4;

			unsafe
			{
                byte* src = (byte*)srcData.Scan0.ToPointer();

                for (int y = 0; y < height; y ++) 
                {
                    for (int x = 0; x < width; x ++)
                    {
                        r[x, y] = false;
                        e[x, y] = false;
                        d[x, y] = false;

                        // A pixel is red when red exceeds 32 and is at least 150 * (100 - Int1) *
                        // green / 5000 and 140 * (100 - Int1) * blue / 5000, in integer
                        // arithmetic. At Int1 50 with green and blue at 100, the bars are 150 and
                        // 140, so red must reach 150; a higher Int1 lowers both bars.
                        if (src[2] > 32 && src[2] >= 150 * (100 - info.Int1) * src[1] / 5000 && src[2] >= 140 * (100 - info.Int1) * src[0] / 5000)
                                    r[x, y] = true;
                            
                        src += 4;
                    }

                    src += srcOffset;
                }
            }

            // Fills e, d and edgePixels from r.
            Analyze();

            Bitmap maskImg;

            // srcData is unlocked for the clone and locked again afterwards.
            srcImg.UnlockBits(srcData);
            // The mask starts as a copy of the source, so pixels left untouched below keep their
            // original colors and alpha.
            maskImg = (Bitmap)srcImg.Clone();
            srcData = srcImg.LockBits(
                new Rectangle(0, 0, width, height),
                ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            // The mask is written in place and advanced with srcOffset too, since both bitmaps
            // have the same size and are locked in the same format.
            BitmapData maskData = maskImg.LockBits(
                new Rectangle(0, 0, width, height),
                ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);

            unsafe
            {
                byte* maskPtr = (byte*)maskData.Scan0.ToPointer();
                byte* srcPtr = (byte*)srcData.Scan0.ToPointer();

                for (int y = 0; y < height; y ++) 
                {
                    for (int x = 0; x < width; x ++)
                    {
                        if (e[x, y])
                        {
                            float gray;
                            float val;
                            
                            // Luminance with Rec. 709 weights. For example, gray 100 at the
                            // default blend of 50 gives a tone of 0.8 * 50 / 50 * 100 = 80, and
                            // any blend above 100 makes the factor negative, which clamps the tone
                            // to 0.
                            gray = 
                                0.2125f * srcPtr[2] + 
                                0.7154f * srcPtr[1] + 
                                0.0721f * srcPtr[0];
                            
                            // Int2 is the blend setting, 1 to 128, default 50. At 50 the tone is
                            // 0.8 of the gray level; the tone is kept within 0 to 255.
                            val = Math.Max(0f, Math.Min(255f, 0.8f * (100 - info.Int2) / 50 * gray));

                            // Very bright pixels are set to their own gray level, which removes
                            // their color.
                            if (gray > 220) // very bright
                            {
                               maskPtr[2] = 
                               maskPtr[1] = 
                               maskPtr[0] = (byte)(gray); 
                            }
                            else
                            {
                                float blue, green, red;

                                // Mode 0 gives a bluish dark tone, mode 1 a warm tone with red
                                // strongest, mode 2 a slightly yellow tone, and any other value a
                                // neutral gray.
                                if (info.List1 == 0) // black
                                {
                                    blue = val;
                                    green = 5f * val / 6f;
                                    red = 5f * val / 6f; 
                                }
                                else if (info.List1 == 1) // gray
                                {
                                    blue = 2f * val / 3f;
                                    green = 3f * val / 4f;
                                    red = val;
                                }
                                else if (info.List1 == 2) // white
                                {
                                    blue = 5f * val / 6f;
                                    green = val;
                                    red = val;
                                }
                                else
                                {
                                    blue = val;
                                    green = val;
                                    red = val;
                                }

                                // blend with original image as well. Create an even soft blend
                                if (gray > 200)
                                {
                                    // Brighter pixels lean toward their gray level: above 200 the
                                    // result is two thirds gray, above 180 half, and above 160 one
                                    // third, so the tone fades in over several steps.
                                    maskPtr[2] = (byte)((2f * gray + red) / 3f); 
                                    maskPtr[1] = (byte)((2f * gray + green) / 3f); 
                                    maskPtr[0] = (byte)((2f * gray + blue) / 3f); 
                                }
                                else if (gray > 180)
                                {
                                    maskPtr[2] = (byte)((gray + red) / 2f); 
                                    maskPtr[1] = (byte)((gray + green) / 2f); 
                                    maskPtr[0] = (byte)((gray + blue) / 2f); 
                                }
                                else if (gray > 160)
                                {
                                    maskPtr[2] = (byte)((gray + 2f * red) / 3f); 
                                    maskPtr[1] = (byte)((gray + 2f * green) / 3f); 
                                    maskPtr[0] = (byte)((gray + 2f * blue) / 3f); 
                                }
                                else
                                {
                                    maskPtr[2] = (byte)red;
                                    maskPtr[1] = (byte)green;
                                    maskPtr[0] = (byte)blue;
                                }
                            }

                            // Rim pixels are averaged with the source to halve the change at the
                            // blob border; the sums are done in int so two bytes cannot overflow
                            // before the halving.
                            if (edgePixels.Contains(new Point(x, y)))
                            {
                                maskPtr[2] = (byte)((int)(maskPtr[2] + srcPtr[2]) / 2);
                                maskPtr[1] = (byte)((int)(maskPtr[1] + srcPtr[1]) / 2);
                                maskPtr[0] = (byte)((int)(maskPtr[0] + srcPtr[0]) / 2);
                            }
                        }
                        else if (r[x,y] && info.Bool1)
                        {
                            // Red pixels that were not recolored are painted red 192 in the mask
                            // while Bool1 is on, which Apply only allows in preview.
                            maskPtr[2] = 192;
                            maskPtr[1] = 0;
                            maskPtr[0] = 0;
                        }

                        srcPtr += 4;
                        maskPtr += 4;
                    } // for x

                    // Both pointers skip the row padding.
                    srcPtr += srcOffset;
                    maskPtr += srcOffset;
                } // for y
            }

            maskImg.UnlockBits(maskData);
            srcImg.UnlockBits(srcData);

            // ApplyBrush receives the untouched source and the recolored mask.
            return ApplyBrush(srcImg, maskImg);
        }

    }
}
