/*
 * Shows a fixed-size modal About box with the plug-in's name and the version read from this
 * assembly; its one OK button both accepts and cancels.
 */
using System.Drawing;
using System.Windows.Forms;

namespace PluginLibrary.Ui
{
    /// <summary>
    /// The About box: the program's name and version.
    /// </summary>
    public class DlgAbout : Form
    {
        private Label lblName;
        private Label lblVersion;
        private Button btnOk;

        public DlgAbout()
        {
            InitializeComponent();

            this.lblVersion.Text = string.Format("Version {0}", typeof(DlgAbout).Assembly.GetName().Version);
        }

        private void InitializeComponent()
        {
            this.lblName = new Label();
            this.lblVersion = new Label();
            this.btnOk = new Button();
            this.SuspendLayout();
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Font = new Font(this.Font, FontStyle.Bold);
            this.lblName.Location = new Point(12, 15);
            this.lblName.Name = "lblName";
            this.lblName.Text = "Map and Call Integration";
            // 
            // lblVersion
            // 
            this.lblVersion.AutoSize = true;
            this.lblVersion.Location = new Point(12, 38);
            this.lblVersion.Name = "lblVersion";
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Location = new Point(177, 68);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 23);
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // DlgAbout
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnOk;
            this.ClientSize = new Size(264, 103);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgAbout";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "About Map and Call Integration";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
