using System;
using System.Collections.Generic;
using System.Text;

namespace PririTor.PosDevices
{
    /// <summary>
    /// Encapsulates a printer device.
    /// </summary>
    public class PrinterDevice
    {
        private string m_encodingName;
        
        #region Control codes
        
        private const int EmphasizeOn = 0;
        private const int EmphasizeOff = 1;
        private const int UnderlineOn = 2;
        private const int UnderlineOff = 3;

        private const int CommandSet = 0;
        private const int CutPaper = 1;
        private const int OpenDrawer = 2;

        private static readonly SortedDictionary<string, string[]> g_formatingCommands;

        static PrinterDevice()
        {
            #region Format commands for the different printers

            g_formatingCommands = new SortedDictionary<string, string[]>();

            g_formatingCommands.Add("Text-only", new string[] { "", "", "", "" });

            g_formatingCommands.Add("ESC/POS", new string[] { "\x1B" + "E" + "\x01", "\x1B" + "E" + "\x00", "\x1B" + "-" + "\x01", "\x1B" + "-" + "\x00" });

            g_formatingCommands.Add("CBM", new string[] { "\x1B" + "E" + "\x01", "\x1B" + "E" + "\x00", "\x1B" + "-" + "\x01", "\x1B" + "-" + "\x00" });

            #endregion

            #region Add all supported printers to the printer dictionary

            g_supportedPrinters = new SortedDictionary<string, string[]>();

            g_supportedPrinters.Add("Text-only Generic Printer", new string[] { "Text-only", "", "" });
            g_supportedPrinters.Add("Axiohm A715", new string[] { "ESC/POS", "\x1B" + "i" + "m", "\x1B" + "p" + "\x00" + "0" + "û" });
            g_supportedPrinters.Add("Axiohm A715 (1)", new string[] { "ESC/POS", "\x1B" + "i" + "m", "\x1B" + "p" + "\x01" + "1" + "û" });
            g_supportedPrinters.Add("Axiohm A756", new string[] { "ESC/POS", "\x1B" + "i" + "m", "\x1B" + "p" + "\x00" + "0" + "û" });
            g_supportedPrinters.Add("Axiohm A756 (1)", new string[] { "ESC/POS", "\x1B" + "i" + "m", "\x1B" + "p" + "\x01" + "1" + "û" });
            g_supportedPrinters.Add("Axiohm A794", new string[] { "ESC/POS", "\x1B" + "i" + "m", "\x1B" + "p" + "\x00" + "0" + "û" });
            g_supportedPrinters.Add("Axiohm A794 (1)", new string[] { "ESC/POS", "\x1B" + "i" + "m", "\x1B" + "p" + "\x01" + "1" + "û" });
            g_supportedPrinters.Add("Citizen CBM-210", new string[] { "CBM", "\x00", "\x07" });
            g_supportedPrinters.Add("Citizen CBM-220", new string[] { "CBM", "\x00", "\x07" });
            g_supportedPrinters.Add("Citizen CBM-230", new string[] { "ESC/POS", "\x00", "\x1B" + "p" + "\x00" + "2" + "ú" });
            g_supportedPrinters.Add("Citizen CBM-231", new string[] { "ESC/POS", "\x1B" + "i", "\x1B" + "p" + "\x00" + "2" + "ú" });
            g_supportedPrinters.Add("Citizen CBM-232", new string[] { "ESC/POS", "\x00", "\x1B" + "p" + "\x00" + "2" + "ú" });
            g_supportedPrinters.Add("Citizen CBM-233", new string[] { "ESC/POS", "\x1B" + "i", "\x1B" + "p" + "\x00" + "2" + "ú" });
            g_supportedPrinters.Add("Citizen CBM-253", new string[] { "ESC/POS", "\x1B" + "i", "\x1B" + "p" + "\x00" + "2" + "ú" });
            g_supportedPrinters.Add("Citizen CBM-262", new string[] { "ESC/POS", "\x1B" + "i", "\x1B" + "p" + "\x00" + "2" + "ú" });
            g_supportedPrinters.Add("Citizen CBM-291", new string[] { "ESC/POS", "\x1B" + "i", "\x00" });
            g_supportedPrinters.Add("Citizen CBM-293", new string[] { "ESC/POS", "\x1B" + "i", "\x00" });
            g_supportedPrinters.Add("Citizen CBM-1000", new string[] { "ESC/POS", "\x00", "\x1B" + "p" + "\x00" + "2" + "ú" });
            g_supportedPrinters.Add("Citizen iDP-460", new string[] { "CBM", "\x00", "\x07" });
            g_supportedPrinters.Add("Citizen iDP-3210", new string[] { "ESC/POS", "\x1B" + "i", "\x1B" + "p" + "\x00" + "2" + "ú" });
            g_supportedPrinters.Add("Citizen iDP-3240", new string[] { "ESC/POS", "\x00", "\x1B" + "p" + "\x00" + "2" + "ú" });
            g_supportedPrinters.Add("Citizen iDP-3310", new string[] { "ESC/POS", "\x00", "\x07" });
            g_supportedPrinters.Add("Citizen iDP-3310 (1)", new string[] { "ESC/POS", "\x00", "\x07\x1B" });
            g_supportedPrinters.Add("Citizen iDP-3410", new string[] { "ESC/POS", "\x00", "\x07" });
            g_supportedPrinters.Add("Citizen iDP-3410 (1)", new string[] { "ESC/POS", "\x00", "\x07\x1B" });
            g_supportedPrinters.Add("Citizen iDP-3420", new string[] { "ESC/POS", "\x00", "\x07" });
            g_supportedPrinters.Add("Citizen iDP-3420 (1)", new string[] { "ESC/POS", "\x00", "\x07\x1B" });
            g_supportedPrinters.Add("Citizen iDP-3421", new string[] { "ESC/POS", "\x00", "\x07" });
            g_supportedPrinters.Add("Citizen iDP-3421 (1)", new string[] { "ESC/POS", "\x00", "\x07\x1B" });
            g_supportedPrinters.Add("Citizen iDP-3423", new string[] { "ESC/POS", "\x00", "\x07" });
            g_supportedPrinters.Add("Citizen iDP-3423 (1)", new string[] { "ESC/POS", "\x00", "\x07\x1B" });
            g_supportedPrinters.Add("Citizen iDP-3530", new string[] { "ESC/POS", "\x00", "\x07" });
            g_supportedPrinters.Add("Citizen iDP-3530 (1)", new string[] { "ESC/POS", "\x00", "\x07\x1B" });
            g_supportedPrinters.Add("Citizen iDP-3535", new string[] { "ESC/POS", "\x00", "\x07" });
            g_supportedPrinters.Add("Citizen iDP-3535 (1)", new string[] { "ESC/POS", "\x00", "\x07\x1B" });
            g_supportedPrinters.Add("Citizen iDP-3540", new string[] { "ESC/POS", "\x00", "\x07" });
            g_supportedPrinters.Add("Citizen iDP-3540 (1)", new string[] { "ESC/POS", "\x00", "\x07\x1B" });
            g_supportedPrinters.Add("Citizen iDP-3541", new string[] { "ESC/POS", "\x00", "\x07" });
            g_supportedPrinters.Add("Citizen iDP-3541 (1)", new string[] { "ESC/POS", "\x00", "\x07\x1B" });
            g_supportedPrinters.Add("Citizen iDP-3545", new string[] { "ESC/POS", "\x00", "\x07" });
            g_supportedPrinters.Add("Citizen iDP-3545 (1)", new string[] { "ESC/POS", "\x00", "\x07\x1B" });
            g_supportedPrinters.Add("Citizen iDP-3546", new string[] { "ESC/POS", "\x00", "\x07" });
            g_supportedPrinters.Add("Citizen iDP-3546 (1)", new string[] { "ESC/POS", "\x00", "\x07\x1B" });
            g_supportedPrinters.Add("Citizen iDP-3550", new string[] { "ESC/POS", "\x00", "\x07" });
            g_supportedPrinters.Add("Citizen iDP-3550 (1)", new string[] { "ESC/POS", "\x00", "\x07\x1B" });
            g_supportedPrinters.Add("Citizen iDP-3551", new string[] { "ESC/POS", "\x00", "\x07" });
            g_supportedPrinters.Add("Citizen iDP-3551 (1)", new string[] { "ESC/POS", "\x00", "\x07\x1B" });
            g_supportedPrinters.Add("Citizen CBM-1000 (1)", new string[] { "ESC/POS", "\x00", "\x1B" + "p" + "\x00" + "2" + "ú" });
            g_supportedPrinters.Add("Citizen CBM-1000 II", new string[] { "ESC/POS", "\x00", "\x1B" + "p" + "\x00" + "2" + "ú" });
            g_supportedPrinters.Add("Citizen PPU-231", new string[] { "ESC/POS", "\x1B" + "i", "\x00" });
            g_supportedPrinters.Add("Epson Generic", new string[] { "ESC/POS", "\x00", "\x1B" + "p" + "0" + "7y" });
            g_supportedPrinters.Add("Epson M51PD", new string[] { "ESC/POS", "\x00", "\x1B" + "p" + "\x00" + "\x19" + "ú" });
            g_supportedPrinters.Add("Epson TM-L60II", new string[] { "ESC/POS", "\x00", "\x1B" + "F" + "\x00" + "22" });
            g_supportedPrinters.Add("Epson TM-T60", new string[] { "ESC/POS", "\x00", "\x1B" + "p" + " " + "\x19" });
            g_supportedPrinters.Add("Epson TM-T80P", new string[] { "ESC/POS", "\x00", "\x1B" + "p" + "\x00" + "\x19" + "ú" });
            g_supportedPrinters.Add("Epson T88iiiTM-U200D", new string[] { "ESC/POS", "\x1B" + "m", "\x1B" + "p" + "\x00" + "\x19" + "ú" });
            g_supportedPrinters.Add("Epson T88iiiPTM-U200D", new string[] { "ESC/POS", "\x1B" + "m", "\x1B" + "p" + "\x00" + "@" + "ð" });
            g_supportedPrinters.Add("Epson M188D", new string[] { "ESC/POS", "\x1B" + "p" + "\x00" + "\x05" + "ú", "\x1B" + "p" + "0" + "7y" });
            g_supportedPrinters.Add("Epson M192C", new string[] { "ESC/POS", "\x1B" + "m", "\x1B" + "p" + "0" + "7y" });
            g_supportedPrinters.Add("Epson TM-U200", new string[] { "ESC/POS", "\x00", "\x1B" + "p" + "\x00" + "\x19" + "ú" + "p" + "\x00" + "@" + "ð" });
            g_supportedPrinters.Add("Epson TM-U200B", new string[] { "ESC/POS", "\x00", "\x1B" + "p" + "0" + "\x19" + "ú" });
            g_supportedPrinters.Add("Epson TM-U200D", new string[] { "ESC/POS", "\x00", "\x1B" + "p" + "\x00" + "@" + "ð" });
            g_supportedPrinters.Add("Epson TM-U210PDTM-U210D", new string[] { "ESC/POS", "\x1B" + "p" + "\x00" + "K" + "ú", "\x1B" + "p" + "\x00" + "\x19" + "ú" });
            g_supportedPrinters.Add("Epson TM-U220A", new string[] { "ESC/POS", "\x1B" + "p" + "\x00" + "K" + "ú", "\x1B" + "p" + "\x00" + "\x19" + "ú" });
            g_supportedPrinters.Add("Epson TM-U220PD", new string[] { "ESC/POS", "\r\n" + "\r\n" + "\r\n" + "\r\n" + "\r\n" + "\x1B" + "p" + "\x00" + "K" + "ú", "\x1B" + "p" + "\x00" + "\x19" + "ú" });
            g_supportedPrinters.Add("Epson TM-U295", new string[] { "ESC/POS", "\x00", "\x1B" + "p" + "0" + "7y" });
            g_supportedPrinters.Add("Epson ADP 300", new string[] { "ESC/POS", "\x00", "\x1B" + "p" + "\x00" + "\x19" + "ú" });
            g_supportedPrinters.Add("Epson TM-300D", new string[] { "ESC/POS", "\x1B" + "i", "\x1B" + "p" + "\x00" + "\x19" + "ú" });
            g_supportedPrinters.Add("Epson TM-U950P", new string[] { "ESC/POS", "\x00", "\x1B" + "p" + "\x00" + "2" + "ú" });
            g_supportedPrinters.Add("Epson LX-300+", new string[] { "ESC/POS", "\x00", "\x1B" + "p" + "\x00" + "\x19" + "ú" });
            g_supportedPrinters.Add("Epson LX-300+ (1)", new string[] { "ESC/POS", "\x00", "\x1B" + "p" + "0" + "7y" });
            g_supportedPrinters.Add("Epson TM-U300PD", new string[] { "ESC/POS", "\x00", "\x1B" + "p" + "\x00" + "\x19" + "ú" });
            g_supportedPrinters.Add("Epson TM-U325D", new string[] { "ESC/POS", "\x00", "\x1B" + "p" + "\x00" + "\x19" + "ú" });
            g_supportedPrinters.Add("Epson TM-U375", new string[] { "ESC/POS", "\x00", "\x1B" + "p" + "\x00" + "\x19" + "ú" });
            g_supportedPrinters.Add("Epson M665A", new string[] { "ESC/POS", "\x00", "\x1B" + "p" + "0" + "7y" });
            g_supportedPrinters.Add("Epson TM-T883P", new string[] { "ESC/POS", "\x1B" + "m", "\x1B" + "p" + "\x00" + "2" + "ú" });
            g_supportedPrinters.Add("Epson TM-U950P (1)", new string[] { "ESC/POS", "\x00", "\x1B" + "p" + "\x00" + "2" + "ú" });
            g_supportedPrinters.Add("Epson TM-H5000II", new string[] { "ESC/POS", "\x00", "\x1B" + "q" + "\x00" + "\x19" + "ú" + "\x19" + "÷" });
            g_supportedPrinters.Add("Epson TM-H6000", new string[] { "ESC/POS", "\x00", "\x1B" + "p" + "0" + "7y" });
            g_supportedPrinters.Add("IBM 4610", new string[] { "ESC/POS", "\x00", "\x07" });
            g_supportedPrinters.Add("IBM 4610 (1)", new string[] { "ESC/POS", "\x02" + "\x0C", "\x1B" + "p" + "\x00" + "2" + "ú" });
            g_supportedPrinters.Add("Ithaca PcOS 51", new string[] { "ESC/POS", "\x00", "\x1B" + "p" + "\x00" + "\x19" + "ú" });
            g_supportedPrinters.Add("Ithaca PcOS 52", new string[] { "ESC/POS", "\x00", "\x1B" + "p" + "\x00" + "\x19" + "ú" });
            g_supportedPrinters.Add("Ithaca POSjet", new string[] { "ESC/POS", "\x00", "\x1B" + "p" + "\x00" + "\x19" + "ú" });
            g_supportedPrinters.Add("Ithaca 80 PLUS", new string[] { "ESC/POS", "\x1B" + "v", "\x1B" + "x" + "\x01" });
            g_supportedPrinters.Add("Ithaca SERIES 90", new string[] { "ESC/POS", "\x00", "\x1B" + "x" + "\x01" });
            g_supportedPrinters.Add("Ithaca 150", new string[] { "ESC/POS", "\x00", "\x1B" + "x" + "\x01" });
            g_supportedPrinters.Add("POS-X XR-200", new string[] { "ESC/POS", "\x1B" + "i", "\x1B" + "p" + "\x00" + "\x19" + "ú" });
            g_supportedPrinters.Add("POS-X XR-500", new string[] { "ESC/POS", "\x1B" + "i", "\x1B" + "p" + "\x00" + "\x19" + "ú" });
            g_supportedPrinters.Add("Posiflex AURA 5600", new string[] { "ESC/POS", "\x00", "\x1B" + "p" + "\x00" + "\x19" + "ú" });
            g_supportedPrinters.Add("Samsung BIXOLON SRP-275APG", new string[] { "ESC/POS", "\x1D" + "VB" + "\x00", "\x1B" + "p" + "0" + "7y" });
            g_supportedPrinters.Add("Samsung SRP 270", new string[] { "ESC/POS", "\x00", "\x1B" + "p" + "\x00" + "\x19" + "ú" + "p" + "\x00" + "<" + "ð" });
            g_supportedPrinters.Add("Samsung SRP 270 (1)", new string[] { "ESC/POS", "\x1B" + "m" + "\x00" + "\x19" + "ú", "\x1B" + "p" + "0" + "7y" });
            g_supportedPrinters.Add("Samsung SRP 270A", new string[] { "ESC/POS", "\x00", "\x1B" + "p" + "\x00" + "@" + "ð" });
            g_supportedPrinters.Add("Samsung SRP 350", new string[] { "ESC/POS", "\x00", "\x1B" + "n" + "\x00" + "\x19" + "ú" });
            g_supportedPrinters.Add("Star Generic", new string[] { "ESC/POS", "\x00", "\x1B" + "\x07" + "\x0B" + "7" + "\x07" });
            g_supportedPrinters.Add("Star SP212", new string[] { "ESC/POS", "\x00", "\x1B" + "\x07" + "\x0B" + "7" + "\x07" });
            g_supportedPrinters.Add("Star TSP200", new string[] { "ESC/POS", "\x1B" + "d" + "0", "\x1B" + "\x07" + "\x0B" + "7" + "\x07" });
            g_supportedPrinters.Add("Star SP500", new string[] { "ESC/POS", "\x1B" + "d" + "0", "" });
            g_supportedPrinters.Add("Star TSP-600", new string[] { "ESC/POS", "\x1B" + "d" + "3", "" });
            g_supportedPrinters.Add("Star TSP-700", new string[] { "ESC/POS", "\x1B" + "d" + "3", "\x1B" + "\x07" + "\x0B" + "7" + "\x07" });
            g_supportedPrinters.Add("Star SP2000", new string[] { "ESC/POS", "\x1B" + "d" + "0", "\x1B" + "z" + "1" + "\x07" });
            g_supportedPrinters.Add("TEC RKP300", new string[] { "ESC/POS", "\x1B" + "i", "\x1B" + "p" + "\x00" + "d" + "ú" });
            g_supportedPrinters.Add("TEC TRST-53", new string[] { "ESC/POS", "\x1B" + "i", "\x1B" + "p" + "\x00" + "d" + "ú" });
            g_supportedPrinters.Add("Toshiba SX2100", new string[] { "ESC/POS", "\x00", "\x1B" + "p" + " " + "7" + "ÿ" });
            g_supportedPrinters.Add("TOSHIBA TEC DRJST-51", new string[] { "ESC/POS", "\x1B" + "i", "\x1B" + "p" + "\x00" + "d" + "ú" });
            g_supportedPrinters.Add("Unisys EF4272", new string[] { "ESC/POS", "\x00", "\x1B" + "p" + "\x00" + "d" + "ú" });
            g_supportedPrinters.Add("WESTREX 4200", new string[] { "ESC/POS", "\x14", "\x07" });

            #endregion
        }

