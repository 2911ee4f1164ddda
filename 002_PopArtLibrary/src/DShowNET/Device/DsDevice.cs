/*
 * Pairs a display name with a COM moniker and releases that moniker's runtime wrapper when
 * disposed.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace DShowNET.Device
{
	[ComVisible(false)]
	public class DsDevice : IDisposable
	{
		public string	Name;						// name of the filter

		public IMoniker Mon;                        // moniker for instantiation

		public void Dispose()
		{
			if (Mon != null)
				Marshal.ReleaseComObject(Mon);
			// Setting the field to null makes any further Dispose call do nothing.
			Mon = null;
		}
	}
}
