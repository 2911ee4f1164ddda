using System.Drawing;
using System.Drawing.Drawing2D;

namespace FotoviewLibrary
{
	/// <summary>One character of a symbol font, its colour and its outline.</summary>
	public class ClipArtItem
	{
		public string fontFamily;
		public char character;
		public Color color;
		public GraphicsPath gp;
	}
}
