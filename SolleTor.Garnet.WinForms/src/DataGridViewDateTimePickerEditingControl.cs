using System;
using System.Windows.Forms;

namespace SolleTor.Garnet.WinForms
{
    /// <summary>
    /// The date picker that edits a DataGridViewDateTimePickerCell: it shows the cell's date in the
    /// cell's format and tells the grid when the user changes it.
    /// </summary>
    internal class DataGridViewDateTimePickerEditingControl : DateTimePicker, IDataGridViewEditingControl
    {
        private DataGridView m_dataGridView;
        private bool m_valueChanged;
        private int m_rowIndex;

        public DataGridView EditingControlDataGridView
        {
            get { return m_dataGridView; }
            set { m_dataGridView = value; }
        }

        public object EditingControlFormattedValue
        {
            get { return this.Value.ToString(this.CustomFormat); }
            set { this.Value = DateTime.Parse((string)value); }
        }

        public int EditingControlRowIndex
        {
            get { return m_rowIndex; }
            set { m_rowIndex = value; }
        }

        public bool EditingControlValueChanged
        {
            get { return m_valueChanged; }
            set { m_valueChanged = value; }
        }

        public Cursor EditingPanelCursor
        {
            get { return base.Cursor; }
        }

        public bool RepositionEditingControlOnValueChange
        {
            get { return false; }
        }

        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            this.Font = dataGridViewCellStyle.Font;
            this.CalendarForeColor = dataGridViewCellStyle.ForeColor;
            this.CalendarMonthBackground = dataGridViewCellStyle.BackColor;
            // The custom pattern takes effect when Format is set to Custom.
            this.CustomFormat = dataGridViewCellStyle.Format;
            this.Format = DateTimePickerFormat.Custom;
        }

        public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
        {
            // The picker keeps the keys that move within the date; the grid gets the others.
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Left:
                case Keys.Up:
                case Keys.Down:
                case Keys.Right:
                case Keys.Home:
                case Keys.End:
                case Keys.PageDown:
                case Keys.PageUp:
                    return true;
                default:
                    return !dataGridViewWantsInputKey;
            }
        }

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return this.EditingControlFormattedValue;
        }

        public void PrepareEditingControlForEdit(bool selectAll)
        {
        }

        protected override void OnValueChanged(EventArgs eventargs)
        {
            // Marks the cell dirty so the grid commits the new date when the edit ends.
            m_valueChanged = true;
            if (m_dataGridView != null)
            {
                m_dataGridView.NotifyCurrentCellDirty(true);
            }
            base.OnValueChanged(eventargs);
        }
    }
}
