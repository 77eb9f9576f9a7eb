namespace TortaVel
{
    partial class DeviceDiag
    {
        /// <summary>
        /// 設計工具所需的變數。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清除任何使用中的資源。
        /// </summary>
        /// <param name="disposing">如果應該處置 Managed 資源則為 true，否則為 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form 設計工具產生的程式碼

        /// <summary>
        /// 此為設計工具支援所需的方法 - 請勿使用程式碼編輯器修改
        /// 這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TortaVel.DeviceDiag));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.SUpdate_BTN = new System.Windows.Forms.Button();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.Record3_BTN = new System.Windows.Forms.Button();
            this.Record2_BTN = new System.Windows.Forms.Button();
            this.Record1_BTN = new System.Windows.Forms.Button();
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.chk_AutoUpdate = new System.Windows.Forms.CheckBox();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.groupBox1);
            this.splitContainer1.Panel1.Controls.Add(this.treeView1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.BackColor = System.Drawing.Color.Transparent;
            this.splitContainer1.Panel2.Controls.Add(this.groupBox2);
            this.splitContainer1.Panel2.Controls.Add(this.listView1);
            this.splitContainer1.Size = new System.Drawing.Size(519, 381);
            this.splitContainer1.SplitterDistance = 186;
            this.splitContainer1.TabIndex = 0;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.chk_AutoUpdate);
            this.groupBox1.Controls.Add(this.SUpdate_BTN);
            this.groupBox1.Location = new System.Drawing.Point(4, 326);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(179, 47);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Operation";
            // 
            // SUpdate_BTN
            // 
            this.SUpdate_BTN.Location = new System.Drawing.Point(72, 18);
            this.SUpdate_BTN.Name = "SUpdate_BTN";
            this.SUpdate_BTN.Size = new System.Drawing.Size(85, 22);
            this.SUpdate_BTN.TabIndex = 0;
            this.SUpdate_BTN.Text = "Status Update";
            this.SUpdate_BTN.UseVisualStyleBackColor = true;
            this.SUpdate_BTN.Click += new System.EventHandler(this.SUpdate_BTN_Click);
            // 
            // treeView1
            // 
            this.treeView1.Location = new System.Drawing.Point(0, 3);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new System.Drawing.Size(183, 317);
            this.treeView1.TabIndex = 0;
            this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.Record3_BTN);
            this.groupBox2.Controls.Add(this.Record2_BTN);
            this.groupBox2.Controls.Add(this.Record1_BTN);
            this.groupBox2.Location = new System.Drawing.Point(3, 326);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(323, 46);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Error Record";
            // 
            // Record3_BTN
            // 
            this.Record3_BTN.Location = new System.Drawing.Point(225, 18);
            this.Record3_BTN.Name = "Record3_BTN";
            this.Record3_BTN.Size = new System.Drawing.Size(89, 22);
            this.Record3_BTN.TabIndex = 2;
            this.Record3_BTN.Text = "Record 3";
            this.Record3_BTN.UseVisualStyleBackColor = true;
            this.Record3_BTN.Click += new System.EventHandler(this.Record3_BTN_Click);
            // 
            // Record2_BTN
            // 
            this.Record2_BTN.Location = new System.Drawing.Point(120, 18);
            this.Record2_BTN.Name = "Record2_BTN";
            this.Record2_BTN.Size = new System.Drawing.Size(89, 22);
            this.Record2_BTN.TabIndex = 1;
            this.Record2_BTN.Text = "Record 2";
            this.Record2_BTN.UseVisualStyleBackColor = true;
            this.Record2_BTN.Click += new System.EventHandler(this.Record2_BTN_Click);
            // 
            // Record1_BTN
            // 
            this.Record1_BTN.Location = new System.Drawing.Point(11, 18);
            this.Record1_BTN.Name = "Record1_BTN";
            this.Record1_BTN.Size = new System.Drawing.Size(89, 22);
            this.Record1_BTN.TabIndex = 0;
            this.Record1_BTN.Text = "Record 1";
            this.Record1_BTN.UseVisualStyleBackColor = true;
            this.Record1_BTN.Click += new System.EventHandler(this.Record1_BTN_Click);
            // 
            // listView1
            // 
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.listView1.Location = new System.Drawing.Point(-1, 3);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(327, 317);
            this.listView1.TabIndex = 0;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Item";
            this.columnHeader1.Width = 128;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Value";
            this.columnHeader2.Width = 195;
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // chk_AutoUpdate
            // 
            this.chk_AutoUpdate.AutoSize = true;
            this.chk_AutoUpdate.Location = new System.Drawing.Point(21, 22);
            this.chk_AutoUpdate.Name = "chk_AutoUpdate";
            this.chk_AutoUpdate.Size = new System.Drawing.Size(47, 16);
            this.chk_AutoUpdate.TabIndex = 1;
            this.chk_AutoUpdate.Text = "Auto";
            this.chk_AutoUpdate.UseVisualStyleBackColor = true;
            this.chk_AutoUpdate.CheckedChanged += new System.EventHandler(this.chk_AutoUpdate_CheckedChanged);
            // 
            // DeviceDiag
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.ClientSize = new System.Drawing.Size(519, 381);
            this.Controls.Add(this.splitContainer1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "DeviceDiag";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Device Diagnostic";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.TreeView treeView1;
        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button SUpdate_BTN;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button Record3_BTN;
        private System.Windows.Forms.Button Record2_BTN;
        private System.Windows.Forms.Button Record1_BTN;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.CheckBox chk_AutoUpdate;
    }
}
