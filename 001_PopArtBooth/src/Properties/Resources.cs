namespace PopArtBooth.Properties
{
	/// <summary>Names the resource set of Resources.resx; FormMain reads the shutter sounds and images through it.</summary>
	internal class Resources
	{
	}
}
