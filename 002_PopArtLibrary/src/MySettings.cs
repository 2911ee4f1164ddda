/*
 * Central table of resource locations for the library. String constants hold either
 * backslash-separated relative image paths or dotted manifest-resource names and prefixes. Static
 * Bitmap properties load fixed images from this assembly's embedded resources through
 * FromResource.
 */
using System.Drawing;
using System.Reflection;
using FotoviewLibrary;

namespace PopArtLibrary
{
	/// <summary>
	/// Holds no instance state; every member is a constant or a static property, so callers use it
	/// only through the type name.
	/// </summary>
	public class MySettings
	{
		// warhol
		public const string WARHOL_SIGNATURE_FILE = "\\Resources\\Images\\warhol_signature.png";
		
		// car
		public const string CAR_FILE = "PopArtLibrary.Resources.AndyWarhol.car";

		// clothespin
		public const string CLOTHES_PEG_FILE = "\\Resources\\Images\\clothes_peg.png";

		// push pin
		public const string PUSHPIN1_FILE = "\\Resources\\Images\\pushpin1.png";
		public const string PUSHPIN2_FILE = "\\Resources\\Images\\pushpin2.png";

		// sticker
		public const string STICKER1_FILE = "\\Resources\\Images\\sticker1.png";
		public const string STICKER2_FILE = "\\Resources\\Images\\sticker2.png";
		
		// stamp
		public const string STAMP_FILE = "\\Resources\\Images\\stamp.png";
		public const string TRIANGULAR_STAMP_FILE = "\\Resources\\Images\\triangular_stamp.png";

		// envelope
		public const string ENVELOPE_FILE = "\\Resources\\Images\\envelope.png";

		// frames
		public const string FRAME_FILE = "PopArtLibrary.Resources.Frames.WRM";
		/// <summary>
		/// TEXTURES_PATH, IMAGES_FOLDER and ANDYWARHOL_FOLDER end with a dot, so they are prefixes
		/// to which a resource file name is appended; PATTERN_FILE likewise ends with a space
		/// before whatever part is appended.
		/// </summary>
		public const string TEXTURES_PATH = "PopArtLibrary.Resources.Textures.";

		// pattern
		public const string PATTERN_FILE = "PopArtLibrary.Resources.Patterns.Graphic ";

		public const int ANIMATION_DEFAULT_DURATION = 200;
	
		public const string IMAGES_FOLDER = "PopArtLibrary.Resources.Images.";
		public const string ANDYWARHOL_FOLDER = "PopArtLibrary.Resources.AndyWarhol.";

		/// <summary>
		/// Resolves name against the executing assembly, which is this library, so only resources
		/// embedded in PopArtLibrary can be reached. The name must be the full dotted manifest
		/// name, including namespace and extension.
		/// </summary>
		private static Bitmap FromResource(string name)
		{
			return MyImage.FromResource(Assembly.GetExecutingAssembly(), name);
		}

		/// <summary>
		/// Each property below calls FromResource on every read and caches nothing here, so
		/// repeated reads load the resource again.
		/// </summary>
		public static Bitmap Che
		{
			get
			{
				return FromResource("PopArtLibrary.Resources.AndyWarhol.che.bmp");
			}
		}

		public static Bitmap Marilyn
		{
			get
			{
				return FromResource("PopArtLibrary.Resources.AndyWarhol.marilyn.bmp");
			}
		}

		public static Bitmap Coupe
		{
			get
			{
				return FromResource("PopArtLibrary.Resources.AndyWarhol.sl-coupe.png");
			}
		}

		/// <summary>
		/// Selfportret and Selfportrait are separate properties loading different files, andy.bmp
		/// and andy2.bmp.
		/// </summary>
		public static Bitmap Selfportret
		{
			get
			{
				return FromResource("PopArtLibrary.Resources.AndyWarhol.andy.bmp");
			}
		}

		public static Bitmap Coca
		{
			get
			{
				return FromResource("PopArtLibrary.Resources.AndyWarhol.coca.bmp");
			}
		}

		public static Bitmap Selfportrait
		{
			get
			{
				return FromResource("PopArtLibrary.Resources.AndyWarhol.andy2.bmp");
			}
		}

		public static Bitmap Mao
		{
			get
			{
				return FromResource("PopArtLibrary.Resources.AndyWarhol.mao.bmp");
			}
		}

		public static Bitmap Dollarsign
		{
			get
			{
				return FromResource("PopArtLibrary.Resources.AndyWarhol.dollarsign.bmp");
			}
		}

		/// <summary>
		/// From here on the images come from the Images folder rather than AndyWarhol, matching the
		/// IMAGES_FOLDER prefix.
		/// </summary>
		public static Bitmap Filmstrip
		{
			get
			{
				return FromResource("PopArtLibrary.Resources.Images.filmstrip.png");
			}
		}

		public static Bitmap Stampsheet
		{
			get
			{
				return FromResource("PopArtLibrary.Resources.Images.stampsheet.png");
			}
		}
		
		public static Bitmap StampLandscape
		{
			get
			{
				return FromResource("PopArtLibrary.Resources.Images.stamp_landscape.png");
			}
		}

		public static Bitmap Martini
		{
			get
			{
				return FromResource("PopArtLibrary.Resources.Images.Martini.bmp");
			}
		}

		public static Bitmap AceRuminations
		{
			get
			{
				return FromResource("PopArtLibrary.Resources.Images.Ace.bmp");
			}
		}

		public static Bitmap JohnRuminations
		{
			get
			{
				return FromResource("PopArtLibrary.Resources.Images.John.bmp");
			}
		}

		public static Bitmap JapRuminations
		{
			get
			{
				return FromResource("PopArtLibrary.Resources.Images.Jap.bmp");
			}
		}

	}
}
