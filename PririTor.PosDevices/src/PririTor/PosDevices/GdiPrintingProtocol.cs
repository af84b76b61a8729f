/*
 * Prints decoded text through the Windows GDI print pipeline, but only after the user confirms a
 * print dialog. Print decodes the buffer with the named encoding and registers a PrintPage
 * handler. The handler draws the string at the page's top-left corner in a 10-point FamilyName
 * font with TextColor. Print then presets the dialog to PrinterName and prints.
 */
using System.Text;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace PririTor.PosDevices {
	public class GdiPrintingProtocol : IPrintingProtocol {
		
		private string m_familyName = "Courier New";
    	private Brush m_textColor = Brushes.Black;
    	
		public string FamilyName {
			get { return m_familyName; }
			set { m_familyName = value; }
		}
		
		public Brush TextColor {
			get { return m_textColor; }
			set { m_textColor = value; }
		}
		
    	private string m_printerName = "";
    	public string PrinterName {
    		get { return m_printerName; }
    		set { m_printerName = value; }
    	}

    	[CoverageExclude]
    	public void Print (byte[] buffer, string encodingName) {
    		
    		// GetEncoding throws for an unknown encoding name, before any dialog appears.
    		string text = Encoding.GetEncoding (encodingName).GetString (buffer);
    		
    		PrintDocument document = new PrintDocument();
			
    		// Attach PrintPage event to an anonymous event handler delegate
    		document.PrintPage += (sender, e) => {
    			
    			Graphics graphics = e.Graphics;
				
    			using (Font font = new Font (m_familyName, 10)) {
    				// The whole text is drawn in one call on a single page; HasMorePages is never
    				// set, so text past the page edge is not carried over.
    				graphics.DrawString (text, font, m_textColor, 0, 0);
    			}
    		};
			
    		using (PrintDialog printDialog = new PrintDialog()) {
    			
    			printDialog.Document = document;
    			printDialog.PrinterSettings.PrinterName = m_printerName;
    			
    			// If the dialog is cancelled, nothing is printed.
    			if (DialogResult.OK == printDialog.ShowDialog()) {
					document.Print();
    			}
    		}
    	}
	}
}
