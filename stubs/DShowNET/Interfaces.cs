// Stand-in for DirectShow (Windows device API): plain declarations only, listing no capture device.
using System;

namespace DShowNET
{
	public interface IBaseFilter
	{
	}

	public interface IMediaSample
	{
	}

	/// <summary>Also used as IMediaControl, IMediaEventEx and IVideoWindow.</summary>
	public interface IGraphBuilder
	{
		int AddFilter(IBaseFilter pFilter, string pName);
	}

	public interface ICaptureGraphBuilder2
	{
		int SetFiltergraph(IGraphBuilder pfg);

		int RenderStream(ref Guid pCategory, ref Guid pType, IBaseFilter pSource, IBaseFilter pfCompressor, IBaseFilter pfRenderer);
	}

	public interface IMediaControl
	{
		int Run();

		int Stop();
	}

	public interface IMediaEventEx
	{
		int GetEvent(out DsEvCode lEventCode, out int lParam1, out int lParam2, int msTimeout);

		int FreeEventParams(DsEvCode lEventCode, int lParam1, int lParam2);

		int SetNotifyWindow(IntPtr hwnd, int lMsg, IntPtr lInstanceData);
	}

	public interface IVideoWindow
	{
		int put_Owner(IntPtr Owner);

		int put_WindowStyle(int WindowStyle);

		int put_Visible(int Visible);

		int SetWindowPosition(int Left, int Top, int Width, int Height);
	}

	public interface ISampleGrabber
	{
		int SetOneShot(bool OneShot);

		int SetMediaType(AMMediaType pmt);

		int GetConnectedMediaType(AMMediaType pmt);

		int SetBufferSamples(bool BufferThem);

		/// <summary>0 calls SampleCB, 1 calls BufferCB.</summary>
		int SetCallback(ISampleGrabberCB pCallback, int WhichMethodToCallback);
	}

	public interface ISampleGrabberCB
	{
		int SampleCB(double SampleTime, IMediaSample pSample);

		int BufferCB(double SampleTime, IntPtr pBuffer, int BufferLen);
	}
}
