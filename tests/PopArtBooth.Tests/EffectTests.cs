using System.Drawing;
using FotoviewLibrary;
using PopArtLibrary;
using Xunit;

namespace PopArtBooth.Tests
{
	public class EffectTests
	{
		[Fact]
		public void SolarizeInvertsChannelsNearTheMiddleOnly()
		{
			Bitmap src = new Bitmap(2, 1);
			src.SetPixel(0, 0, Color.FromArgb(255, 100, 10, 192));
			src.SetPixel(1, 0, Color.FromArgb(128, 20, 200, 64));

			IFilter filter = new Solarize();
			filter.IsPreview(false);
			Bitmap dst = filter.Apply(src);

			Assert.Equal(Color.FromArgb(255, 155, 10, 63), dst.GetPixel(0, 0));
			Assert.Equal(Color.FromArgb(128, 20, 200, 191), dst.GetPixel(1, 0));
			Assert.Equal(Color.FromArgb(255, 100, 10, 192), src.GetPixel(0, 0));
		}
	}
}
