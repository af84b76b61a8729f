using System;
using System.Runtime.InteropServices;

namespace PririTor.PosDevices
{
    /// <summary>
    /// Provides services to print directly to a device connected to the computer
    /// using the USB port.
    /// </summary>
    public class UsbPrintingProtocol : IPrintingProtocol
    {
        /// <summary>
        /// Sends the specified text to printer
        /// </summary>
        /// <param name="buffer">The buffer.</param>
        /// <param name="encodingName">The name of the character encoding to use.</param>
        [CoverageExclude]
        public void Print(byte[] buffer, string encodingName)
        {
            // specify the device interface to enumerate; 
            // this GUID is defined in Usbprint.h 
            Win32.GUID classGuid = Win32.GUID_DEVINTERFACE_USBPRINT;

            // get an HDEVINFO for the device information set  
            // of this device class; request present, 
            // interface-enabled devices only
            IntPtr hardwareDeviceInfo = Win32.SetupDiGetClassDevs(
                ref classGuid,
                IntPtr.Zero,
                IntPtr.Zero,
                Win32.DIGCF_PRESENT | Win32.DIGCF_INTERFACEDEVICE);

            if (Win32.INVALID_HANDLE_VALUE == hardwareDeviceInfo)
            {
                // unable to get device information set
                Marshal.ThrowExceptionForHR(Win32.GetHRForLastWin32Error());
            }

            int i = 0;

            Win32.SP_DEVICE_INTERFACE_DATA deviceInterfaceData = new Win32.SP_DEVICE_INTERFACE_DATA();
            deviceInterfaceData.cbSize = Marshal.SizeOf(deviceInterfaceData);
            string devicePath = null;

            try
            {
                // take the first interface whose device path can be read;
                // SetupDiEnumDeviceInterfaces returns FALSE when there are no more
                while (devicePath == null && Win32.SetupDiEnumDeviceInterfaces(
                    hardwareDeviceInfo,
                    IntPtr.Zero,
                    ref classGuid,
                    i,
                    out deviceInterfaceData))
                {
                    Win32.SP_DEVICE_INTERFACE_DETAIL_DATA detailData = new Win32.SP_DEVICE_INTERFACE_DETAIL_DATA();
                    // the size of the fixed part: the DWORD and the first character, aligned
                    detailData.cbSize = IntPtr.Size == 8 ? 8 : 4 + Marshal.SystemDefaultCharSize;
                    int requiredSize;
                    if (Win32.SetupDiGetDeviceInterfaceDetail(hardwareDeviceInfo, ref deviceInterfaceData,
                        ref detailData, Marshal.SizeOf(detailData), out requiredSize, IntPtr.Zero))
                    {
                        devicePath = detailData.DevicePath;
                    }
                    i++;
                }
                if (devicePath == null)
                {
                    // no USB printer is present
                    Marshal.ThrowExceptionForHR(Win32.GetHRForLastWin32Error());
                }
            }
            finally
            {
                Win32.SetupDiDestroyDeviceInfoList(hardwareDeviceInfo);
            }

            // write the buffer to the printer the way LptPrintingProtocol writes to its port
            LptPrintingProtocol.Write(devicePath, buffer);
        }
    }
}
