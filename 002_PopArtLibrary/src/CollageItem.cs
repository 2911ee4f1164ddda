using System.Drawing;

namespace PopArtLibrary
{
	/// <summary>
	/// One cell of a collage: the slot of the photo in the booth's photo list and the rectangle
	/// it fills in the collage.
	/// </summary>
	public class CollageItem
	{
		public int index;
		public Rectangle rect;

		public CollageItem(int index, Rectangle rect)
		{
			this.index = index;
			this.rect = rect;
		}
	}
}
