using System;
using System.Windows.Forms;

namespace SolleTor.Garnet.WinForms
{
    /// <summary>
    /// The combo box cell of DataGridViewNumericComboBoxColumn, edited with a combo box that only
    /// accepts numeric input.
    /// </summary>
    public class DataGridViewNumericComboBoxCell : DataGridViewComboBoxCell
    {
        public override Type EditType
        {
            get
            {
                return typeof(DataGridViewNumericComboBoxEditingControl);
            }
        }
    }
}
