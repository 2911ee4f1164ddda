namespace ColorSpace
{
	public class HSB
	{
		double s;
		double b;

		/// <summary>In degrees.</summary>
		internal double H;

		public double S
		{
			get { return s; }
			set { s = value < 0 ? 0 : (value > 1 ? 1 : value); }
		}

		/// <summary>The largest channel divided by 255.</summary>
		internal double B
		{
			get { return b; }
			set { b = value < 0 ? 0 : (value > 1 ? 1 : value); }
		}
	}
}
