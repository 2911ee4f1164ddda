namespace FotoviewLibrary
{
	public enum ProgramType
	{
		Booth
	}

	public enum RegistrationType
	{
		Trial,
		License
	}

	/// <summary>Local fills the pixels joined to the clicked point, Explicit all of the picture.</summary>
	public enum FloodModeType
	{
		Local,
		Explicit
	}

	/// <summary>In the order of the dialog's list.</summary>
	public enum DirectionType
	{
		Clear,
		Left,
		Right,
		Random
	}

	public enum BackgroundType
	{
		Color,
		Transparent,
		Image,
		CurrentImage,
		Gradient,
		BlueGradient,
		WhiteGradient,
		DottedGradient,
		DaliStyle,
		Pattern,
		TextureBrush,
		Kleur2,
		color = Color,
		transparent = Transparent,
		image = Image,
		currentImage = CurrentImage,
		gradient = Gradient
	}

	public enum GalleryWrapType
	{
		Stretch,
		Blur,
		Fill
	}

	/// <summary>In the order of the MCEscher type list.</summary>
	public enum EscherType
	{
		Fish,
		Birds,
		FlyingFish,
		Pegasus,
		Swans,
		Horsemen,
		StrongMen
	}

	public enum LichStyle
	{
		Blank,
		Dots,
		Style2
	}

	/// <summary>Index of a pop art style in the booth's list.</summary>
	public enum WarholIndex
	{
		FourColors = 1
	}
}
