using System;
using System.Text;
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
            // Every line, the last included, ends with a break: Lines("a", "b") is "a", break,
            // "b", break.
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

            // "SHOP" centred in 10 gets 3 spaces on each side. "Tea" is padded to 6 and "1.50"
            // fills 4, making the second line, whose break comes from Print.
            Assert.Equal(Lines("   SHOP   ", "Tea   1.50"), protocol.Text);
            protocol.Clear();
            Assert.Equal("", protocol.Text);
        }

        [Fact]
        public void ComposesAnEscPosReceiptInTheChosenCodePage()
        {
            Assert.Contains("Axiohm A715", PrinterDevice.SupportedPrinters);
            // The order matters: IBM437 comes first and IBM850 second.
            Assert.Equal(new[] { "IBM437", "IBM850" }, new System.Collections.Generic.List<string>(PrinterDevice.SupportedEncodings).GetRange(0, 2));
            StringPrintingProtocol protocol = new StringPrintingProtocol();
            PrinterDevice printer = new PrinterDevice(protocol, "Axiohm A715");
            printer.EncodingName = "IBM437";

            printer.AppendEmphasizeOn();
            printer.AppendFormat("{0} x{1}", "Café", 2);
            printer.AppendEmphasizeOff();
            printer.AppendUnderlineOn();
            printer.AppendRepeatLine("=", 3);
            printer.AppendUnderlineOff();
            printer.AppendWrapCenter("one two", 5);
            printer.AppendCutPaper();
            printer.AppendOpenDrawer();
            printer.Print();

            // The codes appear exactly where their Append calls were made, and AppendFormat adds
            // no break. "one two" wraps at width 5 into "one" and "two", each centred with one
            // space on either side.
            Assert.Equal("\x1B" + "E\x01" + "Café x2\x1B" + "E\x00\x1B-\x01" + Lines("===") + "\x1B-\x00"
                + Lines(" one ", " two ") + "\x1Bim\x1Bp\x00" + "0û" + Environment.NewLine, protocol.Text);
        }

        [Fact]
        public void RefusesAnUnknownPrinter()
        {
            Assert.Throws<ArgumentException>(() => new PrinterDevice(new StringPrintingProtocol(), "No Such Printer"));
        }

        [Fact]
        public void TextOnlyPrintersGetNoFormatCodes()
        {
            PrinterDevice printer = new PrinterDevice(new StringPrintingProtocol(), "Text-only Generic Printer");

            printer.AppendEmphasizeOn();
            printer.AppendUnderlineOn();
            printer.AppendUnderlineOff();
            printer.AppendEmphasizeOff();
            printer.AppendCutPaper();
            printer.AppendOpenDrawer();

            // A text-only printer appends nothing at all for the format, cut and drawer calls.
            Assert.Equal("", printer.GetBuffer());
        }

        [Fact]
        public void AlignmentsPadShortTextAndTruncateLongText()
        {
            PrinterDevice printer = new PrinterDevice();

            printer.AppendLeft("ab", 4);
            printer.AppendRight("ab", 4);
            printer.AppendCenter("ab", 7);
            printer.AppendLeft("abcdef", 3);
            printer.AppendRight("abcdef", 3);
            printer.AppendCenter("abcdef", 3);
            printer.AppendRepeat("-=", 5);

            // The centre gives the odd space to the left.
            Assert.Equal("ab    ab   ab  abcabcabc-=-=", printer.GetBuffer());
        }

        [Fact]
        public void WrapBreaksAtTheLastSpaceOrAtTheWidth()
        {
            PrinterDevice printer = new PrinterDevice();

            printer.AppendWrap("the quick brown fox", 10);
            printer.AppendWrap("abcdefghijkl", 5);

            // The first line breaks after "quick" and keeps its trailing space. A word with no
            // space is cut every 5 characters.
            Assert.Equal(Lines("the quick ", "brown fox", "abcde", "fghij", "kl"), printer.GetBuffer());
        }

        [Fact]
        public void PrintEndsTheBufferWithOneLineBreak()
        {
            StringPrintingProtocol protocol = new StringPrintingProtocol();
            PrinterDevice printer = new PrinterDevice(protocol);

            printer.AppendLine("total");
            printer.Print();
            Assert.Equal(Lines("total"), protocol.Text);

            // Print adds a break only when the buffer lacks one, and the protocol's text holds
            // only the latest print.
            printer.Clear();
            printer.Append("end");
            printer.Print();
            Assert.Equal(Lines("end"), protocol.Text);
        }
    }
}
