using System;

namespace PririTor.PosDevices
{
	public class LptPrintingProtocol : IPrintingProtocol
	{
		uint m_portNumber;

		/// <summary>
		/// Establece el puerto LPT1 como el puerto por defecto para la impresión.
		/// </summary>
		public LptPrintingProtocol()
			: this(1)
		{
		}

		/// <summary>
		/// Establece el puerto por defecto para la impresión.
		/// </summary>
		public LptPrintingProtocol(uint portNumber)
		{
			m_portNumber = portNumber;
		}

		/// <summary>
		/// El número de puerto a utilizar en la impresión. 
		/// 1 corresponde a LPT1, 2 con LPT2, etc.
		/// </summary>
		public uint PortNumber
		{
			get { return m_portNumber; }
			set 
			{
				// Zero is rejected because numbering starts at LPT1. The constructor bypasses this
				// check.
				if (value == 0)
				{
					throw new ArgumentException("PortNumber");
				}
				m_portNumber = value; 
			}
		}

		[CoverageExclude]
		public override string ToString()
		{
			// Gives the same port name that Print opens.
			return "LPT" + m_portNumber.ToString();
		}

		#region IPrintingProtocol Members

		/// <summary>
		/// Imprime sobre la impresora seleccionada en el puerto configurado.
		/// </summary>
		/// <param name="buffer">Datos a pasarle a la impresora</param>
		[CoverageExclude]
		public void Print(byte[] buffer, string encodingName)
		{
			// The port is opened by name for each call, so 2 gives "LPT2".
			string portName = "LPT" + m_portNumber.ToString();
			Write(portName, buffer);
		}
		#endregion

		/// <summary>
		/// Opens the port or device by name, writes the buffer to it and closes it. Any Win32 error
		/// throws; UsbPrintingProtocol writes to its device path through here too.
		/// </summary>
		[CoverageExclude]
		internal static void Write(string portName, byte[] buffer)
		{
			IntPtr fileHandle = Win32.CreateFile(portName, 
												 0xC0000000u,
												 0,
												 IntPtr.Zero,
												 3u,
												 0,
												 IntPtr.Zero);
			if (Win32.INVALID_HANDLE_VALUE == fileHandle)
			{
				//OpenError
				System.Runtime.InteropServices.Marshal.ThrowExceptionForHR(
					Win32.GetHRForLastWin32Error());
			}

			uint writtenBytes;

			// A short write counts as a failure just like a false return, so partial output always
			// throws.
			if (!Win32.WriteFile(fileHandle, buffer, (uint)buffer.Length, out writtenBytes, IntPtr.Zero)
				|| writtenBytes != buffer.Length)
			{
				// WriteError: the port is closed before the error is thrown
				int hr = Win32.GetHRForLastWin32Error();
				Win32.CloseHandle(fileHandle);
				System.Runtime.InteropServices.Marshal.ThrowExceptionForHR(hr);
			}

			// A close failure also throws, even though the data has already been written by then.
			if (!Win32.CloseHandle(fileHandle))
			{
				//CloseError
				System.Runtime.InteropServices.Marshal.ThrowExceptionForHR(
					Win32.GetHRForLastWin32Error());
			}
		}
	}
}
