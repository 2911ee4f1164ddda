using System;
using System.Drawing;
using ColorSpace;

namespace FotoviewLibrary
{
	public static class MyPaletteList
	{
		/// <summary>Hue steps in degrees from a random base hue, one list for each kind of harmony.</summary>
		private static readonly int[][] harmonies =
		{
			new[] { 0, 30, -30, 60, -60 },
			new[] { 0, 180 },
			new[] { 0, 120, 240 },
			new[] { 0, 150, 210 }
		};

		/// <summary>Colours on the hues of a random harmony, of varying lightness and saturation.</summary>
		public static Color[] RandomPalette(Random rand, int count)
		{
			int[] hues = harmonies[rand.Next(harmonies.Length)];
			int baseHue = rand.Next(360);
			double[] lightnesses = { 0.25, 0.4, 0.55, 0.7, 0.85 };
			int firstLightness = rand.Next(lightnesses.Length);

			Color[] palette = new Color[count];
			for (int i = 0; i < count; i++)
			{
				HSL hsl = new HSL();
				hsl.H = baseHue + hues[i % hues.Length];
				hsl.S = 0.5 + 0.5 * rand.NextDouble();
				hsl.L = lightnesses[(firstLightness + 2 * i) % lightnesses.Length];
				palette[i] = ColorSpaceConverter.HSL2Color(hsl);
			}
			return palette;
		}
	}
}
