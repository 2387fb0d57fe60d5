namespace WeaUtil
{
    partial class frmSWMM
    {
        private void InitializeComponent()
        {
            this.dtBegDate = new System.Windows.Forms.DateTimePicker();
            this.dtEndDate = new System.Windows.Forms.DateTimePicker();
            this.btnAssign = new System.Windows.Forms.Button();
            this.dgvMet = new System.Windows.Forms.DataGridView();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.statuslbl = new System.Windows.Forms.ToolStripStatusLabel();
            this.SuspendLayout();
            // 
            // dtBegDate
            // 
            this.dtBegDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtBegDate.Location = new System.Drawing.Point(12, 12);
            this.dtBegDate.Name = "dtBegDate";
            this.dtBegDate.Size = new System.Drawing.Size(200, 20);
            // 
            // dtEndDate
            // 
            this.dtEndDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtEndDate.Location = new System.Drawing.Point(224, 12);
            this.dtEndDate.Name = "dtEndDate";
            this.dtEndDate.Size = new System.Drawing.Size(200, 20);
            // 
            // btnAssign
            // 
            this.btnAssign.Location = new System.Drawing.Point(436, 10);
            this.btnAssign.Name = "btnAssign";
            this.btnAssign.Size = new System.Drawing.Size(160, 24);
            this.btnAssign.Text = "Assign met stations";
            this.btnAssign.Click += new System.EventHandler(this.btnAssign_Click);
            // 
            // dgvMet
            // 
            this.dgvMet.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.dgvMet.AllowUserToAddRows = false;
            this.dgvMet.Location = new System.Drawing.Point(12, 44);
            this.dgvMet.Name = "dgvMet";
            this.dgvMet.ReadOnly = true;
            this.dgvMet.Size = new System.Drawing.Size(760, 380);
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.statuslbl });
            this.statusStrip.Name = "statusStrip";
            // 
            // statuslbl
            // 
            this.statuslbl.Name = "statuslbl";
            this.statuslbl.Text = "Ready ...";
            // 
            // frmSWMM
            // 
            this.ClientSize = new System.Drawing.Size(784, 461);
            this.Controls.Add(this.dtBegDate);
            this.Controls.Add(this.dtEndDate);
            this.Controls.Add(this.btnAssign);
            this.Controls.Add(this.dgvMet);
            this.Controls.Add(this.statusStrip);
            this.Name = "frmSWMM";
            this.Text = "NCEIData - SWMM met stations";
            this.Load += new System.EventHandler(this.frmSWMM_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public System.Windows.Forms.DateTimePicker dtBegDate;
        public System.Windows.Forms.DateTimePicker dtEndDate;
        private System.Windows.Forms.Button btnAssign;
        private System.Windows.Forms.DataGridView dgvMet;
        public System.Windows.Forms.StatusStrip statusStrip;
        public System.Windows.Forms.ToolStripStatusLabel statuslbl;
    }
}
