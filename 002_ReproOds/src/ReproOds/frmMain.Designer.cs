namespace ReproOds
{
    partial class frmMain
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.btnStrt = new System.Windows.Forms.Button();
            this.lblConnect_Ttl = new System.Windows.Forms.Label();
            this.lblVinNo_Ttl = new System.Windows.Forms.Label();
            this.lblRdEEP_Ttl = new System.Windows.Forms.Label();
            this.lblWrEEP_Ttl = new System.Windows.Forms.Label();
            this.lblChkEEP_Ttl = new System.Windows.Forms.Label();
            this.lblRecon_Ttl = new System.Windows.Forms.Label();
            this.lblZeroRst_Ttl = new System.Windows.Forms.Label();
            this.lblReRdEEP_Ttl = new System.Windows.Forms.Label();
            this.txbConnect_Rslt = new System.Windows.Forms.TextBox();
            this.txbVinNo_Val = new System.Windows.Forms.TextBox();
            this.txbRdEEP_Rslt = new System.Windows.Forms.TextBox();
            this.txbWrEEP_Rslt = new System.Windows.Forms.TextBox();
            this.txbChkEEP_Rslt = new System.Windows.Forms.TextBox();
            this.txbRecon_Rslt = new System.Windows.Forms.TextBox();
            this.txbZeroRst_Rslt = new System.Windows.Forms.TextBox();
            this.txbReRdEEP_Rslt = new System.Windows.Forms.TextBox();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.tmrConnChk = new System.Windows.Forms.Timer(this.components);
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.cOMPortToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsCmbPort = new System.Windows.Forms.ToolStripComboBox();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnStrt
            // 
            this.btnStrt.Font = new System.Drawing.Font("MS UI Gothic", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnStrt.Location = new System.Drawing.Point(12, 35);
            this.btnStrt.Name = "btnStrt";
            this.btnStrt.Size = new System.Drawing.Size(244, 54);
            this.btnStrt.TabIndex = 0;
            this.btnStrt.Text = "Start Repro";
            this.btnStrt.UseVisualStyleBackColor = true;
            this.btnStrt.Click += new System.EventHandler(this.btnStrt_Click);
            // 
            // lblConnect_Ttl
            // 
            this.lblConnect_Ttl.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblConnect_Ttl.ForeColor = System.Drawing.SystemColors.WindowText;
            this.lblConnect_Ttl.Location = new System.Drawing.Point(12, 103);
            this.lblConnect_Ttl.Name = "lblConnect_Ttl";
            this.lblConnect_Ttl.Size = new System.Drawing.Size(99, 20);
            this.lblConnect_Ttl.TabIndex = 1;
            this.lblConnect_Ttl.Text = "1. Connect";
            // 
            // lblVinNo_Ttl
            // 
            this.lblVinNo_Ttl.Enabled = false;
            this.lblVinNo_Ttl.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblVinNo_Ttl.ForeColor = System.Drawing.SystemColors.WindowText;
            this.lblVinNo_Ttl.Location = new System.Drawing.Point(12, 92);
            this.lblVinNo_Ttl.Name = "lblVinNo_Ttl";
            this.lblVinNo_Ttl.Size = new System.Drawing.Size(96, 16);
            this.lblVinNo_Ttl.TabIndex = 2;
            this.lblVinNo_Ttl.Text = "2. Vin No";
            this.lblVinNo_Ttl.Visible = false;
            // 
            // lblRdEEP_Ttl
            // 
            this.lblRdEEP_Ttl.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblRdEEP_Ttl.ForeColor = System.Drawing.SystemColors.WindowText;
            this.lblRdEEP_Ttl.Location = new System.Drawing.Point(12, 128);
            this.lblRdEEP_Ttl.Name = "lblRdEEP_Ttl";
            this.lblRdEEP_Ttl.Size = new System.Drawing.Size(147, 20);
            this.lblRdEEP_Ttl.TabIndex = 3;
            this.lblRdEEP_Ttl.Text = "2. Read EEPDATA";
            // 
            // lblWrEEP_Ttl
            // 
            this.lblWrEEP_Ttl.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblWrEEP_Ttl.ForeColor = System.Drawing.SystemColors.WindowText;
            this.lblWrEEP_Ttl.Location = new System.Drawing.Point(12, 155);
            this.lblWrEEP_Ttl.Name = "lblWrEEP_Ttl";
            this.lblWrEEP_Ttl.Size = new System.Drawing.Size(147, 20);
            this.lblWrEEP_Ttl.TabIndex = 4;
            this.lblWrEEP_Ttl.Text = "3. Write EEPDATA";
            // 
            // lblChkEEP_Ttl
            // 
            this.lblChkEEP_Ttl.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblChkEEP_Ttl.ForeColor = System.Drawing.SystemColors.WindowText;
            this.lblChkEEP_Ttl.Location = new System.Drawing.Point(12, 182);
            this.lblChkEEP_Ttl.Name = "lblChkEEP_Ttl";
            this.lblChkEEP_Ttl.Size = new System.Drawing.Size(165, 20);
            this.lblChkEEP_Ttl.TabIndex = 5;
            this.lblChkEEP_Ttl.Text = "4. Check EEPDATA";
            // 
            // lblRecon_Ttl
            // 
            this.lblRecon_Ttl.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblRecon_Ttl.ForeColor = System.Drawing.SystemColors.WindowText;
            this.lblRecon_Ttl.Location = new System.Drawing.Point(12, 209);
            this.lblRecon_Ttl.Name = "lblRecon_Ttl";
            this.lblRecon_Ttl.Size = new System.Drawing.Size(130, 20);
            this.lblRecon_Ttl.TabIndex = 6;
            this.lblRecon_Ttl.Text = "5. Reconnect";
            // 
            // lblZeroRst_Ttl
            // 
            this.lblZeroRst_Ttl.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblZeroRst_Ttl.ForeColor = System.Drawing.SystemColors.WindowText;
            this.lblZeroRst_Ttl.Location = new System.Drawing.Point(12, 236);
            this.lblZeroRst_Ttl.Name = "lblZeroRst_Ttl";
            this.lblZeroRst_Ttl.Size = new System.Drawing.Size(130, 20);
            this.lblZeroRst_Ttl.TabIndex = 7;
            this.lblZeroRst_Ttl.Text = "6. Zero Reset";
            // 
            // lblReRdEEP_Ttl
            // 
            this.lblReRdEEP_Ttl.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblReRdEEP_Ttl.ForeColor = System.Drawing.SystemColors.WindowText;
            this.lblReRdEEP_Ttl.Location = new System.Drawing.Point(12, 263);
            this.lblReRdEEP_Ttl.Name = "lblReRdEEP_Ttl";
            this.lblReRdEEP_Ttl.Size = new System.Drawing.Size(156, 20);
            this.lblReRdEEP_Ttl.TabIndex = 8;
            this.lblReRdEEP_Ttl.Text = "7. Read EEPDATA";
            // 
            // txbConnect_Rslt
            // 
            this.txbConnect_Rslt.BackColor = System.Drawing.SystemColors.Control;
            this.txbConnect_Rslt.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txbConnect_Rslt.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.txbConnect_Rslt.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txbConnect_Rslt.Location = new System.Drawing.Point(183, 103);
            this.txbConnect_Rslt.Name = "txbConnect_Rslt";
            this.txbConnect_Rslt.ReadOnly = true;
            this.txbConnect_Rslt.Size = new System.Drawing.Size(73, 16);
            this.txbConnect_Rslt.TabIndex = 10;
            this.txbConnect_Rslt.TabStop = false;
            this.txbConnect_Rslt.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txbVinNo_Val
            // 
            this.txbVinNo_Val.BackColor = System.Drawing.SystemColors.Control;
            this.txbVinNo_Val.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txbVinNo_Val.Enabled = false;
            this.txbVinNo_Val.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.txbVinNo_Val.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txbVinNo_Val.Location = new System.Drawing.Point(97, 92);
            this.txbVinNo_Val.Name = "txbVinNo_Val";
            this.txbVinNo_Val.ReadOnly = true;
            this.txbVinNo_Val.Size = new System.Drawing.Size(161, 16);
            this.txbVinNo_Val.TabIndex = 11;
            this.txbVinNo_Val.TabStop = false;
            this.txbVinNo_Val.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txbVinNo_Val.Visible = false;
            // 
            // txbRdEEP_Rslt
            // 
            this.txbRdEEP_Rslt.BackColor = System.Drawing.SystemColors.Control;
            this.txbRdEEP_Rslt.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txbRdEEP_Rslt.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.txbRdEEP_Rslt.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txbRdEEP_Rslt.Location = new System.Drawing.Point(183, 128);
            this.txbRdEEP_Rslt.Name = "txbRdEEP_Rslt";
            this.txbRdEEP_Rslt.ReadOnly = true;
            this.txbRdEEP_Rslt.Size = new System.Drawing.Size(73, 16);
            this.txbRdEEP_Rslt.TabIndex = 12;
            this.txbRdEEP_Rslt.TabStop = false;
            this.txbRdEEP_Rslt.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txbWrEEP_Rslt
            // 
            this.txbWrEEP_Rslt.BackColor = System.Drawing.SystemColors.Control;
            this.txbWrEEP_Rslt.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txbWrEEP_Rslt.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.txbWrEEP_Rslt.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txbWrEEP_Rslt.Location = new System.Drawing.Point(183, 155);
            this.txbWrEEP_Rslt.Name = "txbWrEEP_Rslt";
            this.txbWrEEP_Rslt.ReadOnly = true;
            this.txbWrEEP_Rslt.Size = new System.Drawing.Size(73, 16);
            this.txbWrEEP_Rslt.TabIndex = 13;
            this.txbWrEEP_Rslt.TabStop = false;
            this.txbWrEEP_Rslt.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txbChkEEP_Rslt
            // 
            this.txbChkEEP_Rslt.BackColor = System.Drawing.SystemColors.Control;
            this.txbChkEEP_Rslt.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txbChkEEP_Rslt.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.txbChkEEP_Rslt.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txbChkEEP_Rslt.Location = new System.Drawing.Point(183, 182);
            this.txbChkEEP_Rslt.Name = "txbChkEEP_Rslt";
            this.txbChkEEP_Rslt.ReadOnly = true;
            this.txbChkEEP_Rslt.Size = new System.Drawing.Size(73, 16);
            this.txbChkEEP_Rslt.TabIndex = 14;
            this.txbChkEEP_Rslt.TabStop = false;
            this.txbChkEEP_Rslt.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txbRecon_Rslt
            // 
            this.txbRecon_Rslt.BackColor = System.Drawing.SystemColors.Control;
            this.txbRecon_Rslt.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txbRecon_Rslt.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.txbRecon_Rslt.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txbRecon_Rslt.Location = new System.Drawing.Point(183, 209);
            this.txbRecon_Rslt.Name = "txbRecon_Rslt";
            this.txbRecon_Rslt.ReadOnly = true;
            this.txbRecon_Rslt.Size = new System.Drawing.Size(73, 16);
            this.txbRecon_Rslt.TabIndex = 15;
            this.txbRecon_Rslt.TabStop = false;
            this.txbRecon_Rslt.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txbZeroRst_Rslt
            // 
            this.txbZeroRst_Rslt.BackColor = System.Drawing.SystemColors.Control;
            this.txbZeroRst_Rslt.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txbZeroRst_Rslt.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.txbZeroRst_Rslt.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txbZeroRst_Rslt.Location = new System.Drawing.Point(183, 236);
            this.txbZeroRst_Rslt.Name = "txbZeroRst_Rslt";
            this.txbZeroRst_Rslt.ReadOnly = true;
            this.txbZeroRst_Rslt.Size = new System.Drawing.Size(73, 16);
            this.txbZeroRst_Rslt.TabIndex = 16;
            this.txbZeroRst_Rslt.TabStop = false;
            this.txbZeroRst_Rslt.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txbReRdEEP_Rslt
            // 
            this.txbReRdEEP_Rslt.BackColor = System.Drawing.SystemColors.Control;
            this.txbReRdEEP_Rslt.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txbReRdEEP_Rslt.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.txbReRdEEP_Rslt.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txbReRdEEP_Rslt.Location = new System.Drawing.Point(183, 263);
            this.txbReRdEEP_Rslt.Name = "txbReRdEEP_Rslt";
            this.txbReRdEEP_Rslt.ReadOnly = true;
            this.txbReRdEEP_Rslt.Size = new System.Drawing.Size(73, 16);
            this.txbReRdEEP_Rslt.TabIndex = 18;
            this.txbReRdEEP_Rslt.TabStop = false;
            this.txbReRdEEP_Rslt.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(15, 296);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(243, 24);
            this.progressBar1.TabIndex = 19;
            // 
            // tmrConnChk
            // 
            this.tmrConnChk.Tick += new System.EventHandler(this.tmrConnChk_Tick);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cOMPortToolStripMenuItem,
            this.tsCmbPort});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(270, 30);
            this.menuStrip1.TabIndex = 20;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // cOMPortToolStripMenuItem
            // 
            this.cOMPortToolStripMenuItem.Name = "cOMPortToolStripMenuItem";
            this.cOMPortToolStripMenuItem.Size = new System.Drawing.Size(80, 26);
            this.cOMPortToolStripMenuItem.Text = "COM Port:";
            // 
            // tsCmbPort
            // 
            this.tsCmbPort.Name = "tsCmbPort";
            this.tsCmbPort.Size = new System.Drawing.Size(121, 26);
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(270, 332);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.txbReRdEEP_Rslt);
            this.Controls.Add(this.txbZeroRst_Rslt);
            this.Controls.Add(this.txbRecon_Rslt);
            this.Controls.Add(this.txbChkEEP_Rslt);
            this.Controls.Add(this.txbWrEEP_Rslt);
            this.Controls.Add(this.txbRdEEP_Rslt);
            this.Controls.Add(this.txbVinNo_Val);
            this.Controls.Add(this.txbConnect_Rslt);
            this.Controls.Add(this.lblReRdEEP_Ttl);
            this.Controls.Add(this.lblZeroRst_Ttl);
            this.Controls.Add(this.lblRecon_Ttl);
            this.Controls.Add(this.lblChkEEP_Ttl);
            this.Controls.Add(this.lblWrEEP_Ttl);
            this.Controls.Add(this.lblRdEEP_Ttl);
            this.Controls.Add(this.lblVinNo_Ttl);
            this.Controls.Add(this.lblConnect_Ttl);
            this.Controls.Add(this.btnStrt);
            this.Controls.Add(this.menuStrip1);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ODS Repro";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMain_FormClosing);
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnStrt;
        private System.Windows.Forms.Label lblConnect_Ttl;
        private System.Windows.Forms.Label lblVinNo_Ttl;
        private System.Windows.Forms.Label lblRdEEP_Ttl;
        private System.Windows.Forms.Label lblWrEEP_Ttl;
        private System.Windows.Forms.Label lblChkEEP_Ttl;
        private System.Windows.Forms.Label lblRecon_Ttl;
        private System.Windows.Forms.Label lblZeroRst_Ttl;
        private System.Windows.Forms.Label lblReRdEEP_Ttl;
        private System.Windows.Forms.TextBox txbConnect_Rslt;
        private System.Windows.Forms.TextBox txbVinNo_Val;
        private System.Windows.Forms.TextBox txbRdEEP_Rslt;
        private System.Windows.Forms.TextBox txbWrEEP_Rslt;
        private System.Windows.Forms.TextBox txbChkEEP_Rslt;
        private System.Windows.Forms.TextBox txbRecon_Rslt;
        private System.Windows.Forms.TextBox txbZeroRst_Rslt;
        private System.Windows.Forms.TextBox txbReRdEEP_Rslt;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Timer tmrConnChk;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem cOMPortToolStripMenuItem;
        private System.Windows.Forms.ToolStripComboBox tsCmbPort;
    }
}
