/*
 * Maps a picture onto a drawn 3D shape (sphere, cylinder, cone, cube, triangular prism or
 * pyramid), with effectType choosing which method Apply calls. Each shape method first takes a
 * centered crop through GetImg, which can also shift the crop by XOffset/YOffset and wrap the
 * picture around. It then locks the crop and a new output bitmap as 32-bit ARGB and fills each
 * output pixel from a computed source point via Filter.ClampBilinear, fading alpha at the shape's
 * edges and scaling RGB to shade its faces. Variants flip or rotate the crop before mapping and
 * the output the same way after it, and the cone and pyramid end with a Resize pass.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using FotoviewLibrary;

#pragma warning disable 1591

namespace PopArtLibrary {
    public class MapImage:Filter {
        /// <summary>
        /// When true, the cylinder's stand takes the crop's top-left pixel color instead of
        /// CylinderColor.
        /// </summary>
        bool autoCylinderColor = true;
        bool shadow = true;
        bool waterDrop = false;
        int xOffset = 0;
        int yOffset = 0;
        /// <summary>
        /// Divisor for the offsets in GetImg: an offset equal to Max moves the crop by the whole
        /// source width or height; with 36, an XOffset of 9 on a 720 px wide source shifts it 180
        /// px.
        /// </summary>
        int max = 36;

        /// <summary>
        /// The 18 shapes offered as graded steps, in step order; GetParamCount and SetParam index
        /// into this array.
        /// </summary>
        EffectType[] et = new EffectType[]{
            EffectType.MapBall, EffectType.MapCylinderV, EffectType.MapCylinderH,
            EffectType.MapConeL, EffectType.MapConeR,
            EffectType.MapCubeFL, EffectType.MapCubeFR, EffectType.MapCubeFF, EffectType.MapCubeFB,
            EffectType.MapCubeBL, EffectType.MapCubeBR, EffectType.MapCubeBF, EffectType.MapCubeBB,
            EffectType.MapPrismL, EffectType.MapPrismR, EffectType.MapPrismV, EffectType.MapPrismH,
            EffectType.MapPyramid
        };

        public override void Init() {
            // Only effectType and autoCylinderColor are reset here; shadow, water drop, offsets
            // and Max keep their current values.
            effectType = EffectType.MapImage;
            autoCylinderColor = true;
        }
        public MapImage() {
            Init();
        }
        public MapImage(EffectType effectType) {
            Init();
            this.effectType = effectType;
        }
        public override IFilter Clone() {
            // The copy gets only the shape; shadow, water drop, offsets, Max and AutoCylinderColor
            // start from their field defaults.
            return new MapImage(effectType); // Color1 は持ち回らない
        }

        public override void Open(string file) {
        }
        public override string Save() {
            return "";
        }
        public override int GetParamCount() {
            return et.Length;
        }
        public override void SetParam(int index) {
            // Changes the shape itself; the index must lie in 0..17, since anything else throws
            // IndexOutOfRangeException.
            effectType = et[index];
        }
        public override string GetParamName(int language, int index) {
            SetParam(index);
            // SetParam runs first, so listing step names leaves the filter set to the last shape
            // asked for.
            return LP.Text(language, LanguageItem.Distortion) + " = " + LP.Name(language, effectType);
        }
        // プロパティ
        public Color CylinderColor {
            // Stand color used by ApplyCylinder when AutoCylinderColor is false.
            get { return this.info.Color1; }
            set { this.info.Color1 = value; }
        }
        public bool AutoCylinderColor{
            get { return this.autoCylinderColor; }
            set { this.autoCylinderColor = value; }
        }
        public bool Shadow {
            // Read only by ApplySphere: when false and WaterDrop is off, the shading is moved
            // halfway toward full brightness.
            get { return this.shadow; }
            set { this.shadow = value; }
        }
        public bool WaterDrop{ // Sphere のみ有効
            get { return this.waterDrop; }
            set { this.waterDrop = value; }
        }
        public int XOffset {
            // Used only by GetImg together with Max.
            get { return this.xOffset; }
            set { this.xOffset = value; }
        }
        public int YOffset {
            get { return this.yOffset; }
            set { this.yOffset = value; }
        }
        public int Max {
            get { return this.max; }
            set { this.max = value; }
        }

        // オフセットを考慮したGetImg
        Bitmap GetImg(Bitmap srcImg, int w, int h){
            int xSrc, ySrc;
            Bitmap dstImg2 = null;
            try{
                int w2 = srcImg.Width;
                int h2 = srcImg.Height;

                // Only the longer axis is centered: an 800 x 600 source with w = h = 600 gives
                // xSrc = 100 and ySrc = 0, while a square source, or a caller passing the full
                // size, gets 0 for both.
                xSrc = 0; ySrc = 0;
                if(w2 > h2) xSrc = (w2 - w) / 2;
                else if(h2 > w2) ySrc = (h2 - h) / 2;

                if(xOffset == 0 && yOffset == 0) // オフセットなし
                    dstImg2 = (Bitmap)srcImg.Clone(new Rectangle(xSrc, ySrc, w, h), PixelFormat.Format32bppArgb);
                else{ // オフセットあり
                    try{
                        dstImg2 = MyImage.NewImage(srcImg, w, h);
                        Graphics g = Graphics.FromImage(dstImg2);

                        // The offsets become pixels as a fraction of Max; ww and hh are the
                        // source's width and height from the crop origin to its far edges.
                        int xOff = w2 * xOffset / max;
                        int yOff = h2 * yOffset / max;
                        int ww = w2 - xSrc;
                        int hh = h2 - ySrc;
                        // Draws the crop moved left and up by the offset.
                        g.DrawImage(srcImg, new Rectangle(-xOff, -yOff, ww, hh),
                          xSrc, ySrc, ww, hh, GraphicsUnit.Pixel);
                        // If the shifted picture stops short of the right edge, a copy taken from
                        // the source's left side is drawn after it so the picture wraps around;
                        // the next two tests do the same below and at the lower-right corner.
                        if(-xOff + ww < w) // x横方向
                            g.DrawImage(srcImg, new Rectangle(-xOff + ww, -yOff, w2, hh),
                              0, ySrc, w2, hh, GraphicsUnit.Pixel);
                        if(-yOff + hh < h) // y横方向
                            g.DrawImage(srcImg, new Rectangle(-xOff, -yOff + hh, ww, h2),
                              xSrc, 0, ww, h2, GraphicsUnit.Pixel);
                        if(-xOff + ww < w && -yOff + hh < h) // xy横方向
                            g.DrawImage(srcImg, new Rectangle(-xOff + ww, -yOff + hh, w2, h2),
                              0, 0, w2, h2, GraphicsUnit.Pixel);
                        g.Dispose(); g = null;
                    } catch(Exception e){ // GDIエラー対応
                        // GDI+ failures are reported and the method goes on.
                        MyMsgBox.ErrorBoxDev(e);
                    }

                    // The plain crop is used only when no new image was created.
                    if (dstImg2 == null) // Gdiエラーなどでnullの場合
                        dstImg2 = (Bitmap)srcImg.Clone(new Rectangle(xSrc, ySrc, w, h), PixelFormat.Format32bppArgb);
                }
            } catch(Exception e){
                MyMsgBox.ErrorBoxDev(e);
            }
            // Last resort when even the crop failed: the whole source unchanged, so the result can
            // be larger than w by h.
            if(dstImg2 == null) dstImg2 = (Bitmap)srcImg.Clone();
            return dstImg2;
        }

        Bitmap ApplySphere(Bitmap srcImg){

            int wSrc = srcImg.Width;
            int hSrc = srcImg.Height;
            int size = Math.Min(wSrc, hSrc); // 正方形にした場合の一辺

            // rr is the sphere radius whose quarter great circle, rr·π/2, equals half the square:
            // a 600 px square gives rr ≈ 191, r = 190 and a 381 x 381 output.
            double rr = (double)size / Math.PI;
            int r = (int)rr;     // 球の半径
            int rrMax = r * r;   // 半径(2乗)
            // Distances from here out to the rim form the one-pixel border whose alpha is faded
            // below.
            double rrMaxIn = (r-1)*(r-1); // エッジ部分補正の開始半径

            int wDst = 2 * r + 1;
            int hDst = wDst;

            Bitmap srcImg2 = GetImg(srcImg, size, size);

            Bitmap dstImg = MyImage.NewImage(srcImg, wDst, hDst);
            BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, wDst, hDst),
              ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            BitmapData srcData = srcImg2.LockBits(new Rectangle(0, 0, size, size),
              ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

            int scanline = dstData.Stride - wDst * 4;
            unsafe{
                byte* ptr = (byte*)dstData.Scan0.ToPointer();
                byte* ptrSrc = (byte*) srcData.Scan0.ToPointer();

                // 球面の外側の端が四角形の端に引っかからないようにオフセットの設定を行う
                double xMin = 0.0;
                // First pass finds the smallest source coordinate the mapping reaches; at the rim
                // th reaches about size/2, so the raw index runs from about rr − 300 (≈ −109) to
                // rr + 300 for size 600, and subtracting this minimum later shifts it to 0..size.
                // Starting at 0 means only negative values change it.
                double yMin = 0.0;
                for(int j = 0; j < hDst; j++)
                    for(int i = 0; i < wDst; i++){
                        double dx = (double)i - rr;
                        double dy = (double)j - rr;
                        double rr2 = dx * dx + dy * dy;
                        if(rr2 < rrMax){
                            double include = Math.Sqrt(rr2);
                            double th = rr * Math.Asin(include / rr); // 球面になる変換の角度
                            double th2 = Math.Atan2(dy, dx);
                            double xIndex = rr + th * Math.Cos(th2);
                            double yIndex = rr + th * Math.Sin(th2);
                            if(xIndex < xMin) xMin = xIndex;
                            if(yIndex < yMin) yMin = yIndex;
                        }
                    }


                // Second pass: same mapping, now sampling, fading and shading.
                for(int j = 0; j < hDst; j++){
                    for(int i = 0; i < wDst; i++){
                        double xd = (double) i - rr;
                        double yd = (double) j - rr;
                        double rrd = (double)xd * xd + (double)yd * yd;
                        if(rrd < rrMax){ // 球対象の範囲
                            double rd = Math.Sqrt(rrd);
                            // th is the arc length over the sphere for a point seen rd pixels from
                            // the center; the source is sampled th pixels from the crop center in
                            // the same direction, so the picture wraps over the hemisphere.
                            double th = rr * Math.Asin(rd / rr);
                            double th2 = Math.Atan2(yd, xd);
                            double xIndex = rr + th * Math.Cos(th2) - xMin;
                            double yIndex = rr + th * Math.Sin(th2) - yMin;

                            // 座標csのピクセルのポインタをptrに返す
                            Filter.ClampBilinear(size, size, xIndex, yIndex, ptr, ptrSrc,
                              srcData.Stride);

                            // Alpha is scaled by one minus the fractional part of the distance: at
                            // 189.3 px the pixel keeps 70% of its alpha.
                            if(rrd >= rrMaxIn){ // ハロー効果
                                double include = Math.Sqrt(rrd);
                                double th3 = 1 - (include - (int)include);
                                *(ptr + 3) = (byte)(th3 * *(ptr + 3));
                            }

                            // 光度の設定
                            double light = 1.1 - 7 * (double)th / 4.0 / (double)size;

                            // Brightness falls with th from 1.1 at the center to 0.225 at the rim
                            // (th = size/2). WaterDrop moves it three quarters of the way to 1
                            // (rim 0.806); otherwise Shadow off moves it halfway (rim 0.6125).
                            // Values above 1 brighten and are capped at 255.
                            if(waterDrop){
                                light += (1 - light) * 3 / 4;
                            } else if(!shadow){ // shadow は(0,0,0)に吸い込まれる設定
                                light += (1 - light) / 2;
                            }
                            if(light >= 0){
                                *(ptr + 2) = (byte)Math.Min(255, light * (*(ptr + 2)));
                                *(ptr + 1) = (byte)Math.Min(255, light * (*(ptr + 1)));
                                *(ptr + 0) = (byte)Math.Min(255, light * (*(ptr + 0)));
                            }
                        }
                        // Pixels outside the disc are skipped and keep what MyImage.NewImage gave
                        // them.
                        ptr += 4;
                    }
                    ptr += scanline;
                }
            }
            // Both bitmaps are unlocked before the crop is disposed.
            dstImg.UnlockBits(dstData);
            srcImg2.UnlockBits(srcData);
            Utility.DisposeImage(ref srcImg2);

            return dstImg;
        }

        // 基底減算しない場合
        Bitmap ApplyCylinder(Bitmap srcImg, int type){
            int wSrc = srcImg.Width;
            int hSrc = srcImg.Height;
            Bitmap srcImg2 = GetImg(srcImg, wSrc, hSrc);
            // Type 2 turns the crop a quarter turn so the vertical-cylinder code yields a
            // horizontal cylinder; the output is turned back at the end.
            if(type == 2) srcImg2.RotateFlip(RotateFlipType.Rotate90FlipNone);

            wSrc = srcImg2.Width;
            hSrc = srcImg2.Height;
            // cyl is the radius whose half circumference equals the crop width, so the visible
            // front half shows the whole width; sf is the depth of the curved top and bottom
            // edges. A 628 px wide crop gives cyl ≈ 199.9, sf ≈ 66.6, a 398 px wide output and a
            // height of the crop plus 134.
            double cyl = srcImg2.Width / Math.PI;
            double sf = cyl / 3; // 球面変換の深さ(円筒の1/6)

            int wDst = 2 * (int)cyl;
            int hDst = srcImg2.Height + (int)(sf * 2) + 1;

            Bitmap dstImg = MyImage.NewImage(srcImg, wDst, hDst);
            BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, wDst, hDst),
              ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            BitmapData srcData = srcImg2.LockBits(new Rectangle(0, 0, wSrc, hSrc),
              ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

            int scanline = dstData.Stride - wDst * 4;
            unsafe{
                byte* ptr = (byte*)dstData.Scan0.ToPointer();
                byte* ptrSrc = (byte*)srcData.Scan0.ToPointer();

                for(int j = 0; j < hDst; j++){
                    for(int i = 0; i < wDst; i++){
                        // th is the angle around the cylinder for column i, 0 at the left edge and
                        // π at the right, and x = th·cyl turns it into a source column; each
                        // column is also pushed down by sf plus an elliptic curve, so the top and
                        // bottom edges bow.
                        double th = Math.Acos(Math.Min(1, (cyl - i) / cyl));
                        double y = j - sf - Math.Abs(sf * Math.Sin(th));
                        if(y >= 0 && y < hSrc) {
                            double x = th * cyl;

                            // 座標csのピクセルのポインタをptrに返す
                            Filter.ClampBilinear(wSrc, hSrc, x, y, ptr, ptrSrc, srcData.Stride);

                            // 光度の設定
                            double light = Math.Abs(cyl - i) / cyl;
                            // One minus the cube of the distance from the center column, then
                            // raised a third of the way to 1: the center column stays at full
                            // brightness and the outer edges drop to 1/3.
                            light = 1 - light*light*light;
                            light += (1-light) / 3;

                            // In the first and last source rows alpha is scaled by j/hDst, so the
                            // fade is strongest near the top of the output.
                            if (y < 1 || y > hSrc-2){ // 上下のシャドウ
                                double rr44 = (double)j / (double)hDst;
                                *(ptr + 3) = (byte)(rr44 * *(ptr + 3));
                            }

                            // Only values in 0..1 scale RGB, so light equal to 1 leaves the
                            // sampled pixel as it is.
                            if(light >=0 && light < 1){
                                *(ptr + 2) = (byte)(light * (*(ptr + 2)));
                                *(ptr + 1) = (byte)(light * (*(ptr + 1)));
                                *(ptr + 0) = (byte)(light * (*(ptr + 0)));
                            }
                        }
                        ptr += 4;
                    }
                    ptr += scanline;
                }
            }
            dstImg.UnlockBits(dstData);
            srcImg2.UnlockBits(srcData);

            // 円筒支え台
            SolidBrush brush = new SolidBrush(autoCylinderColor ?
              Utility.GetPixel(srcImg2, 0, 0):info.Color1);
            // The stand is an ellipse across the top band of the output, 2.2·sf high, colored from
            // the crop's top-left pixel (read after unlocking) or from CylinderColor; FillEllipse
            // also disposes the brush.
            FillEllipse(dstImg, brush, new Rectangle(-1, 0, wDst + 1, (int)(2.2 * sf)));

            // Turns the horizontal cylinder back, stand included.
            if(type == 2) dstImg.RotateFlip(RotateFlipType.Rotate270FlipNone);

            Utility.DisposeImage(ref srcImg2);

            return dstImg;
        }

        Bitmap ApplyCone(Bitmap srcImg, int type){
            int wSrc = srcImg.Width;
            int hSrc = srcImg.Height;
            Bitmap srcImg2 = GetImg(srcImg, wSrc, hSrc);
            // Type 2 flips the crop upside down (Rotate180FlipX) and flips the result back, so the
            // tip moves from the top to the bottom.
            if(type == 2) srcImg2.RotateFlip(RotateFlipType.Rotate180FlipX);

            wSrc = srcImg2.Width;
            hSrc = srcImg2.Height;
            // cyl is the base radius whose half circumference equals the crop width; sf sets how
            // far the base curves. The output is 2·cyl + 1 wide and sf + 1 taller than the crop.
            double cyl = (double)wSrc / Math.PI; // 中心までの距離
            double sf = (double)2*cyl / 3.0;     // y軸の補正度合い変換の深さ上から2/3

            int wDst = 2 * (int)cyl + 1;
            int hDst = hSrc + (int)sf + 1;

            Bitmap dstImg = MyImage.NewImage(srcImg, wDst, hDst);
            BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, wDst, hDst),
              ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            BitmapData srcData = srcImg2.LockBits(new Rectangle(0, 0, wSrc, hSrc),
              ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

            int scanline = dstData.Stride - wDst * 4;
            unsafe {
                byte* ptr = (byte*)dstData.Scan0.ToPointer();
                byte* ptrSrc = (byte*)srcData.Scan0.ToPointer();

                for(int j = 0; j < hDst; j++){
                    for(int i = 0; i < wDst; i++){
                        // maxH and minH are the cone's two slanted sides, meeting at the top
                        // center; a pixel is inside when it lies below both, with one pixel of
                        // margin kept for edge fading.
                        double maxH = hDst - (double)hDst * (double)i / (double)(wDst / 2);
                        double minH = -hDst + (double)hDst * (double)i / (double)(wDst / 2);
                        if(j >= maxH-1 && j >= minH-1){
                            // The cone radius grows linearly from 0 at the top row to cyl at the
                            // bottom, and the curve depth rr scales the same way.
                            double r = cyl * (double)j / (double)(hDst-1);
                            double rr = sf * (double)j / (double)(hDst-1);
                            double th = Math.Acos(Math.Min(1, (cyl - i) / r)); // 角度
                            double y = j - Math.Abs(rr * Math.Sin(th));        // y座標
                            if(y >= 0 && y < hSrc){
                                // Each row samples a strip of the source centered on its middle
                                // and as wide as the row's half circumference, π·r, so the tip
                                // draws from the source's center and the base from its full width.
                                double x = (double)wSrc / 2 -
                                      (double)wSrc * (double)j / 2 / (double)(hDst-1) + th * r;

                                // 座標csのピクセルのポインタをptrに返す
                                Filter.ClampBilinear(wSrc, hSrc, x, y, ptr, ptrSrc, srcData.Stride);

                                // Same shading as the cylinder, measured against this row's
                                // radius.
                                double light = Math.Abs(cyl - i) / r;
                                light = 1 - light * light * light;
                                light += (1 - light) / 3;
                                double light2 = 1;

                                // light2 fades alpha by the fractional distance past a slanted
                                // side, or by how far y lies beyond the last source row.
                                if (i < cyl && j < maxH)
                                    light2 = (1 - (maxH - j)); // はみ出し部分の透明化
                                else if (i > cyl && j < minH)
                                    light2 = (1 - (minH - j)); // はみ出し部分の透明化
                                else if (y > hSrc-1) // 下側
                                    light2 = (double)(hSrc - y);

                                if (light2 >= 0 && light2 < 1)
                                    *(ptr + 3) = (byte)(light2 * (*(ptr + 3)));

                                if (light >=0 && light < 1){
                                    *(ptr + 2) = (byte)(light * (*(ptr + 2)));
                                    *(ptr + 1) = (byte)(light * (*(ptr + 1)));
                                    *(ptr + 0) = (byte)(light * (*(ptr + 0)));
                                }
                            }
                        }
                        ptr += 4;
                    }
                    ptr += scanline;
                }
            }
            dstImg.UnlockBits(dstData);
            srcImg2.UnlockBits(srcData);
            Utility.DisposeImage(ref srcImg2);

            if(type == 2) dstImg.RotateFlip(RotateFlipType.Rotate180FlipX);

            // 円錐をうまく伸ばす
            if(hDst * 5 > wDst * 6){
                try{
                    Bitmap tempImg = new Resize(wDst, wDst * 6 / 5, false).Apply(dstImg);
                    // srcImg2 has already been disposed above.
                    Utility.DisposeImage(ref dstImg);
                    return tempImg;
                } catch(Exception e){
                    MyMsgBox.ErrorBoxDev(e);
                }
            }

            return dstImg;
        }

        void FillEllipse(Bitmap bm, Brush brush, RectangleF rect){
            // Disposes the brush as well as the Graphics, so the caller hands the brush over;
            // errors are shown, not thrown.
            try{
                Graphics g = Graphics.FromImage(bm);
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.FillEllipse(brush, rect);
                g.Dispose(); g = null;
                brush.Dispose(); brush = null;
            } catch(Exception e){
                MyMsgBox.ErrorBoxDev(e);
            }
        }

        Bitmap ApplyPrism(Bitmap srcImg, int type){
            int wSrc = srcImg.Width;
            int hSrc = srcImg.Height;

            // The crop keeps an aspect of (1+√3) : (2+√3), about 0.732, taken from the full width
            // or, if the source is too short, from the full height: 1000 x 1000 gives 1000 x 732,
            // 1000 x 500 gives 683 x 500.
            double root = Math.Sqrt(3.0);
            double a_h = 2.0 + root;
            double a_v = 1.0 + root;
            // 下弦が長辺となるように
            int w = wSrc;
            int h = (int)(a_v * wSrc / a_h);
            if(hSrc < h) {
                h = hSrc;
                w = (int)(a_h * hSrc / a_v);
            }
            Bitmap srcImg2 = GetImg(srcImg, w, h);
            
            wSrc = srcImg2.Width;
            hSrc = srcImg2.Height;
            // a is the triangle side derived from the crop width; for w = 1000, a ≈ 535.9, b ≈
            // 268, e ≈ 232 and shift ≈ 134, giving a 768 x 599 output.
            double a = (double)w/(1.0+root/2.0);
            double b = a/2.0;
            double e = a*root/4.0;
            double shift = a/4.0;
            int wDst = (int)(a + e + 1);
            int hDst = (int)(a*root/2.0 + shift + 1);

            // Types 2 to 4 mirror, turn or flip the crop, and the same operation is applied to the
            // output after mapping, so one mapping serves four orientations.
            if(type == 2) srcImg2.RotateFlip(RotateFlipType.RotateNoneFlipX);
            else if(type == 3) srcImg2.RotateFlip(RotateFlipType.Rotate180FlipNone);
            else if(type == 4) srcImg2.RotateFlip(RotateFlipType.Rotate180FlipX);

            Bitmap dstImg = MyImage.NewImage(srcImg, wDst, hDst);
            BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, wDst, hDst),
              ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            BitmapData srcData = srcImg2.LockBits(new Rectangle(0, 0, wSrc, hSrc),
              ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

            int scanline = dstData.Stride - wDst * 4;
            unsafe{
                byte* ptr = (byte*)dstData.Scan0.ToPointer();
                byte* ptrSrc = (byte*) srcData.Scan0.ToPointer();

                // プリズム変換
                for(int j = 0; j < hDst; j++){
                    // ptr advances in the loop header, so the continue below still moves on to the
                    // next pixel.
                    for(int i = 0; i < wDst; i++, ptr += 4){
                        float x = i;
                        // By default a pixel copies the source shifted down by shift, unshaded.
                        float y = (float)(j + shift);

                        double mag = 1; // 光度の初期値
                        // 左右端の透過度
                        double minH12 = hDst - (double)root * i;
                        double minH21 = -a*root/2 + shift + (double)root*i;
                        double minH22 = 0 - (double)root*(a/2+(a*root/4)) + (double)root*i;
                        double x1 = shift + (b/root) - (i/root);
                        double x2 = hDst + (a/root) - (i/root);
                        if(j <= minH12 - 1 || j <= minH21 - 1){
                            // Inside this region, pixels off the side face are skipped entirely;
                            // the rest take the side-face mapping.
                            if(i <= b || j >= minH21 || j <= minH22 - 1 || j <= x1 - 1 || j >= x2 + 1) continue;
                            double x0 = (j + a*root/2 - shift)/root;
                            // x works out to i; only y is moved up by (i − x0)/(2√3), and mag
                            // rises from 2/3 at i = b to 1 at i = 2b.
                            x = (float)(x0 + (i - x0)); // 木の絵そのまま
                            y = (float)(j + shift - (i - x0)/(2*root)); // YZ 2/3 削除
                            mag = (2 + (i-b)/b)/3; // 光度
                            // Within two pixels of the lower edge the shading is blended toward 1
                            // by the distance to that edge.
                            if(j > minH21-2){ // 下端部補正
                                double edge = minH21 - j;
                                if(edge > 1) edge -= 1;
                                mag = edge * mag + (1 - edge);
                            }
                        }
                        // Points outside the crop are not sampled and keep what MyImage.NewImage
                        // gave them, though fading and shading below still apply.
                        if(x >= 0 && x < wSrc && y >= 0 && y < hSrc)
                            Filter.ClampBilinear(wSrc, hSrc, x, y, ptr, ptrSrc, srcData.Stride);

                        // 透過処理
                        double mag2 = 1;
                        // mag2 fades alpha by the fractional distance past an edge: left of b
                        // against minH12, right of b against minH22, x1 and x2, the last matching
                        // test setting the value.
                        if(i < b){
                            if(j < minH12) mag2 = 1 - (minH12 - j); // 左下
                        } else if(i > b){
                            if(j < minH22) mag2 = 1 - (minH22 - j); // 右下
                            if(j < x1) mag2 = 1 - (x1 - j); // 上
                            if(j > x2) mag2 = 1 - (j - x2); // 右下
                        }

                        if(mag2 >= 0 && mag2 < 1)
                            *(ptr + 3) = (byte)(mag2 * (*(ptr + 3)));
                        if(mag >= 0 && mag < 1){
                            *(ptr + 2) = (byte)(mag * (*(ptr + 2)));
                            *(ptr + 1) = (byte)(mag * (*(ptr + 1)));
                            *(ptr + 0) = (byte)(mag * (*(ptr + 0)));
                        }

                    }
                    ptr += scanline;
                }
            }
            dstImg.UnlockBits(dstData);
            srcImg2.UnlockBits(srcData);
            Utility.DisposeImage(ref srcImg2);

            if(type == 2) dstImg.RotateFlip(RotateFlipType.RotateNoneFlipX);
            else if(type == 3) dstImg.RotateFlip(RotateFlipType.Rotate180FlipNone);
            else if(type == 4) dstImg.RotateFlip(RotateFlipType.Rotate180FlipX);

            return dstImg;
        }

        Bitmap ApplyCube(Bitmap srcImg, int type, bool isSphere){
            int wSrc = srcImg.Width;
            int hSrc = srcImg.Height;
            // For a 600 px square crop: lMax = 300, wDst = 400 and yy = 100, the depth of the side
            // and top faces.
            int size = Math.Min(wSrc, hSrc);
            float lMax = size / 2;
            int wDst = 4 * size / 6; // 0:1:2
            float yy = size / 6;     // x座標のずれ

            Bitmap srcImg3 = null;
            Bitmap srcImg2 = GetImg(srcImg, size, size);
            // The ball variants paint the crop through a TextureBrush into an anti-aliased ellipse
            // on a new bitmap, so only the disc of the picture is mapped; otherwise srcImg3 is the
            // same bitmap as srcImg2 and is disposed once below.
            if(isSphere){
                TextureBrush brush = new TextureBrush(srcImg2);
                srcImg3 = MyImage.NewImage(srcImg, srcImg2.Width, srcImg2.Height);
                Graphics g2 = Graphics.FromImage(srcImg3);
                g2.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g2.FillEllipse(brush, 0, 0, srcImg2.Width, srcImg2.Height);
                g2.Dispose(); g2 = null;
                brush.Dispose(); brush = null;
                Utility.DisposeImage(ref srcImg2);
            } else
                srcImg3 = srcImg2;

            if(type == 2) srcImg3.RotateFlip(RotateFlipType.RotateNoneFlipX);
            else if(type == 3) srcImg3.RotateFlip(RotateFlipType.Rotate180FlipNone);
            else if(type == 4) srcImg3.RotateFlip(RotateFlipType.Rotate180FlipX);

            Bitmap dstImg = MyImage.NewImage(srcImg, wDst, wDst);
            BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, wDst, wDst),
              ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            BitmapData srcData = srcImg3.LockBits(new Rectangle(0, 0, size, size),
              ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

            int scanline = dstData.Stride - wDst * 4;
            unsafe{
                byte* ptr = (byte*)dstData.Scan0.ToPointer();
                byte* ptrSrc = (byte*) srcData.Scan0.ToPointer();

                // キューブ変換
                for(int j = 0; j < wDst; j++){
                    for(int i = 0; i < wDst; i++){
                        // Front face: the lower-left quarter of the source copied 1:1, moved down
                        // by yy.
                        if(i < lMax && j >= yy){ // 正面 Z軸奥★
                            Filter.ClampBilinear(size, size, i, lMax+(j-yy), ptr, ptrSrc, srcData.Stride);
                        } else if(j >= yy - i && j <= yy + size - i){
                            float x = -1; // -1,255 は反映しない
                            float y = -1;
                            double mag = 1;

                            // 右横(Z軸負方向) ★
                            if(i >= lMax){ // 右可変
                                // Right face: the source's right half is squeezed into yy columns
                                // and sheared down by i, with mag from 2/3 at its inner edge to 1
                                // at the outside.
                                x = lMax + (i - lMax) * lMax / yy;
                                y = j - yy + i;
                                mag = (2 + (i-lMax)/yy) / 3;
                            }
                            // Top face: the source's top half squeezed into yy rows and sheared;
                            // tested after the right face, it wins where both apply, with mag from
                            // 1 at the top row to 2/3 at j = yy.
                            if(j < yy && i+j < wDst){  // 上可変
                                x = i - yy + j;
                                y = j * lMax / yy;
                                mag = (2 + (yy-j)/yy) / 3;
                            }
                            // The -1 start fails this test, so a pixel matching neither face is
                            // not sampled.
                            if(x >= 0 && x < size && y >= 0 && y < size)
                                Filter.ClampBilinear(size, size, x, y, ptr, ptrSrc, srcData.Stride);
                            if(mag >= 0 && mag < 1){
                                *(ptr + 2) = (byte)(mag * (*(ptr + 2)));
                                *(ptr + 1) = (byte)(mag * (*(ptr + 1)));
                                *(ptr + 0) = (byte)(mag * (*(ptr + 0)));
                            }
                        }
                        ptr += 4;
                    }
                    ptr += scanline;
                }
            }
            dstImg.UnlockBits(dstData);
            srcImg3.UnlockBits(srcData);
            Utility.DisposeImage(ref srcImg3);

            if(type == 2) dstImg.RotateFlip(RotateFlipType.RotateNoneFlipX);
            else if(type == 3) dstImg.RotateFlip(RotateFlipType.Rotate180FlipNone);
            else if(type == 4) dstImg.RotateFlip(RotateFlipType.Rotate180FlipX);

            return dstImg;
        }

        Bitmap ApplyPyramid(Bitmap srcImg){
            int wSrc = srcImg.Width;
            int hSrc = srcImg.Height;

            int w = wSrc; // initial
            // The crop is 14:10; 700 x 700 gives 700 x 500, and a source too short for that keeps
            // its height and gets width 14·h/10.
            int h = 10 * wSrc / 14;
            // 底辺が長辺となるように
            if(hSrc < h){
                h = hSrc;
                w = 14 * hSrc / 10;
            }
            Bitmap srcImg2 = GetImg(srcImg, w, h);
            wSrc = srcImg2.Width;
            hSrc = srcImg2.Height;

            double s = w / 2;
            int wDst = w;
            int hDst = h;
            
            Bitmap dstImg = MyImage.NewImage(srcImg, wDst, hDst);
            BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, wDst, hDst),
              ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            BitmapData srcData = srcImg2.LockBits(new Rectangle(0, 0, wSrc, hSrc),
              ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

            int scanline = dstData.Stride - wDst * 4;
            unsafe{
                byte* ptr = (byte*)dstData.Scan0.ToPointer();
                byte* ptrSrc = (byte*) srcData.Scan0.ToPointer();

                // ピラミッド変換
                for(int j = 0; j < hDst; j++){
                    for (int i = 0; i < wDst; i++) {
                        // A pixel is on the pyramid when it lies below the two lines from the apex
                        // at (s, 0) and above the two lower edges, which run from y = s at the
                        // sides and meet at (s, s + 3s/7): 500 for s = 350, the bottom row.
                        if ((j >= s - i && j >= i - s) && (j <= s + 3 * i / 7 && j <= s + 6.0 * s / 7.0 - 3 * i / 7)) {
                            float x = i;
                            float y = j;
                            double mag = 1;
                            if(i <= s){
                                // Each face is sheared up by 3/7 of the distance from the center
                                // column; the left face's mag runs from 0.2 at its outer edge to
                                // 0.9 at the center, the right face's from 1.0 at the center down
                                // to 0.5.
                                y = (float)(j - (s - i) * 3.0 / 7.0); // x 2/3 削除
                                mag = (2 + 7.0 * i / s) / 10;
                            } else{
                                y = (float)(j - (i - s) * 3.0 / 7.0); // x 2/3 削除
                                mag = (10 - 5.0 * (i - s) / s) / 10.0;
                            }

                            // Only points inside the crop are sampled.
                            if (x >= 0 && x < wSrc && y >= 0 && y < hSrc)
                                Filter.ClampBilinear(wSrc, hSrc, x, y, ptr, ptrSrc, srcData.Stride);

                            if (mag >= 0 && mag < 1) {
                                *(ptr + 2) = (byte)(mag * (*(ptr + 2)));
                                *(ptr + 1) = (byte)(mag * (*(ptr + 1)));
                                *(ptr + 0) = (byte)(mag * (*(ptr + 0)));
                            }
                        }
                        ptr += 4;
                    }
                    ptr += scanline;
                }
            }
            dstImg.UnlockBits(dstData);
            srcImg2.UnlockBits(srcData);
            Utility.DisposeImage(ref srcImg2);

            // The result is passed through Resize with the same width and 115% of the height (500
            // rows give 575); on any exception the unresized image is returned.
            try{ // 底辺を長くする ★
                Bitmap dstImg2 = new Resize(dstImg.Width, dstImg.Height * 115 / 100, false).Apply(dstImg);
                Utility.DisposeImage(ref dstImg); return dstImg2;
            } catch{ // メモリ不足でResize失敗
                return dstImg;
            }
        }

        public override Bitmap Apply(Bitmap srcImg) {
            // Picks the shape from effectType; any type not listed, including the MapImage type
            // set by Init, gets the vertical cylinder.
            if(effectType == EffectType.MapBall)
                return ApplySphere(srcImg);
            else if(effectType == EffectType.MapCylinderV) // 立体円筒
                return ApplyCylinder(srcImg, 1);
            else if(effectType == EffectType.MapCylinderH) // 平面円筒
                return ApplyCylinder(srcImg, 2);
            else if(effectType == EffectType.MapConeL) // 左円錐
                return ApplyCone(srcImg, 1);
            else if(effectType == EffectType.MapConeR) // 右円錐
                return ApplyCone(srcImg, 2);
            else if(effectType == EffectType.MapCubeFL) // キューブN 正方形の一つの面左立体
                return ApplyCube(srcImg, 1, false);
            else if (effectType == EffectType.MapCubeFR)
                return ApplyCube(srcImg, 2, false);
            else if (effectType == EffectType.MapCubeFF)
                return ApplyCube(srcImg, 3, false);
            else if (effectType == EffectType.MapCubeFB)
                return ApplyCube(srcImg, 4, false);
            else if (effectType == EffectType.MapCubeBL)
                return ApplyCube(srcImg, 1, true);
            else if (effectType == EffectType.MapCubeBR)
                return ApplyCube(srcImg, 2, true);
            else if (effectType == EffectType.MapCubeBF)
                return ApplyCube(srcImg, 3, true);
            else if (effectType == EffectType.MapCubeBB)
                return ApplyCube(srcImg, 4, true);
            else if (effectType == EffectType.MapPrismL) // 三角柱左
                return ApplyPrism(srcImg, 1);
            else if (effectType == EffectType.MapPrismR) // 三角柱右
                return ApplyPrism(srcImg, 2);
            else if (effectType == EffectType.MapPrismV) // 三角柱縦
                return ApplyPrism(srcImg, 3);
            else if (effectType == EffectType.MapPrismH) // 三角柱横
                return ApplyPrism(srcImg, 4);
            else if (effectType == EffectType.MapPyramid) // ピラミッド
                return ApplyPyramid(srcImg);

            return ApplyCylinder(srcImg, 1);
        }
    } // クラス
}
