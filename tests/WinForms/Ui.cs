using System;
using System.Reflection;
using System.Windows.Forms;

namespace Tests.WinForms
{
    /// <summary>
    /// What the WinForms tests do as a user would: press keys, click, and read and answer the
    /// message boxes that are shown modally.
    /// </summary>
    static class Ui
    {
        /// <summary>
        /// Sends a typed character to the control's key press handling; true when it is kept.
        /// </summary>
        public static bool Press(Control control, char key)
        {
            KeyPressEventArgs e = new KeyPressEventArgs(key);
            typeof(Control).GetMethod("OnKeyPress", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { e });
            return !e.Handled;
        }

        public static void Click(Control control)
        {
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { EventArgs.Empty });
        }

        /// <summary>
        /// Answers every message box shown while it lives with the given button, and keeps their
        /// texts.
        /// </summary>
        public sealed class MessageBoxes : IDisposable
        {
            private readonly System.Windows.Forms.Timer m_timer = new System.Windows.Forms.Timer();
            public readonly System.Collections.Generic.List<string> Texts = new System.Collections.Generic.List<string>();

            public MessageBoxes(DialogResult answer)
            {
                m_timer.Interval = 20;
                m_timer.Tick += delegate
                {
                    foreach (Form form in new System.Collections.ArrayList(Application.OpenForms))
                    {
                        FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                        if (text != null && form.Visible && form.DialogResult == DialogResult.None)
                        {
                            Texts.Add((string)text.GetValue(form));
                            form.DialogResult = answer;
                        }
                    }
                };
                m_timer.Start();
            }

            public void Dispose()
            {
                m_timer.Dispose();
            }
        }
    }
}