        /// <summary>
        /// Gets all the type names of the supported printers.
        /// </summary>
        /// <value>
        /// A list of all the supported printers.
        /// </value>
        public static ICollection<string> SupportedPrinters
        {
            get { return g_supportedPrinters.Keys; }
        }

        /// <summary>
        /// Gets all the encodings supported.
        /// </summary>
        /// <value>
        /// The collection of supported encodings.
        /// </value>
        public static ICollection<string> SupportedEncodings
        {
            get
            {
                List<string> supported = new List<string>();

                // Add the most common encodings
                supported.Add("IBM437");
                supported.Add("IBM850");

                // Add all the supported encodings
                EncodingInfo[] basicInfo = Encoding.GetEncodings();
                Array.Sort(basicInfo, delegate(EncodingInfo x, EncodingInfo y)
                {
                    return string.Compare(x.Name.ToUpperInvariant(), y.Name.ToUpperInvariant());
                });
                foreach (EncodingInfo ei in basicInfo)
                {
                    string encodingName = ei.Name.ToUpperInvariant();
                    if ("IBM437" != encodingName &&
                        "IBM850" != encodingName)
                    {
                        supported.Add(encodingName);
                    }
                }

                return supported;
            }
        }

        #endregion

        #region Text Buffer

        private readonly StringBuilder m_buffer;
        private readonly IPrintingProtocol m_printingProtocol;
        private readonly string[] m_formatingCommands;
        private readonly string[] m_advancedCommands;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="PririTor.PosDevices.PrinterDevice"/> class.
        /// </summary>
        public PrinterDevice()
            : this(new StringPrintingProtocol(), "Text-only Generic Printer")
        {
            // Uses the String printing protocol for debugging purposes.
        }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="PririTor.PosDevices.PrinterDevice"/> class.
        /// </summary>
        /// <param name="printingProtocol">The printing protocol.</param>
        public PrinterDevice(IPrintingProtocol printingProtocol)
            : this(printingProtocol, "Text-only Generic Printer")
        {
        }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="PririTor.PosDevices.PrinterDevice"/> class.
        /// </summary>
        /// <param name="printingProtocol">The printing protocol.</param>
        /// <param name="printerName">Name of the printer to use.</param>
        public PrinterDevice(IPrintingProtocol printingProtocol, string printerName)
        {
            if (!g_supportedPrinters.ContainsKey(printerName))
            {
                throw new ArgumentException("Printer " + printerName + " is not supported.");
            }
            else
            {
                m_encodingName = Encoding.Default.HeaderName;
                m_buffer = new StringBuilder();
                m_printingProtocol = printingProtocol;
                m_advancedCommands = g_supportedPrinters[printerName];
                m_formatingCommands = g_formatingCommands[m_advancedCommands[CommandSet]];
            }
        }

