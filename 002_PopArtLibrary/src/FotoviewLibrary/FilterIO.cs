/*
 * Turns filter values into one line of text and reads single fields back. Join formats each value
 * with the invariant culture and puts the separator between them, and the Save methods are
 * fixed-arity wrappers around it. Colours and points use commas inside a field, so the separator
 * must be another character or fields would split apart.
 */
using System;
using System.Drawing;
using System.Globalization;

namespace FotoviewLibrary
{
	/// <summary>Filter settings as text, values joined by one separator character.</summary>
	public class FilterIO
	{
		public readonly string SEPERATOR;

		public FilterIO(char separator)
		{
			SEPERATOR = separator.ToString();
		}

		public string[] Split(string text)
		{
			// Only the first character is used; an empty text gives one empty field.
			return text.Split(SEPERATOR[0]);
		}

		private string Join(params object[] values)
		{
			string[] texts = new string[values.Length];
			for (int i = 0; i < values.Length; i++)
			{
				if (values[i] is Color)
				{
					Color c = (Color)values[i];
					// Opaque colours drop the alpha: opaque red is written 255,0,0 and a
					// half-transparent one 128,255,0,0, which StringToColor tells apart by the
					// count of values.
					texts[i] = (c.A == 255 ? "" : c.A + ",") + c.R + "," + c.G + "," + c.B;
				}
				else
					texts[i] = Convert.ToString(values[i], CultureInfo.InvariantCulture);
			}
			return string.Join(SEPERATOR, texts);
		}

		#region Read

		public Color StringToColor(string text)
		{
			int[] v = Array.ConvertAll(text.Split(','), int.Parse);
			// Four values are alpha, red, green and blue; otherwise the first three are red, green
			// and blue, and fewer than three throw.
			return v.Length == 4 ? Color.FromArgb(v[0], v[1], v[2], v[3]) : Color.FromArgb(v[0], v[1], v[2]);
		}

		public PointF StringToPointF(string text)
		{
			string[] xy = text.Split(',');
			// The invariant culture writes '.' as the decimal mark, so the comma only ever
			// separates x from y.
			return new PointF(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
		}

		#endregion

		#region Write

		public string SaveInt1(int i1) { return Join(i1); }
		public string SaveInt3(int i1, int i2, int i3) { return Join(i1, i2, i3); }
		public string SaveInt4(int i1, int i2, int i3, int i4) { return Join(i1, i2, i3, i4); }
		public string SaveInt6(int i1, int i2, int i3, int i4, int i5, int i6) { return Join(i1, i2, i3, i4, i5, i6); }
		public string SaveInt7(int i1, int i2, int i3, int i4, int i5, int i6, int i7) { return Join(i1, i2, i3, i4, i5, i6, i7); }
		public string SaveBool1(bool b1) { return Join(b1); }
		public string SaveBool2(bool b1, bool b2) { return Join(b1, b2); }
		public string SaveBool3(bool b1, bool b2, bool b3) { return Join(b1, b2, b3); }
		public string SaveBool4(bool b1, bool b2, bool b3, bool b4) { return Join(b1, b2, b3, b4); }
		public string SaveBool5(bool b1, bool b2, bool b3, bool b4, bool b5) { return Join(b1, b2, b3, b4, b5); }
		public string SaveColor1(Color c1) { return Join(c1); }
		public string SaveColor2(Color c1, Color c2) { return Join(c1, c2); }
		public string SaveColor3(Color c1, Color c2, Color c3) { return Join(c1, c2, c3); }
		public string SaveColor4(Color c1, Color c2, Color c3, Color c4) { return Join(c1, c2, c3, c4); }
		public string SaveInt1Bool1(int i1, bool b1) { return Join(i1, b1); }
		public string SaveInt1Bool2(int i1, bool b1, bool b2) { return Join(i1, b1, b2); }
		public string SaveInt2Bool2(int i1, int i2, bool b1, bool b2) { return Join(i1, i2, b1, b2); }
		public string SaveInt3Bool1(int i1, int i2, int i3, bool b1) { return Join(i1, i2, i3, b1); }
		public string SaveInt4Bool1(int i1, int i2, int i3, int i4, bool b1) { return Join(i1, i2, i3, i4, b1); }
		public string SaveInt1Bool1Color2(int i1, bool b1, Color c1, Color c2) { return Join(i1, b1, c1, c2); }
		public string SaveInt3Color1(int i1, int i2, int i3, Color c1) { return Join(i1, i2, i3, c1); }
		public string SaveInt3Color2(int i1, int i2, int i3, Color c1, Color c2) { return Join(i1, i2, i3, c1, c2); }
		public string SaveInt3Bool1Color1(int i1, int i2, int i3, bool b1, Color c1) { return Join(i1, i2, i3, b1, c1); }

		public string SaveFloat1(float f1, int decimals)
		{
			// e.g. 1.23456 with decimals 2 gives 1.23.
			return f1.ToString("F" + decimals, CultureInfo.InvariantCulture);
		}

		public string SavePointF(PointF p, int decimals)
		{
			return SaveFloat1(p.X, decimals) + "," + SaveFloat1(p.Y, decimals);
		}

		/// <summary>The number of points, then each point.</summary>
		public string SavePointFArray(PointF[] points, int decimals)
		{
			// A null array is saved like an empty one, as a count of 0. Two points with decimals 1
			// and the '|' separator give 2|1.0,2.0|3.5,4.0.
			if (points == null)
				return SaveInt1(0);
			string text = SaveInt1(points.Length);
			foreach (PointF p in points)
				text += SEPERATOR + SavePointF(p, decimals);
			return text;
		}

		#endregion
	}
}
