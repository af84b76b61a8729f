using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using System.Threading;

namespace SolleTor.Garnet.WinForms
{
    // We don't inherit DateTimePicker from UserControl because it does not use the specified values
    // in the control to initialize, only values set from code. It's the project 
    // behavior responsibility to set the datepickers controls.
    //
    // Some of the new feature here are the way you can set any format from the current culture.
    [DefaultEvent("ValueChanged"),
    DefaultProperty("Value"),
    DefaultBindingProperty("Value"),
    Designer("System.Windows.Forms.Design.DateTimePickerDesigner, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a"),
       ]
    [System.Runtime.InteropServices.ComVisible(true),
    System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDispatch),
    Obfuscation(Exclude = true)]
    public class DateTimePicker : System.Windows.Forms.DateTimePicker
    {
        public DateTimePicker()
        {
            // A single space is the default custom format because the base control cannot take a
            // null default.
            m_customFormat = " ";
            m_format = DateTimePickerFormat.Long;
            // The base control always runs in Custom mode, and the public Format only chooses
            // which pattern to use.
            base.CustomFormat = Thread.CurrentThread.CurrentUICulture.DateTimeFormat.LongDatePattern;
            base.Format = DateTimePickerFormat.Custom;
        }

        /// <summary>
        /// We set the default value for this item to " " (an space char) because the base classes
        /// can't handle a null value as default.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(" ")]
        public new string CustomFormat
        {
            // Hides the base property, so setting it only stores the pattern; it takes effect when
            // Format is set to Custom.
            get
            {
                return m_customFormat;
            }
            set
            {
                m_customFormat = value;
            }
        }

        /// <summary>
        /// We overrided this value so if it's Short, Long or Time will set the displayed format to the current culture format.
        /// If it's Custom the CustomFormat is used.
        /// </summary>
        [Browsable(true),
       DefaultValue(DateTimePickerFormat.Long),
       TypeConverterAttribute(typeof(Enum))]
        public new DateTimePickerFormat Format
        {
            get
            {
                return m_format;
            }
            set
            {
                m_format = value;

                // Patterns come from CurrentUICulture and are read only when Format is set, so a
                // later change of culture needs Format to be set again.
                switch (m_format)
                {
                    case DateTimePickerFormat.Short:
                        {
                            base.CustomFormat = Thread.CurrentThread.CurrentUICulture.DateTimeFormat.ShortDatePattern;
                            break;
                        }
                    case DateTimePickerFormat.Time:
                        {
                            base.CustomFormat = Thread.CurrentThread.CurrentUICulture.DateTimeFormat.ShortTimePattern;
                            break;
                        }
                    case DateTimePickerFormat.Custom:
                        {
                            base.CustomFormat = m_customFormat;
                            break;
                        }
                    case DateTimePickerFormat.Long:
                    // Any value not named above falls back to the culture's long date pattern.
                    default:
                        {
                            base.CustomFormat = Thread.CurrentThread.CurrentUICulture.DateTimeFormat.LongDatePattern;
                            break;
                        }
                }

                // FormatChanged is raised by hand because the base Format never changes.
                this.OnFormatChanged(EventArgs.Empty);
            }
        }

        #region Enclosed members
        private string m_customFormat;
        private DateTimePickerFormat m_format;
        #endregion
    }
}