        #endregion

        /// <summary>
        /// Gets or sets the name of the encoding.
        /// </summary>
        /// <value>The name of the encoding.</value>
        public string EncodingName
        {
            get
            {
                return m_encodingName;
            }
            set
            {
                m_encodingName = value;
            }
        }

        /// <summary>
        /// Returns the type name of the printer device.
        /// </summary>
        [CoverageExclude]
        public override string ToString()
        {
            return GetType().Name + ": " + m_printingProtocol.ToString();
        }

        /// <summary>
        /// Clears the print buffer.
        /// </summary>
        public void Clear()
        {
            m_buffer.Length = 0;
        }

        /// <summary>
        /// Gets the print buffer.
        /// </summary>
        public string GetBuffer()
        {
            return m_buffer.ToString();
        }

        /// <summary>
        /// Appends the specified value to the printing buffer.
        /// </summary>
        /// <param name="value">The value.</param>
        public void Append(string value)
        {
            m_buffer.Append(value);
        }

        /// <summary>
        /// Appends the format.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="arg0">The arg0.</param>
        public void AppendFormat(string format, object arg0)
        {
            m_buffer.AppendFormat(format, arg0);
        }

        /// <summary>
        /// Appends the format.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="arg0">The arg0.</param>
        /// <param name="arg1">The arg1.</param>
        public void AppendFormat(string format, object arg0, object arg1)
        {
            m_buffer.AppendFormat(format, arg0, arg1);
        }

