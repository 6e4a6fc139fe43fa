/*
 * Runs a long job in a window that shows HTML messages, a progress bar and started, remaining and
 * elapsed time labels, and that refuses to close until the job allows it. The constructor loads
 * the message page and stamps the start time. Load brings the window forward and calls the
 * subclass's DoImport on the UI thread. DoImport sets the step count and then reports each step
 * through ShowProgress, which writes the message into the page, advances the bar and recomputes
 * both time labels from startedAt and the two counters. FormClosing reads canBeClosed, which the
 * subclass must set for any close path to succeed.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using TorraLix;
using TorraLix.ErrorLogger;
using TorraLix.Ui;
using TorraLix.Properties;

namespace TorraLix.Ui
{
    /// <summary>
    /// Subclasses implement DoImport, call SetNumberOfOperations before stepping, report through
    /// ShowProgress and set canBeClosed when done.
    /// </summary>
    public abstract class FrmProgress : Form
    {
        private System.ComponentModel.IContainer components;
        private WebBrowser brwMain;
        private Button btnClose;
        /// <summary>
        /// Protected so subclasses can reach the bar directly; SetNumberOfOperations and
        /// ShowProgress also drive it.
        /// </summary>
        protected ProgressBar prgMain;
        private Label lblStartedAt;
        private Label lblEstimatedTimeLeft;
        private Label lblEllapsedTime;
        private Label lblEllapsedTimeTime;
        private Label lblEstimatedTimeLeftTime;
        private Label lblStartedAtTime;
        private Button btnPrint;

        /// <summary>
        /// Set by the field initializer when the object is built, so every time shown is measured
        /// from construction, not from Load or from SetNumberOfOperations.
        /// </summary>
        protected System.DateTime startedAt = DateTime.Now;
        /// <summary>
        /// False by default, so the window cannot be closed until a subclass sets it to true.
        /// </summary>
        protected bool canBeClosed;
        /// <summary>
        /// Total steps for the current run; ShowProgress divides by it minus
        /// numberOfRemainingOperations to get time per finished step.
        /// </summary>
        protected int numberOfOperations;
        /// <summary>
        /// Counts down by one per stepped ShowProgress call; reaching zero triggers
        /// SetNumberOfOperations(0).
        /// </summary>
        protected int numberOfRemainingOperations;
        
        /// <summary>
        /// windowText only sets the title bar; the start-time label is filled from startedAt at the
        /// end of the constructor.
        /// </summary>
        public FrmProgress(string windowText)
        {
            InitializeComponent();

            Text = windowText;

            // Setting an empty DocumentText gives the browser a Document. The DlgProgress resource
            // written into it must define the showMessage script that ShowProgress invokes.
            brwMain.DocumentText = "";
            if (brwMain.Document != null)
            {
                // OpenNew(true) replaces the blank document, so the resource HTML becomes the
                // whole page.
                HtmlDocument htmlDoc = brwMain.Document.OpenNew(true);
                htmlDoc.Write(Resources.DlgProgress);
            }

            // Pads each part to two digits, so 9:05:03 shows as "09:05:03".
            string hour = startedAt.Hour >= 10 ? startedAt.Hour.ToString() : string.Format("0{0}", startedAt.Hour.ToString());
            string minute = startedAt.Minute >= 10 ? startedAt.Minute.ToString() : string.Format("0{0}", startedAt.Minute.ToString());
            string second = startedAt.Second >= 10 ? startedAt.Second.ToString() : string.Format("0{0}", startedAt.Second.ToString());
            lblStartedAtTime.Text = string.Format("{0}:{1}:{2}", hour, minute, second);
        }
        public bool CanBeClosed
        {
            get
            {
                return canBeClosed;
            }
        }
        public DateTime StartedAt
        {
            get
            {
                return startedAt;
            }
        }
        public int NumberOfOperations
        {
            get
            {
                return numberOfOperations;
            }
        }
        public int NumberOfRemainingOperations
        {
            get
            {
                return numberOfRemainingOperations;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls in code. The browser is anchored on all sides and the rest to the
        /// bottom, so resizing only grows the message area. btnClose is the CancelButton and
        /// KeyPreview is on, so Escape reaches both the button and DlgProgress_KeyDown, and each
        /// path ends in FormClosing.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmProgress));
            brwMain = new WebBrowser();
            btnClose = new Button();
            prgMain = new ProgressBar();
            lblStartedAt = new Label();
            lblEstimatedTimeLeft = new Label();
            lblEllapsedTime = new Label();
            lblEllapsedTimeTime = new Label();
            lblEstimatedTimeLeftTime = new Label();
            lblStartedAtTime = new Label();
            btnPrint = new Button();
            SuspendLayout();
            // 
            // brwMain
            // 
            brwMain.AllowNavigation = false;
            brwMain.AllowWebBrowserDrop = false;
            brwMain.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            brwMain.IsWebBrowserContextMenuEnabled = false;
            brwMain.Location = new Point(12, 12);
            brwMain.MinimumSize = new Size(20, 20);
            brwMain.Name = "brwMain";
            brwMain.ScriptErrorsSuppressed = true;
            brwMain.ScrollBarsEnabled = false;
            brwMain.Size = new Size(348, 348);
            brwMain.TabIndex = 0;
            brwMain.WebBrowserShortcutsEnabled = false;
            // 
            // btnClose
            // 
            btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnClose.DialogResult = DialogResult.Cancel;
            btnClose.Location = new Point(285, 467);
            btnClose.Name = "btnClose";
            btnClose.Size = new Size(75, 23);
            btnClose.TabIndex = 9;
            btnClose.Text = "Close";
            btnClose.UseVisualStyleBackColor = true;
            btnClose.Click += new EventHandler(btnClose_Click);
            // 
            // prgMain
            // 
            prgMain.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            prgMain.Location = new Point(12, 366);
            prgMain.Name = "prgMain";
            prgMain.Size = new Size(348, 16);
            prgMain.TabIndex = 1;
            // 
            // lblStartedAt
            // 
            lblStartedAt.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            lblStartedAt.AutoSize = true;
            lblStartedAt.Location = new Point(9, 393);
            lblStartedAt.Name = "lblStartedAt";
            lblStartedAt.Size = new Size(56, 13);
            lblStartedAt.TabIndex = 2;
            lblStartedAt.Text = "Started at:";
            // 
            // lblEstimatedTimeLeft
            // 
            lblEstimatedTimeLeft.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            lblEstimatedTimeLeft.AutoSize = true;
            lblEstimatedTimeLeft.Location = new Point(9, 414);
            lblEstimatedTimeLeft.Name = "lblEstimatedTimeLeft";
            lblEstimatedTimeLeft.Size = new Size(95, 13);
            lblEstimatedTimeLeft.TabIndex = 4;
            lblEstimatedTimeLeft.Text = "Estimated time left:";
            // 
            // lblEllapsedTime
            // 
            lblEllapsedTime.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            lblEllapsedTime.AutoSize = true;
            lblEllapsedTime.Location = new Point(9, 435);
            lblEllapsedTime.Name = "lblEllapsedTime";
            lblEllapsedTime.Size = new Size(72, 13);
            lblEllapsedTime.TabIndex = 6;
            lblEllapsedTime.Text = "Ellapsed time:";
            // 
            // lblEllapsedTimeTime
            // 
            lblEllapsedTimeTime.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            lblEllapsedTimeTime.AutoSize = true;
            lblEllapsedTimeTime.Location = new Point(110, 435);
            lblEllapsedTimeTime.Name = "lblEllapsedTimeTime";
            lblEllapsedTimeTime.Size = new Size(49, 13);
            lblEllapsedTimeTime.TabIndex = 7;
            lblEllapsedTimeTime.Text = "00:00:00";
            // 
            // lblEstimatedTimeLeftTime
            // 
            lblEstimatedTimeLeftTime.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            lblEstimatedTimeLeftTime.AutoSize = true;
            lblEstimatedTimeLeftTime.Location = new Point(110, 414);
            lblEstimatedTimeLeftTime.Name = "lblEstimatedTimeLeftTime";
            lblEstimatedTimeLeftTime.Size = new Size(49, 13);
            lblEstimatedTimeLeftTime.TabIndex = 5;
            lblEstimatedTimeLeftTime.Text = "00:00:00";
            // 
            // lblStartedAtTime
            // 
            lblStartedAtTime.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            lblStartedAtTime.AutoSize = true;
            lblStartedAtTime.Location = new Point(110, 393);
            lblStartedAtTime.Name = "lblStartedAtTime";
            lblStartedAtTime.Size = new Size(49, 13);
            lblStartedAtTime.TabIndex = 3;
            lblStartedAtTime.Text = "00:00:00";
            // 
            // btnPrint
            // 
            btnPrint.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnPrint.Location = new Point(204, 467);
            btnPrint.Name = "btnPrint";
            btnPrint.Size = new Size(75, 23);
            btnPrint.TabIndex = 8;
            btnPrint.Text = "&Print";
            btnPrint.UseVisualStyleBackColor = true;
            btnPrint.Click += new EventHandler(btnPrint_Click);
            // 
            // FrmProgress
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnClose;
            ClientSize = new Size(372, 502);
            Controls.Add(btnPrint);
            Controls.Add(lblEllapsedTimeTime);
            Controls.Add(lblEstimatedTimeLeftTime);
            Controls.Add(lblStartedAtTime);
            Controls.Add(lblEllapsedTime);
            Controls.Add(lblEstimatedTimeLeft);
            Controls.Add(lblStartedAt);
            Controls.Add(prgMain);
            Controls.Add(btnClose);
            Controls.Add(brwMain);
            Icon = (Icon)resources.GetObject("$this.Icon");
            KeyPreview = true;
            MinimumSize = new Size(380, 529);
            Name = "FrmProgress";
            StartPosition = FormStartPosition.CenterScreen;
            Load += new EventHandler(FrmProgress_Load);
            FormClosing += new FormClosingEventHandler(DlgProgress_FormClosing);
            KeyDown += new KeyEventHandler(DlgProgress_KeyDown);
            ResumeLayout(false);
            PerformLayout();
        }

        private void DlgProgress_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The Close button, Escape and the title bar all end here. The window stays open until
            // the subclass sets canBeClosed.
            if(!canBeClosed)
                e.Cancel = true;
        }
        /// <summary>
        /// Escape asks to close, and the request is still refused while canBeClosed is false.
        /// </summary>
        private void DlgProgress_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Escape: Close(); break;
            }
        }
        private void FrmProgress_Load(object sender, EventArgs e)
        {
            // Activate the form without minimazing other forms.
            UiCommunMethods.SetForegroundWindow(this.Handle.ToInt32());
            // A window without an owner is minimized and restored once after the foreground call.
            if (Owner == null)
            {
                WindowState = FormWindowState.Minimized;
                WindowState = FormWindowState.Normal;
            }
            // DoImport runs on the UI thread inside Load. ShowProgress calls Update() so the
            // labels repaint while the job runs.
            DoImport();
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            try
            {
                // A print failure is only logged, and the window stays open.
                brwMain.Print();
            }
            catch (Exception ex)
            {
                TorraLix.ErrorLogger.Log.Add("#", ex);
            }
        }
        /// <summary>
        /// Close only requests closing; DlgProgress_FormClosing cancels it until canBeClosed is
        /// set.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Called synchronously from Load. Load does not return until the job finishes.
        /// </summary>
        protected abstract void DoImport();
        /// <summary>
        /// Null or blank text only moves the bar. Messages use the fixed colour "#534442".
        /// </summary>
        protected void ShowProgress(string text, bool performStep)
        {
            // A stepping call still writes its message first, so the text appears before the bar
            // moves.
            if (performStep)
            {
                if (text != null && text.Trim() != "")
                    brwMain.Document.InvokeScript("showMessage", new Object[] { FormatText(text.Trim()), "#534442" });
                // Steps the bar even when the counters are zero; a hidden bar just stays hidden.
                prgMain.PerformStep();
                // Skips all time math when no count is set, which also keeps the divisor below
                // from being zero.
                if (numberOfRemainingOperations > 0)
                {
                    numberOfRemainingOperations--;

                    TimeSpan diff = DateTime.Now - startedAt;
                    // Remaining time is elapsed time per finished step times the steps left. For
                    // example, 30 s elapsed with 10 operations and 3 left gives 30 / 7 * 3 ≈ 12.9
                    // s. The divisor is at least 1 here because the decrement has already run.
                    ShowEstimatedTime(diff.TotalSeconds / (numberOfOperations - numberOfRemainingOperations) * numberOfRemainingOperations);
                    ShowEllapsedTime(diff.TotalSeconds);
                    // Forces a repaint now, because DoImport blocks the message loop until it
                    // finishes.
                    Update();
                }
                // When the last step is reached, this hides the bar and zeroes both counts. Later
                // steps then move nothing and leave the time labels as they are.
                if (numberOfRemainingOperations == 0)
                    SetNumberOfOperations(0);
            }
            else
            {
                if (text != null && text.Trim() != "")
                    brwMain.Document.InvokeScript("showMessage", new Object[] { FormatText(text.Trim()), "#534442" });
            }
        }
        /// <summary>
        /// Same as the overload above, but the message colour comes from textColor.
        /// </summary>
        protected void ShowProgress(string text, bool performStep, Color textColor)
        {
            if (performStep)
            {
                // The colour reaches the page script as the string UiCommunMethods.RgbToHex
                // returns, not as a fixed value.
                if (text != null && text.Trim() != "")
                    brwMain.Document.InvokeScript("showMessage", new Object[] { FormatText(text.Trim()), UiCommunMethods.RgbToHex(textColor) });
                prgMain.PerformStep();
                if (numberOfRemainingOperations > 0)
                {
                    numberOfRemainingOperations--;

                    TimeSpan diff = DateTime.Now - startedAt;
                    // Same estimate as the other overload: elapsed seconds per finished step times
                    // the steps left.
                    ShowEstimatedTime(diff.TotalSeconds / (numberOfOperations - numberOfRemainingOperations) * numberOfRemainingOperations);
                    ShowEllapsedTime(diff.TotalSeconds);
                    Update();
                }
                if (numberOfRemainingOperations == 0)
                    SetNumberOfOperations(0);
            }
            else
            {
                if (text != null && text.Trim() != "")
                    brwMain.Document.InvokeScript("showMessage", new Object[] { FormatText(text.Trim()), UiCommunMethods.RgbToHex(textColor) });
            }
        }
        /// <summary>
        /// A count of zero or less hides the bar. Otherwise each step adds 1 towards the count.
        /// </summary>
        protected void SetNumberOfOperations(int numberOfOperations)
        {
            // Both counters are reset, but startedAt is not. After 60 s of earlier work,
            // SetNumberOfOperations(5) followed by one step gives 60 / 1 * 4 = 240 s remaining.
            this.numberOfOperations = numberOfOperations;
            this.numberOfRemainingOperations = numberOfOperations;
            if (numberOfOperations <= 0)
            {
                prgMain.Hide();
                return;
            }
            // Maximum equals the count and Step is 1, so the bar fills after exactly
            // numberOfOperations steps. Value restarts at 0 on each call.
            prgMain.Maximum = numberOfOperations;
            prgMain.Value = 0;
            prgMain.Step = 1;
            prgMain.Show();
        }

        private void ShowEstimatedTime(double seconds)
        {
            // Zero or negative input shows "00:00:00".
            if (seconds > 0)
            {
                // Fractions are dropped, so 3725.6 s shows as "01:02:05". Hours above 99 print
                // more than two digits.
                int hours = (int)seconds / 3600;
                int minutes = (int)(seconds % 3600) / 60;
                int secs = (int)(seconds % 3600) % 60;

                string hour = hours < 10 ? string.Format("0{0}", hours.ToString()) : hours.ToString();
                string minute = minutes < 10 ? string.Format("0{0}", minutes.ToString()) : minutes.ToString();
                string second = secs < 10 ? string.Format("0{0}", secs.ToString()) : secs.ToString();
                lblEstimatedTimeLeftTime.Text = string.Format("{0}:{1}:{2}", hour, minute, second);
            }
            else
                lblEstimatedTimeLeftTime.Text = "00:00:00";
        }
        /// <summary>
        /// Uses the same conversion and padding as ShowEstimatedTime but writes to the elapsed
        /// label. For example, 59.9 s shows as "00:00:59".
        /// </summary>
        private void ShowEllapsedTime(double seconds)
        {
            if (seconds > 0)
            {
                int hours = (int)seconds / 3600;
                int minutes = (int)(seconds % 3600) / 60;
                int secs = (int)(seconds % 3600) % 60;

                string hour = hours < 10 ? string.Format("0{0}", hours.ToString()) : hours.ToString();
                string minute = minutes < 10 ? string.Format("0{0}", minutes.ToString()) : minutes.ToString();
                string second = secs < 10 ? string.Format("0{0}", secs.ToString()) : secs.ToString();
                lblEllapsedTimeTime.Text = string.Format("{0}:{1}:{2}", hour, minute, second);
            }
            else
                lblEllapsedTimeTime.Text = "00:00:00";
        }

        /// <summary>
        /// Prepares message text for the page. Null or blank text comes back unchanged.
        /// </summary>
        private string FormatText(string text)
        {
            try
            {
                if (text != null && text.Trim() != "")
                {
                    // Newlines become line breaks and each tab becomes five non-breaking spaces in
                    // the page.
                    text = text.Replace("\n", "<br />").Trim();
                    return text.Replace("\t", "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;");
                }
            }
            catch (Exception ex)
            {
                // On failure the error is logged and the text is returned as it stood, so the
                // caller still gets something to display.
                Log.Add("#", ex);
            }

            return text;
        }
    }
}
