/*
 * Creates a COM object in-process from a class id and interface id, and returns it as a managed
 * runtime-callable wrapper.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Services;

namespace DShowNET
{
    public class DsBugWO
    {
        [DllImport("ole32.dll", EntryPoint = "CoCreateInstance")]
        private static extern int CoCreateInstance(ref Guid clsid, IntPtr pUnkOuter, CLSCTX dwClsContext, ref Guid iid, out IntPtr ptrIf);

        public static object CreateDsInstance(ref Guid clsid, ref Guid riid)
        {
            IntPtr instancePtr;
            int hr = CoCreateInstance(ref clsid, IntPtr.Zero, CLSCTX.Inproc, ref riid, out instancePtr);
            // A failing HRESULT is turned into the matching .NET exception.
            if (hr != 0 || instancePtr == IntPtr.Zero)
            {
                Marshal.ThrowExceptionForHR(hr);
            }

            // The standard IUnknown interface id. The query asks the new object for its IUnknown
            // pointer.
            Guid unknownGuid = new Guid("00000000-0000-0000-C000-000000000046");
            IntPtr unknownPtr;
            hr = Marshal.QueryInterface(instancePtr, ref unknownGuid, out unknownPtr);

            object comObject = EnterpriseServicesHelper.WrapIUnknownWithComObject(instancePtr);
            // The wrapper holds its own reference, so the raw pointers from CoCreateInstance and
            // QueryInterface are released to keep the reference count balanced.
            Marshal.Release(instancePtr);
            if (unknownPtr != IntPtr.Zero)
            {
                Marshal.Release(unknownPtr);
            }
            return comObject;
        }

        public DsBugWO()
        {
        }
    }
}
