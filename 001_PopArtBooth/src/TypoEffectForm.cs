using System.Drawing;

using FotoviewLibrary;

namespace PopArtBooth
{
	/// <summary>Preview dialog that makes the filtered picture on OK; no filter class sets its effect.</summary>
	public class TypoEffectForm : CustomFilterForm
	{
		public TypoEffectForm()
			: base(FormMain.staticVariables, new HelpDelegate(FormMain.ShowHelp), EffectType.TypoArt, false, true)
		{
		}

		/// <summary>Get: the filtered picture, made on OK; until then the unchanged picture.</summary>
		public new Bitmap Image
		{
			get { return Result; }
			set { base.Image = value; }
		}
	}
}
