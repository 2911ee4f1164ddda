namespace ColorSpace
{
	public class HSL
	{
		int h;
		double s;
		double l;

		/// <summary>In degrees, kept in 0..359.</summary>
		public int H
		{
			get { return h; }
			set { h = ((value % 360) + 360) % 360; }
		}

		public double S
		{
			get { return s; }
			set { s = value < 0 ? 0 : (value > 1 ? 1 : value); }
		}

		/// <summary>0 is black, 0.5 the pure hue and 1 white.</summary>
		public double L
		{
			get { return l; }
			set { l = value < 0 ? 0 : (value > 1 ? 1 : value); }
		}
	}
}
