/*
 * Holds the string keys under which the booth's settings are stored (folders, sound, flash,
 * pop-art and collage options, plus collage size, spacing and color).
 */
namespace PopArtBooth
{
	public class MySettings
	{
		public const string KEY_OUTPUTFOLDER = "Outputfolder";
		public const string KEY_INPUTFOLDER = "Inputfolder";
		public const string KEY_SOUND = "Sound";
		public const string KEY_FLASH = "Flash";
		public const string KEY_POPART = "PopArt";
		public const string KEY_COLLAGE = "Collage";

		public const string COLLAGE_WIDTH = "CollageWidth";
		public const string COLLAGE_HEIGHT = "CollageHeight";
		public const string COLLAGE_SPACING = "CollageSpacing";
		public const string COLLAGE_COLOR = "CollageColor";

		public MySettings()
		{
		}
	}
}