        /// <summary>
        /// Appends the format.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="arg0">The arg0.</param>
        /// <param name="arg1">The arg1.</param>
        /// <param name="arg2">The arg2.</param>
        public void AppendFormat(string format, object arg0, object arg1, object arg2)
        {
            m_buffer.AppendFormat(format, arg0, arg1, arg2);
        }

        /// <summary>
        /// Appends the format.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="args">The arguments.</param>
        public void AppendFormat(string format, params object[] args)
        {
            m_buffer.AppendFormat(format, args);
        }

        /// <summary>
        /// Appends the carriage return/line feed characters to the current 
        /// end of the printing buffer.
        /// </summary>
        public void AppendLine()
        {
            m_buffer.AppendLine();
        }

        /// <summary>
        /// Appends the specified value to the current printing buffer, followed by
        /// the carriage return/line feed characters.
        /// </summary>
        /// <param name="value">The value.</param>
        public void AppendLine(string value)
        {
            m_buffer.AppendLine(value);
        }

        /// <summary>
        /// Appends the emphasize on action code.
        /// </summary>
        public void AppendEmphasizeOn()
        {
            m_buffer.Append(m_formatingCommands[EmphasizeOn]);
        }

        /// <summary>
        /// Appends the emphasize off action code.
        /// </summary>
        public void AppendEmphasizeOff()
        {
            m_buffer.Append(m_formatingCommands[EmphasizeOff]);
        }

