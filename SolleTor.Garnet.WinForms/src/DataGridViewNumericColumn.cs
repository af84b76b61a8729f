using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace SolleTor.Garnet.WinForms
{
    /// <summary>
    /// Represents a DataGridViewColumn that hosts NumericEditingControls (a numeric only textbox with an elipsis button)
    /// </summary>
    public class DataGridViewNumericColumn : DataGridViewColumn
    {
        private bool m_displayButton;

        /// <summary>
        /// Initializes a new instance of the DataGridViewNumericColumn class
        /// </summary>
        public DataGridViewNumericColumn()
            : base(new DataGridViewNumericCell())
        {
            
        }


        /// <summary>
        /// Casts the cell template to a DataGridViewNumericCell object
        /// </summary>
        public override DataGridViewCell CellTemplate
        {
            get { return base.CellTemplate; }
            set
            {
                // Ensure that the cell used for the template is a NumericCell.  
                if ((value != null) && !typeof(DataGridViewNumericCell).IsAssignableFrom(value.GetType()))
                {
                    throw new System.InvalidCastException("Must be a DataGridViewNumericCell");
                }
                else
                {
                    base.CellTemplate = value;
                }

            }
        }

        /// <summary>
        /// Gets or sets whether or not the ellipsis button is visible (not used for a ComboBox)
        /// </summary>
        [DefaultValue(false)]
        [Browsable(true)]
        public bool DisplayButton
        {
            // The value is only stored here; this class does not apply it.
            get { return m_displayButton; }
            set { m_displayButton = value; }
        }


        /// <summary>
        /// Occurs when the elipsis button is clicked. 
        /// </summary>
        [Browsable(true)]
        public event EventHandler ButtonClick;


        /// <summary>
        /// Ties the NumericEditingControlEx.ButtonClick events to 
        /// the DataGridView.EditingControl.ButtonClick event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void NumericEditingControl_ButtonClick(object sender, EventArgs e)
        {
            // Raises ButtonClick with the sender and arguments unchanged, so handlers get whatever
            // object raised the original click.
            if (ButtonClick != null)
            {
                ButtonClick(sender, e);
            }
        }
    }
}
