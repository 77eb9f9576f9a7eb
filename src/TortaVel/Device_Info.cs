/*
 * Shows one configured HART device's default command data and lets the user read and write its
 * user commands, all through job steps run by the main form's worker. Request records what the job
 * will fill in reading, points module.ccmd_index at a hart[0].cmd slot and sets the step; timer1
 * then decodes module.rdata or module.sdata for that kind and may start the next request, so
 * Update runs command 0 then command 3, and a user command read runs its input then its output.
 * info collects both default replies until Show_Device_Info lists them. A job asked for while the
 * worker is busy is refused.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TortaVel
{
    /// <summary>
    /// Shows, for the HART device chosen, its default command 0 and 3 data (identity, loop current
    /// and variables) and the input and output data of its user commands; writes a user command's
    /// output data, and opens Cmd14_OP for a command numbered 14. Each request goes to the main
    /// form's worker and the next one follows from timer1 when it is done.
    /// </summary>
    public class Device_Info : Form
    {
        // What the request in flight reads or writes.
        private const byte READ_NONE = 0, READ_CMD0 = 1, READ_CMD3 = 2, READ_INPUT = 3, READ_OUTPUT = 4, WRITE_OUTPUT = 5;

        private System.ComponentModel.IContainer components = null;
        private MForm mainform;
        private bool iodataupdate_tri;
        /// <summary>
        /// The step of the request in flight, 0 once timer1 has taken its result.
        /// </summary>
        private byte ioevent;
        /// <summary>
        /// Which READ_ value the request in flight fills; timer1 switches on it.
        /// </summary>
        private byte reading;
        private STRUC_HDEVICE_INFO info;
        /// <summary>
        /// Whether each default reply came in for the current Update; Show_Device_Info prints
        /// Disable for one that did not.
        /// </summary>
        private bool cmd0_read, cmd3_read;
        /// <summary>
        /// The hart[0].cmd slot of each entry of ucmdcomboBox.
        /// </summary>
        private List<int> ucmd_slot = new List<int>();

        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox devcomboBox;
        private System.Windows.Forms.Button DUpdate_BTN;
        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ComboBox ucmdcomboBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox cintextBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox couttextBox;
        private System.Windows.Forms.Button CRead_BTN;
        private System.Windows.Forms.Button CWrite_BTN;
        private System.Windows.Forms.Button Cmd14_BTN;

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
            this.label1 = new System.Windows.Forms.Label();
            this.devcomboBox = new System.Windows.Forms.ComboBox();
            this.DUpdate_BTN = new System.Windows.Forms.Button();
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.ucmdcomboBox = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cintextBox = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.couttextBox = new System.Windows.Forms.TextBox();
            this.CRead_BTN = new System.Windows.Forms.Button();
            this.CWrite_BTN = new System.Windows.Forms.Button();
            this.Cmd14_BTN = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 16);
            this.label1.Name = "label1";
            this.label1.Text = "HART Device :";
            // 
            // devcomboBox
            // 
            this.devcomboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.devcomboBox.Location = new System.Drawing.Point(100, 12);
            this.devcomboBox.Name = "devcomboBox";
            this.devcomboBox.Size = new System.Drawing.Size(150, 20);
            this.devcomboBox.TabIndex = 0;
            this.devcomboBox.SelectedIndexChanged += new System.EventHandler(this.devcomboBox_SelectedIndexChanged);
            // 
            // DUpdate_BTN
            // 
            this.DUpdate_BTN.Location = new System.Drawing.Point(260, 11);
            this.DUpdate_BTN.Name = "DUpdate_BTN";
            this.DUpdate_BTN.Size = new System.Drawing.Size(70, 22);
            this.DUpdate_BTN.TabIndex = 1;
            this.DUpdate_BTN.Text = "Update";
            this.DUpdate_BTN.UseVisualStyleBackColor = true;
            this.DUpdate_BTN.Click += new System.EventHandler(this.DUpdate_BTN_Click);
            // 
            // listView1
            // 
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.listView1.Location = new System.Drawing.Point(12, 42);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(420, 300);
            this.listView1.TabIndex = 2;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.columnHeader1.Text = "Item";
            this.columnHeader1.Width = 180;
            this.columnHeader2.Text = "Value";
            this.columnHeader2.Width = 220;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.ucmdcomboBox);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.cintextBox);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.couttextBox);
            this.groupBox1.Controls.Add(this.CRead_BTN);
            this.groupBox1.Controls.Add(this.CWrite_BTN);
            this.groupBox1.Controls.Add(this.Cmd14_BTN);
            this.groupBox1.Location = new System.Drawing.Point(12, 350);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(420, 110);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "User Command";
            // 
            // ucmdcomboBox
            // 
            this.ucmdcomboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ucmdcomboBox.Location = new System.Drawing.Point(9, 20);
            this.ucmdcomboBox.Name = "ucmdcomboBox";
            this.ucmdcomboBox.Size = new System.Drawing.Size(150, 20);
            this.ucmdcomboBox.TabIndex = 0;
            this.ucmdcomboBox.SelectedIndexChanged += new System.EventHandler(this.ucmdcomboBox_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(9, 53);
            this.label2.Name = "label2";
            this.label2.Text = "In Data :";
            // 
            // cintextBox
            // 
            this.cintextBox.Location = new System.Drawing.Point(70, 49);
            this.cintextBox.Name = "cintextBox";
            this.cintextBox.ReadOnly = true;
            this.cintextBox.Size = new System.Drawing.Size(340, 22);
            this.cintextBox.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(9, 81);
            this.label3.Name = "label3";
            this.label3.Text = "Out Data :";
            // 
            // couttextBox
            // 
            this.couttextBox.Location = new System.Drawing.Point(70, 77);
            this.couttextBox.Name = "couttextBox";
            this.couttextBox.Size = new System.Drawing.Size(340, 22);
            this.couttextBox.TabIndex = 2;
            // 
            // CRead_BTN
            // 
            this.CRead_BTN.Location = new System.Drawing.Point(170, 19);
            this.CRead_BTN.Name = "CRead_BTN";
            this.CRead_BTN.Size = new System.Drawing.Size(70, 22);
            this.CRead_BTN.TabIndex = 3;
            this.CRead_BTN.Text = "Read";
            this.CRead_BTN.UseVisualStyleBackColor = true;
            this.CRead_BTN.Click += new System.EventHandler(this.CRead_BTN_Click);
            // 
            // CWrite_BTN
            // 
            this.CWrite_BTN.Location = new System.Drawing.Point(250, 19);
            this.CWrite_BTN.Name = "CWrite_BTN";
            this.CWrite_BTN.Size = new System.Drawing.Size(70, 22);
            this.CWrite_BTN.TabIndex = 4;
            this.CWrite_BTN.Text = "Write";
            this.CWrite_BTN.UseVisualStyleBackColor = true;
            this.CWrite_BTN.Click += new System.EventHandler(this.CWrite_BTN_Click);
            // 
            // Cmd14_BTN
            // 
            this.Cmd14_BTN.Location = new System.Drawing.Point(330, 19);
            this.Cmd14_BTN.Name = "Cmd14_BTN";
            this.Cmd14_BTN.Size = new System.Drawing.Size(80, 22);
            this.Cmd14_BTN.TabIndex = 5;
            this.Cmd14_BTN.Text = "Command 14";
            this.Cmd14_BTN.UseVisualStyleBackColor = true;
            this.Cmd14_BTN.Click += new System.EventHandler(this.Cmd14_BTN_Click);
            // 
            // Device_Info
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(444, 472);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.devcomboBox);
            this.Controls.Add(this.DUpdate_BTN);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "Device_Info";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Device Information";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        public Device_Info(MForm myForm)
        {
            InitializeComponent();
            this.mainform = myForm;
            for (int i = 0; i < mainform.module.hart_mf_net.hart[0].sys.setting.module_count; i++)
            {
                devcomboBox.Items.Add(mainform.module.modulename[i]);
            }
            Enable_Control_Object();
            // Choosing the first device asks for its data at once.
            if (devcomboBox.Items.Count > 0)
                devcomboBox.SelectedIndex = 0;
        }

        private void Disable_Control_Object()
        {
            devcomboBox.Enabled = false;
            DUpdate_BTN.Enabled = false;
            ucmdcomboBox.Enabled = false;
            CRead_BTN.Enabled = false;
            CWrite_BTN.Enabled = false;
            Cmd14_BTN.Enabled = false;
        }

        private void Enable_Control_Object()
        {
            // With no command chosen SelectedCommand returns a new setting, and the index checks
            // keep Read, Write and Command 14 off.
            STRUCT_HART_CMD_Setting c = SelectedCommand();
            devcomboBox.Enabled = true;
            DUpdate_BTN.Enabled = devcomboBox.SelectedIndex >= 0;
            ucmdcomboBox.Enabled = true;
            CRead_BTN.Enabled = ucmdcomboBox.SelectedIndex >= 0;
            CWrite_BTN.Enabled = ucmdcomboBox.SelectedIndex >= 0 && c.out_len > 0;
            // Command 14 is offered only for a user command numbered 14.
            Cmd14_BTN.Enabled = ucmdcomboBox.SelectedIndex >= 0 && c.cmd_num == 14;
        }

        private STRUCT_HART_CMD_Setting SelectedCommand()
        {
            if (ucmdcomboBox.SelectedIndex < 0)
                return new STRUCT_HART_CMD_Setting();
            // ucmd_slot runs parallel to the combo box items, so the selected index maps straight
            // to the command slot.
            return mainform.module.hart_mf_net.hart[0].cmd[ucmd_slot[ucmdcomboBox.SelectedIndex]].setting;
        }

        /// <summary>
        /// Asks the worker for job step ev on command slot; false while another job runs.
        /// </summary>
        private bool Request(byte ev, int slot, byte what)
        {
            // Refuses while any job, from this form or another, is running; chained callers use
            // false to stop and re-enable the controls.
            if (mainform.module.iScanUserProcess != 0)
                return false;
            this.ioevent = ev;
            this.reading = what;
            // The worker takes the slot from ccmd_index, so it is set before the step that starts
            // the job.
            mainform.module.ccmd_index = (uint)slot;
            this.iodataupdate_tri = true;
            Disable_Control_Object();
            // Clearing the done flag before setting the step keeps an older job's completion from
            // being taken as this one's.
            mainform.module.iodataupdate = false;
            mainform.module.iScanUserProcess = this.ioevent;
            return true;
        }

        private void devcomboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            int dev = devcomboBox.SelectedIndex;
            ucmdcomboBox.Items.Clear();
            ucmd_slot.Clear();
            STRUCT_HART hart = mainform.module.hart_mf_net.hart[0];
            for (int j = 0; j < hart.sys.setting.cmd_count; j++)
            {
                // User command slots follow the two default slots of every device, so with
                // MAX_MODULE 8 the j-th user command is slot 16 + j; only mode 2 slots of this
                // device are listed.
                int slot = j + mainform.module.MAX_MODULE * 2;
                if (hart.cmd[slot].mode == 2 && hart.cmd[slot].setting.mod_index == dev)
                {
                    ucmd_slot.Add(slot);
                    ucmdcomboBox.Items.Add(mainform.module.ucmdname + "(" + hart.cmd[slot].setting.cmd_num.ToString() + ")");
                }
            }
            cintextBox.Text = "";
            couttextBox.Text = "";
            // A new device clears the user command boxes and reloads its default data.
            DUpdate_BTN_Click(null, null);
        }

        /// <summary>
        /// Reads command 0 then command 3 of the device, each only when its slot is enabled.
        /// </summary>
        private void DUpdate_BTN_Click(object sender, EventArgs e)
        {
            int dev = devcomboBox.SelectedIndex;
            cmd0_read = false;
            cmd3_read = false;
            if (dev < 0)
                return;
            // Device dev's default slots are dev * 2 for command 0 and dev * 2 + 1 for command 3,
            // so device 2 uses slots 4 and 5; with both off the list is shown at once with both
            // marked Disable.
            if (mainform.module.hart_mf_net.hart[0].cmd[dev * 2].mode != 0)
                Request(30, dev * 2, READ_CMD0);
            else if (mainform.module.hart_mf_net.hart[0].cmd[dev * 2 + 1].mode != 0)
                Request(30, dev * 2 + 1, READ_CMD3);
            else
                Show_Device_Info();
        }

        private void ucmdcomboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Picking a user command reads it at once.
            CRead_BTN_Click(null, null);
        }

        /// <summary>
        /// Reads the command's input data, then its output data when it has any.
        /// </summary>
        private void CRead_BTN_Click(object sender, EventArgs e)
        {
            if (ucmdcomboBox.SelectedIndex >= 0)
                Request(30, ucmd_slot[ucmdcomboBox.SelectedIndex], READ_INPUT);
        }

        private void CWrite_BTN_Click(object sender, EventArgs e)
        {
            STRUCT_HART_CMD_Setting c = SelectedCommand();
            // The text must parse to exactly out_len bytes, so "00 1F" suits a command with
            // out_len 2.
            byte[] data = ParseHex(couttextBox.Text);
            if (data == null || data.Length != c.out_len)
            {
                MessageBox.Show("Out Data : " + c.out_len.ToString() + " hex bytes are needed, such as 00 1F", "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (mainform.module.iScanUserProcess != 0)
                return;
            // The bytes go to the start of sdata, not to the command's out_addr, before step 32 is
            // asked for.
            Array.Copy(data, mainform.module.sdata, data.Length);
            Request(32, ucmd_slot[ucmdcomboBox.SelectedIndex], WRITE_OUTPUT);
        }

        private void Cmd14_BTN_Click(object sender, EventArgs e)
        {
            // Opens a separate window for the chosen slot; the button is enabled only when a
            // command numbered 14 is selected.
            Cmd14_OP win = new Cmd14_OP(mainform, ucmd_slot[ucmdcomboBox.SelectedIndex]);
            win.Show();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            if (!(this.iodataupdate_tri && mainform.module.iodataupdate))
                return;
            this.iodataupdate_tri = false;
            mainform.module.iodataupdate = false;
            byte what = this.reading;
            // reading and ioevent are cleared before the switch, since a case may start the next
            // request, which sets them again.
            this.reading = READ_NONE;
            this.ioevent = 0;
            // The worker has shown why a job failed.
            if (mainform.module.JobResult < 0)
            {
                // A failed step ends the chain here, so later parts of an Update or a read are not
                // asked for.
                Enable_Control_Object();
                return;
            }
            byte[] r = mainform.module.rdata;
            int dev = devcomboBox.SelectedIndex;
            STRUCT_HART_CMD_Setting c = SelectedCommand();
            switch (what)
            {
                case READ_CMD0:
                    // Command 0's reply: response code, device status, 254, then the identity.
                    cmd0_read = true;
                    // r[2] is skipped; bytes 3 to 10 are single-byte fields in order.
                    info.cmd0_response1 = r[0];
                    info.cmd0_response2 = r[1];
                    info.manufacturerid = r[3];
                    info.devicetype = r[4];
                    info.preamble_len = r[5];
                    info.command_reversion = r[6];
                    info.specific_revision = r[7];
                    info.soft_version = r[8];
                    info.hard_version = r[9];
                    info.flags = r[10];
                    // The device ID is three bytes, high first: r[11..13] = 01 02 03 gives
                    // 0x010203, that is 66051.
                    info.hartdeviceid = (uint)(r[11] << 16 | r[12] << 8 | r[13]);
                    // Command 3 follows only when its slot is enabled and the worker accepts it;
                    // otherwise the list is shown with command 3 marked Disable.
                    if (mainform.module.hart_mf_net.hart[0].cmd[dev * 2 + 1].mode == 0 || !Request(30, dev * 2 + 1, READ_CMD3))
                        Show_Device_Info();
                    return;
                case READ_CMD3:
                    // Command 3's reply: response code, device status, loop current, then four
                    // unit and value pairs.
                    cmd3_read = true;
                    info.cmd3_response1 = r[0];
                    info.cmd3_response2 = r[1];
                    // Each value is four bytes copied by Sub and each unit one byte, so the pairs
                    // start at 6, 11, 16 and 21 and the reply needs 26 bytes.
                    info.pv_cuttent = Sub(r, 2);
                    info.pv1_unit = r[6];
                    info.pv1_value = Sub(r, 7);
                    info.pv2_unit = r[11];
                    info.pv2_value = Sub(r, 12);
                    info.pv3_unit = r[16];
                    info.pv3_value = Sub(r, 17);
                    info.pv4_unit = r[21];
                    info.pv4_value = Sub(r, 22);
                    Show_Device_Info();
                    return;
                case READ_INPUT:
                    // The input data is taken from the start of rdata, in_len bytes; with out_len
                    // 0 there is no output to read next.
                    cintextBox.Text = Hex(r, c.in_len);
                    if (c.out_len == 0 || !Request(28, ucmd_slot[ucmdcomboBox.SelectedIndex], READ_OUTPUT))
                        Enable_Control_Object();
                    return;
                case READ_OUTPUT:
                    // The output is taken from the start of sdata, out_len bytes.
                    couttextBox.Text = Hex(mainform.module.sdata, c.out_len);
                    Enable_Control_Object();
                    return;
                case WRITE_OUTPUT:
                    // Reads back what the command sent and what it got.
                    if (!Request(30, ucmd_slot[ucmdcomboBox.SelectedIndex], READ_INPUT))
                        Enable_Control_Object();
                    return;
            }
            // Reached only for READ_NONE, when no kind was recorded.
            Enable_Control_Object();
        }

        private void Show_Device_Info()
        {
            int dev = devcomboBox.SelectedIndex;
            ListViewItem item;
            // The list is rebuilt from info each time; values left in info from an earlier read
            // are shown only when the matching flag is set.
            listView1.Items.Clear();
            item = listView1.Items.Add("HART Device Name");
            item.SubItems.Add(mainform.module.modulename[dev]);
            listView1.Items.Add(" ");
            listView1.Items.Add("[ --- " + mainform.module.dcmd0name + " --- ]");
            if (!cmd0_read)
            {
                item = listView1.Items.Add("Command Mode");
                item.SubItems.Add("Disable");
            }
            else
            {
                Row("Response Code", info.cmd0_response1.ToString());
                Row("Device Status", "0x" + info.cmd0_response2.ToString("X2"));
                Row("Manufacturer ID", info.manufacturerid.ToString());
                Row("Device Type", info.devicetype.ToString());
                Row("Preamble Length", info.preamble_len.ToString());
                Row("Universal Command Revision", info.command_reversion.ToString());
                Row("Device Revision", info.specific_revision.ToString());
                Row("Software Revision", info.soft_version.ToString());
                Row("Hardware Revision", info.hard_version.ToString());
                Row("Flags", "0x" + info.flags.ToString("X2"));
                Row("HART Device ID", info.hartdeviceid.ToString());
            }
            listView1.Items.Add(" ");
            listView1.Items.Add("[ --- " + mainform.module.dcmd3name + " --- ]");
            if (!cmd3_read)
            {
                item = listView1.Items.Add("Command Mode");
                item.SubItems.Add("Disable");
            }
            else
            {
                Row("Response Code", info.cmd3_response1.ToString());
                Row("Device Status", "0x" + info.cmd3_response2.ToString("X2"));
                Row("Loop Current (mA)", Value(info.pv_cuttent));
                Row("PV", Value(info.pv1_value) + " " + Unit(info.pv1_unit));
                Row("SV", Value(info.pv2_value) + " " + Unit(info.pv2_unit));
                Row("TV", Value(info.pv3_value) + " " + Unit(info.pv3_unit));
                Row("QV", Value(info.pv4_value) + " " + Unit(info.pv4_unit));
            }
            // Controls come back here at the end of an Update chain.
            Enable_Control_Object();
        }

        private void Row(string name, string value)
        {
            listView1.Items.Add(name).SubItems.Add(value);
        }

        private string Value(byte[] b)
        {
            double num = 0.0;
            // GetFloatFromByte returning 0 means the four bytes gave a number; anything else shows
            // ???.
            if (mainform.module.hart_mf_net.GetFloatFromByte(ref num, b[0], b[1], b[2], b[3]) == 0)
                return num.ToString();
            return "???";
        }

        private string Unit(byte code)
        {
            char[] chArray = new char[0x40];
            // The unit text comes back NUL-padded in a 64-char buffer, so trailing NULs are
            // trimmed.
            if (mainform.module.hart_mf_net.GetUnitFromCode(code, ref chArray, chArray.Length) == 0)
                return new string(chArray).TrimEnd('\0');
            return "???";
        }

        private static byte[] Sub(byte[] data, int at)
        {
            byte[] b = new byte[4];
            // Array.Copy throws when fewer than four bytes remain after at.
            Array.Copy(data, at, b, 0, 4);
            return b;
        }

        /// <summary>
        /// Two uppercase hex digits per byte, space-separated, for the first len bytes: {0x00,
        /// 0x1F} gives "00 1F", and len 0 gives an empty string.
        /// </summary>
        internal static string Hex(byte[] data, int len)
        {
            string str = "";
            for (int i = 0; i < len; i++)
                str += data[i].ToString("X2") + " ";
            return str.TrimEnd();
        }

        /// <summary>
        /// Hex bytes separated by spaces; null when any is not one.
        /// </summary>
        internal static byte[] ParseHex(string text)
        {
            // Commas also separate, and empty pieces are dropped, so "0, 1f" gives {0x00, 0x1F}
            // and empty text gives an empty array rather than null.
            string[] parts = text.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            byte[] data = new byte[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                // A piece longer than two characters, such as 100 or 0x1F, or with a non-hex
                // digit, makes the whole result null.
                if (parts[i].Length > 2 || !byte.TryParse(parts[i], System.Globalization.NumberStyles.HexNumber, null, out data[i]))
                    return null;
            }
            return data;
        }
    }
}
