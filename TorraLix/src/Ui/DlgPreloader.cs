/*
 * A borderless, topmost form that shows a wait message and an optional progress bar, and cancels
 * every close attempt until ClosePreloader is called. Callers set Message and NumberOfOperations,
 * then call PerformStep once per finished operation; the bar stays hidden while the count is zero
 * or less.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace TorraLix.Ui
{
	public class DlgPreloader : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
        private Label lblMessage;
        private ProgressBar prgMain;
		/// <summary>
		/// Read by the FormClosing handler; only ClosePreloader sets it, so Close calls made
		/// earlier are cancelled.
		/// </summary>
		protected bool canBeClosed;
		protected string message;
		protected int numberOfOperations;
		
		protected override void Dispose( bool disposing )
		{
			if( disposing && this.components != null )
			{
				this.components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
            this.lblMessage = new System.Windows.Forms.Label();
            this.prgMain = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Location = new System.Drawing.Point(12, 9);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(192, 13);
            this.lblMessage.TabIndex = 0;
            this.lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // prgMain
            // 
            this.prgMain.Location = new System.Drawing.Point(12, 33);
            this.prgMain.Name = "prgMain";
            this.prgMain.Size = new System.Drawing.Size(192, 16);
            this.prgMain.TabIndex = 1;
            this.prgMain.Visible = false;
            // 
            // DlgPreloader
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(216, 61);
            this.Controls.Add(this.prgMain);
            this.Controls.Add(this.lblMessage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "DlgPreloader";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.Load += new System.EventHandler(this.DlgPreloader_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DlgPreloader_FormClosing);
            this.ResumeLayout(false);

		}
		#endregion
	
		public DlgPreloader()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();			
		}
	
		private bool CanBeClosed
		{
			get{return this.canBeClosed;}
			set{this.canBeClosed = value;}
		}
		
		public string Message
		{
			// Null reads back as an empty string, and otherwise the stored text is trimmed.
			get {
				if(this.message == null)
				{
					return "";
				}
				else
				{
					return this.message.Trim();
				}
			}
			set{ SetMessage(value); }
		}

		public int NumberOfOperations
		{
			get{return this.numberOfOperations;}
			set{SetNumberOfOperations(value);}
		}

		private void DlgPreloader_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			if(!this.canBeClosed)
			{
				e.Cancel = true;	
			}
		}

		private void DlgPreloader_Load(object sender, System.EventArgs e)
		{			
            UiCommunMethods.SetForegroundWindow(this.Handle.ToInt32());
			// An unowned form is minimized and restored in turn after the foreground call.
			if(this.Owner == null)
			{
				this.WindowState = FormWindowState.Minimized;
				this.WindowState = FormWindowState.Normal;
			}
		}
	
		public void PerformStep()
		{
			// Refresh repaints the label at once instead of waiting for the message loop.
			this.lblMessage.Refresh();
			this.prgMain.PerformStep();
		}
	
		public void ClosePreloader()
		{
			this.canBeClosed = true;
			this.Close();
		}
	
		public void SetMessage(string message)
		{
			if(message == null || message.Trim() == "")
				this.message = "Please wait ...";
			else 
				this.message = message.Trim();
		
			this.lblMessage.Text = this.message;
			lblMessage.Refresh();
		}
	
		/// <summary>
		/// For example, 5 sets Maximum 5, Value 0 and Step 1, so five PerformStep calls fill the
		/// bar; 0 or less only hides it.
		/// </summary>
		public void SetNumberOfOperations(int numberOfOperations)
		{
			this.numberOfOperations = numberOfOperations;
			if(this.numberOfOperations <= 0)
			{
				this.prgMain.Hide();
			}
			else
			{
				this.prgMain.Maximum = numberOfOperations;
				this.prgMain.Value = 0;
				this.prgMain.Step = 1;
				this.prgMain.Show();
			}
		}
	}
}
