/*
 * Edits the module's default output data one byte a row through the main form's worker: step 8
 * reads it into module.rdata and step 10 writes it from module.sdata. Rows cover the user
 * commands' output ranges, and defdata keeps the full 1000-byte area so a write resends every byte
 * past the last row unchanged. timer1 waits for the worker's done flag, stores the result and
 * re-enables the buttons.
 */
using System;
using System.Windows.Forms;

namespace TortaVel
{
    /// <summary>
    /// Reads and writes the module's default output data, the output area it starts with after a
    /// reset. The list covers the output area the configured user commands use, one byte a row.
    /// </summary>
    public class DefOutput : Form
    {
        private System.ComponentModel.IContainer components = null;
        private MForm mainform;
        private bool iodataupdate_tri;
        private byte ioevent;
        /// <summary>
        /// The whole default output data as last read; Write sends it with the rows' values.
        /// </summary>
        private byte[] defdata = new byte[1000];

        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.DataGridViewTextBoxColumn AddrColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn ValueColumn;
        private System.Windows.Forms.Button Read_BTN;
        private System.Windows.Forms.Button Write_BTN;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.AddrColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ValueColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Read_BTN = new System.Windows.Forms.Button();
            this.Write_BTN = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.AddrColumn,
            this.ValueColumn});
            this.dataGridView1.Location = new System.Drawing.Point(12, 12);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.Size = new System.Drawing.Size(250, 320);
            this.dataGridView1.TabIndex = 0;
            this.AddrColumn.HeaderText = "Address";
            this.AddrColumn.ReadOnly = true;
            this.AddrColumn.Width = 100;
            this.ValueColumn.HeaderText = "Value (Hex)";
            this.ValueColumn.Width = 120;
            // 
            // Read_BTN
            // 
            this.Read_BTN.Location = new System.Drawing.Point(116, 342);
            this.Read_BTN.Name = "Read_BTN";
            this.Read_BTN.Size = new System.Drawing.Size(70, 22);
            this.Read_BTN.TabIndex = 1;
            this.Read_BTN.Text = "Read";
            this.Read_BTN.UseVisualStyleBackColor = true;
            this.Read_BTN.Click += new System.EventHandler(this.Read_BTN_Click);
            // 
            // Write_BTN
            // 
            this.Write_BTN.Location = new System.Drawing.Point(192, 342);
            this.Write_BTN.Name = "Write_BTN";
            this.Write_BTN.Size = new System.Drawing.Size(70, 22);
            this.Write_BTN.TabIndex = 2;
            this.Write_BTN.Text = "Write";
            this.Write_BTN.UseVisualStyleBackColor = true;
            this.Write_BTN.Click += new System.EventHandler(this.Write_BTN_Click);
            // 
            // DefOutput
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(274, 376);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.Read_BTN);
            this.Controls.Add(this.Write_BTN);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "DefOutput";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Default Output Data";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        public DefOutput(MForm myForm)
        {
            InitializeComponent();
            this.mainform = myForm;
            // One row for each byte up to the end of the last user command's output data.
            uint size = 0;
            STRUCT_HART hart = mainform.module.hart_mf_net.hart[0];
            // Only mode 2 user command slots, after the MAX_MODULE * 2 default slots, count: one
            // with out_addr 4 and out_len 3 makes size at least 7, rows 0 to 6.
            for (int j = 0; j < hart.sys.setting.cmd_count; j++)
            {
                STRUCT_HART_CMD cmd = hart.cmd[j + mainform.module.MAX_MODULE * 2];
                if (cmd.mode == 2)
                    size = Math.Max(size, cmd.setting.out_addr + cmd.setting.out_len);
            }
            // Rows never pass the 1000 bytes of defdata and show 00 until the read returns.
            for (int i = 0; i < Math.Min(size, (uint)defdata.Length); i++)
            {
                dataGridView1.Rows.Add(i.ToString(), "00");
            }
            this.Read_BTN_Click(null, null);
        }

        private void Disable_Control_Object()
        {
            Read_BTN.Enabled = false;
            Write_BTN.Enabled = false;
        }

        private void Enable_Control_Object()
        {
            Read_BTN.Enabled = true;
            Write_BTN.Enabled = true;
        }

        private void Request(byte ev)
        {
            this.ioevent = ev;
            this.iodataupdate_tri = true;
            Disable_Control_Object();
            // Clearing the done flag before setting the step keeps an older job's completion from
            // being taken for this one.
            mainform.module.iodataupdate = false;
            mainform.module.iScanUserProcess = this.ioevent;
        }

        private void Read_BTN_Click(object sender, EventArgs e)
        {
            if (mainform.module.iScanUserProcess == 0)
                Request(8);
        }

        private void Write_BTN_Click(object sender, EventArgs e)
        {
            if (mainform.module.iScanUserProcess != 0)
                return;
            // A copy is edited, so a refused cell leaves defdata unchanged; row i sets byte i.
            byte[] data = (byte[])defdata.Clone();
            foreach (DataGridViewRow row in dataGridView1.Rows)
            {
                byte[] value = Device_Info.ParseHex(Convert.ToString(row.Cells[1].Value));
                // Each cell must be one or two hex digits, such as 7 or 7F; an empty cell, 100 or
                // two bytes stops the write before any job starts.
                if (value == null || value.Length != 1)
                {
                    MessageBox.Show("Address " + row.Cells[0].Value + " : Data is not a byte (00~FF)", "Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                data[row.Index] = value[0];
            }
            // All 1000 bytes go to sdata, not only the rows.
            Array.Copy(data, mainform.module.sdata, data.Length);
            Request(10);
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            if (this.iodataupdate_tri && mainform.module.iodataupdate)
            {
                this.iodataupdate_tri = false;
                mainform.module.iodataupdate = false;
                // On failure defdata and the grid stay as they were, yet the buttons still come
                // back.
                if (mainform.module.JobResult == 0)
                {
                    if (this.ioevent == 8)
                    {
                        Array.Copy(mainform.module.rdata, defdata, defdata.Length);
                        foreach (DataGridViewRow row in dataGridView1.Rows)
                            row.Cells[1].Value = defdata[row.Index].ToString("X2");
                    }
                    else
                    {
                        // After a write, defdata takes what was sent, so the next write starts
                        // from it.
                        Array.Copy(mainform.module.sdata, defdata, defdata.Length);
                    }
                }
                this.ioevent = 0;
                Enable_Control_Object();
            }
        }
    }
}