        /// <summary>
        /// Appends the underline on action code.
        /// </summary>
        public void AppendUnderlineOn()
        {
            m_buffer.Append(m_formatingCommands[UnderlineOn]);
        }

        /// <summary>
        /// Appends the underline off action code.
        /// </summary>
        public void AppendUnderlineOff()
        {
            m_buffer.Append(m_formatingCommands[UnderlineOff]);
        }

        /// <summary>
        /// Appends the cut paper action code.
        /// </summary>
        public void AppendCutPaper()
        {
            m_buffer.Append(m_advancedCommands[CutPaper]);
        }

        /// <summary>
        /// Appends the open drawer action code.
        /// </summary>
        public void AppendOpenDrawer()
        {
            m_buffer.Append(m_advancedCommands[OpenDrawer]);
        }

        /// <summary>
        /// Appends a string <paramref name="str"/> repeated filling
        /// a fixed line width <paramref name="width"/>.
        /// </summary>
        /// <param name="str">The string to be repeated.</param>
        /// <param name="width">The width of the line to be filled.</param>
        public void AppendRepeat(string str, int width)
        {
            for (int i = 0, len = width / str.Length; i < len; i++)
            {
                m_buffer.Append(str);
            }
        }

        /// <summary>
        /// Appends a whole line made from repeating the given string <paramref name="str"/>.
        /// </summary>
        /// <param name="str">The string to be repeated.</param>
        /// <param name="width">The width of the line to be filled.</param>
        public void AppendRepeatLine(string str, int width)
        {
            AppendRepeat(str, width);
            m_buffer.AppendLine();
        }

