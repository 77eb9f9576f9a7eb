/*
 * The dialog shows one configuration structure for editing. The constructor copies every field of
 * the structure into the boxes and, for the other device kind, hides all Modbus rows except the
 * swap mode. OK_BTN_Click range-checks the typed numbers with Check and closes the dialog with OK
 * only when they all pass. After that the caller is expected to call WriteSetting to copy the
 * values back, because the constructor only reads the structure. port_rows is set once in the
 * constructor and decides which fields are both checked and written.
 */
using System;
using System.Windows.Forms;

namespace TortaVel
{
    /// <summary>
    /// Modal dialog that edits the system part of a configuration: command interval and timeout,
    /// auto polling, retry count, and the module's Modbus port. The port rows are offered only when
    /// mainform.module.selecteddevicesn is 0, as DeviceConfig lists them; the swap mode always.
    /// </summary>
    public class Sys_Edit : Form
    {
        /// <summary>
        /// Must stay in the same order as the mbaudcomboBox items, since an index is used both
        /// ways: 9600 is index 3 in each.
        /// </summary>
        private static readonly uint[] BaudRates = { 1200, 2400, 4800, 9600, 19200, 38400, 57600, 115200 };
        private bool port_rows;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button Cancel_BTN;
        private System.Windows.Forms.Button OK_BTN;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox sintervaltextBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox stimeouttextBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox spollingcomboBox;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox sretrytextBox;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox mporttextBox;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox mbaudcomboBox;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ComboBox mdatabitscomboBox;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.ComboBox mstopbitscomboBox;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.ComboBox mparitycomboBox;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.ComboBox mprotocolcomboBox;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox mnetidtextBox;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.ComboBox mswapcomboBox;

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
            this.Cancel_BTN = new System.Windows.Forms.Button();
            this.OK_BTN = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.sintervaltextBox = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.stimeouttextBox = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.spollingcomboBox = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.sretrytextBox = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.mporttextBox = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.mbaudcomboBox = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.mdatabitscomboBox = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.mstopbitscomboBox = new System.Windows.Forms.ComboBox();
            this.label9 = new System.Windows.Forms.Label();
            this.mparitycomboBox = new System.Windows.Forms.ComboBox();
            this.label10 = new System.Windows.Forms.Label();
            this.mprotocolcomboBox = new System.Windows.Forms.ComboBox();
            this.label11 = new System.Windows.Forms.Label();
            this.mnetidtextBox = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.mswapcomboBox = new System.Windows.Forms.ComboBox();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.Color.Transparent;
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.sintervaltextBox);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.stimeouttextBox);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.spollingcomboBox);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.sretrytextBox);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(459, 82);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "System";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 24);
            this.label1.Name = "label1";
            this.label1.Text = "Cmd Interval (ms) :";
            // 
            // sintervaltextBox
            // 
            this.sintervaltextBox.Location = new System.Drawing.Point(120, 20);
            this.sintervaltextBox.Name = "sintervaltextBox";
            this.sintervaltextBox.Size = new System.Drawing.Size(90, 22);
            this.sintervaltextBox.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(235, 24);
            this.label2.Name = "label2";
            this.label2.Text = "Cmd Timeout (ms) :";
            // 
            // stimeouttextBox
            // 
            this.stimeouttextBox.Location = new System.Drawing.Point(355, 20);
            this.stimeouttextBox.Name = "stimeouttextBox";
            this.stimeouttextBox.Size = new System.Drawing.Size(90, 22);
            this.stimeouttextBox.TabIndex = 2;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(9, 55);
            this.label3.Name = "label3";
            this.label3.Text = "Auto Polling :";
            // 
            // spollingcomboBox
            // 
            this.spollingcomboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.spollingcomboBox.Items.AddRange(new object[] {
            "Disable",
            "Enable"});
            this.spollingcomboBox.Location = new System.Drawing.Point(120, 51);
            this.spollingcomboBox.Name = "spollingcomboBox";
            this.spollingcomboBox.Size = new System.Drawing.Size(90, 20);
            this.spollingcomboBox.TabIndex = 3;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(235, 55);
            this.label4.Name = "label4";
            this.label4.Text = "Retry Count :";
            // 
            // sretrytextBox
            // 
            this.sretrytextBox.Location = new System.Drawing.Point(355, 51);
            this.sretrytextBox.Name = "sretrytextBox";
            this.sretrytextBox.Size = new System.Drawing.Size(90, 22);
            this.sretrytextBox.TabIndex = 4;
            // 
            // groupBox2
            // 
            this.groupBox2.BackColor = System.Drawing.Color.Transparent;
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.mporttextBox);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.mbaudcomboBox);
            this.groupBox2.Controls.Add(this.label7);
            this.groupBox2.Controls.Add(this.mdatabitscomboBox);
            this.groupBox2.Controls.Add(this.label8);
            this.groupBox2.Controls.Add(this.mstopbitscomboBox);
            this.groupBox2.Controls.Add(this.label9);
            this.groupBox2.Controls.Add(this.mparitycomboBox);
            this.groupBox2.Controls.Add(this.label10);
            this.groupBox2.Controls.Add(this.mprotocolcomboBox);
            this.groupBox2.Controls.Add(this.label11);
            this.groupBox2.Controls.Add(this.mnetidtextBox);
            this.groupBox2.Controls.Add(this.label12);
            this.groupBox2.Controls.Add(this.mswapcomboBox);
            this.groupBox2.Location = new System.Drawing.Point(12, 100);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(459, 144);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Modbus";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(9, 24);
            this.label5.Name = "label5";
            this.label5.Text = "Port No. :";
            // 
            // mporttextBox
            // 
            this.mporttextBox.Location = new System.Drawing.Point(120, 20);
            this.mporttextBox.Name = "mporttextBox";
            this.mporttextBox.Size = new System.Drawing.Size(90, 22);
            this.mporttextBox.TabIndex = 1;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(235, 24);
            this.label6.Name = "label6";
            this.label6.Text = "Baud Rate (bps) :";
            // 
            // mbaudcomboBox
            // 
            this.mbaudcomboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.mbaudcomboBox.Items.AddRange(new object[] {
            "1200",
            "2400",
            "4800",
            "9600",
            "19200",
            "38400",
            "57600",
            "115200"});
            this.mbaudcomboBox.Location = new System.Drawing.Point(355, 20);
            this.mbaudcomboBox.Name = "mbaudcomboBox";
            this.mbaudcomboBox.Size = new System.Drawing.Size(90, 20);
            this.mbaudcomboBox.TabIndex = 2;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(9, 55);
            this.label7.Name = "label7";
            this.label7.Text = "Data Bit :";
            // 
            // mdatabitscomboBox
            // 
            this.mdatabitscomboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.mdatabitscomboBox.Items.AddRange(new object[] {
            "7",
            "8"});
            this.mdatabitscomboBox.Location = new System.Drawing.Point(120, 51);
            this.mdatabitscomboBox.Name = "mdatabitscomboBox";
            this.mdatabitscomboBox.Size = new System.Drawing.Size(90, 20);
            this.mdatabitscomboBox.TabIndex = 3;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(235, 55);
            this.label8.Name = "label8";
            this.label8.Text = "Stop Bit :";
            // 
            // mstopbitscomboBox
            // 
            this.mstopbitscomboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.mstopbitscomboBox.Items.AddRange(new object[] {
            "1",
            "2"});
            this.mstopbitscomboBox.Location = new System.Drawing.Point(355, 51);
            this.mstopbitscomboBox.Name = "mstopbitscomboBox";
            this.mstopbitscomboBox.Size = new System.Drawing.Size(90, 20);
            this.mstopbitscomboBox.TabIndex = 4;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(9, 86);
            this.label9.Name = "label9";
            this.label9.Text = "Parity :";
            // 
            // mparitycomboBox
            // 
            this.mparitycomboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.mparitycomboBox.Items.AddRange(new object[] {
            "None",
            "Odd",
            "Even"});
            this.mparitycomboBox.Location = new System.Drawing.Point(120, 82);
            this.mparitycomboBox.Name = "mparitycomboBox";
            this.mparitycomboBox.Size = new System.Drawing.Size(90, 20);
            this.mparitycomboBox.TabIndex = 5;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(235, 86);
            this.label10.Name = "label10";
            this.label10.Text = "Protocol :";
            // 
            // mprotocolcomboBox
            // 
            this.mprotocolcomboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.mprotocolcomboBox.Items.AddRange(new object[] {
            "Reserve",
            "Modbus RTU Slave",
            "Modbus ASCII Slave"});
            this.mprotocolcomboBox.Location = new System.Drawing.Point(355, 82);
            this.mprotocolcomboBox.Name = "mprotocolcomboBox";
            this.mprotocolcomboBox.Size = new System.Drawing.Size(90, 20);
            this.mprotocolcomboBox.TabIndex = 6;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(9, 117);
            this.label11.Name = "label11";
            this.label11.Text = "Net ID :";
            // 
            // mnetidtextBox
            // 
            this.mnetidtextBox.Location = new System.Drawing.Point(120, 113);
            this.mnetidtextBox.Name = "mnetidtextBox";
            this.mnetidtextBox.Size = new System.Drawing.Size(90, 22);
            this.mnetidtextBox.TabIndex = 7;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(235, 117);
            this.label12.Name = "label12";
            this.label12.Text = "Swap Mode :";
            // 
            // mswapcomboBox
            // 
            this.mswapcomboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.mswapcomboBox.Items.AddRange(new object[] {
            "None",
            "Byte",
            "Word",
            "Word & Byte"});
            this.mswapcomboBox.Location = new System.Drawing.Point(355, 113);
            this.mswapcomboBox.Name = "mswapcomboBox";
            this.mswapcomboBox.Size = new System.Drawing.Size(90, 20);
            this.mswapcomboBox.TabIndex = 8;
            // 
            // OK_BTN
            // 
            this.OK_BTN.Location = new System.Drawing.Point(339, 256);
            this.OK_BTN.Name = "OK_BTN";
            this.OK_BTN.Size = new System.Drawing.Size(63, 24);
            this.OK_BTN.TabIndex = 2;
            this.OK_BTN.Text = "OK";
            this.OK_BTN.UseVisualStyleBackColor = true;
            this.OK_BTN.Click += new System.EventHandler(this.OK_BTN_Click);
            // 
            // Cancel_BTN
            // 
            this.Cancel_BTN.Location = new System.Drawing.Point(408, 256);
            this.Cancel_BTN.Name = "Cancel_BTN";
            this.Cancel_BTN.Size = new System.Drawing.Size(63, 24);
            this.Cancel_BTN.TabIndex = 3;
            this.Cancel_BTN.Text = "Cancel";
            this.Cancel_BTN.UseVisualStyleBackColor = true;
            this.Cancel_BTN.Click += new System.EventHandler(this.Cancel_BTN_Click);
            // 
            // Sys_Edit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(486, 292);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.OK_BTN);
            this.Controls.Add(this.Cancel_BTN);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "Sys_Edit";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "System Edit";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

        public Sys_Edit(ref STRUC_HSYS_Setting setting, MForm mainform)
        {
            InitializeComponent();

            sintervaltextBox.Text = setting.cmd_interval.ToString();
            stimeouttextBox.Text = setting.cmd_timeout.ToString();
            // Any nonzero polling value shows as Enable, and WriteSetting stores the index, so it
            // comes back as 1.
            spollingcomboBox.SelectedIndex = setting.auto_polling == 0 ? 0 : 1;
            sretrytextBox.Text = setting.retry_cnt.ToString();

            mporttextBox.Text = setting.MSet.com.port.ToString();
            // A value that is in no list leaves its box unselected, and WriteSetting keeps it.
            mbaudcomboBox.SelectedIndex = Array.IndexOf(BaudRates, setting.MSet.com.baud);
            // Data and stop bits are matched as text against the list items: 8 finds "8" at index
            // 1, while 9 gives -1.
            mdatabitscomboBox.SelectedIndex = mdatabitscomboBox.Items.IndexOf(setting.MSet.com.databits.ToString());
            mstopbitscomboBox.SelectedIndex = mstopbitscomboBox.Items.IndexOf(setting.MSet.com.stopbits.ToString());
            // Parity, protocol and swap codes are used directly as list indexes, so 0..2 (0..3 for
            // swap) select an item and larger values select none.
            mparitycomboBox.SelectedIndex = setting.MSet.com.parity < 3 ? setting.MSet.com.parity : -1;
            mprotocolcomboBox.SelectedIndex = setting.MSet.protocol < 3 ? setting.MSet.protocol : -1;
            mnetidtextBox.Text = setting.MSet.netid.ToString();
            mswapcomboBox.SelectedIndex = setting.MSet.swap_code < 4 ? setting.MSet.swap_code : -1;

            // The other device kind has no Modbus port, so only the swap mode is offered.
            port_rows = mainform.module.selecteddevicesn == 0;
            if (!port_rows)
            {
                foreach (Control c in groupBox2.Controls)
                {
                    // Every Modbus row is hidden except the swap mode label and box.
                    c.Visible = c == label12 || c == mswapcomboBox;
                }
                // Moves the swap row up to where the port row was, so the group has no empty row
                // above it.
                label12.Location = label5.Location;
                mswapcomboBox.Location = mporttextBox.Location;
            }
        }

        /// <summary>
        /// Copies the dialog's values into the caller's structure. OK_BTN_Click has checked every
        /// number against its range before the dialog closes with OK.
        /// </summary>
        public void WriteSetting(ref STRUC_HSYS_Setting setting)
        {
            // Convert throws on text that is not a number in range, so WriteSetting must follow a
            // successful OK. The checked limits of 65535 and 255 fit UInt32 and Byte.
            setting.cmd_interval = Convert.ToUInt32(sintervaltextBox.Text);
            setting.cmd_timeout = Convert.ToUInt32(stimeouttextBox.Text);
            setting.auto_polling = (byte)spollingcomboBox.SelectedIndex;
            setting.retry_cnt = Convert.ToByte(sretrytextBox.Text);
            // An index of -1 means the stored value was in no list, so it is left as it was.
            if (mswapcomboBox.SelectedIndex >= 0)
                setting.MSet.swap_code = (byte)mswapcomboBox.SelectedIndex;

            // When the port rows are hidden, their boxes were never checked, so none of their
            // values are written.
            if (port_rows)
            {
                setting.MSet.com.port = Convert.ToByte(mporttextBox.Text);
                if (mbaudcomboBox.SelectedIndex >= 0)
                    setting.MSet.com.baud = BaudRates[mbaudcomboBox.SelectedIndex];
                if (mdatabitscomboBox.SelectedIndex >= 0)
                    setting.MSet.com.databits = (byte)(mdatabitscomboBox.SelectedIndex + 7);
                if (mstopbitscomboBox.SelectedIndex >= 0)
                    setting.MSet.com.stopbits = (byte)(mstopbitscomboBox.SelectedIndex + 1);
                if (mparitycomboBox.SelectedIndex >= 0)
                    setting.MSet.com.parity = (byte)mparitycomboBox.SelectedIndex;
                if (mprotocolcomboBox.SelectedIndex >= 0)
                    setting.MSet.protocol = (byte)mprotocolcomboBox.SelectedIndex;
                // The net ID has been checked to be from 1 to 247 in OK_BTN_Click.
                setting.MSet.netid = Convert.ToByte(mnetidtextBox.Text);
            }
        }

        private void OK_BTN_Click(object sender, EventArgs e)
        {
            // Interval and timeout travel as 16 bits in the configuration frame.
            if (Check(sintervaltextBox, 0, 65535, "Cmd Interval") && Check(stimeouttextBox, 0, 65535, "Cmd Timeout")
                && Check(sretrytextBox, 0, 255, "Retry Count")
                && (!port_rows || (Check(mporttextBox, 0, 255, "Port No.") && Check(mnetidtextBox, 1, 247, "Net ID"))))
            {
                // Setting DialogResult on a form shown modally closes it; when a check fails the
                // dialog stays open for correction.
                DialogResult = DialogResult.OK;
            }
        }

        private void Cancel_BTN_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// False, with a message in the manner of Cmd_Edit.cmddatacheck, when the box does not hold
        /// a whole number from min to max.
        /// </summary>
        internal static bool Check(TextBox box, long min, long max, string name)
        {
            long value;
            // TryParse fails on empty text, decimals and numbers too large for a long; signed
            // numbers parse and are then caught by the range test. For example, "300" as Retry
            // Count gives "Retry Count : Data is not between 0~255".
            if (!long.TryParse(box.Text, System.Globalization.NumberStyles.Integer, null, out value) || value < min || value > max)
            {
                MessageBox.Show(name + " : Data is not between " + min + "~" + max, "Error",
                      MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }
    }
}
