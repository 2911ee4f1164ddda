// Stand-in for DirectShow (Windows device API): plain declarations only, listing no capture device.
using System;

// The Guid values below are ids of this stand-in, distinct from each other and from Guid.Empty.
// They are not the Windows values: nothing here reaches DirectShow.

namespace DShowNET
{
	/// <summary>
	/// Context for creating a COM object, as DsBugWO passes it to CoCreateInstance.
	/// </summary>
	public enum CLSCTX
	{
		Inproc = 0x03,				// in-process server or handler
	}

	/// <summary>
	/// Code of a graph event from IMediaEventEx.GetEvent. No code is named, as none is read.
	/// </summary>
	public enum DsEvCode
	{
	}

	/// <summary>
	/// Class ids of the objects the booth creates.
	/// </summary>
	public static class Clsid
	{
		public static readonly Guid FilterGraph = new Guid("d5000000-0000-0000-0000-000000000001");
		public static readonly Guid CaptureGraphBuilder2 = new Guid("d5000000-0000-0000-0000-000000000002");
		public static readonly Guid SampleGrabber = new Guid("d5000000-0000-0000-0000-000000000003");
	}

	/// <summary>
	/// Major media types.
	/// </summary>
	public static class MediaType
	{
		public static readonly Guid Video = new Guid("d5000000-0000-0000-0000-000000000011");
	}

	/// <summary>
	/// Media subtypes.
	/// </summary>
	public static class MediaSubType
	{
		public static readonly Guid RGB24 = new Guid("d5000000-0000-0000-0000-000000000021");
	}

	/// <summary>
	/// Kinds of format block in AMMediaType.formatPtr.
	/// </summary>
	public static class FormatType
	{
		public static readonly Guid VideoInfo = new Guid("d5000000-0000-0000-0000-000000000031");
	}

	/// <summary>
	/// Pin categories of a capture filter.
	/// </summary>
	public static class PinCategory
	{
		public static readonly Guid Capture = new Guid("d5000000-0000-0000-0000-000000000041");
		public static readonly Guid Preview = new Guid("d5000000-0000-0000-0000-000000000042");
	}

	/// <summary>
	/// A media type. formatPtr points to a format block of the kind formatType names.
	/// </summary>
	public class AMMediaType
	{
		public Guid		majorType;
		public Guid		subType;
		public Guid		formatType;
		public IntPtr	formatPtr;
	}

	/// <summary>
	/// Format block of FormatType.VideoInfo.
	/// </summary>
	public class VideoInfoHeader
	{
		public BitmapInfoHeader	BmiHeader;
	}

	/// <summary>
	/// Size of the frames: width and height in pixels, ImageSize in bytes.
	/// </summary>
	public struct BitmapInfoHeader
	{
		public int	Width;
		public int	Height;
		public int	ImageSize;
	}
}
