namespace PosServer
{
    partial class FormMain
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.dgvConfig = new System.Windows.Forms.DataGridView();
            this.btnEditIp = new System.Windows.Forms.Button();
            this.btnResend = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // dgvConfig
            // 
            this.dgvConfig.AllowUserToAddRows = false;
            this.dgvConfig.Location = new System.Drawing.Point(12, 12);
            this.dgvConfig.Name = "dgvConfig";
            this.dgvConfig.ReadOnly = true;
            this.dgvConfig.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvConfig.Size = new System.Drawing.Size(560, 200);
            this.dgvConfig.TabIndex = 0;
            // 
            // btnEditIp
            // 
            this.btnEditIp.Location = new System.Drawing.Point(12, 224);
            this.btnEditIp.Name = "btnEditIp";
            this.btnEditIp.Size = new System.Drawing.Size(120, 23);
            this.btnEditIp.TabIndex = 1;
            this.btnEditIp.Text = "修改IP及端口";
            this.btnEditIp.Click += new System.EventHandler(this.btnEditIp_Click);
            // 
            // btnResend
            // 
            this.btnResend.Location = new System.Drawing.Point(144, 224);
            this.btnResend.Name = "btnResend";
            this.btnResend.Size = new System.Drawing.Size(120, 23);
            this.btnResend.TabIndex = 2;
            this.btnResend.Text = "重新发送注册";
            this.btnResend.Click += new System.EventHandler(this.btnResend_Click);
            // 
            // FormMain
            // 
            this.ClientSize = new System.Drawing.Size(584, 261);
            this.Controls.Add(this.dgvConfig);
            this.Controls.Add(this.btnEditIp);
            this.Controls.Add(this.btnResend);
            this.Name = "FormMain";
            this.Text = "微小店助手";
            this.Load += new System.EventHandler(this.FormMain_Load);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.DataGridView dgvConfig;
        private System.Windows.Forms.Button btnEditIp;
        private System.Windows.Forms.Button btnResend;
    }
}
