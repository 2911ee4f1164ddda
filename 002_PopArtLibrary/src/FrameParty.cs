/*
 * Draws a frame of randomly placed, rotated shapes around an image. Apply makes a canvas cleared
 * to Color1 and lays the image inside an inner rectangle, either copied, clipped to a frame shape
 * or drawn through DrawOrgImage. It then scatters up to MAX shapes along each of the four sides in
 * turn. The pos and width arrays are shared scratch state: ClearPos empties them before each side,
 * and GetY and InPos read them so a new shape does not overlap earlier ones on the same side.
 * Shapes are filled with the source texture, random PMS colours or Color2, depending on
 * effectType.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using FotoviewLibrary;
namespace PopArtLibrary{
    public class FrameParty : Filter {
        /// <summary>
        /// Upper bound on shapes per side and the size of the pos and width arrays.
        /// </summary>
        const int MAX = 25;
        public ShapeType shapeType = ShapeType.EightPoint;
        /// <summary>
        /// Divisor for the outline pen width and for the overlap allowance in InPos; 51 and 0 both
        /// suppress the outline.
        /// </summary>
        private int devider = 15;
        /// <summary>
        /// Start coordinate along the current side of each shape placed so far; -1000 marks an
        /// empty slot.
        /// </summary>
        private int[] pos = new int[MAX];
        private int[] width = new int[MAX];

        public FrameParty(EffectType effectType) {
            Init();
            this.effectType = effectType;
        }
        public FrameParty(EffectType effectType,ShapeType shapeType) {
            Init();
            this.effectType = effectType;
            this.shapeType = shapeType;
        }
        public FrameParty(EffectType effectType, ShapeType shapeType, int aDevider) {
            Init();
            this.effectType = effectType;
            this.shapeType = shapeType;
            // Assigned after Init, because Init resets devider to 15.
            devider = aDevider;
        }

        /// <summary>
        /// The setter ignores values of 51 and above; value 1 gives devider 50, and value 0 gives
        /// devider 51, which draws no outline.
        /// </summary>
        public int BorderWidth { // 1~50 bigger is thicker
            get { return 51 - devider; }
            set { if(value < 51) devider = 51 - value; }
        }
        public override void Init() {
            frameWidth = 50;
            frameHeight = 50;
            info.Color1 = Color.White;
            info.Color2 = Color.Blue;
            frameShapeType = ShapeType.FourPoint;
            devider = 15;
        }
        /// <summary>
        /// The constructor only copies the shape and devider; the frame shape type is copied directly
        /// and the remaining settings travel through Save and Open.
        /// </summary>
        public override IFilter Clone() {
            FrameParty clone = new FrameParty(effectType, shapeType, devider);
            string s = Save();
            clone.Open(s);
            clone.frameShapeType = frameShapeType;
            return clone;
        }
        public override void Open(string file) {
            string[] items = filterIO.Split(file);
            int itemCount = 0;
            // Fields are read in the same order Save writes them: devider, frame width, frame
            // height, Color1, Color2.
            devider = int.Parse(items[itemCount++]);
            frameWidth = int.Parse(items[itemCount++]);
            frameHeight = int.Parse(items[itemCount++]);
            info.Color1 = filterIO.StringToColor(items[itemCount++]);
            info.Color2 = filterIO.StringToColor(items[itemCount++]);
        }
        public override string Save() {
            return filterIO.SaveInt3Color2(devider, frameWidth, frameHeight, info.Color1, info.Color2);
        }
        public override Bitmap Apply(Bitmap srcImg) {
            int ox, oy;
            Bitmap dstImg;
            if(effectType == EffectType.Picture) {
                // Picture mode only grows the canvas when the frame is wider than a quarter of the
                // image: with a 400-pixel-wide image and frameWidth 50, ox is 0 and the frame
                // covers the image's edges; with frameWidth 150, ox is 50.
                ox = Math.Max(0, frameWidth - srcImg.Width / 4);
                oy = Math.Max(0, frameHeight - srcImg.Height / 4);
                dstImg = MyImage.NewImage(srcImg, srcImg.Width + 2 * ox, srcImg.Height + 2 * oy);
            } else {
                ox = 0;
                oy = 0;
                dstImg = MyImage.NewImage(srcImg, srcImg.Width + 2 * frameWidth, srcImg.Height + 2 * frameHeight);
            }
            Graphics g = Graphics.FromImage(dstImg);
            g.Clear(info.Color1);
            // Inner area left after removing the frame on all sides.
            Rectangle r = new Rectangle(frameWidth, frameHeight, dstImg.Width - 2 * frameWidth, dstImg.Height - 2 * frameHeight);
            if(effectType == EffectType.Picture) {
                if(frameShapeType == ShapeType.FourPoint) {
                    // The source offset frameWidth - ox lines each copied pixel up with its
                    // position on the ox-shifted canvas.
                    g.DrawImage(srcImg, r, frameWidth - ox, frameHeight - oy, r.Width, r.Height, GraphicsUnit.Pixel);
                } else {
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    Bitmap tmpImg = null;
                    TextureBrush fTexture;
                    if(frameWidth == 0 && frameHeight == 0) {
                        fTexture = new TextureBrush(srcImg);
                    } else {
                        // The image is first drawn onto a canvas-sized copy so the texture brush
                        // is aligned with canvas coordinates when the shape is filled.
                        tmpImg = (Bitmap)dstImg.Clone();
                        Graphics tg = Graphics.FromImage(tmpImg);
                        tg.DrawImage(srcImg, r, frameWidth - ox, frameHeight - oy, r.Width, r.Height, GraphicsUnit.Pixel);
                        fTexture = new TextureBrush(tmpImg);
                        tg.Dispose();
                        tg = null;
                        Utility.DisposeImage(ref tmpImg);
                    }
                    if(frameShapeType == ShapeType.Ellipse) { g.FillEllipse(fTexture, r); } else {
                        PointF[] shape = ShapeProvider.GetShape(frameShapeType, r, 0, false);
                        g.FillPolygon(fTexture, shape, FillMode.Winding);
                    }
                    fTexture.Dispose();
                    fTexture = null;
                }
            } else {
                DrawOrgImage(g, srcImg, dstImg);
            }          
            g.SmoothingMode = SmoothingMode.AntiAlias;
            SolidBrush brush = new SolidBrush(Color.White);
            TextureBrush tbrush = new TextureBrush(srcImg);
            Pen pen = new Pen(info.Color1, 1);
            // startOffset sets the smallest shape size and how far shapes spread into the frame.
            int startOffset = frameShapeType == ShapeType.FourPoint ? frameWidth / 2 : 2 * frameWidth / 3;
            // left
            ClearPos();
            for(int i = 0; i < MAX; i++) {
                // Shape size is startOffset plus a random part up to frameWidth, capped at a
                // quarter of the canvas width.
                int size = Math.Min(dstImg.Width / 4, startOffset + Utility.Rand(rand, frameWidth));
                int x = -size + Utility.Rand(rand, 3 * startOffset / 2 + size);
                int y = -size + Utility.Rand(rand, dstImg.Height);
                int a = Utility.Rand(rand, 360);
                // GetY replaces y with a position that does not overlap earlier shapes on this
                // side; -1000 means no free place was found, which ends this side.
                y = GetY(y, size, dstImg.Height, rand);
                if(y == -1000) { break; }
                this.pos[i] = y;
                this.width[i] = size;
                if(effectType == EffectType.Picture) {
                    DrawShape(g, tbrush, pen, i, x, y, size, a);
                } else {
                    // PopArt picks a random PMS colour for each shape; other non-picture types use
                    // Color2.
                    brush.Color = (effectType == EffectType.PopArt) ? ColorSpace.PMS.RandomColor(rand) : info.Color2;
                    DrawShape(g, brush, pen, i, x, y, size, a);
                }
            }

            // right
            ClearPos();
            for(int i = 0; i < MAX; i++) {
                int size = Math.Min(dstImg.Width / 4, startOffset + Utility.Rand(rand, frameWidth));
                int x = dstImg.Width - frameWidth - size + Utility.Rand(rand, 3 * startOffset / 2 + size);
                int y = -size + Utility.Rand(rand, dstImg.Height);
                int a = Utility.Rand(rand, 360);
                y = GetY(y, size, dstImg.Height, rand);
                if(y == -1000) { break; }
                this.pos[i] = y;
                this.width[i] = size;
                if(effectType == EffectType.Picture) {
                    DrawShape(g, tbrush, pen, i, x, y, size, a);
                } else {
                    brush.Color = (effectType == EffectType.PopArt) ? ColorSpace.PMS.RandomColor(rand) : info.Color2;
                    DrawShape(g, brush, pen, i, x, y, size, a);
                }
            }

            // top
            ClearPos();
            for(int i = 0; i < MAX; i++) {
                int size = Math.Min(dstImg.Height / 4, startOffset + Utility.Rand(rand, frameHeight));
                // Top and bottom reuse GetY and the pos array along the x axis, because shapes
                // there are spread horizontally.
                int x = frameWidth + Utility.Rand(rand, dstImg.Width - frameWidth);
                int y = -size + Utility.Rand(rand, 3 * startOffset / 2 + size);
                int a = Utility.Rand(rand, 360);
                x = GetY(x, size, dstImg.Width, rand);
                if(x == -1000) { break; }
                this.pos[i] = x;
                this.width[i] = size;
                if(effectType == EffectType.Picture) {
                    DrawShape(g, tbrush, pen, i, x, y, size, a);
                }else {
                    brush.Color = (effectType == EffectType.PopArt) ? ColorSpace.PMS.RandomColor(rand) : info.Color2;
                    DrawShape(g, brush, pen, i, x, y, size, a);
                }
            }
            // bottom
            ClearPos();
            for(int i = 0; i < MAX; i++) {
                int size = Math.Min(dstImg.Height / 4, startOffset + Utility.Rand(rand, frameHeight));
                int x = frameWidth + Utility.Rand(rand, dstImg.Width - frameWidth);
                // Mirrors the top placement, starting frameHeight + size above the bottom edge.
                int y = dstImg.Height - frameHeight - size + Utility.Rand(rand, 3 * startOffset / 2 + size);
                int a = Utility.Rand(rand, 360);
                x = GetY(x, size, dstImg.Width, rand);
                if(x == -1000) { break; }
                this.pos[i] = x;
                this.width[i] = size;
                if(effectType == EffectType.Picture) {
                    DrawShape(g, tbrush, pen, i, x, y, size, a);
                } else {
                    brush.Color = (effectType == EffectType.PopArt) ? ColorSpace.PMS.RandomColor(rand) : info.Color2;
                    DrawShape(g, brush, pen, i, x, y, size, a);
                }
            }
            tbrush.Dispose();
            g.Dispose(); g = null;
            return ApplyBrush(srcImg, dstImg);
        }
        private void DrawShape(Graphics g, Brush brush, Pen pen, int i, int x, int y, int w, int a) {
            // The shape is a w-by-w polygon of shapeType at (x, y), rotated by a degrees.
            PointF[] shape = ShapeProvider.GetShape(shapeType, x, y, w, w, a, true);
            g.FillPolygon(brush, shape, FillMode.Winding);
            if(devider == 51) { return; }
            // Skipping devider 0 also avoids dividing by zero in the pen width.
            if(devider != 0) { // drawing pen is not drawn when it is 0. 
                // Pen width is a fraction of the shape size, at least 1: w = 60 and devider 15
                // give 4.
                pen.Width = Math.Max(1, w / devider);
                g.DrawPolygon(pen, shape);
            }
        }
        private int GetY(int y, int w, int h, Random rand) {
            int i = 0;
            // Tries up to 100 random positions across the whole span h while the current one
            // overlaps.
            for(; InPos(y, w) && i < 100; i++) { y = -w + Utility.Rand(rand, h); }
            // -1000 matches the empty-slot marker used by ClearPos and signals the caller to stop.
            if(i == 100) return -1000;
            return y;
        }
        private void ClearPos() {
            for(int i = 0; i < pos.Length; i++) {
                pos[i] = -1000;
                width[i] = 0;
            }
        }
        private bool InPos(int y, int w) {
            for(int i = 0; i < pos.Length; i++) {
                // Two spans overlap if either start lies inside the other span; each span is
                // shortened by 1/devider of its length, so shapes may overlap slightly: w = 60
                // with devider 15 covers y to y + 56.
                if((y <= pos[i] && y + w - w/ devider >= pos[i]) || (pos[i] <= y && pos[i] + width[i] - width[i]/devider >= y)) {
                    return true;
                }
            }
            return false;
        }
    }
}
