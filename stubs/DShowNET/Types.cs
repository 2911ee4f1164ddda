// Stand-in for DirectShow (Windows device API): plain declarations only, listing no capture device.
using System;

// The Guids are ids of this stand-in, not the Windows values.

namespace DShowNET
{
	public enum CLSCTX
	{
		Inproc = 0x03,				// in-process server or handler
	}

	/// <summary>No code is named, as none is read.</summary>
	public enum DsEvCode
	{
	}

	public static class Clsid
	{
		public static readonly Guid FilterGraph = new Guid("d5000000-0000-0000-0000-000000000001");
		public static readonly Guid CaptureGraphBuilder2 = new Guid("d5000000-0000-0000-0000-000000000002");
		public static readonly Guid SampleGrabber = new Guid("d5000000-0000-0000-0000-000000000003");
	}

	public static class MediaType
	{
		public static readonly Guid Video = new Guid("d5000000-0000-0000-0000-000000000011");
	}

	public static class MediaSubType
	{
		public static readonly Guid RGB24 = new Guid("d5000000-0000-0000-0000-000000000021");
	}

	public static class FormatType
	{
		public static readonly Guid VideoInfo = new Guid("d5000000-0000-0000-0000-000000000031");
	}

	public static class PinCategory
	{
		public static readonly Guid Capture = new Guid("d5000000-0000-0000-0000-000000000041");
		public static readonly Guid Preview = new Guid("d5000000-0000-0000-0000-000000000042");
	}

	public class AMMediaType
	{
		public Guid		majorType;
		public Guid		subType;
		public Guid		formatType;
		public IntPtr	formatPtr;
	}

	public class VideoInfoHeader
	{
		public BitmapInfoHeader	BmiHeader;
	}

	/// <summary>ImageSize in bytes.</summary>
	public struct BitmapInfoHeader
	{
		public int	Width;
		public int	Height;
		public int	ImageSize;
	}
}
