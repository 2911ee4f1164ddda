/*
 * Keeps a lazily filled cache of filter objects keyed by effect type. GetFilter looks in the
 * dictionary and, on a miss, asks NewFilter to build one. It stores only non-null results, so an
 * effect with no filter class is switched on again at every call and keeps returning null.
 * SetFilter lets a caller install its own instance, which later GetFilter calls return instead of
 * building one. NewFilter maps effect types to classes, and several types share one class by
 * passing their own type to its constructor.
 */
using System.Collections.Generic;
using FotoviewLibrary;

namespace PopArtLibrary
{
	/// <summary>One filter per effect, made on first use. Paint tools, clip-art effects, Shape, MCGradient, ColorFill,
	/// NEONART and PSYCHEDELIC (the effect control takes these for NeonArt, Psychedelic) give null.</summary>
	public class FilterCollection
	{
		/// <summary>
		/// Holds at most one instance per effect type. Callers share the instance, so settings one
		/// caller changes on a filter are seen by every later GetFilter for that effect.
		/// </summary>
		private Dictionary<EffectType, IFilter> filters = new Dictionary<EffectType, IFilter>();

		/// <summary>Null for an effect it does not make.</summary>
		public IFilter GetFilter(EffectType effectType)
		{
			IFilter filter;
			// Any stored value is returned as it is, including a null put there by SetFilter; in
			// that case no new filter is built.
			if (!filters.TryGetValue(effectType, out filter))
			{
				filter = NewFilter(effectType);
				// A null result is not cached, so an unmapped effect type costs a fresh switch on
				// every call.
				if (filter != null)
					filters[effectType] = filter;
			}
			return filter;
		}

		/// <summary>The replaced filter is not disposed, as a caller may still hold it.</summary>
		public void SetFilter(EffectType effectType, IFilter filter)
		{
			// Adds or overwrites the entry. A null stored here makes GetFilter return null for
			// that effect from then on, because TryGetValue finds the entry.
			filters[effectType] = filter;
		}

