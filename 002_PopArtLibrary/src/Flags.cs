/*
 * Renders a national flag from a fixed table of countries and, for the flag effect, paints it over
 * a copy of the image. For FlagsMask it also mixes the photo back in through a mask, then passes
 * both images to ApplyBrush. InitCountries fills the Countries table. The selection is held as an
 * index that CountryName, Index, SetParam and Open all set, so every constructor builds the table
 * before choosing a country. Draw clears to the country's first color, adds two or three generic
 * stripes, then adds detail picked by the exact country name. GetUK and GetStar build the Union
 * Jack and star parts that several flags share.
 */
using System;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace PopArtLibrary;

using FotoviewLibrary;

// Draws a country flag over the image.
public class Flags : Filter
{
    /// <summary>
    /// Fixed-size table in which only the first Count slots are filled by InitCountries; the
    /// remaining slots stay null. Names are matched exactly, both by CountryName and by the name
    /// branches in Draw, so a spelling change must be made in both places.
    /// </summary>
    public Country[] Countries = new Country[250];
    /// <summary>
    /// Backing field of Count. InitCountries sets it to the number of entries it wrote, which is 87
    /// with the current list.
    /// </summary>
    public int count;
    /// <summary>
    /// Position of the selected country in Countries. It starts at 0 and changes only through
    /// CountryName, Index or SetParam. Draw skips drawing when it is -1, and no setter checks it
    /// against Count.
    /// </summary>
    private int index;

    /// <summary>
    /// Dark blue used as the field of the Union Jack built in GetUK. It is also the table color for
    /// New Zealand and the small United Kingdom entry, and the repaint color for Australia.
    /// </summary>
    private Color uk_blue = Color.FromArgb(0, 32, 128);
    /// <summary>
    /// Mask bitmap loaded on the first masked Apply and kept for later calls; Dispose releases it.
    /// </summary>
    private Bitmap bm;
    /// <summary>
    /// Builds the table first and only then calls Init, because the CountryName setter searches
    /// Countries and would find nothing while Count is still 0.
    /// </summary>
    public Flags(EffectType effectType)
    {
        this.effectType = effectType;

        InitCountries();

        Init();
    }

    /// <summary>
    /// Used by Clone. It rebuilds a separate table and copies the effect type and the selected
    /// position, but not the cached mask, which the copy loads on its own first masked Apply.
    /// </summary>
    public Flags(Flags flags): base()
    {
        effectType = flags.effectType;
        
        InitCountries();

        // Copies the position directly rather than looking up the name, so the copy selects the
        // same slot as the source.
        Index = flags.Index;
    }

    /// <summary>
    /// Selects United States through Init and then tries the given name. A name that is not in the
    /// table leaves United States selected.
    /// </summary>
    public Flags(EffectType effectType, string country)
    {
        this.effectType = effectType;

        InitCountries();

        Init();
        
        CountryName = country;
    }

    /// <summary>
    /// Default selection. It relies on InitCountries having run; otherwise the lookup finds no
    /// match and the index is left as it was.
    /// </summary>
    public override void Init()
    {
        CountryName = "United States";
    }

    /// <summary>
    /// Returns an independent filter with the same effect type and country.
    /// </summary>
    public override IFilter Clone()
    {
        return new Flags(this);
    }

    /// <summary>
    /// Treats the argument as a country name rather than a path, and pairs with Save, which writes
    /// the same name. An unknown name keeps the current country.
    /// </summary>
    public override void Open(string file)
    {
        CountryName = file;
    }

    /// <summary>
    /// Stores the selection as the country name, which Open reads back. An index pointing at an
    /// unfilled slot gives an empty string through the CountryName getter.
    /// </summary>
    public override string Save()
    {
        return CountryName;
    }

    /// <summary>
    /// Each country counts as one parameter, so the parameter list is the country list.
    /// </summary>
    public override int GetParamCount()
    {
        return Count;
    }

    /// <summary>
    /// Valid positions run from 0 to Count - 1, because slots from Count upward hold null. Going
    /// through the name means the first entry with that name is the one selected.
    /// </summary>
    public override void SetParam(int index)
    {
        CountryName = Countries[index].Name;
    }

    /// <summary>
    /// The language argument is ignored; names are returned exactly as written in the table.
    /// </summary>
    public override string GetParamName(int language, int index)
    {
        return Countries[index].Name;
    }

    /// <summary>
    /// Releases only the cached mask. The bitmaps made in Apply and GetUK are disposed where they
    /// are used or handed to the caller.
    /// </summary>
    public override void Dispose()
    {
        Utility.DisposeImage(ref bm);
    }

