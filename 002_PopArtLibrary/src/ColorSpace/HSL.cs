namespace ColorSpace
{
	/// <summary>
	/// A colour as hue in whole degrees, and saturation and lightness from 0 to 1.
	/// </summary>
	public class HSL
	{
		int h;
		double s;
		double l;

		/// <summary>
		/// Hue in degrees, kept in 0..359: -4 is stored as 356 and 365 as 5.
		/// </summary>
		public int H
		{
			get { return h; }
			set { h = ((value % 360) + 360) % 360; }
		}

		/// <summary>
		/// Saturation, clamped to 0..1.
		/// </summary>
		public double S
		{
			get { return s; }
			set { s = value < 0 ? 0 : (value > 1 ? 1 : value); }
		}

		/// <summary>
		/// Lightness, clamped to 0..1: 0 is black, 0.5 the pure hue and 1 white.
		/// </summary>
		public double L
		{
			get { return l; }
			set { l = value < 0 ? 0 : (value > 1 ? 1 : value); }
		}
	}
}
