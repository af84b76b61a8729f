/*
 * Captures print output as text instead of sending it anywhere.
 */
using System.Text;
namespace PririTor.PosDevices {
	public class StringPrintingProtocol : IPrintingProtocol {

		private string m_text;
		
		public string Text {
			get { return m_text; }
			set { m_text = value; }
		}

		public void Clear () {
			m_text = "";
		}

		public void Print (byte[] buffer, string encodingName) {
			// Each call replaces the previous text rather than appending.
			m_text = Encoding.GetEncoding (encodingName).GetString (buffer);
		}
	}
}
