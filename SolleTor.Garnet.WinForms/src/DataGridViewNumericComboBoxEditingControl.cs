using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace SolleTor.Garnet.WinForms
{
    /// <summary>
    /// Represents a combo box editing control that only accepts numeric input
    /// </summary>
    internal class DataGridViewNumericComboBoxEditingControl : DataGridViewComboBoxEditingControl, System.Windows.Forms.IDataGridViewEditingControl
    {
        /// <summary>
        /// Built once when the type is first used, so the decimal separator comes from the
        /// culture of that first thread; later culture changes do not affect it.
        /// </summary>
        private static readonly Regex g_nonNumericCharacters = new
            Regex( @"[^0-9" + Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator + "]");

        /// <summary>
        /// Initializes a new instance of the DataGridViewNumericComboBoxEditingControl class
        /// </summary>
        public DataGridViewNumericComboBoxEditingControl()
        {
        }
 
        /// <summary>
        /// Gets or sets a custom override for the EditingControl's Text property.  
        /// This is neccessary because Text value was not updating when the value changed.  
        /// By providing a custom implementation, we can make sure the value is updated.
        /// </summary>
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                // A value left empty by the pattern is replaced with "0", so the cell never shows
                // blank text through this setter.
                string test = g_nonNumericCharacters.Replace(value, "");
 
                //Make sure we get a valid value and not an empty/null one.  
                // If we get a null/empty one, default to zero.  
                // Also, select all text so the zero gets replaced.
                if (String.IsNullOrEmpty(test))
                {
                    base.Text = "0";
                    // Selecting the whole "0" lets the next digit typed replace it instead of
                    // appending to it.
                    this.SelectAll();
                }
                else
                {
                    base.Text = value;
                }
            }
        }
 
        /// <summary>
        /// Overrideden method: Ensures the value returned after calling 
        /// DataGridView.EditingControl.GetEditingControlFormattedValue
        /// is in the correct format that can be saved
        /// </summary>
        /// <param name="context">Specifies the context the value is being requested</param>
        /// <returns></returns>
        public override object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            // An empty editor is committed as "0" rather than an empty string, so the cell value
            // is never blank.
            if (String.IsNullOrEmpty(Text))
            {
                return "0";
            }
            else
            {
                return Text;
            }
        }

        
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Block additional decimals
            if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == e.KeyChar.ToString())
            {
                if (Text.Contains(Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator))
                {
                    e.Handled = true;
                }
                else
                {
                    base.OnKeyPress(e);
                }
                return;
            }

            // Allow backspace
            if ((char)Keys.Back == e.KeyChar)
            {
                base.OnKeyPress(e);
            }
            else
            {
                // Suppress any non-numeric inputs
                UnicodeCategory unicodeCategory = Char.GetUnicodeCategory(e.KeyChar);
                // DecimalDigitNumber also admits digits from other scripts. The minus sign, spaces
                // and letters are all rejected, so negative numbers cannot be typed.
                if (unicodeCategory == UnicodeCategory.DecimalDigitNumber)
                {
                    base.OnKeyPress(e);
                }
                else
                {
                    e.Handled = true;
                }
            }
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // DataGridViewNumericComboBoxEditingControl
            // 
            this.ResumeLayout(false);

        }
    }
}