    /// <summary>
    /// Fills the table from slot 0 each time it is called, so calling it again rebuilds the same
    /// entries and resets Count. Entries with two or three colors end with a flag; Draw stacks
    /// bands top to bottom when Country.Horizontal is true and side by side otherwise. Single-color
    /// entries get their detail from name branches in Draw, except Libya, which has no branch and
    /// is drawn as its plain field.
    /// </summary>
    public void InitCountries()
    {
        int i = 0;

        Countries[i++] = new Country("Afghanistan", Color.Black, Color.FromArgb(240, 40, 0), Color.FromArgb(0, 135, 64), false);
        Countries[i++] = new Country("Algeria", Color.FromArgb(0, 148, 0), Color.White, false);
        Countries[i++] = new Country("Andorra", Color.FromArgb(0, 0, 100), Color.Yellow, Color.Red, false);
        Countries[i++] = new Country("Argentina", Color.FromArgb(50, 205, 255), Color.White, Color.FromArgb(50, 205, 255), true);
        Countries[i++] = new Country("Armenia", Color.Red, Color.Blue, Color.FromArgb(255, 148, 8), true);
        // The White given here is painted over by Draw's Australia branch, which clears the field
        // to uk_blue.
        Countries[i++] = new Country("Australia", Color.White);
        Countries[i++] = new Country("Austria", Color.Red, Color.White, Color.Red, true);
        Countries[i++] = new Country("Bahamas", Color.FromArgb(6, 105, 139), Color.Yellow, Color.FromArgb(6, 105, 139), true);
        Countries[i++] = new Country("Bangladesh", Color.FromArgb(24, 118, 66));
        Countries[i++] = new Country("Barbados", Color.FromArgb(56, 72, 148), Color.FromArgb(244, 212, 0), Color.FromArgb(56, 72, 148), false);
        Countries[i++] = new Country("Belgium", Color.Black, Color.Yellow, Color.Red, false);
        Countries[i++] = new Country("Benin", Color.Yellow, Color.Red, true);
        Countries[i++] = new Country("Bolivia", Color.Red, Color.Yellow, Color.FromArgb(0, 115,0), true);
        Countries[i++] = new Country("Bulgaria", Color.White, Color.FromArgb(32, 128, 0), Color.Red, true);
        Countries[i++] = new Country("Burkina Faso", Color.Red, Color.Green, true);
        Countries[i++] = new Country("Cameroon", Color.Green, Color.Red, Color.Yellow, false);
        Countries[i++] = new Country("Canada", Color.White);
        Countries[i++] = new Country("Chad", Color.Blue, Color.Yellow, Color.Red, false);
        Countries[i++] = new Country("Chile", Color.White, Color.Red, true);
        Countries[i++] = new Country("China", Color.Red);
        Countries[i++] = new Country("Colombia", Color.FromArgb(255, 222, 0));
        Countries[i++] = new Country("Cote D'Ivoire", Color.FromArgb(244, 140, 60), Color.White, Color.FromArgb(50, 156, 16), false);
        Countries[i++] = new Country("Cuba", Color.FromArgb(33, 82, 181));
        Countries[i++] = new Country("Czech Republic", Color.White, Color.Red, true);
        Countries[i++] = new Country("Denmark", Color.Red);
        Countries[i++] = new Country("Egypt", Color.Red, Color.White, Color.Black, true);
        Countries[i++] = new Country("Estonia", Color.FromArgb(0, 100, 174), Color.Black, Color.White, true);
        Countries[i++] = new Country("Fiji", Color.FromArgb(0, 204, 255));
        Countries[i++] = new Country("Finland", Color.White);
        Countries[i++] = new Country("France", Color.Blue, Color.White, Color.Red, false);
        Countries[i++] = new Country("Gabon", Color.FromArgb(8, 140, 0), Color.Yellow, Color.FromArgb(8, 57, 115), true);
        Countries[i++] = new Country("Germany", Color.Black, Color.Red, Color.Yellow, true);
        Countries[i++] = new Country("Greece", Color.Blue);
        Countries[i++] = new Country("Guinea", Color.Red, Color.Yellow, Color.Green, false);
        Countries[i++] = new Country("Hungary", Color.Red, Color.White, Color.FromArgb(0, 140, 0), true);
        Countries[i++] = new Country("Iceland", Color.FromArgb(0, 54, 194));
        Countries[i++] = new Country("India", Color.FromArgb(255, 99, 0), Color.White, Color.FromArgb(8, 148, 0), true);
        Countries[i++] = new Country("Indonesia", Color.Red, Color.White, true);
        Countries[i++] = new Country("Ireland", Color.FromArgb(0, 152, 0), Color.White, Color.FromArgb(255, 99, 0), false);
        Countries[i++] = new Country("Israel", Color.White);
        Countries[i++] = new Country("Italy", Color.FromArgb(0, 140, 0), Color.White, Color.Red, false);
        Countries[i++] = new Country("Jamaica", Color.FromArgb(16, 140, 0));
        Countries[i++] = new Country("Japan", Color.White);
        Countries[i++] = new Country("Jordan", Color.Black, Color.White, Color.FromArgb(41, 107, 0), true);
        Countries[i++] = new Country("Latvia", Color.FromArgb(164, 20, 71));
        Countries[i++] = new Country("Libya", Color.FromArgb(46, 111, 27));
        Countries[i++] = new Country("Liechtenstein", Color.FromArgb(100, 90, 165), Color.FromArgb(214, 57, 24), true);
        Countries[i++] = new Country("Lithuania", Color.FromArgb(255, 214, 0), Color.FromArgb(68, 156, 24), Color.FromArgb(238, 20, 0), true);
        Countries[i++] = new Country("Luxembourg", Color.Red, Color.White, Color.FromArgb(0, 115, 198), true);
        Countries[i++] = new Country("Madagascar", Color.Red, Color.Green, true);
        Countries[i++] = new Country("Mali", Color.Green, Color.Yellow, Color.Red, false);
        Countries[i++] = new Country("Mexico", Color.FromArgb(0, 140, 40), Color.White, Color.Red, false);
        Countries[i++] = new Country("Monaco", Color.FromArgb(190, 0, 40), Color.White, true);
        Countries[i++] = new Country("Netherlands", Color.Red, Color.White, Color.Blue, true);
        // The blue field stays visible around the half-size Union Jack and the stars that Draw
        // adds.
        Countries[i++] = new Country("New Zealand", uk_blue);
        Countries[i++] = new Country("Nigeria", Color.FromArgb(24, 132, 0), Color.White, Color.FromArgb(24, 132, 0), false);
        Countries[i++] = new Country("Norway", Color.Red);
        Countries[i++] = new Country("Palau", Color.FromArgb(74, 173, 214));
        Countries[i++] = new Country("Palestine", Color.Black, Color.White, Color.Green, true);
        Countries[i++] = new Country("Panama", Color.White);
        Countries[i++] = new Country("Paraguay", Color.Red, Color.White, Color.Blue, true);
        Countries[i++] = new Country("Peru", Color.Red, Color.White, Color.Red, false);
        Countries[i++] = new Country("Poland", Color.White, Color.Red, true);
        Countries[i++] = new Country("Portugal", Color.Red);
        Countries[i++] = new Country("Romania", Color.FromArgb(0, 49, 156), Color.FromArgb(255, 222, 0), Color.Red, false);
        Countries[i++] = new Country("Russian Federation", Color.White, Color.FromArgb(0, 115, 206), Color.Red, true);
        Countries[i++] = new Country("San Marino", Color.White, Color.FromArgb(0, 115, 198), true);
        Countries[i++] = new Country("Somalia", Color.FromArgb(57, 140, 214));
        Countries[i++] = new Country("South Africa", Color.White);
        Countries[i++] = new Country("Spain", Color.Red);
        Countries[i++] = new Country("Sudan", Color.Red, Color.White, Color.Black, true);
        Countries[i++] = new Country("Suriname", Color.FromArgb(74, 180, 40));
        Countries[i++] = new Country("Sweden", Color.FromArgb(3, 99, 150));
        Countries[i++] = new Country("Switzerland", Color.Red);
        Countries[i++] = new Country("Syria", Color.Red, Color.White, Color.Black, true);
        Countries[i++] = new Country("Thailand", Color.Red);
        Countries[i++] = new Country("Togo", Color.FromArgb(0, 140, 0));
        Countries[i++] = new Country("Tonga", Color.Red);
        Countries[i++] = new Country("Turkey", Color.Red);
        Countries[i++] = new Country("Ukraine", Color.FromArgb(82, 214, 255), Color.Yellow, true);
        Countries[i++] = new Country("United Arab Emirates", Color.FromArgb(0, 135, 6), Color.White, Color.Black, true);
        // Fully covered by the full-size Union Jack that Draw places for this name.
        Countries[i++] = new Country("United Kingdom", Color.White);
        // Here Draw puts a half-size Union Jack in the top-left corner, so the rest of the flag
        // keeps this uk_blue field.
        Countries[i++] = new Country("United Kingdom (small)", uk_blue);
        Countries[i++] = new Country("United States", Color.White);
        Countries[i++] = new Country("Vietnam", Color.Red);
        Countries[i++] = new Country("Yemen", Color.Red, Color.White, Color.Black, true);
        Countries[i++] = new Country("Yugoslavia", Color.Blue, Color.White, Color.Red, true);

        // Number of filled slots; the name lookup and the parameter count both stop here.
        Count = i;
    }

    /// <summary>
    /// The public setter also narrows the range that CountryName searches and GetParamCount
    /// reports, independent of the array length.
    /// </summary>
    public int Count
    {
        set { count = value; }
        get { return count; }
    }

    /// <summary>
    /// Selection by name is a linear search over the first Count entries that stops at the first
    /// exact, case-sensitive match. A name with no match, including null, leaves the previous index
    /// in place rather than clearing it.
    /// </summary>
    public string CountryName
    {
        set
        {
            for (int i = 0; i < Count; i++)
            {
                if (Countries[i].Name == value)
                {
                    index = i;
                    return;
                }
            }
        }
        // An index pointing past Count lands on a null slot and yields an empty string; for
        // example, Index set to 100 with Count 87.
        get { return (Countries == null || Countries[index] == null) ? "" : Countries[index].Name; }
    }

    /// <summary>
    /// Raw access to the position with no range check; the copy constructor uses it to carry the
    /// selection over.
    /// </summary>
    public int Index
    {
        set { index = value; }
        get { return index; }
    }

