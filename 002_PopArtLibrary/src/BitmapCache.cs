/*
 * Holds at most 99 bitmaps in parallel arrays, in the order they were added, each keyed by text,
 * RGB colour (alpha is ignored), family name and size. Add stores nothing for a null bitmap, a
 * full cache or a key already present, so a rejected bitmap stays with the caller; Clear disposes
 * the stored bitmaps.
 */
using System.Drawing;
using FotoviewLibrary ;

namespace PopArtLibrary
{
	class BitmapCache
	{
		const int MAX = 100 ;
		Bitmap[] bmp = new Bitmap[MAX];
		string[] txt = new string[MAX];
		string[] fam = new string[MAX];
		int[] siz = new int[MAX];
		Color[] col = new Color[MAX];
		int count = 0 ;

		public void Clear ()
		{
			for (int i=0; i<count; i++)
			{
				Utility.DisposeImage (ref bmp[i]);
			}
			count = 0 ;
		}

		public void Add (string text, Bitmap bitmap)
		{
			Add (text, Color.Black, "", 0, bitmap) ;
		}

		public void Add (string text, Color color, string familyName, int size, Bitmap bitmap)
		{
			if (count == MAX-1 || bitmap == null)
			{
				return ;
			}
			bool flg = false ;
			for (int i=0; i<count; i++)
			{
				if (txt[i] == text && col[i].R == color.R && col[i].G == color.G && col[i].B == color.B && fam[i] == familyName && siz[i] == size)
				{
					flg = true ;
					break ;
				}
			}
			if (! flg)
			{
				bmp[count] = bitmap;
				txt[count] = text;
				col[count] = color;
				fam[count] = familyName;
				siz[count] = size;
				count ++ ;
			}
		}

		/// <summary>
		/// Matches on text alone and returns the earliest such entry, whatever its colour, family
		/// or size.
		/// </summary>
		public Bitmap Get (string text)
		{
			for (int i=0; i<count; i++)
			{
				if (txt[i] == text && bmp[i] != null)
				{
					return bmp[i];
				}
			}
			return null ;
		}

		public Bitmap Get (string text, Color color, string familyName, int size)
		{
			for (int i=0; i<count; i++)
			{
				if (txt[i] == text && col[i].R == color.R && col[i].G == color.G && col[i].B == color.B && fam[i] == familyName && siz[i] == size && bmp[i] != null)
				{
					return bmp[i];
				}
			}
			return null ;
		}
	}
}