        /// <summary>
        /// Appends the given string <paramref name="str"/> aligned to the left.
        /// </summary>
        /// <param name="str">The string to be appended.</param>
        /// <param name="width">The width of the column that will fill.</param>
        public void AppendLeft(string str, int width)
        {
            if (str.Length < width)
            {
                // Pad with spaces on the right
                m_buffer.Append(str.PadRight(width));
            }
            else
            {
                // Truncate text
                m_buffer.Append(str.Substring(0, width));
            }
        }

        /// <summary>
        /// Appends the given string <paramref name="str"/> aligned to the left
        /// in a complete line.
        /// </summary>
        /// <param name="str">The string to be appended.</param>
        /// <param name="width">The width of the column that will fill.</param>
        public void AppendLeftLine(string str, int width)
        {
            AppendLeft(str, width);
            m_buffer.AppendLine();
        }

        /// <summary>
        /// Appends the given string <paramref name="str"/> aligned to the right.
        /// </summary>
        /// <param name="str">The string to be appended.</param>
        /// <param name="width">The width of the column that will fill.</param>
        public void AppendRight(string str, int width)
        {
            if (str.Length < width)
            {
                // Pad with spaces on the left
                m_buffer.Append(str.PadLeft(width));
            }
            else
            {
                // Truncate text
                m_buffer.Append(str.Substring(0, width));
            }
        }

