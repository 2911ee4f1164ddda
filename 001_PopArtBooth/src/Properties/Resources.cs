namespace PopArtBooth.Properties
{
	/// <summary>
	/// Names the resource set of Resources.resx beside this file: FormMain reads the shutter sounds
	/// and the shutter button images through a ComponentResourceManager of this type.
	/// </summary>
	internal class Resources
	{
	}
}