		/// <summary>
		/// Builds a new filter for one effect type, or returns null for any type not matched below.
		/// It keeps no state, so each call gives a new object; caching is left to GetFilter.
		/// </summary>
		private static IFilter NewFilter(EffectType effectType)
		{
			// The switch, not the names, decides the class. For example, AutoLevels gives Levels,
			// ShapeBorder gives BlackPencil and ColorRemoval gives RedEyeRemoval.
			switch (effectType)
			{
				case EffectType.AdvancedMultiply: return new AdvancedMultiply();
				case EffectType.AsciiArt: return new AsciiArt();
				case EffectType.AutoLevels: return new Levels();
				case EffectType.BasicEffect: return new BasicEffect();
				case EffectType.BENDIMAGE: return new BendImage();
				case EffectType.BRUSH: return new FrameBrush();
				case EffectType.sfBevelEdges: return new BevelEdges();
				case EffectType.ShapeBorder: return new BlackPencil();
				case EffectType.poparttype5: return new BloodSplatters();
				case EffectType.sfBrokenGlass: return new BrokenGlass();
				case EffectType.sfBrooklyn: return new BrooklynBridge1();
				case EffectType.BrooklynBridge3: return new BrooklynBridge3();
				case EffectType.POPART_BUDDHA2: return new Buddha2();
				case EffectType.Bulge: return new Bulge();
				case EffectType.Checkerboard: return new Checkerboard();
				case EffectType.CocaCola: return new CocaCola2();
				case EffectType.COUPE: return new Coupe();
				case EffectType.Curves: return new Curves();
				case EffectType.Cube: return new Cube();
				case EffectType.DiscoBall: return new DiscoBall();
				case EffectType.DiscoLights: return new DiscoLights();
				case EffectType.EMBOSS: return new Emboss();
				case EffectType.Engraved:
				// Both engraving types build one Engraved class, each passing its own effect type
				// to the constructor.
				case EffectType.Engraved_Waves: return new Engraved(effectType);
				case EffectType.FadeToEffect: return new FadeToEffect();
				case EffectType.Fifties: return new Fifties();
				case EffectType.FlagWhite2Black:
				case EffectType.FlagWhite2Green:
				// All three flag types share the Flags class, told apart by the effect type passed
				// in.
				case EffectType.FlagsMask: return new Flags(effectType);
				case EffectType.Fold: return new Fold();
				case EffectType.Party:
				case EffectType.Birthday:
				case EffectType.WisdomTeeth:
				// Four types share FrameParty, each built with its own effect type.
				case EffectType.Picture: return new FrameParty(effectType);
				case EffectType.GalateaArt: return new Galatea();
				case EffectType.GalleryWrap: return new GalleryWrap();
				case EffectType.GridLines: return new GridLines();
				case EffectType.Guns: return new Guns();
				case EffectType.HEALING_BRUSH: return new HealingBrush();
				case EffectType.PopArt_Holga_prez: return new Holga(effectType);
				case EffectType.Honeycomb: return new Honeycomb();
				case EffectType.IMAGE_ON_FIRE: return new ImageOnFire();
				case EffectType.Impressionism: return new Impressionism();
				case EffectType.INSIDE_CIRCLES:
				case EffectType.PopArt_InsideCircles2: return new InsideCircles(effectType);
				case EffectType.InsideOut: return new InsideOut();
				case EffectType.Kaleidoscope: return new Kaleidoscope30();
				case EffectType.Kaleidoscope45: return new Kaleidoscope45();
				case EffectType.POPART60: return new Kaleidoscope60();
				case EffectType.KaleidoscopePattern: return new KaleidoscopePattern();
				case EffectType.KAREN_KAIN: return new KarenKain();
				case EffectType.Klee: return new Klee();
				case EffectType.Lichtenstein: return new Lichtenstein2();
				// MapImage is built here with its parameterless constructor, while the shape
				// mappings below pass their effect type.
				case EffectType.MapImage: return new MapImage();
				case EffectType.MapBall:
				case EffectType.MapCylinderV:
				case EffectType.MapCylinderH:
				case EffectType.MapConeL:
				case EffectType.MapConeR:
				case EffectType.MapCubeFL:
				case EffectType.MapCubeFR:
				case EffectType.MapCubeFF:
				case EffectType.MapCubeFB:
				case EffectType.MapCubeBL:
				case EffectType.MapCubeBR:
				case EffectType.MapCubeBF:
				case EffectType.MapCubeBB:
				case EffectType.MapPrismL:
				case EffectType.MapPrismR:
				case EffectType.MapPrismV:
				case EffectType.MapPrismH:
				// All eighteen ball, cylinder, cone, cube, prism and pyramid mappings share
				// MapImage, each built with its own effect type.
				case EffectType.MapPyramid: return new MapImage(effectType);
				case EffectType.Martini: return new Martini();
				// ColorTable is served by an MCGradient built with this effect type.
				case EffectType.ColorTable: return new MCGradient(effectType);
				case EffectType.MCEscher: return new MCEscher();
				case EffectType.MCShape: return new MCShape();
				case EffectType.MildredScheel: return new MildredScheel();
				case EffectType.NeonArt: return new NeonArt();
				case EffectType.NeonGlow2: return new NeonGlow2();
				case EffectType.Offset: return new Offset();
				case EffectType.OutOfBounds: return new OutOfBounds();
				case EffectType.OutsideFrame: return new OutsideFrame();
				case EffectType.HUE:
				case EffectType.HSL_COLOR:
				case EffectType.UNSHARPMASK_MONO:
				// Four types share the Panels class, each passing its own effect type.
				case EffectType.THRESHOLD_BITMAP: return new Panels(effectType);
				case EffectType.PictureFrame: return new PictureFrame();
				case EffectType.Pointillism: return new Pointillism();
				case EffectType.PopArt_PolarInversion: return new PolarInversion();
				case EffectType.PolaroidFx:
				case EffectType.ColorPencilEffect:
				case EffectType.CrayonEffect:
				case EffectType.BrushStrokeEffect:
				case EffectType.WaterColorEffect:
				case EffectType.DrawingEffect:
				// The Polaroid class serves seven effect types, from PolaroidFx to the painting
				// styles, each passing its own type.
				case EffectType.OilPaintingEffect: return new Polaroid(effectType);
				case EffectType.PopArt_BlackMask: return new BlackMask();
				case EffectType.PopArtGirls1:
				case EffectType.PopArtGirls2: return new PopArtGirls(effectType);
				case EffectType.Poster: return new Poster();
				case EffectType.Psychedelic: return new Psychedelic();
				case EffectType.PuzzleEffect: return new Puzzle();
				case EffectType.RAIN: return new Rain();
				case EffectType.Rainbow: return new Rainbow();
				case EffectType.DOT_PATTERN:
				case EffectType.RANDOM_DOTS: return new RandomImage(effectType);
				case EffectType.kaleidoscopetype: return new RandomKaleidoscope();
				case EffectType.RandomSizedDots: return new RandomSizedDots();
				case EffectType.Rays: return new Rays();
				case EffectType.ColorRemoval: return new RedEyeRemoval();
				case EffectType.POPART_REILEF: return new ReliefMap();
				case EffectType.sfCircularWaves:
				case EffectType.sfConcentric:
				case EffectType.sfParallel:
				case EffectType.sfSquares: return new RenderWaves(effectType);
				case EffectType.RetroPopCircles:
				case EffectType.popart_pixel_circles: return new RetroPopCircles(effectType);
				case EffectType.RetroPopSquares: return new RetroPopSquares();
				case EffectType.ROTATEBYANGLE: return new RotateByAngle();
				case EffectType.RetroSquares: return new RetroSquares();
				case EffectType.Ripple: return new Ripple();
				case EffectType.Ruminations:
				case EffectType.Ruminations2:
				case EffectType.Ruminations3: return new Ruminations(effectType);
				case EffectType.Sachiko1:
				case EffectType.Sachiko2: return new Sachiko(effectType);
				case EffectType.SawtoothPuffy:
				case EffectType.SawtoothConcentricCircles:
				case EffectType.SawtoothConcentricCirclesLooped:
				case EffectType.SawtoothStrata: return new Sawtooth(effectType);
				// SILK builds a Sand, passing the effect type.
				case EffectType.SILK: return new Sand(effectType);
				case EffectType.SeamlessBackground: return new SeamlessBackground();
				case EffectType.SeamlessTile: return new SeamlessTile();
				case EffectType.Shift: return new Shift();
				case EffectType.Skew: return new Skew();
				case EffectType.SkyWriting: return new SkyWriting();
				case EffectType.Snow: return new Snow();
				case EffectType.Solarize: return new Solarize();
				case EffectType.FILTER_SOLIDCOLOR: return new SolidColor();
				case EffectType.Sphere: return new Sphere();
				case EffectType.StarLens: return new StarLens();
				case EffectType.STARS: return new Stars();
				case EffectType.popart_swirl: return new Swirl();
				case EffectType.TechnoDots:
				case EffectType.DotMatrix: return new TechnoDots(effectType);
				case EffectType.SQUARES_3D:
				case EffectType.SQUARES_3D_BW: return new TechnoSquares(effectType);
				case EffectType.TessellationTriangle:
				case EffectType.TessellationTriangleClock:
				case EffectType.TessellationTriangleAnti: return new Tessellation(effectType);
				case EffectType.Textures: return new Texture();
				case EffectType.popart_thresholdlines: return new ThresholdLines();
				case EffectType.TileReflection: return new TileReflection();
				case EffectType.Vignette: return new Vignette();
				case EffectType.WATER_DROP: return new WaterDrop();
				case EffectType.WaterDrops: return new WaterDrops();
				case EffectType.Watermark: return new Watermark();
				case EffectType.Whisky1: return new Whisky1();
				case EffectType.Whisky3: return new Whisky3();
				case EffectType.WHISKY5: return new Whisky5();
				case EffectType.Whisky6: return new Whisky6();
				case EffectType.WillyBrandt: return new WillyBrandt();
				case EffectType.YesWeCan: return new YesWeCan();
			}
			// Every effect type not matched above ends here, including those named in the class
			// summary.
			return null;
		}
	}
}
