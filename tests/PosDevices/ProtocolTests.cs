using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using PririTor.PosDevices;
using Xunit;

namespace Tests.PosDevices
{
    public class ProtocolTests
    {
        /// <summary>
        /// Composes the same short receipt on an ESC/POS printer and prints it through the protocol.
        /// </summary>
        internal static void PrintReceipt(IPrintingProtocol protocol)
        {
            PrinterDevice printer = new PrinterDevice(protocol, "Axiohm A715");
            printer.EncodingName = "IBM437";
            printer.AppendEmphasizeOn();
            printer.AppendLine("Total û");
            printer.AppendOpenDrawer();
            printer.Print();
        }

        internal static readonly byte[] Receipt = Encoding.GetEncoding("IBM437").GetBytes(
            "\x1B" + "E\x01Total û" + Environment.NewLine + "\x1Bp\x00" + "0û" + Environment.NewLine);

        [Fact]
        public async Task TcpSendsTheReceiptOverOneConnection()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                Task<byte[]> received = Task.Run(() =>
                {
                    using (TcpClient client = listener.AcceptTcpClient())
                    using (MemoryStream data = new MemoryStream())
                    {
                        client.GetStream().CopyTo(data);
                        return data.ToArray();
                    }
                });
                TcpPrintingProtocol protocol = new TcpPrintingProtocol();
                protocol.IpAddressString = "127.0.0.1";
                protocol.PortNumber = ((IPEndPoint)listener.LocalEndpoint).Port;

                PrintReceipt(protocol);

                Assert.Equal(Receipt, await received);
            }
            finally
            {
                listener.Stop();
            }
        }
    }
}
