using System;
using System.Windows.Forms;

namespace SolleTor.Garnet.WinForms
{
    /// <summary>
    /// The cell that represent a number with formatting options.
    /// </summary>
    public class DataGridViewNumericCell : DataGridViewTextBoxCell
    {
        public override Type EditType
        {
            get
            {
                return typeof(DataGridViewNumericEditingControl);
            }
        }

        public override void InitializeEditingControl(int rowIndex, Object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);

            // The editing control is null when the cell is not in a grid or the grid is not
            // editing, and under Mono, which edits the cell with a text box of its own.
            DataGridViewNumericEditingControl dataGridViewNumericEditingControl = this.NumericEditingControl;
            if (dataGridViewNumericEditingControl == null)
            {
                return;
            }

            dataGridViewNumericEditingControl.DisplayButton = this.NumericColumn.DisplayButton;
            // A border is drawn only when the button is shown.
            dataGridViewNumericEditingControl.BorderStyle = this.NumericColumn.DisplayButton ? BorderStyle.FixedSingle : BorderStyle.None;

            // We set the event after set DisplayButton to avoid fire this event
            // when we set the initial value.
            if (!dataGridViewNumericEditingControl.IsInitialized)
            {
                dataGridViewNumericEditingControl.ButtonClick += new EventHandler(this.NumericColumn.NumericEditingControl_ButtonClick);
            }
        }

        public override void DetachEditingControl()
        {
            // The grid hands one editing control to the cells of every numeric column, so the
            // button is unhooked from this column before another column's cell hooks it.
            DataGridViewNumericEditingControl dataGridViewNumericEditingControl = this.NumericEditingControl;
            if (dataGridViewNumericEditingControl != null)
            {
                dataGridViewNumericEditingControl.ButtonClick -= new EventHandler(this.NumericColumn.NumericEditingControl_ButtonClick);
            }
            base.DetachEditingControl();
        }

        private DataGridViewNumericEditingControl NumericEditingControl
        {
            get
            {
                if (this.DataGridView != null && this.DataGridView.EditingControl != null)
                {
                    return this.DataGridView.EditingControl as DataGridViewNumericEditingControl;
                }
                return null;
            }
        }

        private DataGridViewNumericColumn NumericColumn
        {
            get
            {
                if (this.DataGridView != null)
                {
                    // Returns null when this cell is placed in a column that is not a
                    // DataGridViewNumericColumn.
                    return this.DataGridView.Columns[this.ColumnIndex] as DataGridViewNumericColumn;
                }
                return null;
            }
        }
    }
}
