using System.Collections.Generic;

using FotoviewLibrary;

namespace PopArtBooth
{
	/// <summary>Preview dialog of the shape effects; nothing opens it, as the effect list offers neither.</summary>
	public class ShapeForm : CustomFilterForm
	{
		/// <summary>The dialog does not list clipArtItems (PreviewHandler passes null).</summary>
		public ShapeForm(StaticVariables staticVariables, HelpDelegate helpDelegate, List<ClipArtItem> clipArtItems)
			: base(staticVariables, helpDelegate, EffectType.ShapeEffect, true, false)
		{
		}
	}
}
