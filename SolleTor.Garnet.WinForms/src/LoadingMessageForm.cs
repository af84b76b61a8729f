using System;
using System.Windows.Forms;

namespace SolleTor.Garnet.WinForms
{
    /// <summary>
    /// Represents a form that is displayed with a loading message
    /// </summary>
    public partial class LoadingMessageForm : Form
    {
        private string[] m_loadingMessages = new string[0];
        private int m_nLoadingCounter;

        /// <summary>
        /// Initializes a new instance of the LoadingMessageForm class
        /// </summary>
        public LoadingMessageForm()
        {
            InitializeComponent();

            m_nLoadingCounter = 0;
        }


        /// <summary>
        /// Gets or sets the list of message strings that are displayed on this form during the timer tick
        /// </summary>
        public string[] LoadingMessages
        {
            get { return m_loadingMessages; }
            set { m_loadingMessages = value; }
        }
		
		/// <summary>
		/// Gets or sets the interval at which the message text changes
		/// </summary>
		public int Interval
        {
            get { return LoadingTimer.Interval; }
            // Timer.Interval must be greater than zero. The designer default is 500 ms.
            set { LoadingTimer.Interval = value; }
        }
        

        /// <summary>
        /// Fires every time the LoadingTimer's interval has passed.  
        /// Display the next message in the loading message queue.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LoadingTimer_Tick(object sender, EventArgs e)
        {
            // With no messages, each tick shows the default resource text.
            if (m_loadingMessages.Length == 0)
            {
                LoadingMessageLabel.Text = LoadingMessageResources.LoadingMessageForm_LoadingMessage;
                return;
            }

            // The counter wraps to zero after the last message. It starts at 0 and is raised
            // before display, so with three messages the ticks show 1, 2, 0, 1.
            if (m_nLoadingCounter < (m_loadingMessages.Length - 1))
                m_nLoadingCounter++;
            else
                m_nLoadingCounter = 0;

            LoadingMessageLabel.Text = m_loadingMessages[m_nLoadingCounter];
        }
        

        /// <summary>
        /// Hides this form when the label is clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LoadingMessageLabel_Click(object sender, EventArgs e)
        {
            // The form is hidden, not closed, so it can be shown again.
            this.Hide();
        }
    }
}
