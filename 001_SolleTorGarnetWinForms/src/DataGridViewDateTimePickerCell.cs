namespace SolleTor.Garnet.WinForms
{
	using System;
	using System.Windows.Forms;
	using System.Threading;
	
	/// <summary>
	/// Grid text cell whose value is a DateTime, shown in the current UI culture's short date
	/// pattern and edited with the date picker control.
	/// </summary>
	public class DataGridViewDateTimePickerCell : DataGridViewTextBoxCell {
		public DataGridViewDateTimePickerCell() : base() {
			this.Style.Format = Thread.CurrentThread.CurrentUICulture.DateTimeFormat.ShortDatePattern;
		}
		
		public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle) {
			base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
			
			DataGridViewDateTimePickerEditingControl ctl = DataGridView.EditingControl as DataGridViewDateTimePickerEditingControl;
			
			// The cast throws if the cell value is null or not a DateTime, so every cell must
			// already hold a date.
			ctl.Value = (DateTime)this.Value;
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
