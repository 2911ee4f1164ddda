namespace ColorSpace
{
	/// <summary>
	/// A colour as hue in degrees, and saturation and brightness from 0 to 1.
	/// </summary>
	public class HSB
	{
		double s;
		double b;

		/// <summary>
		/// Hue in degrees, 0..360.
		/// </summary>
		internal double H;

		/// <summary>
		/// Saturation, clamped to 0..1.
		/// </summary>
		public double S
		{
			get { return s; }
			set { s = value < 0 ? 0 : (value > 1 ? 1 : value); }
		}

		/// <summary>
		/// Brightness, clamped to 0..1: the largest channel divided by 255.
		/// </summary>
		internal double B
		{
			get { return b; }
			set { b = value < 0 ? 0 : (value > 1 ? 1 : value); }
		}
	}
}
