using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace FotoviewLibrary
{
	/// <summary>Texts and effect names in seven languages from Resources/Languages; English is the fallback.</summary>
	public class LP
	{
		private static Dictionary<int, Dictionary<string, string>> texts = new Dictionary<int, Dictionary<string, string>>();
		private int language;

		public LP(int language)
		{
			this.language = language;
		}

		public string Text(LanguageItem item)
		{
			return Text(language, item);
		}

		public string Name(EffectType effectType)
		{
			return Name(language, effectType);
		}

		public string MenuName(EffectType effectType)
		{
			return Name(language, effectType);
		}

		public static string Text(int language, LanguageItem item)
		{
			return Lookup(language, item.ToString());
		}

		/// <summary>A numbered text (not a LanguageItem) has none.</summary>
		public static string Text(int language, int id)
		{
			return Enum.IsDefined(typeof(LanguageItem), id) ? Text(language, (LanguageItem)id) : "";
		}

		public static string Name(int language, EffectType effectType)
		{
			return Lookup(language, effectType.ToString());
		}

		/// <summary>-1 Preview1's own form, -2 Preview2's, N the PreviewFormN that fits the filter, 0 no dialog.</summary>
		public static int GetPreviewIndex(EffectType effectType)
		{
			switch (effectType)
			{
				// Preview1
				case EffectType.AsciiArt:
				case EffectType.BasicEffect:
				case EffectType.NeonGlow2:
				case EffectType.Curves:
				case EffectType.AutoLevels:
				case EffectType.FlagWhite2Black:
				case EffectType.FlagWhite2Green:
				case EffectType.PictureFrame:
				case EffectType.GalleryWrap:
				case EffectType.GridLines:
				case EffectType.Lichtenstein:
				case EffectType.MCEscher:
				case EffectType.MCShape:
				case EffectType.Party:
				case EffectType.Birthday:
				case EffectType.WisdomTeeth:
				case EffectType.TessellationTriangle:
				case EffectType.TessellationTriangleClock:
				case EffectType.TessellationTriangleAnti:
				case EffectType.Textures:
				case EffectType.ROTATEBYANGLE:
				case EffectType.SolidColor:
				case EffectType.BRUSH:
				case EffectType.AdvancedMultiply:
					return -1;

				// Preview2
				case EffectType.GalateaArt:
				case EffectType.PuzzleEffect:
				case EffectType.PolaroidFx:
				case EffectType.ColorPencilEffect:
				case EffectType.CrayonEffect:
				case EffectType.BrushStrokeEffect:
				case EffectType.WaterColorEffect:
				case EffectType.DrawingEffect:
				case EffectType.OilPaintingEffect:
					return -2;

				// One slider
				case EffectType.Bulge:
				case EffectType.EMBOSS:
				case EffectType.HEALING_BRUSH:
				case EffectType.IMAGE_ON_FIRE:
				case EffectType.Impressionism:
				case EffectType.PopArt_PolarInversion:
				case EffectType.Ripple:
				case EffectType.Solarize:
				case EffectType.Sphere:
				case EffectType.popart_swirl:
				case EffectType.Vignette:
					return 1;

				// Two sliders
				case EffectType.Klee:
				case EffectType.Offset:
				case EffectType.Pointillism:
				case EffectType.SeamlessTile:
				case EffectType.Shift:
					return 2;

				// Up to three sliders, two check boxes, two colours, two lists
				case EffectType.BENDIMAGE:
				case EffectType.sfBevelEdges:
				case EffectType.poparttype5:
				case EffectType.sfBrokenGlass:
				case EffectType.Checkerboard:
				case EffectType.CocaCola:
				case EffectType.DiscoLights:
				case EffectType.FadeToEffect:
				case EffectType.Fold:
				case EffectType.PopArt_Holga_prez:
				case EffectType.INSIDE_CIRCLES:
				case EffectType.PopArt_InsideCircles2:
				case EffectType.InsideOut:
				case EffectType.Kaleidoscope45:
				case EffectType.KaleidoscopePattern:
				case EffectType.KAREN_KAIN:
				case EffectType.Martini:
				case EffectType.MildredScheel:
				case EffectType.NeonArt:
				case EffectType.OutOfBounds:
				case EffectType.OutsideFrame:
				case EffectType.HUE:
				case EffectType.HSL_COLOR:
				case EffectType.UNSHARPMASK_MONO:
				case EffectType.THRESHOLD_BITMAP:
				case EffectType.Poster:
				case EffectType.Psychedelic:
				case EffectType.DOT_PATTERN:
				case EffectType.RANDOM_DOTS:
				case EffectType.kaleidoscopetype:
				case EffectType.ColorRemoval:
				case EffectType.sfConcentric:
				case EffectType.sfParallel:
				case EffectType.sfSquares:
				case EffectType.SILK:
				case EffectType.Skew:
				case EffectType.Snow:
				case EffectType.StarLens:
				case EffectType.STARS:
				case EffectType.DotMatrix:
				case EffectType.SQUARES_3D:
				case EffectType.SQUARES_3D_BW:
				case EffectType.popart_thresholdlines:
				case EffectType.TileReflection:
				case EffectType.WATER_DROP:
				case EffectType.WaterDrops:
				case EffectType.Whisky1:
				case EffectType.WillyBrandt:
				case EffectType.SawtoothConcentricCircles:
				case EffectType.SawtoothConcentricCirclesLooped:
				case EffectType.SawtoothStrata:
					return 3;

				case EffectType.COUPE:
				case EffectType.DiscoBall:
				case EffectType.Engraved:
				case EffectType.RAIN:
				case EffectType.Rainbow:
				case EffectType.SeamlessBackground:
					return 4;

				case EffectType.sfCircularWaves:
				case EffectType.SawtoothPuffy:
					return 5;

				case EffectType.Engraved_Waves:
					return 6;

				case EffectType.sfBrooklyn:
				case EffectType.BrooklynBridge3:
				case EffectType.POPART_BUDDHA2:
				case EffectType.Fifties:
				case EffectType.Kaleidoscope:
				case EffectType.POPART60:
				case EffectType.PopArtGirls1:
				case EffectType.PopArtGirls2:
				case EffectType.RetroPopSquares:
				case EffectType.RetroSquares:
				case EffectType.Sachiko1:
				case EffectType.Sachiko2:
				case EffectType.YesWeCan:
					return 16;

				case EffectType.Guns:
				case EffectType.Honeycomb:
				case EffectType.popart_pixel_circles:
				case EffectType.RandomSizedDots:
					return 26;

				case EffectType.RetroPopCircles:
				case EffectType.Rays:
				case EffectType.POPART_REILEF:
				case EffectType.TechnoDots:
					return 36;

				case EffectType.SkyWriting:
					return 45;
			}
			return 0;
		}

		private static string Lookup(int language, string name)
		{
			string text;
			if (Texts(language).TryGetValue(name, out text) || Texts((int)global::Language.English).TryGetValue(name, out text))
				return text;
			return "";
		}

		private static Dictionary<string, string> Texts(int language)
		{
			lock (texts)
			{
				Dictionary<string, string> table;
				if (!texts.TryGetValue(language, out table))
				{
					table = new Dictionary<string, string>();
					Stream stream = typeof(LP).Assembly.GetManifestResourceStream("PopArtLibrary.Resources.Languages." + (global::Language)language + ".txt");
					if (stream != null)
					{
						using (StreamReader reader = new StreamReader(stream))
						{
							string line;
							while ((line = reader.ReadLine()) != null)
							{
								int tab = line.IndexOf('\t');
								if (tab > 0)
									table[line.Substring(0, tab)] = line.Substring(tab + 1);
							}
						}
					}
					texts[language] = table;
				}
				return table;
			}
		}
	}
}
