using System;
using PririTor.PosDevices;
using Xunit;

namespace Tests.PosDevices
{
    public class PrinterDeviceTests
    {
        /// <summary>
        /// The lines, each ended by the platform's line break as AppendLine ends them.
        /// </summary>
        internal static string Lines(params string[] lines)
        {
            return string.Join(Environment.NewLine, lines) + Environment.NewLine;
        }

        [Fact]
        public void PrintsAReceiptThroughTheStringProtocol()
        {
            StringPrintingProtocol protocol = new StringPrintingProtocol();
            PrinterDevice printer = new PrinterDevice(protocol, "Text-only Generic Printer");

            printer.AppendCenterLine("SHOP", 10);
            printer.AppendLeft("Tea", 6);
            printer.AppendRight("1.50", 4);
            printer.Print();

            Assert.Equal(Lines("   SHOP   ", "Tea   1.50"), protocol.Text);
        }
    }
}
