// Stand-in for DirectShow (Windows device API): plain declarations only, listing no capture device.
using System;

namespace DShowNET
{
	/// <summary>
	/// A filter of the graph: the capture device and the sample grabber.
	/// </summary>
	public interface IBaseFilter
	{
	}

	/// <summary>
	/// One media sample, passed to ISampleGrabberCB.SampleCB.
	/// </summary>
	public interface IMediaSample
	{
	}

	/// <summary>
	/// The filter graph. The same object is also used as IMediaControl, IMediaEventEx and
	/// IVideoWindow.
	/// </summary>
	public interface IGraphBuilder
	{
		int AddFilter(IBaseFilter pFilter, string pName);
	}

	/// <summary>
	/// Connects the pins of the capture filter.
	/// </summary>
	public interface ICaptureGraphBuilder2
	{
		int SetFiltergraph(IGraphBuilder pfg);

		int RenderStream(ref Guid pCategory, ref Guid pType, IBaseFilter pSource, IBaseFilter pfCompressor, IBaseFilter pfRenderer);
	}

	/// <summary>
	/// Starts and stops the graph.
	/// </summary>
	public interface IMediaControl
	{
		int Run();

		int Stop();
	}

	/// <summary>
	/// Graph events, posted as a window message and read with GetEvent.
	/// </summary>
	public interface IMediaEventEx
	{
		int GetEvent(out DsEvCode lEventCode, out int lParam1, out int lParam2, int msTimeout);

		int FreeEventParams(DsEvCode lEventCode, int lParam1, int lParam2);

		int SetNotifyWindow(IntPtr hwnd, int lMsg, IntPtr lInstanceData);
	}

	/// <summary>
	/// The window of the video renderer.
	/// </summary>
	public interface IVideoWindow
	{
		int put_Owner(IntPtr Owner);

		int put_WindowStyle(int WindowStyle);

		int put_Visible(int Visible);

		int SetWindowPosition(int Left, int Top, int Width, int Height);
	}

	/// <summary>
	/// The sample grabber filter, which hands frames to an ISampleGrabberCB.
	/// </summary>
	public interface ISampleGrabber
	{
		int SetOneShot(bool OneShot);

		int SetMediaType(AMMediaType pmt);

		int GetConnectedMediaType(AMMediaType pmt);

		int SetBufferSamples(bool BufferThem);

		/// <summary>
		/// WhichMethodToCallback: 0 calls SampleCB, 1 calls BufferCB.
		/// </summary>
		int SetCallback(ISampleGrabberCB pCallback, int WhichMethodToCallback);
	}

	/// <summary>
	/// Receives the frames of an ISampleGrabber.
	/// </summary>
	public interface ISampleGrabberCB
	{
		int SampleCB(double SampleTime, IMediaSample pSample);

		int BufferCB(double SampleTime, IntPtr pBuffer, int BufferLen);
	}
}