        /// <summary>
        /// Appends the given string <paramref name="str"/> aligned to the right
        /// in a complete line.
        /// </summary>
        /// <param name="str">The string to be appended.</param>
        /// <param name="width">The width of the column that will fill.</param>
        public void AppendRightLine(string str, int width)
        {
            AppendRight(str, width);
            m_buffer.AppendLine();
        }

        /// <summary>
        /// Appends the given string <paramref name="str"/> centered.
        /// </summary>
        /// <param name="str">The string to be appended.</param>
        /// <param name="width">The width of the column that will fill.</param>
        public void AppendCenter(string str, int width)
        {
            if (str.Length < width)
            {
                // Pad with spaces on both sides
                int paddedWidth = (width - str.Length) / 2 + str.Length;
                m_buffer.Append(str.PadRight(paddedWidth).PadLeft(width));
            }
            else
            {
                // Truncate text
                m_buffer.Append(str.Substring(0, width));
            }
        }

        /// <summary>
        /// Appends the given string <paramref name="str"/> centered in a
        /// complete line.
        /// </summary>
        /// <param name="str">The string to be appended.</param>
        /// <param name="width">The width of the column that will fill.</param>
        public void AppendCenterLine(string str, int width)
        {
            AppendCenter(str, width);
            m_buffer.AppendLine();
        }

