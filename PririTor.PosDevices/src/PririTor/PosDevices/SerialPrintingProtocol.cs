/*
 * Sends a print buffer out a serial COM port. The fields start at COM1, 9600 baud and 8 data bits,
 * and each Print call applies them to a new SerialPort. Print then opens the port, writes the
 * whole buffer and closes it when the using block disposes it.
 */
using System;
using System.IO.Ports;

namespace PririTor.PosDevices
{
	public class SerialPrintingProtocol : IPrintingProtocol
	{
		/// <summary>
		/// Los puertos comienzan en 1, donde 1 es COM1
		/// </summary>
		private int m_portNumber = 1;

		private int m_baudRate = 9600;
		private int m_byteSize = 8;
		/// <summary>
		/// Unless set, this stays at the enum's zero value, Parity.None.
		/// </summary>
		private Parity m_parityType;

		/// <summary>
		/// Los puertos comienzan en 1, donde 1 es COM1
		/// </summary>
		public int PortNumber
		{
			get { return m_portNumber; }
			set { m_portNumber = value; }
		}

		public int BaudRate
		{
			get { return m_baudRate; }
			set { m_baudRate = value; }
		}

		public int ByteSize
		{
			get { return m_byteSize; }
			set { m_byteSize = value; }
		}

		public Parity ParityType
		{
			get { return m_parityType; }
			set { m_parityType = value; }
		}
		#region IPrintingProtocol Members

		public void Print(byte[] buffer, string encodingName)
		{
			// For example, PortNumber 3 gives "COM3"; the number is not range-checked here.
			String comport = "COM" + m_portNumber.ToString();
			using (SerialPort port = new SerialPort(comport))
			{
				port.BaudRate = m_baudRate;
				port.Parity = m_parityType;
				port.DataBits = m_byteSize;
				port.Open();
				port.Write(buffer, 0, buffer.Length);
			}
		}
		#endregion
	}
}
