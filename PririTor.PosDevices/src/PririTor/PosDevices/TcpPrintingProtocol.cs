/*
 * Sends the raw bytes unchanged to a TCP endpoint set through IpAddress (or IpAddressString) and
 * PortNumber; encodingName is not used.
 */
using System.Net;
using System.Net.Sockets;

namespace PririTor.PosDevices {
	public class TcpPrintingProtocol : IPrintingProtocol {

		private IPAddress m_ipAddress;
		private int m_portNumber;
		
		public IPAddress IpAddress {
			get { return m_ipAddress; }
			set { m_ipAddress = value; }
		}

		public string IpAddressString {
			// Throws NullReferenceException if no address has been set.
			get { return m_ipAddress.ToString(); }
			// IPAddress.Parse throws FormatException on text that is not an address.
			set { m_ipAddress = IPAddress.Parse (value); }
		}

		public int PortNumber {
			get { return m_portNumber; }
			set { m_portNumber = value; }
		}

		[CoverageExclude]
		public void Print (byte[] buffer, string encodingName) {
			
			// Each call opens a new connection, and the using block closes it afterwards.
			IPEndPoint remoteEP = new IPEndPoint (m_ipAddress, m_portNumber);

			using (Socket sender = new Socket (remoteEP.AddressFamily, SocketType.Stream, ProtocolType.Tcp)) {    
				sender.Connect (remoteEP);    
				if (sender.Connected) sender.Send (buffer);
			}
		}
	}
}
