namespace SolleTor.Garnet.WinForms
{
    partial class LoadingMessageForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            LoadingMessageLabel = new System.Windows.Forms.Label();
            LoadingTimer = new System.Windows.Forms.Timer(components);
            this.SuspendLayout();
            // 
            // LoadingMessageLabel
            // 
            LoadingMessageLabel.AutoSize = true;
            LoadingMessageLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            LoadingMessageLabel.Location = new System.Drawing.Point(0, 0);
            LoadingMessageLabel.Margin = new System.Windows.Forms.Padding(0);
            LoadingMessageLabel.Name = "LoadingMessageLabel";
            LoadingMessageLabel.Padding = new System.Windows.Forms.Padding(2);
            LoadingMessageLabel.Size = new System.Drawing.Size(140, 17);
            LoadingMessageLabel.TabIndex = 0;
            LoadingMessageLabel.Text = "Loading something...";
            LoadingMessageLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            LoadingMessageLabel.Click += new System.EventHandler(LoadingMessageLabel_Click);
            // 
            // LoadingTimer
            // 
            LoadingTimer.Enabled = true;
            LoadingTimer.Interval = 500;
            LoadingTimer.Tick += new System.EventHandler(LoadingTimer_Tick);
            // 
            // LoadingMessageForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(140, 17);
            this.Controls.Add(LoadingMessageLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "LoadingMessageForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label LoadingMessageLabel;
        private System.Windows.Forms.Timer LoadingTimer;
    }
}
