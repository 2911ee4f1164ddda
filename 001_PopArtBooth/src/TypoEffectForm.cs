using System.Drawing;

using FotoviewLibrary;

namespace PopArtBooth
{
	/// <summary>
	/// Dialog of the typo art effect: a live preview of the filter it is handed, with OK and
	/// Cancel; after OK, Image gives the filtered picture. No filter class sets
	/// EffectType.TypoArt, so the effect list does not open it. It is CustomFilterForm for this
	/// effect, making the filtered picture on OK.
	/// </summary>
	public class TypoEffectForm : CustomFilterForm
	{
		public TypoEffectForm()
			: base(FormMain.staticVariables, new HelpDelegate(FormMain.ShowHelp), EffectType.TypoArt, false, true)
		{
		}

		/// <summary>
		/// Set: the picture to work on. Get: the filtered picture, made when OK is pressed; until
		/// then the unchanged picture.
		/// </summary>
		public new Bitmap Image
		{
			get { return Result; }
			set { base.Image = value; }
		}
	}
}
