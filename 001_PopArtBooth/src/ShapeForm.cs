using System.Collections.Generic;

using FotoviewLibrary;

namespace PopArtBooth
{
	/// <summary>
	/// Dialog of the shape effects (FWShape, ShapeEffect): a live preview of the filter it is
	/// handed, with OK and Cancel. Nothing opens it: both effects cover the photo and have nothing
	/// to set, so the effect list offers neither and FilterCollection makes neither.
	/// It is CustomFilterForm taking its name and help from the filter.
	/// </summary>
	public class ShapeForm : CustomFilterForm
	{
		/// <summary>
		/// clipArtItems is the clip art a shape filter may draw; the preview shows whatever the
		/// filter draws, so the dialog does not list it (PreviewHandler passes null).
		/// </summary>
		public ShapeForm(StaticVariables staticVariables, HelpDelegate helpDelegate, List<ClipArtItem> clipArtItems)
			: base(staticVariables, helpDelegate, EffectType.ShapeEffect, true, false)
		{
		}
	}
}
