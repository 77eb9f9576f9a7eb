/*
 * Lists each device's enabled default and user command slots with their input and output addresses
 * and sizes, and fills in their data through job steps run by the main form's worker. A request
 * sets module.iScanUserProcess; timer1 waits for module.iodataupdate and may start the next step,
 * so Read runs steps 24 then 22 and Write runs 26, 24, 22. row_slot ties grid rows to hart[0].cmd
 * slots.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TortaVel
{
    /// <summary>
    /// Where each configured command's input and output data lie in the module, with the current
    /// values read from the system input and output data. Write puts the chosen command's edited
    /// output data into the output area and sends the whole area.
    /// </summary>
    public class AddrMap : Form
    {
        private System.ComponentModel.IContainer components = null;
        private MForm mainform;
        /// <summary>
        /// True while this form's own request is in flight, so timer1 ignores jobs other forms
        /// finish.
        /// </summary>
        private bool iodataupdate_tri;
        /// <summary>
        /// The step of the request in flight; timer1 uses it to pick the column to fill and the
        /// step to ask for next.
        /// </summary>
        private byte ioevent;
        /// <summary>
        /// The hart[0].cmd slot of each row.
        /// </summary>
        private List<int> row_slot = new List<int>();
        /// <summary>
        /// The output area as last read.
        /// </summary>
        private byte[] outdata = new byte[1000];

        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.DataGridView dataGridView1;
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
            // dataGridView1: device, command, input and output address and size, then the data
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.ColumnCount = 8;
            string[] headers = { "HART Device", "Command", "In Addr", "In Size", "Out Addr", "Out Size", "In Data (Hex)", "Out Data (Hex)" };
            int[] widths = { 90, 100, 55, 55, 60, 60, 250, 250 };
            for (int i = 0; i < headers.Length; i++)
            {
                this.dataGridView1.Columns[i].HeaderText = headers[i];
                this.dataGridView1.Columns[i].Width = widths[i];
                this.dataGridView1.Columns[i].ReadOnly = i != 7;
            }
            this.dataGridView1.Location = new System.Drawing.Point(12, 12);
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.Size = new System.Drawing.Size(760, 320);
            this.dataGridView1.TabIndex = 0;
            // 
            // Read_BTN
            // 
            this.Read_BTN.Location = new System.Drawing.Point(626, 342);
            this.Read_BTN.Name = "Read_BTN";
            this.Read_BTN.Size = new System.Drawing.Size(70, 22);
            this.Read_BTN.TabIndex = 1;
            this.Read_BTN.Text = "Read";
            this.Read_BTN.UseVisualStyleBackColor = true;
            this.Read_BTN.Click += new System.EventHandler(this.Read_BTN_Click);
            // 
            // Write_BTN
            // 
            this.Write_BTN.Location = new System.Drawing.Point(702, 342);
            this.Write_BTN.Name = "Write_BTN";
            this.Write_BTN.Size = new System.Drawing.Size(70, 22);
            this.Write_BTN.TabIndex = 2;
            this.Write_BTN.Text = "Write";
            this.Write_BTN.UseVisualStyleBackColor = true;
            this.Write_BTN.Click += new System.EventHandler(this.Write_BTN_Click);
            // 
            // AddrMap
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 376);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.Read_BTN);
            this.Controls.Add(this.Write_BTN);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "AddrMap";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Address Map";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        public AddrMap(MForm myForm)
        {
            InitializeComponent();
            this.mainform = myForm;
            // Rows follow the configuration tree: each device's default commands, then its user
            // commands.
            STRUCT_HART hart = mainform.module.hart_mf_net.hart[0];
            // The first MAX_MODULE * 2 slots hold the default commands, two per device; user
            // command slots follow.
            int users = mainform.module.MAX_MODULE * 2;
            for (int i = 0; i < hart.sys.setting.module_count; i++)
            {
                for (int slot = 0; slot < users + hart.sys.setting.cmd_count; slot++)
                {
                    // A default slot belongs to device slot / 2, so slots 4 and 5 go to device 2;
                    // a user slot names its device in mod_index; mode 0 slots get no row.
                    bool mine = slot < users ? slot / 2 == i : hart.cmd[slot].setting.mod_index == i;
                    if (!mine || hart.cmd[slot].mode == 0)
                        continue;
                    STRUCT_HART_CMD_Setting c = hart.cmd[slot].setting;
                    // A default slot with cmd_num 0 takes the command 0 name and any other the
                    // command 3 name; user commands append their number in brackets.
                    string name = slot >= users ? mainform.module.ucmdname : (c.cmd_num == 0 ? mainform.module.dcmd0name : mainform.module.dcmd3name);
                    if (slot >= users)
                        name += "(" + c.cmd_num.ToString() + ")";
                    dataGridView1.Rows.Add(mainform.module.modulename[i], name, c.in_addr.ToString(), c.in_len.ToString(),
                        c.out_addr.ToString(), c.out_len.ToString(), "", "");
                    // Write_BTN_Click also refuses a row whose command has no output bytes.
                    dataGridView1.Rows[dataGridView1.Rows.Count - 1].Cells[7].ReadOnly = c.out_len == 0;
                    row_slot.Add(slot);
                }
            }
            // Both data columns are filled as soon as the form opens.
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
            // The done flag is cleared before the step is set, so a completion left from an
            // earlier job is not taken for this one.
            mainform.module.iodataupdate = false;
            mainform.module.iScanUserProcess = this.ioevent;
        }

        /// <summary>
        /// Reads the system input data, then the system output data.
        /// </summary>
        private void Read_BTN_Click(object sender, EventArgs e)
        {
            if (mainform.module.iScanUserProcess == 0)
                Request(24);
        }

        private void Write_BTN_Click(object sender, EventArgs e)
        {
            if (dataGridView1.CurrentRow == null || mainform.module.iScanUserProcess != 0)
                return;
            STRUCT_HART_CMD_Setting c = mainform.module.hart_mf_net.hart[0].cmd[row_slot[dataGridView1.CurrentRow.Index]].setting;
            if (c.out_len == 0)
                return;
            // The cell must hold exactly out_len bytes: for out_len 2, "00 1F" passes while "1F"
            // is refused.
            byte[] data = Device_Info.ParseHex(Convert.ToString(dataGridView1.CurrentRow.Cells[7].Value));
            if (data == null || data.Length != c.out_len)
            {
                MessageBox.Show("Out Data : " + c.out_len.ToString() + " hex bytes are needed, such as 00 1F", "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // The whole area is sent, so it starts from outdata and only this command's bytes are
            // overlaid: with out_addr 10 and "00 1F", sdata[10] becomes 0x00 and sdata[11] 0x1F.
            Array.Copy(outdata, mainform.module.sdata, outdata.Length);
            Array.Copy(data, 0, mainform.module.sdata, (int)c.out_addr, data.Length);
            Request(26);
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            if (!(this.iodataupdate_tri && mainform.module.iodataupdate))
                return;
            this.iodataupdate_tri = false;
            mainform.module.iodataupdate = false;
            byte ev = this.ioevent;
            this.ioevent = 0;
            // A nonzero JobResult ends the chain, and only the buttons are re-enabled.
            if (mainform.module.JobResult == 0)
            {
                STRUCT_HART hart = mainform.module.hart_mf_net.hart[0];
                for (int r = 0; r < row_slot.Count; r++)
                {
                    STRUCT_HART_CMD_Setting c = hart.cmd[row_slot[r]].setting;
                    if (ev == 24)
                    {
                        byte[] data = new byte[c.in_len];
                        Array.Copy(mainform.module.rdata, (int)c.in_addr, data, 0, data.Length);
                        dataGridView1.Rows[r].Cells[6].Value = Device_Info.Hex(data, data.Length);
                    }
                    else if (ev == 22)
                    {
                        byte[] data = new byte[c.out_len];
                        Array.Copy(mainform.module.sdata, (int)c.out_addr, data, 0, data.Length);
                        dataGridView1.Rows[r].Cells[7].Value = Device_Info.Hex(data, data.Length);
                    }
                }
                // outdata keeps the output area as read or as written, for the next Write.
                if (ev == 22 || ev == 26)
                    Array.Copy(mainform.module.sdata, outdata, outdata.Length);
                // The output data follows the input data; a write is read back.
                if ((ev == 24 || ev == 26) && mainform.module.iScanUserProcess == 0)
                {
                    // The next step is asked for only when the worker is idle; otherwise the chain
                    // stops and the buttons come back.
                    Request(ev == 24 ? (byte)22 : (byte)24);
                    return;
                }
            }
            Enable_Control_Object();
        }
    }
}
