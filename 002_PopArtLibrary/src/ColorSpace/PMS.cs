using System;
using System.Collections.Generic;
using System.Drawing;

namespace ColorSpace
{
	/// <summary>A generated table of 24 hues at two saturations and five lightnesses to draw random colours from.</summary>
	public static class PMS
	{
		static readonly Color[] colors;
		static readonly Color[] darkColors;
		static readonly Color[] lightColors;
		static readonly HSL[] darkPopArt;
		static readonly Color[] lightPopArtColors;

		static PMS()
		{
			double[] saturations = { 1.0, 0.6 };
			double[] lightnesses = { 0.25, 0.35, 0.5, 0.65, 0.8 };
			List<HSL> all = new List<HSL>();
			for (int hue = 0; hue < 360; hue += 15)
			{
				foreach (double s in saturations)
				{
					foreach (double l in lightnesses)
					{
						HSL hsl = new HSL();
						hsl.H = hue;
						hsl.S = s;
						hsl.L = l;
						all.Add(hsl);
					}
				}
			}
			HSL[] table = all.ToArray();

			List<Color> dark = new List<Color>();
			List<Color> light = new List<Color>();
			List<HSL> darkPop = new List<HSL>();
			List<Color> lightPop = new List<Color>();
			colors = new Color[table.Length];
			for (int i = 0; i < table.Length; i++)
			{
				HSL hsl = table[i];
				colors[i] = ColorSpaceConverter.HSL2Color(hsl);
				if (hsl.L < 0.5)
				{
					dark.Add(colors[i]);
					if (hsl.S == 1.0)
						darkPop.Add(hsl);
				}
				else if (hsl.L > 0.5)
				{
					light.Add(colors[i]);
					if (hsl.S == 1.0)
						lightPop.Add(colors[i]);
				}
			}
			darkColors = dark.ToArray();
			lightColors = light.ToArray();
			darkPopArt = darkPop.ToArray();
			lightPopArtColors = lightPop.ToArray();
		}

		public static Color RandomColor(Random rand)
		{
			return colors[rand.Next(colors.Length)];
		}

		/// <summary>Lightness 0.25 or 0.35.</summary>
		public static Color GetDarkColor(Random rand)
		{
			return darkColors[rand.Next(darkColors.Length)];
		}

		/// <summary>Lightness 0.65 or 0.8.</summary>
		public static Color GetLightColor(Random rand)
		{
			return lightColors[rand.Next(lightColors.Length)];
		}

		public static Color GetLightPopArtColor(Random rand)
		{
			return lightPopArtColors[rand.Next(lightPopArtColors.Length)];
		}

		/// <summary>A hue at least 90 degrees away from light's, so the two stand apart.</summary>
		public static Color GetDarkPopArtColor(Random rand, Color light)
		{
			int lightHue = ColorSpaceConverter.RGB2HSL(light).H;
			List<HSL> apart = new List<HSL>();
			foreach (HSL hsl in darkPopArt)
			{
				int distance = Math.Abs(hsl.H - lightHue);
				if (Math.Min(distance, 360 - distance) >= 90)
					apart.Add(hsl);
			}
			return ColorSpaceConverter.HSL2Color(apart[rand.Next(apart.Count)]);
		}
	}
}
