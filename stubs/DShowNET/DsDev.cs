// Stand-in for DirectShow (Windows device API): plain declarations only, listing no capture device.
using System;
using System.Collections;

namespace DShowNET.Device
{
	/// <summary>
	/// Device categories.
	/// </summary>
	public static class FilterCategory
	{
		public static readonly Guid VideoInputDevice = new Guid("d5000000-0000-0000-0000-000000000051");
	}

	/// <summary>
	/// Lists the devices of a category.
	/// </summary>
	public static class DsDev
	{
		/// <summary>
		/// No device is listed: devs is an empty list and the result is false.
		/// </summary>
		public static bool GetDevicesOfCat(Guid cat, out ArrayList devs)
		{
			devs = new ArrayList();
			return false;
		}
	}

	/// <summary>
	/// Helpers for the capture graph.
	/// </summary>
	public static class DsUtils
	{
		/// <summary>
		/// True, so that the caller goes on to list the devices and finds none.
		/// </summary>
		public static bool IsCorrectDirectXVersion()
		{
			return true;
		}

		/// <summary>
		/// No dialog is shown; the result is false.
		/// </summary>
		public static bool ShowCapPinDialog(ICaptureGraphBuilder2 bld, IBaseFilter flt, IntPtr hwnd)
		{
			return false;
		}
	}
}
