/*
 * Stamps pop-art shapes along a pen stroke by borrowing the DrawShape routine of one of three
 * shape filters: colored circles, retro pop circles or retro pop squares. Each call copies this
 * pen's sizes, angle and six colors into the chosen filter's info and draws with it, so those
 * filters act as shared renderers that are reconfigured per stamp. The list parameter picks either
 * a fixed shape or a random one per stamp.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

using FotoviewLibrary;

namespace PopArtLibrary
{
    #region Retro Pen

    public class RetroPen : MagicPen
    {
        #region Init

        public override void Init()
        {
            effectType = EffectType.RetroPen;
            // The list choices map to indexes 0 to 4. Indexes 3 and 4 pick the shape at random,
            // and 4 also randomizes oscillation.
            this.Spacing = 10;
            
            info = new FilterInfo(
                this.effectType, true, true, true,
                new IntParameter(LanguageItem.radioWidth, 100, 10, 1000, LanguageItem.pixels, "px"),
                new IntParameter(LanguageItem.smallShape, 4, 1, 20, LanguageItem.count, ""),
                new IntParameter(LanguageItem.smallSpacing, 45, 0, 360, LanguageItem.degrees, ""),
                (IntParameter)null,
                (IntParameter)null,
                (IntParameter)null,
				new BoolParameter(LanguageItem.oscillation, false, LanguageItem.square),
				new BoolParameter(LanguageItem.spacingOOO, false, LanguageItem.fixSpacing),
                (BoolParameter)null,
                (BoolParameter)null,
                (BoolParameter)null,
                new ColorParameter(Color.White, LanguageItem.outColor),
                new ColorParameter(Color.FromArgb(0, 114, 153), LanguageItem.color4),
                new ColorParameter(Color.FromArgb(186, 216, 10), LanguageItem.color5),
                new ColorParameter(Color.FromArgb(255, 128, 0), LanguageItem.color6),
                new ColorParameter(Color.FromArgb(153, 0, 0), LanguageItem.color8),
                new ColorParameter(Color.FromArgb(255, 255, 128), LanguageItem.color9),
				new ListParameter(LanguageItem.radioShape, 0, LanguageItem.shape, "", new LanguageItem[] { LanguageItem.color1, LanguageItem.color2, LanguageItem.color3, LanguageItem.random, LanguageItem.modelRandom }),
                (ListParameter)null,
                (ListParameter)null
                );

            Preview = false;
        }

        #endregion

        #region Clone

        public override IFilter Clone()
        {
            return this.info.Clone(new RetroPen());
        }

        #endregion

        #region Variables

        // filters:
        ColoredCircles coloredCircles = new ColoredCircles();
        /// <summary>
        /// These filters are created once per pen and reused for every stamp, so each one's info
        /// keeps the values from the last draw until they are overwritten.
        /// </summary>
        RetroPopCircles retroPopCircles = new RetroPopCircles(EffectType.RetroPopCircles);
        RetroPopSquares retroPopSquares = new RetroPopSquares();

        #endregion

        #region Constructor

        public RetroPen()
            : base()
        {
            Init();
        }

        #endregion

        #region Draw Shape

        public override void DrawShape(Graphics g, float x, float y, int w)
        {
			// Any exception while drawing a stamp is caught and discarded, so that stamp simply
			// draws nothing.
			try
			{
				// randShape is drawn on every call, even for fixed shapes, so the random sequence
				// advances once per stamp either way.
				int randShape = Utility.Rand(rand, 3);
				// In mode 4 oscillation is a coin flip per stamp (true when the draw is above 50);
				// otherwise it is the Bool1 setting.
				bool osc = (this.info.List1 == 4) ? (Utility.Rand(rand, 100) > 50) : this.info.Bool1;

				if (this.info.List1 == 0 || ((this.info.List1 == 3 || this.info.List1 == 4) && randShape == 0))
				{
					this.coloredCircles.info.Int1 = this.info.Int1;
					this.coloredCircles.info.Int2 = this.info.Int2;
					this.coloredCircles.info.Int3 = this.info.Int3;
					this.coloredCircles.info.Bool1 = false;
					this.coloredCircles.info.Bool2 = osc;
					this.coloredCircles.info.Color1 = this.info.Color1;
					this.coloredCircles.info.Color2 = this.info.Color2;
					this.coloredCircles.info.Color3 = this.info.Color3;
					this.coloredCircles.info.Color4 = this.info.Color4;
					this.coloredCircles.info.Color5 = this.info.Color5;
					this.coloredCircles.info.Color6 = this.info.Color6;
					// Subtracting half of w centers the shape on (x, y). w / 2 is integer
					// division, so an odd width of 101 shifts the shape by 50.
					this.coloredCircles.DrawShape(g, null, x - w / 2, y - w / 2, w);
				}
				else if (this.info.List1 == 1 || ((this.info.List1 == 3 || this.info.List1 == 4) && randShape == 1))
				{
					this.retroPopCircles.info.Int1 = this.info.Int1;
					this.retroPopCircles.info.Int2 = this.info.Int2;
					this.retroPopCircles.info.Int3 = this.info.Int3;
					this.retroPopCircles.info.Bool1 = false;
					this.retroPopCircles.info.Bool2 = osc;
					this.retroPopCircles.info.Color1 = this.info.Color1;
					this.retroPopCircles.info.Color2 = this.info.Color2;
					this.retroPopCircles.info.Color3 = this.info.Color3;
					this.retroPopCircles.info.Color4 = this.info.Color4;
					this.retroPopCircles.info.Color5 = this.info.Color5;
					this.retroPopCircles.info.Color6 = this.info.Color6;
					this.retroPopCircles.DrawShape(g, null, x - w / 2, y - w / 2, w);
				}
				else
				{
					// Every other case falls through to squares: mode 2, a random mode with
					// randShape 2, or any unlisted list value.
					this.retroPopSquares.info.Int1 = this.info.Int1;
					this.retroPopSquares.info.Bool1 = false;
					// Squares take only Int1, always get Bool2 true, and receive the inverse of
					// osc in Bool3.
					this.retroPopSquares.info.Bool2 = true;
					this.retroPopSquares.info.Bool3 = !osc;
					this.retroPopSquares.info.Color1 = this.info.Color1;
					this.retroPopSquares.info.Color2 = this.info.Color2;
					this.retroPopSquares.info.Color3 = this.info.Color3;
					this.retroPopSquares.info.Color4 = this.info.Color4;
					this.retroPopSquares.info.Color5 = this.info.Color5;
					this.retroPopSquares.info.Color6 = this.info.Color6;
					this.retroPopSquares.DrawShape(g, null, x - w / 2, y - w / 2, w);
				}
			}
			catch
			{
			}
		}

        #endregion
    }

    #endregion
}
