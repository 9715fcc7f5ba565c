namespace 自动更新模块
{
    partial class FormMain
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.TB_Info = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.TB_CurVer = new System.Windows.Forms.TextBox();
            this.TB_NewVer = new System.Windows.Forms.TextBox();
            this.TB_CurDate = new System.Windows.Forms.TextBox();
            this.TB_NewDate = new System.Windows.Forms.TextBox();
            this.BTN_Update = new System.Windows.Forms.Button();
            this.BTN_Exit = new System.Windows.Forms.Button();
            this.BG_GetInfo = new System.ComponentModel.BackgroundWorker();
            this.BG_Update = new System.ComponentModel.BackgroundWorker();
            this.BtnStart = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.TB_Info);
            this.groupBox1.Location = new System.Drawing.Point(5, 59);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(395, 194);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "更新记录";
            // 
            // TB_Info
            // 
            this.TB_Info.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TB_Info.Location = new System.Drawing.Point(7, 20);
            this.TB_Info.Multiline = true;
            this.TB_Info.Name = "TB_Info";
            this.TB_Info.ReadOnly = true;
            this.TB_Info.Size = new System.Drawing.Size(383, 168);
            this.TB_Info.TabIndex = 0;
            this.TB_Info.Text = "正在初始化更新程序...";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(59, 12);
            this.label1.TabIndex = 1;
            this.label1.Text = "当前版本：";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 36);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(59, 12);
            this.label2.TabIndex = 2;
            this.label2.Text = "最新版本：";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(185, 36);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(59, 12);
            this.label3.TabIndex = 3;
            this.label3.Text = "最新日期：";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(185, 9);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(59, 12);
            this.label4.TabIndex = 4;
            this.label4.Text = "当前日期：";
            // 
            // TB_CurVer
            // 
            this.TB_CurVer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TB_CurVer.Location = new System.Drawing.Point(67, 6);
            this.TB_CurVer.Name = "TB_CurVer";
            this.TB_CurVer.ReadOnly = true;
            this.TB_CurVer.Size = new System.Drawing.Size(114, 21);
            this.TB_CurVer.TabIndex = 5;
            this.TB_CurVer.Text = "正在加载...";
            // 
            // TB_NewVer
            // 
            this.TB_NewVer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TB_NewVer.Location = new System.Drawing.Point(67, 32);
            this.TB_NewVer.Name = "TB_NewVer";
            this.TB_NewVer.ReadOnly = true;
            this.TB_NewVer.Size = new System.Drawing.Size(114, 21);
            this.TB_NewVer.TabIndex = 6;
            this.TB_NewVer.Text = "正在加载...";
            // 
            // TB_CurDate
            // 
            this.TB_CurDate.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TB_CurDate.Location = new System.Drawing.Point(240, 6);
            this.TB_CurDate.Name = "TB_CurDate";
            this.TB_CurDate.ReadOnly = true;
            this.TB_CurDate.Size = new System.Drawing.Size(160, 21);
            this.TB_CurDate.TabIndex = 7;
            this.TB_CurDate.Text = "正在加载...";
            // 
            // TB_NewDate
            // 
            this.TB_NewDate.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TB_NewDate.Location = new System.Drawing.Point(240, 32);
            this.TB_NewDate.Name = "TB_NewDate";
            this.TB_NewDate.ReadOnly = true;
            this.TB_NewDate.Size = new System.Drawing.Size(160, 21);
            this.TB_NewDate.TabIndex = 8;
            this.TB_NewDate.Text = "正在加载...";
            // 
            // BTN_Update
            // 
            this.BTN_Update.Enabled = false;
            this.BTN_Update.Location = new System.Drawing.Point(5, 259);
            this.BTN_Update.Name = "BTN_Update";
            this.BTN_Update.Size = new System.Drawing.Size(120, 46);
            this.BTN_Update.TabIndex = 9;
            this.BTN_Update.Text = "更新";
            this.BTN_Update.UseVisualStyleBackColor = true;
            this.BTN_Update.Click += new System.EventHandler(this.BTN_Update_Click);
            // 
            // BTN_Exit
            // 
            this.BTN_Exit.Location = new System.Drawing.Point(280, 259);
            this.BTN_Exit.Name = "BTN_Exit";
            this.BTN_Exit.Size = new System.Drawing.Size(120, 46);
            this.BTN_Exit.TabIndex = 10;
            this.BTN_Exit.Text = "退出";
            this.BTN_Exit.UseVisualStyleBackColor = true;
            this.BTN_Exit.Click += new System.EventHandler(this.BTN_Exit_Click);
            // 
            // BG_GetInfo
            // 
            this.BG_GetInfo.DoWork += new System.ComponentModel.DoWorkEventHandler(this.BG_GetInfo_DoWork);
            this.BG_GetInfo.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.BG_GetInfo_RunWorkerCompleted);
            // 
            // BG_Update
            // 
            this.BG_Update.WorkerSupportsCancellation = true;
            this.BG_Update.DoWork += new System.ComponentModel.DoWorkEventHandler(this.BG_Update_DoWork);
            this.BG_Update.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.BG_Update_RunWorkerCompleted);
            // 
            // BtnStart
            // 
            this.BtnStart.Location = new System.Drawing.Point(145, 259);
            this.BtnStart.Name = "BtnStart";
            this.BtnStart.Size = new System.Drawing.Size(120, 46);
            this.BtnStart.TabIndex = 11;
            this.BtnStart.Text = "启动";
            this.BtnStart.UseVisualStyleBackColor = true;
            this.BtnStart.Click += new System.EventHandler(this.BtnStart_Click);
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(403, 309);
            this.Controls.Add(this.BtnStart);
            this.Controls.Add(this.BTN_Exit);
            this.Controls.Add(this.BTN_Update);
            this.Controls.Add(this.TB_NewDate);
            this.Controls.Add(this.TB_CurDate);
            this.Controls.Add(this.TB_NewVer);
            this.Controls.Add(this.TB_CurVer);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "FormMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "救指系统版本更新程序";
            this.Load += new System.EventHandler(this.FormMain_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox TB_CurVer;
        private System.Windows.Forms.TextBox TB_NewVer;
        private System.Windows.Forms.TextBox TB_CurDate;
        private System.Windows.Forms.TextBox TB_NewDate;
        private System.Windows.Forms.TextBox TB_Info;
        private System.Windows.Forms.Button BTN_Update;
        private System.Windows.Forms.Button BTN_Exit;
        private System.ComponentModel.BackgroundWorker BG_GetInfo;
        private System.ComponentModel.BackgroundWorker BG_Update;
        private System.Windows.Forms.Button BtnStart;
    }
}
