using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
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
            // The IBM437 encoding matches the one Receipt is built with, so the bytes compare one
            // to one.
            printer.EncodingName = "IBM437";
            printer.AppendEmphasizeOn();
            printer.AppendLine("Total û");
            printer.AppendOpenDrawer();
            printer.Print();
        }

        /// <summary>
        /// These are the bytes PrintReceipt must produce: the emphasis code, the line, the drawer
        /// code and the break that Print adds at the end.
        /// </summary>
        internal static readonly byte[] Receipt = Encoding.GetEncoding("IBM437").GetBytes(
            "\x1B" + "E\x01Total û" + Environment.NewLine + "\x1Bp\x00" + "0û" + Environment.NewLine);

        static string NewFolder()
        {
            // A fresh folder on each call keeps the files of different tests and runs apart.
            string folder = Path.Combine(Path.GetTempPath(), "printer-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// This polls every 20 ms for up to 30 s. DoEvents lets Windows Forms timers on this thread
        /// tick during the wait.
        /// </summary>
        static void WaitFor(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.ElapsedMilliseconds < 30000, "The printer received nothing.");
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        [Fact]
        public void SerialWritesTheReceiptToThePort()
        {
            string folder = NewFolder(), received = Path.Combine(folder, "received");
            // socat makes a pseudo-terminal linked as COM7 and copies what arrives there to a file.
            ProcessStartInfo start = new ProcessStartInfo("socat", "-u pty,link=COM7,raw,echo=0 OPEN:received,creat");
            start.WorkingDirectory = folder;
            start.UseShellExecute = false;
            using (Process socat = Process.Start(start))
            {
                string directory = Environment.CurrentDirectory;
                try
                {
                    // The port can be opened only after socat has made the link.
                    WaitFor(() => File.Exists(Path.Combine(folder, "COM7")));
                    // The link lies in the folder, so the working directory is moved there for
                    // COM7 to resolve to it. The working directory is process-wide and is put back
                    // in finally.
                    Environment.CurrentDirectory = folder;
                    SerialPrintingProtocol protocol = new SerialPrintingProtocol();
                    protocol.PortNumber = 7;
                    PrintReceipt(protocol);
                    // socat copies in its own time, so the test waits until the file holds at
                    // least the receipt's length before comparing.
                    WaitFor(() => File.Exists(received) && new FileInfo(received).Length >= Receipt.Length);
                    Assert.Equal(Receipt, File.ReadAllBytes(received));
                }
                finally
                {
                    Environment.CurrentDirectory = directory;
                    // With -u, socat runs until it is killed.
                    socat.Kill();
                }
            }
        }

        [Fact]
        public void LptWritesTheReceiptToThePortAndFailsOnAMissingOrFullOne()
        {
            string folder = NewFolder();
            // The port files below are created in the folder this variable names, and what was
            // printed is read back from there. The variable is process-wide.
            Environment.SetEnvironmentVariable("PRINTER_STUB_DIR", folder);
            // An empty file makes port 2 present. Port 3 gets no file, so opening it fails.
            File.WriteAllBytes(Path.Combine(folder, "LPT2"), new byte[0]);

            PrintReceipt(new LptPrintingProtocol(2));
            Assert.Equal(Receipt, File.ReadAllBytes(Path.Combine(folder, "LPT2")));

            // The Win32 error of a missing port, ERROR_FILE_NOT_FOUND, gives its own exception.
            Assert.Throws<FileNotFoundException>(() => PrintReceipt(new LptPrintingProtocol(3)));

            // A port that takes no data fails the write, with Win32's ERROR_OUT_OF_PAPER here.
            Process.Start("ln", "-s /dev/full " + Path.Combine(folder, "LPT4")).WaitForExit();
            Assert.Equal(unchecked((int)0x8007001C), Assert.Throws<COMException>(() => PrintReceipt(new LptPrintingProtocol(4))).ErrorCode);
        }

        [Fact]
        public void UsbWritesTheReceiptToTheUsbPrinterAndFailsWhenItIsGone()
        {
            string folder = NewFolder();
            Environment.SetEnvironmentVariable("PRINTER_STUB_DIR", folder);
            File.WriteAllBytes(Path.Combine(folder, "USB001"), new byte[0]);

            PrintReceipt(new UsbPrintingProtocol());

            Assert.Equal(Receipt, File.ReadAllBytes(Path.Combine(folder, "USB001")));
            // Deleting the file makes the USB printer gone for the next print.
            File.Delete(Path.Combine(folder, "USB001"));
            Assert.Throws<FileNotFoundException>(() => PrintReceipt(new UsbPrintingProtocol()));
        }

        /// <summary>
        /// Prints through the CUPS queue PosPrinter, answering the print dialog, and returns the
        /// text of the PDF files that cups-pdf wrote meanwhile.
        /// </summary>
        static string PrintOnCups(DialogResult answer)
        {
            // Only PDF files that were not there before count as this print's output.
            string output = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
            Directory.CreateDirectory(output);
            string[] before = Directory.GetFiles(output, "*.pdf");
            GdiPrintingProtocol protocol = new GdiPrintingProtocol();
            protocol.PrinterName = "PosPrinter";
            // A Windows Forms timer ticks on this thread's message loop. It therefore runs while
            // Print waits in the dialog, and answers it by setting DialogResult on every visible
            // form.
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer())
            {
                timer.Interval = 200;
                timer.Tick += delegate
                {
                    foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToList())
                    {
                        dialog.DialogResult = answer;
                    }
                };
                timer.Start();
                PrinterDevice printer = new PrinterDevice(protocol);
                printer.AppendLine("GDI receipt");
                printer.Append("Total 7.25");
                printer.Print();
            }
            // A cancelled print should write nothing, and the 2 s wait gives a stray file time to
            // appear. After OK the first non-empty PDF is awaited, and 500 ms more let it be
            // finished.
            if (answer != DialogResult.OK)
            {
                Thread.Sleep(2000);
            }
            else
            {
                WaitFor(() => Directory.GetFiles(output, "*.pdf").Except(before).Any(f => new FileInfo(f).Length > 0));
                Thread.Sleep(500);
            }
            string text = "";
            foreach (string pdf in Directory.GetFiles(output, "*.pdf").Except(before))
            {
                // The output is read to its end before WaitForExit, so a full pipe can't block
                // pdftotext.
                Process pdftotext = Process.Start(new ProcessStartInfo("pdftotext", "\"" + pdf + "\" -") { UseShellExecute = false, RedirectStandardOutput = true });
                text += pdftotext.StandardOutput.ReadToEnd();
                pdftotext.WaitForExit();
            }
            return text;
        }

        [Fact]
        public void GdiPrintsTheReceiptOnceTheDialogIsConfirmed()
        {
            // Cancel runs first, so any file it wrote would show up here rather than in the OK
            // text.
            Assert.Equal("", PrintOnCups(DialogResult.Cancel));
            string text = PrintOnCups(DialogResult.OK);
            Assert.Contains("GDI receipt", text);
            Assert.Contains("Total 7.25", text);
        }

        [Fact]
        public async Task TcpSendsTheReceiptOverOneConnection()
        {
            // Port 0 lets the system pick a free port, which is read back below.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                Task<byte[]> received = Task.Run(() =>
                {
                    using (TcpClient client = listener.AcceptTcpClient())
                    using (MemoryStream data = new MemoryStream())
                    {
                        // CopyTo returns only when the sender closes, and only one connection is
                        // accepted. A match therefore shows the whole receipt went over a single
                        // connection.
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
                // Stop also ends a pending accept if the protocol never connected.
                listener.Stop();
            }
        }
    }
}
