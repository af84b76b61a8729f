using System;
using PririTor.PosDevices;

/// <summary>
/// Composes a short receipt with PrinterDevice and prints it through the protocol named on the
/// command line.
/// </summary>
static class Program
{
    const string Usage = "usage: ReceiptExample.exe string | tcp HOST PORT | serial PORTNUMBER | lpt PORTNUMBER | usb | gdi PRINTERNAME";

    static int Main(string[] args)
    {
        IPrintingProtocol protocol;
        // With no arguments the empty string falls to the default case. A missing HOST, PORT, port
        // number or printer name throws IndexOutOfRangeException, and a port that isn't a number
        // throws from Parse.
        switch (args.Length > 0 ? args[0] : "")
        {
            case "string":
                protocol = new StringPrintingProtocol();
                break;
            case "tcp":
                TcpPrintingProtocol tcp = new TcpPrintingProtocol();
                tcp.IpAddressString = args[1];
                tcp.PortNumber = int.Parse(args[2]);
                protocol = tcp;
                break;
            case "serial":
                SerialPrintingProtocol serial = new SerialPrintingProtocol();
                serial.PortNumber = int.Parse(args[1]);
                protocol = serial;
                break;
            case "lpt":
                protocol = new LptPrintingProtocol(uint.Parse(args[1]));
                break;
            case "usb":
                protocol = new UsbPrintingProtocol();
                break;
            case "gdi":
                GdiPrintingProtocol gdi = new GdiPrintingProtocol();
                gdi.PrinterName = args[1];
                protocol = gdi;
                break;
            default:
                Console.Error.WriteLine(Usage);
                // Exit code 2 marks wrong usage, and a printed receipt returns 0.
                return 2;
        }

        // The string protocol's text goes to the terminal and GDI draws text on a Windows printer,
        // so neither gets printer codes.
        bool textOnly = protocol is StringPrintingProtocol || protocol is GdiPrintingProtocol;
        // The printer name picks the command set. The text-only printer adds nothing for emphasis
        // or the cut, so the terminal and the GDI page get plain text.
        PrinterDevice printer = new PrinterDevice(protocol, textOnly ? "Text-only Generic Printer" : "Epson Generic");
        printer.AppendEmphasizeOn();
        printer.AppendCenterLine("CORNER SHOP", 32);
        printer.AppendEmphasizeOff();
        printer.AppendRepeatLine("-", 32);
        // Each item line is a 24-column name plus an 8-column price, which fills the 32 columns of
        // the rules and the heading.
        printer.AppendLeft("2 x Coffee", 24);
        printer.AppendRightLine("5.00", 8);
        printer.AppendLeft("1 x Croissant", 24);
        printer.AppendRightLine("2.25", 8);
        printer.AppendRepeatLine("-", 32);
        printer.AppendLeft("TOTAL", 24);
        printer.AppendRightLine("7.25", 8);
        printer.AppendWrapCenter("Thank you for your visit, see you soon!", 32);
        printer.AppendCutPaper();
        printer.Print();

        // Only the string protocol keeps what was printed. The other protocols have already sent
        // it during Print.
        StringPrintingProtocol text = protocol as StringPrintingProtocol;
        if (text != null)
        {
            Console.Write(text.Text);
        }
        return 0;
    }
}
