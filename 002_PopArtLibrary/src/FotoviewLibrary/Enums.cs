namespace FotoviewLibrary
{
	/// <summary>
	/// Which program the library serves.
	/// </summary>
	public enum ProgramType
	{
		Booth
	}

	/// <summary>
	/// Whether the copy runs as a trial or with a licence.
	/// </summary>
	public enum RegistrationType
	{
		Trial,
		License
	}

	/// <summary>
	/// Which pixels of the clicked colour a flood fill takes: those joined to the clicked point
	/// (Local, 0), or all of the picture (Explicit).
	/// </summary>
	public enum FloodModeType
	{
		Local,
		Explicit
	}

	/// <summary>
	/// A bend direction; the order is the order of the dialog's list (clear, left, right, random).
	/// </summary>
	public enum DirectionType
	{
		Clear,
		Left,
		Right,
		Random
	}

	/// <summary>
	/// What fills the background behind an effect.
	/// </summary>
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

	/// <summary>
	/// How a gallery wrap fills the sides of the canvas.
	/// </summary>
	public enum GalleryWrapType
	{
		Stretch,
		Blur,
		Fill
	}

	/// <summary>
	/// The tessellation motifs; the order is the order of the MCEscher type list.
	/// </summary>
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

	/// <summary>
	/// The look of the Lichtenstein effect's red areas.
	/// </summary>
	public enum LichStyle
	{
		Blank,
		Dots,
		Style2
	}

	/// <summary>
	/// Index of a pop art style in the booth's list (Monochrome, FourColors, Contrast, …).
	/// </summary>
	public enum WarholIndex
	{
		FourColors = 1
	}
}
