/*
 * Holds a fixed list of effect types for a brush, plus a list of strings under the name
 * sortedTypes. Both are public fields that callers read and change directly.
 */
using System.Collections.Generic;

namespace FotoviewLibrary
{
	/// <summary>The effects a brush can paint with: every whole-image effect of the FilterCollection, once.</summary>
	public class Effectbrush
	{
		/// <summary>
		/// This is an instance field with an initializer, so every Effectbrush builds its own
		/// array. Changing one instance's entries leaves the others alone, and the order is the
		/// order written here.
		/// </summary>
		public EffectType[] effectTypes = new EffectType[]
		{
			EffectType.AdvancedMultiply, EffectType.AsciiArt, EffectType.AutoLevels, EffectType.BasicEffect,
			EffectType.BENDIMAGE, EffectType.BRUSH, EffectType.sfBevelEdges,
			EffectType.ShapeBorder, EffectType.poparttype5, EffectType.sfBrokenGlass,
			EffectType.sfBrooklyn, EffectType.BrooklynBridge3, EffectType.POPART_BUDDHA2,
			EffectType.Bulge, EffectType.Checkerboard, EffectType.CocaCola,
			EffectType.COUPE, EffectType.Curves, EffectType.Cube, EffectType.DiscoBall,
			EffectType.DiscoLights, EffectType.EMBOSS, EffectType.Engraved,
			EffectType.Engraved_Waves, EffectType.FadeToEffect, EffectType.Fifties,
			EffectType.FlagWhite2Black, EffectType.FlagWhite2Green, EffectType.FlagsMask,
			EffectType.Fold, EffectType.Party, EffectType.Birthday, EffectType.WisdomTeeth,
			EffectType.Picture, EffectType.GalateaArt, EffectType.GalleryWrap,
			EffectType.GridLines, EffectType.Guns, EffectType.HEALING_BRUSH,
			EffectType.PopArt_Holga_prez, EffectType.Honeycomb, EffectType.IMAGE_ON_FIRE,
			EffectType.Impressionism, EffectType.INSIDE_CIRCLES, EffectType.PopArt_InsideCircles2,
			EffectType.InsideOut, EffectType.Kaleidoscope, EffectType.Kaleidoscope45,
			EffectType.POPART60, EffectType.KaleidoscopePattern, EffectType.KAREN_KAIN,
			EffectType.Klee, EffectType.Lichtenstein, EffectType.MapImage, EffectType.MapBall,
			EffectType.MapCylinderV, EffectType.MapCylinderH, EffectType.MapConeL,
			EffectType.MapConeR, EffectType.MapCubeFL, EffectType.MapCubeFR, EffectType.MapCubeFF,
			EffectType.MapCubeFB, EffectType.MapCubeBL, EffectType.MapCubeBR, EffectType.MapCubeBF,
			EffectType.MapCubeBB, EffectType.MapPrismL, EffectType.MapPrismR, EffectType.MapPrismV,
			EffectType.MapPrismH, EffectType.MapPyramid, EffectType.Martini,
			EffectType.ColorTable, EffectType.MCEscher, EffectType.MCShape,
			EffectType.MildredScheel, EffectType.NeonArt, EffectType.NeonGlow2, EffectType.Offset,
			EffectType.OutOfBounds, EffectType.OutsideFrame,
			EffectType.HUE, EffectType.HSL_COLOR, EffectType.UNSHARPMASK_MONO,
			EffectType.THRESHOLD_BITMAP, EffectType.PictureFrame, EffectType.Pointillism,
			EffectType.PopArt_PolarInversion, EffectType.PolaroidFx, EffectType.ColorPencilEffect,
			EffectType.CrayonEffect, EffectType.BrushStrokeEffect, EffectType.WaterColorEffect,
			EffectType.DrawingEffect, EffectType.OilPaintingEffect, EffectType.PopArt_BlackMask,
			EffectType.PopArtGirls1, EffectType.PopArtGirls2, EffectType.Poster,
			EffectType.Psychedelic, EffectType.PuzzleEffect, EffectType.RAIN, EffectType.Rainbow,
			EffectType.DOT_PATTERN, EffectType.RANDOM_DOTS, EffectType.kaleidoscopetype,
			EffectType.RandomSizedDots, EffectType.Rays, EffectType.ColorRemoval,
			EffectType.POPART_REILEF, EffectType.sfCircularWaves, EffectType.sfConcentric,
			EffectType.sfParallel, EffectType.sfSquares, EffectType.RetroPopCircles,
			EffectType.popart_pixel_circles, EffectType.RetroPopSquares, EffectType.ROTATEBYANGLE,
			EffectType.RetroSquares, EffectType.Ripple, EffectType.Ruminations,
			EffectType.Ruminations2, EffectType.Ruminations3, EffectType.Sachiko1,
			EffectType.Sachiko2, EffectType.SawtoothPuffy, EffectType.SawtoothConcentricCircles,
			EffectType.SawtoothConcentricCirclesLooped, EffectType.SawtoothStrata, EffectType.SILK,
			EffectType.SeamlessBackground,
			EffectType.SeamlessTile, EffectType.Shift,
			EffectType.Skew, EffectType.SkyWriting, EffectType.Snow, EffectType.Solarize,
			EffectType.FILTER_SOLIDCOLOR, EffectType.Sphere, EffectType.StarLens, EffectType.STARS,
			EffectType.popart_swirl, EffectType.TechnoDots, EffectType.DotMatrix,
			EffectType.SQUARES_3D, EffectType.SQUARES_3D_BW, EffectType.TessellationTriangle,
			EffectType.TessellationTriangleClock, EffectType.TessellationTriangleAnti,
			EffectType.Textures, EffectType.popart_thresholdlines, EffectType.TileReflection,
			EffectType.Vignette, EffectType.WATER_DROP, EffectType.WaterDrops,
			EffectType.Watermark, EffectType.Whisky1, EffectType.Whisky3, EffectType.WHISKY5,
			EffectType.Whisky6, EffectType.WillyBrandt, EffectType.YesWeCan
		};

		/// <summary>
		/// Starts empty for each new instance.
		/// </summary>
		public List<string> sortedTypes = new List<string>();

		public Effectbrush(EffectType effectType)
		{
		}
	}
}
