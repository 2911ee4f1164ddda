using System.Drawing;

namespace PopArtLibrary
{
	/// <summary>One cell of a collage: the photo's slot in the booth's list and the rectangle it fills.</summary>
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
