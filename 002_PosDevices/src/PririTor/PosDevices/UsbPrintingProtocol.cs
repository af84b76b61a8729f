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

            if (IntPtr.Zero == hardwareDeviceInfo)
            {
                // unable to get device information set
                Marshal.ThrowExceptionForHR(Marshal.GetLastWin32Error());
            }

            int i = 0;

            Win32.SP_DEVICE_INTERFACE_DATA deviceInterfaceData;

            do
            {
                // continue calling SetupDiEnumDeviceInterfaces until it
                // returns FALSE
            } while (Win32.SetupDiEnumDeviceInterfaces(
                hardwareDeviceInfo,
                IntPtr.Zero,
                ref classGuid,
                i,
                out deviceInterfaceData));
        }
    }
}