    /// <summary>
    /// Drawing and blending go into a clone, and srcImg is only locked for reading here. The result
    /// is whatever ApplyBrush makes of the source and the flag image.
    /// </summary>
    public override Bitmap Apply(Bitmap srcImg)
    {
        // The clone keeps the source size, so the flag fills exactly the image rectangle.
        Bitmap bitmap1 = (Bitmap)srcImg.Clone();

        Graphics g = Graphics.FromImage((Image)bitmap1);
        // Draw clears the whole clone to the flag's first color before adding detail, so from here
        // on bitmap1 holds only the flag, not the photo. This overload passes angle 0, which
        // selects SmoothingMode.None for the straight stripes.
        Draw(g, new RectangleF(0, 0, srcImg.Width, srcImg.Height));
        g.Dispose();
        g = null;

        // Only FlagsMask mixes the photo back in; other effect types hand the plain flag to
        // ApplyBrush.
        if (effectType == EffectType.FlagsMask)
        {
            try
            {
                // Load the mask and fit it to the image size.
                if (bm == null)
                {
                    // Loaded once and reused by later calls until Dispose.
                    bm = Settings.GetMaskFile(0);
                }

                int Width = srcImg.Width;
                int Height = srcImg.Height;

                // Scales the mask to the source size so the three buffers below can be walked with
                // one pair of x and y counters.
                Resize resize = new Resize(Width, Height);
                Bitmap bitmap2 = resize.Apply(bm);
                resize.Dispose();

                // All three are locked as 32 bpp ARGB over the same rectangle, so each pixel is
                // four bytes in blue, green, red, alpha order.
                BitmapData resultData = bitmap1.LockBits(new Rectangle(0, 0, Width, Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
                BitmapData srcData = srcImg.LockBits(new Rectangle(0, 0, Width, Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                BitmapData bitmapData = bitmap2.LockBits(new Rectangle(0, 0, Width, Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

                // Padding at the end of each row, taken from the source stride and added to all
                // three pointers. The walk therefore depends on the three locked buffers having
                // equal strides.
                int offset = srcData.Stride - Width * 4;
                unsafe
                {
                    byte* pSrc = (byte*)srcData.Scan0.ToPointer();
                    byte* pResult = (byte*)resultData.Scan0.ToPointer();
                    byte* pMask = (byte*)bitmapData.Scan0.ToPointer();

                    // Per channel, the result is ((255 - m) * photo + m * flag) / 255, where m is
                    // the mask's value for that same channel. So m = 255 keeps the flag and m = 0
                    // keeps the photo. With m = 128, photo 200 and flag 0: (127 * 200 + 0) / 255 =
                    // 25400 / 255, stored as 99.
                    for (int y = 0; y < Height; ++y)
                    {
                        // Each channel reads the flag value from pResult before overwriting it.
                        // Alpha becomes the largest of the photo's alpha and the mask's three
                        // color bytes, so a transparent photo pixel under a bright mask comes out
                        // opaque.
                        for (int x = 0; x < Width; ++x)
                        {
                            // Red.
                            pResult[2] = (byte)(((255 - pMask[2]) * pSrc[2] + pMask[2] * pResult[2]) / 255);
                            // Green.
                            pResult[1] = (byte)(((255 - pMask[1]) * pSrc[1] + pMask[1] * pResult[1]) / 255);
                            // Blue.
                            (*pResult) = (byte)(((255 - (*pMask)) * (*pSrc) + (*pMask) * (*pResult)) / 255);
                            // Alpha.
                            pResult[3] = System.Math.Max(pSrc[3], System.Math.Max(pMask[2], System.Math.Max(pMask[1], (*pMask))));

                            pSrc += 4;
                            pResult += 4;
                            pMask += 4;
                        }

                        // Skips the row padding so every pointer starts the next row at its first
                        // pixel.
                        pSrc += offset;
                        pResult += offset;
                        pMask += offset;
                    }
                }

                // Unlocked before bitmap2 is disposed and before srcImg and bitmap1 go to
                // ApplyBrush.
                bitmap1.UnlockBits(resultData);
                srcImg.UnlockBits(srcData);
                bitmap2.UnlockBits(bitmapData);

                Utility.DisposeImage(ref bitmap2);
            }
            catch (Exception e)
            {
                // A failure while loading, resizing or locking is reported, and Apply carries on
                // with whatever bitmap1 holds at that point.
                MyMsgBox.ErrorBoxDev(e);
            }
        }

        // ApplyBrush receives both the source and the flag image, and decides how they are
        // combined.
        return ApplyBrush(srcImg, bitmap1);
    }

    /// <summary>
    /// Overload with no layout path and no rotation, as used by Apply.
    /// </summary>
    public void Draw(Graphics g, RectangleF layoutRectangle)
    {
        Draw(g, layoutRectangle, null, 0);
    }

    /// <summary>
    /// Angles that are multiples of 45, such as 0, 90 or -45, give SmoothingMode.None. Any other
    /// angle, such as 30 or 45.5, turns on antialiasing, since % works on the float value.
    /// </summary>
    private SmoothingMode GetSmoothingMode(float rotationAngle)
    {
        if ((rotationAngle % 45) == 0)
        {
            return SmoothingMode.None;
        }
        else
        {
            return SmoothingMode.AntiAlias;
        }
    }
    
    /// <summary>
    /// Paints the selected flag into layoutRectangle in three layers: a clear to Color1, generic
    /// stripes from Country.Count and Horizontal, then a branch chosen by exact name.
    /// layoutGraphicsPath is not used here. rotationAngle only chooses smoothing modes and is
    /// passed on to stars and GetUK.
    /// </summary>
    public override void Draw(Graphics g, RectangleF layoutRectangle, GraphicsPath layoutGraphicsPath, float rotationAngle)
    {
        // An index of -1 draws nothing and leaves the surface as it was. Other indexes that land
        // on null slots fail at the first Country access and are reported by the catch below.
        if (index == -1)
        {
            return;
        }

        float x = layoutRectangle.X;
        float y = layoutRectangle.Y;
        float Width = layoutRectangle.Width;
        float Height = layoutRectangle.Height;

        // Sizes under one unit are skipped before any of the fractional arithmetic below.
        if (Width < 1 || Height < 1)
        {
            return;
        }

        try
        {
            Country country = Countries[index];

            // Set from the angle first. Several branches switch it to AntiAlias for curves and
            // diagonals, or to None before drawing bitmaps.
            g.SmoothingMode = GetSmoothingMode(rotationAngle);

            // Clear fills the whole drawing surface of g, not just layoutRectangle, so the first
            // color also covers anything outside the rectangle.
            g.Clear(country.Color1);

            // With two colors, the second fills the lower half when Horizontal, otherwise the
            // right half. The extra unit covers the gap fractional sizes can leave at the far
            // edge; for example, Height 101 gives a band from 50.5 that is 51.5 tall.
            if (country.Count == 2)
            {
                SolidBrush AlternateBrush = new SolidBrush(country.Color2);

                if (country.Horizontal)
                {
                    g.FillRectangle(AlternateBrush, x, y + Height / 2, Width, Height / 2 + 1);
                }
                else
                {
                    g.FillRectangle(AlternateBrush, x + Width / 2, y, Width / 2 + 1, Height);
                }

                AlternateBrush.Dispose();
            }
            else if (country.Count == 3)
            {
                // With three colors, the second and third take the middle and last thirds, and the
                // first third keeps the cleared color. For Width 300 with Horizontal false, bands
                // start at 100 and 200 and are each 101 wide.
                SolidBrush AlternateBrush = new SolidBrush(country.Color2);
                SolidBrush AlternateBrush2 = new SolidBrush(country.Color3);

                if (country.Horizontal)
                {
                    g.FillRectangle(AlternateBrush, x, y + Height / 3, Width, Height / 3 + 1);
                    g.FillRectangle(AlternateBrush2, x, y +2 * Height / 3, Width, Height / 3 + 1);
                }
                else
                {
                    g.FillRectangle(AlternateBrush, x + Width / 3, y, Width / 3 + 1, Height);
                    g.FillRectangle(AlternateBrush2, x + Width * 2 / 3, y, Width / 3 + 1, Height);
                }

                AlternateBrush.Dispose();
                AlternateBrush2.Dispose();
            }

            // Name branches run after the stripes and draw on top of them. Each compares against
            // the exact table name, so a renamed entry loses its detail without any error.
            if (country.Name == "Australia")
            {
                // From http://en.wikipedia.org/wiki/Flag_of_Australia.
                g.Clear(uk_blue);

                // The field has just been repainted uk_blue over the table's White. GetUK builds a
                // separate bitmap the size of the top-left quarter, which is drawn there and
                // disposed at once.
                Bitmap uk = GetUK(Width / 2, Height / 2, rotationAngle);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawImage(uk, x, y, Width / 2, Height / 2);
                uk.Dispose();

                // The large star is centered in the lower-left quarter at 8/10 of the quarter's
                // height. For example, Height 200 gives size 80, placed at y + 100 + (100 - 80) /
                // 2 = y + 110.
                Shape shape = GetStar();
                shape.Type = ShapeType.Rectangle;
                shape.Angle = 296;

                float size = Height / 2 * 8 / 10;
                shape.Draw(g, new RectangleF(x + (Width / 2 - size) / 2, y + Height / 2 + (Height / 2 - size) / 2, size, size), null, rotationAngle);
                // The next four stars, at 9/20 of that size (36 for Height 200), spread over the
                // right half: one at the top, one on the right, one left of center and one at the
                // bottom. radius centers them horizontally in that half.
                size = 9 * size / 20;
                float radius = x + Width / 2 + (Width / 2 - size) / 2;
                float radius2 = y + Height / 16;
                
                shape.Draw(g, new RectangleF(radius, radius2, size, size), null, rotationAngle);
                shape.Draw(g, new RectangleF(x + Width - 5 * size / 4, radius2 + size, size, size), null, rotationAngle);
                shape.Draw(g, new RectangleF(x + Width / 2 + size / 3, y + Height / 2 - size / 2, size, size), null, rotationAngle);
                shape.Draw(g, new RectangleF(radius, y + Height - 3 * size / 2, size, size), null, rotationAngle);
                shape.Dispose();

                // A fresh star with Angle 0 at half the previous size goes near the right of
                // center, between the other four.
                shape = GetStar();
                shape.Angle = 0;
                size /= 2;
                shape.Draw(g, new RectangleF(x + Width - 10 * size / 4, y + Height / 2 - size / 2, size, size), null, rotationAngle);
                shape.Dispose();
            }
            else if (country.Name == "Bahamas")
            {
                // Black triangle from the hoist with its tip at the center. The hoist corners sit
                // one unit outside the rectangle so the fill reaches past the edges.
                PointF[] points = new PointF[3];

                points[0] = new PointF(x - 1, y - 1);
                points[1] = new PointF(x + Width / 2, y + Height / 2);
                points[2] = new PointF(x - 1, y + Height + 1);
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.FillPolygon(Brushes.Black, points);
            }
            else if (country.Name == "Bangladesh")
            {
                // Disc diameter is 144/216 of the shorter side, placed at 2/5 of the spare width
                // so it sits toward the hoist. For example, 360 x 216 gives diameter 144 and a
                // left offset of (360 - 144) * 2 / 5 = 86.4.
                float diameter = System.Math.Min(Width, Height) * 144 / 216;
                g.SmoothingMode = SmoothingMode.AntiAlias;

                SolidBrush _brush = new SolidBrush(Color.FromArgb(255, 40, 64));
                g.FillEllipse(_brush, x + (Width - diameter) * 2 / 5, y + (Height - diameter) / 2, diameter, diameter);
                _brush.Dispose();
            }
            else if (country.Name == "Benin")
            {
                // Green vertical band covering 182/434 of the width at the hoist, drawn over the
                // two horizontal bands.
                SolidBrush _brush = new SolidBrush(Color.FromArgb(0, 112, 0));
                g.FillRectangle(_brush, x, y, Width * 182 / 434, Height);
                _brush.Dispose();
            }
            else if (country.Name == "Burkina Faso")
            {
                // Yellow star a third of the shorter side, centered across both bands.
                Shape shape = GetStar(Color.Yellow);

                float diameter = System.Math.Min(Width, Height) / 3;
                shape.Draw(g, new RectangleF(x + Width / 2 - diameter / 2, y + Height / 2 - diameter / 2, diameter, diameter), null, rotationAngle);
                shape.Dispose();
            }
            else if (country.Name == "Cameroon")
            {
                // Yellow star 3/10 of the width, centered on the middle band.
                Shape shape = GetStar(Color.Yellow);

                float diameter = Width * 3 / 10;
                shape.Draw(g, new RectangleF(x + Width / 2 - diameter / 2, y + Height / 2 - diameter / 2, diameter, diameter), null, rotationAngle);
                shape.Dispose();
            }
            else if (country.Name == "Canada")
            {
                // Red side panels, each a quarter of the width, on the white field. The right
                // panel gets one extra unit to reach the far edge.
                g.SmoothingMode = GetSmoothingMode(rotationAngle);

                g.FillRectangle(Brushes.Red, x, y, Width / 4, Height);
                g.FillRectangle(Brushes.Red, x + Width * 3 / 4, y, Width / 4 + 1, Height);

                // First calculate the size.
                float size = System.Math.Min(Width / 2, Height) * 9 / 10;

                // The leaf is outlined in a 58 by 58 grid, and the fourteen listed points trace
                // its left half from the tip at x 29 down to the stem at x 28. The loop mirrors
                // points 13 down to 1 as 58 - X into slots 14 to 26, so slot 14 is (30, 54) and
                // slot 26 is (35, 10). The tip is not repeated, giving 27 points.
                PointF[] points = new PointF[14 + 13];

                points[0] = new PointF(29, 0);
                points[1] = new PointF(23, 10);
                points[2] = new PointF(16, 4);
                points[3] = new PointF(22, 20);
                points[4] = new PointF(21, 26);
                points[5] = new PointF(11, 14);
                points[6] = new PointF(10, 21);
                points[7] = new PointF(2, 19);
                points[8] = new PointF(5, 26);
                points[9] = new PointF(0, 29);
                points[10] = new PointF(16, 37);
                points[11] = new PointF(12, 42);
                points[12] = new PointF(28, 40);
                points[13] = new PointF(28, 54);

                for (int i = 14; i < 14 + 14 - 1; i++)
                {
                    points[i] = new PointF(58 - points[14 + 14 - 1 - i].X, points[14 + 14 - 1 - i].Y);
                }

                // Scales the grid to size and centers it in the middle half. For example, 400 x
                // 200 gives size 180, a left edge of 100 + 10 = 110 and a top of 10, so the tip
                // (29, 0) lands at (200, 10), the top center.
                for (int i = 0; i < 14 + 14 - 1; i++)
                {
                    points[i].X = x + Width / 4 + (Width / 2 - size) / 2 + points[i].X * size / 58;
                    points[i].Y = y + (Height - size) / 2 + points[i].Y * size / 58;
                }

                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.FillPolygon(Brushes.Red, points);
            }
            else if (country.Name == "Chile")
            {
                // Blue square with sides of half the height in the top-left corner; Height is used
                // for both sides. The white star, 3/8 of the height and inset by a sixteenth, is
                // centered in it.
                g.FillRectangle(Brushes.Blue, x, y, Height / 2, Height / 2);

                Shape shape = GetStar();

                float size = Height * 3 / 8;
                shape.Draw(g, new RectangleF(x + Height / 16, y + Height / 16, size, size), null, rotationAngle);
                shape.Dispose();
            }
            else if (country.Name == "China")
            {
                // Large yellow star 3/10 of the height, inset by a tenth. Four small stars a third
                // of its size form an arc to its right. Angle is set before each Draw call because
                // the same Shape is reused.
                Shape shape = GetStar(Color.Yellow);

                float size = Height * 3 / 10;
                shape.Draw(g, new RectangleF(x + Height / 10, y + Height / 10, size, size), null, rotationAngle);

                float size2 = size / 3;

                shape.Angle = 334;
                shape.Draw(g, new RectangleF(x + Height / 10 + Height / 20 + size + size2, y + Height / 20 + size2, size2, size2), null, rotationAngle);
                shape.Angle = 0;
                shape.Draw(g, new RectangleF(x + Height / 10 + Height / 20 + size + size2, y + Height / 10 + size - size2, size2, size2), null, rotationAngle);
                shape.Angle = 20;
                shape.Draw(g, new RectangleF(x + Height / 10 + Height / 20 + size, y + Height / 20, size2, size2), null, rotationAngle);
                shape.Draw(g, new RectangleF(x + Height / 10 + Height / 20 + size, y + Height / 10 + size, size2, size2), null, rotationAngle);

                shape.Dispose();
            }
            else if (country.Name == "Colombia")
            {
                // The yellow table color keeps the top half; blue and red each take one quarter
                // below it.
                SolidBrush AlternateBrush = new SolidBrush(Color.FromArgb(0, 57, 132));
                SolidBrush AlternateBrush2 = new SolidBrush(Color.FromArgb(214, 41, 33));
                
                g.FillRectangle(AlternateBrush, x, y + Height / 2, Width, Height / 4 + 1);
                g.FillRectangle(AlternateBrush2, x, y + Height * 3 / 4, Width, Height / 4 + 1);

                AlternateBrush.Dispose();
                AlternateBrush2.Dispose();
            }
            else if (country.Name == "Cuba")
            {
                // Calculate first the horizontal bars.
                g.FillRectangle(Brushes.White, x, y + Height / 5, Width, Height / 5);
                g.FillRectangle(Brushes.White, x, y + Height * 3 / 5, Width, Height / 5);
                
                // Calclulate the triangle.
                PointF[] points = new PointF[3];

                // Red triangle with its apex at 180/410 of the width; Width 410 puts it at 180.
                // The star, 3/10 of the height, is centered at 70/410 of the width inside the
                // triangle.
                points[0] = new PointF(x - 1, y - 1);
                points[1] = new PointF(x + Width * 180 / 410, y + Height / 2);
                points[2] = new PointF(x - 1, y + Height + 1);
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.FillPolygon(Brushes.Red, points);

                Shape shape = GetStar();

                float size = Height * 3 / 10;
                shape.Draw(g, new RectangleF(x + Width * 70 / 410 - size / 2, y + Height / 2 - size / 2, size, size), null, rotationAngle);
            
                shape.Dispose();
            }
            else if (country.Name == "Czech Republic")
            {
                // Blue hoist triangle reaching the center, drawn over the white and red halves.
                PointF[] points = new PointF[3];

                points[0] = new PointF(x - 1, y - 1);
                points[1] = new PointF(x + Width / 2, y + Height / 2);
                points[2] = new PointF(x - 1, y + Height + 1);
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.FillPolygon(Brushes.Blue, points);
            }
            else if (country.Name == "Denmark")
            {
                // Cross bars are a fifth of the shorter side, and the upright is centered at
                // 158/418 of the width, toward the hoist. For example, 418 x 300 gives bars 60
                // wide and an upright from 128 to 188.
                float size = System.Math.Min(Width, Height) / 5;

                g.FillRectangle(Brushes.White, x + Width * 158 / 418 - size / 2, y, size, Height);
                g.FillRectangle(Brushes.White, x, y + (Height - size) / 2, Width, size);
            }
            else if (country.Name == "Fiji")
            {
              // From http://en.wikipedia.org/wiki/Flag_of_Fiji.
                Bitmap uk = GetUK(Width / 2, Height / 2, rotationAngle);
                // Only the Union Jack canton is added to the light blue field.
                g.SmoothingMode = SmoothingMode.None;
                g.DrawImage(uk, x, y, Width / 2, Height / 2);
                uk.Dispose();
            }
            else if (country.Name == "Finland")
            {
                // Same cross layout as Denmark, in blue on the white field.
                SolidBrush AlternateBrush = new SolidBrush(Color.FromArgb(0, 84, 162));
                float size = System.Math.Min(Width, Height) / 5;

                g.FillRectangle(AlternateBrush, x + Width * 158 / 418 - size / 2, y, size, Height);
                g.FillRectangle(AlternateBrush, x, y + (Height - size) / 2, Width, size);
                AlternateBrush.Dispose();
            }
            else if (country.Name == "Greece")
            {
                // White stripes at the odd ninths over the blue field make nine equal stripes. The
                // canton is a blue square 5/9 of the height on a side, with a white cross whose
                // bars cover the band from 2/9 to 3/9.
                g.FillRectangle(Brushes.White, x, y + Height / 9, Width, Height / 9);
                g.FillRectangle(Brushes.White, x, y + Height * 3 / 9, Width, Height / 9);
                g.FillRectangle(Brushes.White, x, y + Height * 5 / 9, Width, Height / 9);
                g.FillRectangle(Brushes.White, x, y + Height * 7 / 9, Width, Height / 9);

                g.FillRectangle(Brushes.Blue, x, y, Height * 5 / 9, Height * 5 / 9 - 1);
                g.FillRectangle(Brushes.White, x + Height * 2 / 9, y, Height / 9, Height * 5 / 9 + 1);
                g.FillRectangle(Brushes.White, x, y + Height * 2 / 9, Height * 5 / 9, Height / 9);
            }
            else if (country.Name == "Iceland")
            {
                // First calculate the size.
                float size = System.Math.Min(Width, Height) / 5;

                g.FillRectangle(Brushes.White, x + Width * 158 / 418 - size / 2, y, size, Height);
                g.FillRectangle(Brushes.White, x, y + (Height - size) / 2, Width, size);

                // A red cross half as wide is laid over the white one on the same centers, leaving
                // a white border on each side. A shorter side of 250 gives 50 white and 25 red.
                size = System.Math.Min(Width, Height) / 10;
                g.FillRectangle(Brushes.Red, x + Width * 158 / 418 - size / 2, y, size, Height);
                g.FillRectangle(Brushes.Red, x, y + (Height - size) / 2, Width, size);
            }
            else if (country.Name == "Israel")
            {
                // First calculate the size.
                Color blueColor = Color.FromArgb(0, 0, 204);
                SolidBrush AlternateBrush = new SolidBrush(blueColor);
                
                // Blue stripes are 34/216 of the height, starting at 20/216 and 162/216; for
                // Height 216 they cover 20 to 54 and 162 to 196.
                g.FillRectangle(AlternateBrush, x, y + Height * 20 / 216, Width, Height * 34 / 216);
                g.FillRectangle(AlternateBrush, x, y + Height * 162 / 216, Width, Height * 34 / 216);
                AlternateBrush.Dispose();

                // Pen width is 6/216 of the height, and size is the distance from the center to
                // each triangle tip. Sin 30 and cos 30 place the other vertices; for size 40 that
                // is 20 up or down and 34.64 left or right. The first triangle points down and the
                // second up.
                Pen AlternatePen = new Pen(blueColor, Height * 6 / 216);
                float size = Height * 40 / 216;

                double angle = 30 * System.Math.PI / 180;
                float size1 = (float)(size * System.Math.Sin(angle));
                float size2 =  (float)(size * System.Math.Cos(angle));

                PointF[] points = new PointF[3];
                g.SmoothingMode = SmoothingMode.AntiAlias;

                points[0] = new PointF(x + Width / 2 - size2, y + Height / 2 - size1);
                points[1] = new PointF(x + Width / 2 + size2, y + Height / 2 - size1);
                points[2] = new PointF(x + Width / 2, y + Height / 2 + size);
                g.DrawPolygon(AlternatePen, points);

                points[0] = new PointF(x + Width / 2 + size2, y + Height / 2 + size1);
                points[1] = new PointF(x + Width / 2 - size2, y + Height / 2 + size1);
                points[2] = new PointF(x + Width / 2, y + Height / 2 - size);
                g.DrawPolygon(AlternatePen, points);

                AlternatePen.Dispose();
            }
            else if (country.Name == "Jamaica")
            {
                // The four points cross, so the polygon fills as two triangles meeting at the
                // center, on the hoist and fly sides, while top and bottom keep the green field.
                // Yellow diagonals a seventh of the shorter side wide are then drawn corner to
                // corner.
                PointF[] points1 = new PointF[4];

                points1[0] = new PointF(x, y);
                points1[1] = new PointF(x + Width, y + Height);
                points1[2] = new PointF(x + Width, y);
                points1[3] = new PointF(x, y + Height);

                g.FillPolygon(Brushes.Black, points1);

                g.SmoothingMode = SmoothingMode.AntiAlias;
                float size = System.Math.Min(Width, Height) / 7;
                Pen _pen = new Pen(Color.Yellow, size);

                g.DrawLine(_pen, x - 1, y - 1, x + Width, y + Height);
                g.DrawLine(_pen, x + Width + 1, y - 1, x, y + Height);

                _pen.Dispose();
            }
            else if (country.Name == "Jordan")
            {
                PointF[] points = new PointF[3];

                points[0] = new PointF(x - 1, y - 1);
                points[1] = new PointF(x + Width / 2, y + Height / 2);
                points[2] = new PointF(x - 1, y + Height + 1);
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.FillPolygon(Brushes.Red, points);

                // White star with Type set to Circle and Angle 296, a quarter of the height,
                // placed inside the red triangle near the hoist.
                Shape shape = GetStar();
                shape.Type = ShapeType.Circle;
                shape.Angle = 296;

                float size = Height / 4;
                shape.Draw(g, new RectangleF(x + Width / 9, y + Height / 2 - size / 2, size, size), null, rotationAngle);
            
                shape.Dispose();
            }
            else if (country.Name == "Japan")
            {
                 // Red disc 7/10 of the shorter side, centered.
                 float size = System.Math.Min(Width, Height) * 7 / 10;
                 g.SmoothingMode = SmoothingMode.AntiAlias;
                 g.FillEllipse(Brushes.Red, x + (Width - size) / 2, y + (Height - size) / 2, size, size);
            }
            else if (country.Name == "Latvia")
            {
                // White band over the middle fifth of the single field color.
                g.FillRectangle(Brushes.White, x, y + Height * 2 / 5, Width, Height / 5);
            }
            else if (country.Name == "Madagascar")
            {
                // White hoist band, as wide as half the height, over the two horizontal bands.
                g.FillRectangle(Brushes.White, x, y, Height / 2, Height);
            }
            else if (country.Name == "New Zealand")
            {
                // From http://en.wikipedia.org/wiki/Flag_of_New_Zealand.
                Bitmap uk = GetUK(Width / 2, Height / 2, rotationAngle);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawImage(uk, x, y, Width / 2, Height / 2);
                uk.Dispose();

                // Four red stars with white borders, each a sixth of the height. The border is
                // size / 14, at least 1, then cast to int; Height 210 gives size 35 and border 2.
                // Three stars share the 6/8 column and ride above and below center, and one each
                // sits at 5/8 and 7/8 of the width.
                Shape shape = GetStar(Color.Red);

                float size = Height / 6;
                shape.Border = true;
                shape.BorderWidth = (int)System.Math.Max(1, size / 14);
                shape.BorderColor = Color.White;

                shape.Draw(g, new RectangleF(x + Width * 6 / 8 - size / 2, y + Height / 4 - size, size, size), null, rotationAngle);
                shape.Draw(g, new RectangleF(x + Width * 5 / 8 - size / 2, y + Height / 2 - size, size, size), null, rotationAngle);
                shape.Draw(g, new RectangleF(x + Width * 7 / 8 - size / 2, y + Height / 4, size, size), null, rotationAngle);
                shape.Draw(g, new RectangleF(x + Width * 6 / 8 - size / 2, y + Height - 3 * size / 2, size, size), null, rotationAngle);
            
                shape.Dispose();
            }
            else if (country.Name == "Norway")
            {
                // White cross a fifth of the shorter side, then a dark blue cross half as wide on
                // the same centers: Iceland's layout with other colors.
                float size = System.Math.Min(Width, Height) / 5;
                g.FillRectangle(Brushes.White, x + Width * 158 / 418 - size / 2, y, size, Height);
                g.FillRectangle(Brushes.White, x, y + (Height - size) / 2, Width, size);

                SolidBrush AlternateBrush = new SolidBrush(Color.FromArgb(34, 36, 120));
                size = System.Math.Min(Width, Height) / 10;
                g.FillRectangle(AlternateBrush, x + Width * 158 / 418 - size / 2, y, size, Height);
                g.FillRectangle(AlternateBrush, x, y + (Height - size) / 2, Width, size);
                AlternateBrush.Dispose();
            }
            else if (country.Name == "Palau")
            {
                // Disc diameter is 112/188 of the height, truncated to whole units. It is shifted
                // toward the hoist by 74/188 of the spare width and sits 38/188 down, which
                // centers it vertically since 38 + 112 + 38 = 188.
                float size = (int)(Height * 112 / 188);
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.FillEllipse(Brushes.Yellow, x + (Width - size) * 74 / 188, y + Height * 38 / 188, size, size);
            }
            else if (country.Name == "Palestine")
            {
                // Red triangle reaching a third of the width, drawn over the three bands.
                PointF[] points = new PointF[3];

                points[0] = new PointF(x - 1, y - 1);
                points[1] = new PointF(x + Width / 3, y + Height / 2);
                points[2] = new PointF(x - 1, y + Height + 1);
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.FillPolygon(Brushes.Red, points);
            }
            else if (country.Name == "Panama")
            {
                // One brush is reused: red for the top-right quarter, then recolored blue for the
                // bottom-left quarter. Stars 3/10 of the shorter side are centered in the two
                // white quarters, blue at top-left and red at bottom-right, by switching Color1
                // between draws.
                Color AlternateColor = Color.FromArgb(0, 60, 132);
                Color AlternateColor2 = Color.FromArgb(214, 8, 0);
                SolidBrush AlternateBrush = new SolidBrush(AlternateColor2);
                
                // First calculate the squares.
                g.FillRectangle(AlternateBrush, x + Width / 2, y, Width / 2 + 1, Height / 2);
                AlternateBrush.Color = AlternateColor;
                g.FillRectangle(AlternateBrush, x, y + Height / 2, Width / 2, Height / 2 + 1);
                AlternateBrush.Dispose();

                Shape shape = GetStar(AlternateColor);

                // Calculate the stars.
                float size = System.Math.Min(Width, Height) * 3 / 10;
                shape.Draw(g, new RectangleF(x + (Width / 2 - size) / 2, y + (Height / 2 - size) / 2, size, size), null, rotationAngle);
                shape.Color1 = AlternateColor2;
                shape.Draw(g, new RectangleF(x + Width / 2 + (Width / 2 - size) / 2, y + Height / 2 + (Height / 2 - size) / 2, size, size), null, rotationAngle);

                shape.Dispose();
            }
            else if (country.Name == "Portugal")
            {
                // Green hoist section 150/390 of the width on the red field.
                SolidBrush AlternateBrush = new SolidBrush(Color.FromArgb(49, 148, 0));
                
                // First calculate the square.
                g.FillRectangle(AlternateBrush, x, y, Width * 150 / 390, Height);
                AlternateBrush.Dispose();
            }
            else if (country.Name == "Somalia")
            {
                // White star half the shorter side, centered.
                Shape shape = GetStar();

                float size = System.Math.Min(Width, Height) / 2;
                shape.Draw(g, new RectangleF(x + Width / 2 - size / 2, y + Height / 2 - size / 2, size, size), null, rotationAngle);
                shape.Dispose();
            }
            else if (country.Name == "South Africa")
            {
                // First calculate the size.
                float size = Height * 75 / 258;
                // Layers are painted in order, each covering parts of the last: red top and blue
                // bottom bands of 75/258 of the height, a white chevron, a narrower green chevron,
                // then the green band 68/258 tall from 95/258. Horizontal points use a 432-unit
                // grid, with the white tip at 332/432 and the green tip at 292/432.
                Color green = Color.FromArgb(0, 128, 0);

                g.SmoothingMode = GetSmoothingMode(rotationAngle);

                g.FillRectangle(Brushes.Red, x, y, Width, size);
                g.FillRectangle(Brushes.Blue, x, y + Height - size, Width, size + 1);

                g.SmoothingMode = SmoothingMode.AntiAlias;

                SolidBrush AlternateBrush = new SolidBrush(green);
                PointF[] points = new PointF[5];

                points[0] = new PointF(x - 1, y - 1);
                points[1] = new PointF(x + Width * 112 / 432, y - 1);
                points[2] = new PointF(x + Width * 332 / 432, y + Height / 2);
                points[3] = new PointF(x + Width * 112 / 432, y + Height + 1);
                points[4] = new PointF(x - 1, y + Height + 1);
                g.FillPolygon(Brushes.White, points);

                points[0] = new PointF(x - 1, y - 1);
                points[1] = new PointF(x + Width * 72 / 432, y - 1);
                points[2] = new PointF(x + Width * 292 / 432, y + Height / 2);
                points[3] = new PointF(x + Width * 72 / 432, y + Height + 1);
                points[4] = new PointF(x - 1, y + Height + 1);
                g.FillPolygon(AlternateBrush, points);

                // Back to the angle's mode for the straight band, then AntiAlias again for the
                // triangles.
                g.SmoothingMode = GetSmoothingMode(rotationAngle);
                g.FillRectangle(AlternateBrush, x, y + Height * 95 / 258, Width, Height * 68 / 258);

                AlternateBrush.Dispose();

                g.SmoothingMode = SmoothingMode.AntiAlias;

                points = new PointF[3];
                // The yellow triangle is inset 38/258 from top and bottom with its tip at 158/432.
                // The black one is inset 62/258 with its tip at 118/432, leaving a yellow border
                // around it.
                points[0] = new PointF(x - 1, y + Height * 38 / 258);
                points[1] = new PointF(x + Width * 158 / 432, y + Height / 2);
                points[2] = new PointF(x - 1, y + Height - Height * 38 / 258);
                g.FillPolygon(Brushes.Yellow, points);

                points[0] = new PointF(x - 1, y + Height * 62 / 258);
                points[1] = new PointF(x + Width * 118 / 432, y + Height / 2);
                points[2] = new PointF(x - 1, y + Height - Height * 62 / 258);
                g.FillPolygon(Brushes.Black, points);
            }
            else if (country.Name == "Spain")
            {
                // Yellow middle band half the height, between red quarters.
                g.FillRectangle(Brushes.Yellow, x, y + Height / 4, Width, Height / 2);
            }
            else if (country.Name == "Sudan")
            {
                // Green triangle reaching a third of the width, drawn over the three bands.
                PointF[] points = new PointF[3];

                points[0] = new PointF(x - 1, y - 1);
                points[1] = new PointF(x + Width / 3, y + Height / 2);
                points[2] = new PointF(x - 1, y + Height + 1);
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.FillPolygon(Brushes.Green, points);
            }
            else if (country.Name == "Suriname")
            {
                // First calculate the size of the horizontal bars.
                float size = Height * 7 / 11;
                g.FillRectangle(Brushes.White, x, y + Height * 2 / 11, Width, size);
                // The red band is 5/11 of the height from 3/11, inside the white band running from
                // 2/11 to 9/11. The star reuses the red band's height as its size and is centered.
                size = Height * 5 / 11;
                g.FillRectangle(Brushes.Red, x, y + Height * 3 / 11, Width, size);

                Shape shape = GetStar(Color.Yellow);

                shape.Draw(g, new RectangleF(x + Width / 2 - size / 2, y + Height / 2 - size / 2, size, size), null, rotationAngle);

                shape.Dispose();
            }
            else if (country.Name == "Sweden")
            {
                // Same cross layout as Denmark, in yellow on the blue field.
                SolidBrush AlternateBrush = new SolidBrush(Color.FromArgb(246, 200, 20));
                float size = System.Math.Min(Width, Height) / 5;

                g.FillRectangle(AlternateBrush, x + Width * 158 / 418 - size / 2, y, size, Height);
                g.FillRectangle(AlternateBrush, x, y + (Height - size) / 2, Width, size);
                AlternateBrush.Dispose();
            }
            else if (country.Name == "Switzerland")
            {
                 // First calculate the cross.
                float size = System.Math.Min(Width, Height) / 5;

                // Each arm of the white cross is size wide and 3 * size long, centered; for 300 x
                // 300 the size is 60 and the arms span 90 to 210.
                g.FillRectangle(Brushes.White, x + (Width - size) / 2, y + (Height - 3 * size) / 2, size, 3 * size);
                g.FillRectangle(Brushes.White, x + (Width - 3 * size) / 2, y + (Height - size) / 2, 3 * size, size);
            }
            else if (country.Name == "Syria")
            {
                // Two green stars a quarter of the height, at 3/10 and 7/10 of the width, on the
                // middle band.
                Shape shape = GetStar(Color.Green);

                float size = Height / 4;
                shape.Draw(g, new RectangleF(x + Width * 3 / 10 - size / 2, y + Height / 2 - size / 2, size, size), null, rotationAngle);
                shape.Draw(g, new RectangleF(x + Width * 7 / 10 - size / 2, y + Height / 2 - size / 2, size, size), null, rotationAngle);

                shape.Dispose();
            }
            else if (country.Name == "Thailand")
            {
                // White band 5/7 tall from 1/7, then blue 3/7 tall from 2/7 over it. This leaves
                // red, white, blue, white and red in sevenths.
                g.FillRectangle(Brushes.White, x, y + Height / 7, Width, Height * 5 / 7);
                g.FillRectangle(Brushes.Blue, x, y + Height * 2 / 7, Width, Height * 3 / 7);
            }
            else if (country.Name == "Togo")
            {
                // Yellow stripes at the second and fourth fifths, with the rest green, then a red
                // square canton three fifths of the height on a side. The white star is 2/5 of the
                // height centered in it; Height 100 gives size 20, canton 60, and a 40 star at
                // offset 10.
                float size = Height / 5;

                g.FillRectangle(Brushes.Yellow, x, y + size, Width, size);
                g.FillRectangle(Brushes.Yellow, x, y + 3 * size, Width, size);
                g.FillRectangle(Brushes.Red, x, y, 3 * size, 3 * size);

                Shape shape = GetStar();
                shape.Draw(g, new RectangleF(x + (3 * size - Height * 2 / 5) / 2, y + (3 * size - Height * 2 / 5) / 2, Height * 2 / 5, Height * 2 / 5), null, rotationAngle);

                shape.Dispose();
            }
            else if (country.Name == "Tonga")
            {
                // White square canton half the height on a side. The red cross bars are a tenth of
                // the height wide and three tenths long, centered in the canton.
                g.FillRectangle(Brushes.White, x, y, Height / 2, Height / 2);
                float size = Height / 10;

                g.FillRectangle(Brushes.Red, x + 2 * size, y + size, size, 3 * size);
                g.FillRectangle(Brushes.Red, x + size, y + 2 * size, 3 * size, size);
            }
            else if (country.Name == "Turkey")
            {
                // The crescent comes from a white disc half the height, a quarter of the height
                // in, covered by a red disc at 95/120 of its diameter shifted right by 9/8 of the
                // size difference. For Height 240: white 120, red 95, shifted 28.125 right and
                // 12.5 down. The star is half the white disc's size.
                g.SmoothingMode = SmoothingMode.AntiAlias;

                float size = Height / 2;
                g.FillEllipse(Brushes.White, x + Height / 4, y + Height / 4, size, size);
                float size2 = size * 95 / 120;
                g.FillEllipse(Brushes.Red, x + Height / 4 + (size - size2) * 9 / 8, y + Height / 4 + (size - size2) / 2, size2, size2);

                Shape shape = GetStar();
                shape.Angle = 345;

                size = size / 2;
                shape.Draw(g, new RectangleF(x + Height / 4 + size * 9 / 10, y + Height / 2 - size / 2, size, size), null, rotationAngle);
                shape.Dispose();
            }
            else if (country.Name == "United Arab Emirates")
            {
                // Red hoist band a third of the height wide, over the three horizontal bands.
                g.FillRectangle(Brushes.Red, x, y, Height / 3, Height);
            }
            else if (country.Name == "United Kingdom")
            {
                // Full-size Union Jack covering the whole rectangle.
                Bitmap uk = GetUK(Width, Height, rotationAngle);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawImage(uk, x, y, Width, Height);
                uk.Dispose();
            }
            else if (country.Name == "United Kingdom (small)")
            {
                // Half-size Union Jack in the top-left corner; the rest keeps the uk_blue field.
                Bitmap uk = GetUK(Width / 2, Height / 2, rotationAngle);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawImage(uk, x, y, Width / 2, Height / 2);
                uk.Dispose();
            }
            else if (country.Name == "United States")
            {
                // bg is configured from a serialized settings string through Shape.Open and drawn
                // over the whole layout rectangle before the canton.
                Shape bg = new Shape();
                bg.Open("15#13#100#100#0#0#0#100#False#False#True#255,0,0#96,84,219#255,255,255#0,6,0#52,7,152#True#True#True#True#False#False#False#False#255,0,0$255,128,0$255,255,0$128,255,0$0,255,128$0,255,255$0,128,255$0,0,255$0,128,255$0,255,255$0,255,128$128,255,0$255,255,0$255,128,0$255,0,0$255,128,0$255,255,0$128,255,0$0,255,128$0,255,255$0$8$0$100$0$0#219,19,174$249,200,138$255,255,0$128,255,0$0,255,128$0,255,255$0,128,255$0,0,255$0,128,255$0,255,255$0,255,128$128,255,0$255,255,0$255,128,0$255,0,0$255,128,0$255,255,0$128,255,0$0,255,128$0,255,255$2$2$0$100$60$0#8,67,119$223,55,141$255,255,0$128,255,0$0,255,128$0,255,255$0,128,255$0,0,255$0,128,255$0,255,255$0,255,128$128,255,0$255,255,0$255,128,0$255,0,0$255,128,0$255,255,0$128,255,0$0,255,128$0,255,255$2$2$180$100$49$0#0#110#160#False#10#10#25#False#0,0,0");

                bg.Draw(g, layoutRectangle, null, rotationAngle);

                // Canton height is 7/13 of the flag plus one unit, and its width is 6/5 of that;
                // Height 130 gives height1 = 71 and Width1 = 85.2.
                float height1 = 1 + Height * 7 / 13;
                float Width1 = 6 * height1 / 5;
                g.FillRectangle(new SolidBrush(Color.FromArgb(8, 8, 168)), x, y, Width1, height1);
                bg.Dispose();

                // Stars are a sixth of the canton width, 14.2 in that example. The first loop
                // places a 6 by 5 grid and the second a 5 by 4 grid offset by half a star, 50
                // stars in all.
                Shape shape = GetStar();
                shape.Width = 50;
                shape.Height = 50;
                shape.Antialias = true;
                shape.FillOut = false;
                float size = Width1 / 6;

                for (int j = 0; j < 6; j++)
                {
                    for (int i = 0; i < 5; i++)
                    {
                        shape.Draw(g, new RectangleF(x + j * size, y + i * size, size, size), null, rotationAngle);
                    }
                }

                for (int j = 0; j < 5; j++)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        shape.Draw(g, new RectangleF(x + size / 2 + j * size, y + size / 2 + i * size, size, size), null, rotationAngle);
                    }
                }

                shape.Dispose();
            }
            else if (country.Name == "Vietnam")
            {
                // Yellow star half the shorter side, centered on the red field.
                Shape shape = GetStar(Color.Yellow);

                float size = System.Math.Min(Width, Height) / 2;
                shape.Draw(g, new RectangleF(x + Width / 2 - size / 2, y + Height / 2 - size / 2, size, size), null, rotationAngle);
                shape.Dispose();
            }
        }
        catch (Exception e)
        {
            // Errors are reported, not rethrown, so a caller such as Apply still gets whatever was
            // drawn before the failure.
            MyMsgBox.ErrorBoxDev(e);
        }
    }

    /// <summary>
    /// Builds a Union Jack bitmap of the truncated width and height, which the caller draws and
    /// disposes. The layers are a blue field, white diagonals, thinner red diagonals, then a white
    /// and a red upright cross.
    /// </summary>
    private Bitmap GetUK(float width, float height, float rotationAngle)
    {
        Bitmap target = MyImage.NewImage((int)width, (int)height, 180, 180);

        Graphics g = Graphics.FromImage((Image)target);
        g.SmoothingMode = GetSmoothingMode(rotationAngle);

        g.Clear(uk_blue);

        g.SmoothingMode = SmoothingMode.AntiAlias;

        // Math.Min of two ints divided by 6 is integer division done before the float assignment;
        // a 300 x 150 bitmap gives 25.
        float outSize = System.Math.Min(target.Width, target.Height) / 6;
        Pen _outPen = new Pen(Color.White, outSize);

        g.DrawLine(_outPen, -1, -1, target.Width, target.Height);
        g.DrawLine(_outPen, target.Width + 1, -1, 0, target.Height);

        Color RedColor = Color.FromArgb(224, 32, 0);

        // Red diagonals are a third as wide as the white ones, 25 / 3 ≈ 8.33 in that example.
        outSize /= 3;
        _outPen.Color = RedColor;
        _outPen.Width = outSize;

        // angle is the slope of the corner-to-corner diagonal. size1 and size2 split half the red
        // pen width into x and y parts perpendicular to that diagonal.
        double angle = System.Math.Acos(target.Width / MyMath.Pythagoras(target.Width, target.Height));
        float size1 = (float)(outSize / 2 * System.Math.Sin(angle));
        float size2 =  (float)(outSize / 2 * System.Math.Cos(angle));

        PointF point1;
        PointF point2;

        // Each red half-diagonal runs from a corner to the center, shifted perpendicular to the
        // diagonal by half its width, on alternating sides around the cross. The red strips
        // therefore sit off the center line of the white ones. The corner ends lie one unit
        // outside the bitmap.
        point1 = new PointF(-1 - size1, -1 + size2);
        point2 = new PointF(target.Width / 2 - size1, target.Height / 2 + size2);
        g.DrawLine(_outPen, point1, point2);

        point1 = new PointF(-1 + size1, 1 + target.Height + size2);
        point2 = new PointF(target.Width / 2 + size1, target.Height / 2 + size2);
        g.DrawLine(_outPen, point1, point2);

        point1 = new PointF(1 + target.Width + size1, 1 + target.Height - size2);
        point2 = new PointF(target.Width / 2 + size1, target.Height / 2 - size2);
        g.DrawLine(_outPen, point1, point2);

        point1 = new PointF(1 + target.Width - size1, -1 - size2);
        point2 = new PointF(target.Width / 2 - size1, target.Height / 2 - size2);
        g.DrawLine(_outPen, point1, point2);

        _outPen.Dispose();

        g.SmoothingMode = GetSmoothingMode(rotationAngle);

        // White upright cross a quarter of the shorter side wide (integer division, so 150 / 4 =
        // 37), then red a sixth (25) on the same centers.
        outSize = System.Math.Min(target.Width, target.Height) / 4;
        g.FillRectangle(Brushes.White, 0, (target.Height - outSize) / 2, target.Width, outSize);
        g.FillRectangle(Brushes.White, (target.Width - outSize) / 2, 0, outSize, target.Height);
        SolidBrush _redBrush = new SolidBrush(RedColor);

        outSize = System.Math.Min(target.Width, target.Height) / 6;
        g.FillRectangle(_redBrush, 0, (target.Height - outSize) / 2, target.Width, outSize);
        g.FillRectangle(_redBrush, (target.Width - outSize) / 2, 0, outSize, target.Height);
        _redBrush.Dispose();

        g.Dispose();
        g = null;

        return target;
    }

    /// <summary>
    /// Same as GetStar, but filled with the given color.
    /// </summary>
    private Shape GetStar(Color color)
    {
        Shape shape = GetStar();

        shape.Color1 = color;
        return shape;
    }

    // Create a simple round star.
    private Shape GetStar()
    {
        // Each call returns a new Shape that the caller disposes. It is one white star with Width
        // and Height 90 and background, border, shadow and FillOut off. Callers then change
        // Color1, Angle, Type or Border on their own copy.
        Shape shape = new Shape();

        shape.shapeType = ShapeType.Star;
        shape.Count = 1;
        shape.Width = 90;
        shape.Height = 90;
        shape.Color1 = Color.White;
        shape.Background = shape.Border = shape.Shadow = shape.FillOut = false;

        return shape;
    }
}
