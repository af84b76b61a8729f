using System;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Threading;

namespace SolleTor.Garnet.WinForms
{
    /// <summary>
    /// Represents a textbox that only accepts numeric input
    /// and provides an elipsis button associated with the text box
    /// </summary>
    internal class DataGridViewNumericEditingControl : DataGridViewTextBoxEditingControl
    {
        private static readonly Regex g_nonNumericCharacters = new
            Regex(@"[^0-9" + Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator + @"]");

        internal event EventHandler ButtonClick;

        private Button m_bElipsis;
 
        /// <summary>
        /// Initializes a new instance of the DataGridViewNumericEditingControl class
        /// </summary>
        public DataGridViewNumericEditingControl()
        {
            // Creates the ellipsis button, so it must run before the button is added to Controls
            // and its Click is hooked.
            InitializeComponent();
            
            this.Padding = new System.Windows.Forms.Padding(1);

            this.TextChanged += new EventHandler(DataGridViewNumericEditingControl_TextChanged);

            // The button is docked right at 23 by 23 pixels inside the text box.
            this.Controls.Add(m_bElipsis);

            m_bElipsis.Click += new EventHandler(m_bElipsis_Click);
            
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
                // Text that comes out empty here is stored as "0" and selected, so the next digit
                // typed replaces it.
                string test = g_nonNumericCharacters.Replace(value, "");
 
                //Make sure we get a valid value and not an empty/null one.  
                // If we get a null/empty one, default to zero.  
                // Also, select all text so the zero gets replaced.
                if (String.IsNullOrEmpty(test))
                {
                    base.Text = "0";
                    this.SelectAll();
                }
                else
                {
                    base.Text = value;
                }
            }
        }
 
        /// <summary>
        /// Gets or sets whether or not the elipsis button is visible
        /// </summary>
        public bool DisplayButton
        {
            get { return m_bElipsis.Visible; }
            set { m_bElipsis.Visible = value; }
        }

        /// <summary>
        /// Gets whether a handler is attached to the ButtonClick event
        /// </summary>
        public bool IsInitialized
        {
            // Becomes true once any handler is attached and stays true while one remains attached.
            get { return ButtonClick != null; }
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
                // Only decimal digits, one separator and backspace get through. The minus sign is
                // blocked, so negatives cannot be typed.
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
 
        /// <summary>
        /// Defaults the text to zero when it is emptied
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGridViewNumericEditingControl_TextChanged(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(this.Text))
            {
                // Setting "0" raises TextChanged again, but the text is then no longer empty, so
                // this handler does not loop.
                this.Text = "0";
                this.SelectAll();
            }
        }

        /// <summary>
        /// Fires when the elipsis button is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_bElipsis_Click(object sender, EventArgs e)
        {
            if (ButtonClick != null)
                ButtonClick(sender, e);
        }

        private void InitializeComponent()
        {
            this.m_bElipsis = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_bElipsis
            // 
            this.m_bElipsis.Dock = System.Windows.Forms.DockStyle.Right;
            this.m_bElipsis.Location = new System.Drawing.Point(0, 0);
            this.m_bElipsis.Name = "m_bElipsis";
            this.m_bElipsis.Size = new System.Drawing.Size(23, 23);
            this.m_bElipsis.TabIndex = 0;
            this.m_bElipsis.Text = "...";
            this.m_bElipsis.UseVisualStyleBackColor = true;
            // 
            // DataGridViewNumericEditingControl
            // 
            this.ResumeLayout(false);

        }
    }
}
