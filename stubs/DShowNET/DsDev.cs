// Stand-in for DirectShow (Windows device API): plain declarations only, listing no capture device.
using System;
using System.Collections;

namespace DShowNET.Device
{
	public static class FilterCategory
	{
		public static readonly Guid VideoInputDevice = new Guid("d5000000-0000-0000-0000-000000000051");
	}

	public static class DsDev
	{
		/// <summary>Lists no device.</summary>
		public static bool GetDevicesOfCat(Guid cat, out ArrayList devs)
		{
			devs = new ArrayList();
			return false;
		}
	}

	public static class DsUtils
	{
		/// <summary>True, so the caller goes on to list the devices and finds none.</summary>
		public static bool IsCorrectDirectXVersion()
		{
			return true;
		}

		public static bool ShowCapPinDialog(ICaptureGraphBuilder2 bld, IBaseFilter flt, IntPtr hwnd)
		{
			return false;
		}
	}
}
