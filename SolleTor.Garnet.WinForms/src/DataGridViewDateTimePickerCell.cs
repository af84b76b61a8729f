namespace SolleTor.Garnet.WinForms
{
	using System;
	using System.Windows.Forms;
	using System.Threading;
	
	/// <summary>
	/// Grid text cell whose value is a DateTime, shown in the current culture's short date
	/// pattern, which the grid also parses with, and edited with the date picker control.
	/// </summary>
	public class DataGridViewDateTimePickerCell : DataGridViewTextBoxCell {
		public DataGridViewDateTimePickerCell() : base() {
			this.Style.Format = Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortDatePattern;
		}
		
		public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle) {
			base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
			
			DataGridViewDateTimePickerEditingControl ctl = DataGridView.EditingControl as DataGridViewDateTimePickerEditingControl;
			
			// A cell with no date, such as a bound row's null or DBNull, starts at the default
			// date of a new row. Mono edits the cell with a text box of its own instead.
			if (ctl != null)
				ctl.Value = this.Value is DateTime ? (DateTime)this.Value : (DateTime)this.DefaultNewRowValue;
		}
		
		public override Type EditType {
			get {
				return typeof(DataGridViewDateTimePickerEditingControl);
			}
		}
		
		public override Type ValueType {
			get {
				return typeof(DateTime);
			}
		}
		
		public override object DefaultNewRowValue {
			get {
				return DateTime.Now;
			}
		}
	}
}