        /// <summary>
        /// Appends the given string <paramref name="str"/> wrapped in a column of
        /// given width <paramref name="width"/>.
        /// </summary>
        /// <param name="str">The string to be appended.</param>
        /// <param name="width">The width of the column that will fill.</param>
        public void AppendWrap(string str, int width)
        {
            int noChars;
            for (int i = 0; i < str.Length; )
            {
                noChars = width;
                if (i + noChars > str.Length)
                {
                    noChars = str.Length - i;
                }
                else
                {
                    int idx = str.LastIndexOf(" ",i+noChars) - i;
                    if (idx > 0)
                    {
                        noChars = idx + 1;
                    }
                }
                // A space just past the width ends the line but is not printed, so the line fits.
                m_buffer.AppendLine(str.Substring(i, Math.Min(noChars, width)));
                i += noChars;
            }
        }

        /// <summary>
        /// Appends the given string <paramref name="str"/> wrapped in a column of
        /// given width <paramref name="width"/> centered.
        /// </summary>
        /// <param name="str">The string to be appended.</param>
        /// <param name="width">The width of the column that will fill.</param>
        public void AppendWrapCenter(string str, int width)
        {
            int noChars;
            for (int i = 0; i < str.Length; )
            {
                noChars = width;
                if (i + noChars > str.Length)
                {
                    noChars = str.Length - i;
                }
                else
                {
                    int idx = str.LastIndexOf(" ", i + noChars) - i;
                    if (idx > 0)
                    {
                        noChars = idx + 1;
                    }
                }
                AppendCenterLine(str.Substring(i, noChars),width);
                i += noChars;
            }
        }

        /// <summary>
        /// Sends the printing buffer to the printer
        /// </summary>
        public void Print()
        {
            // Makes sure the buffer ends with a line break before printing
            string buff = m_buffer.ToString();
            if (!buff.EndsWith(Environment.NewLine))
            {
                //...this is needed by some printers
                m_buffer.AppendLine();
                // update buffer
                buff = m_buffer.ToString();
            }

            byte[] bytes = Encoding.GetEncoding(m_encodingName).GetBytes(buff);
            m_printingProtocol.Print(bytes, m_encodingName);
        }

        #region Arrays with Printers / Commands / Formatting STANDARD

        private static readonly SortedDictionary<string, string[]> g_supportedPrinters;

        #endregion

        #endregion
    }
}
