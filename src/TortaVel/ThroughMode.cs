/*
 * Sends a hex-typed HART frame through the main form's module and shows the reply. Send_BTN_Click
 * checks the frame, puts its length, bytes and XOR checksum into module.sdata and posts job 38
 * through Request, which turns the Send button off. timer1_Tick waits for module.iodataupdate.
 * When job 38 finishes with JobResult 0 and no job is queued, it posts job 36, and when 36
 * finishes, Show_Reply decodes module.rdata. After every other finished job the Send button is
 * turned back on.
 */
using System;
using System.Windows.Forms;

namespace TortaVel
{
    /// <summary>
    /// Sends a HART frame typed in hex (delimiter, address, command, byte count, data) through the
    /// module, with its checksum appended, then reads the reply frame and names its response code
    /// and device status.
    /// </summary>
    public class ThroughMode : Form
    {
        /// <summary>
        /// Indexed by bit number, so bit 0 is the first name and bit 7 the last.
        /// </summary>
        private static readonly string[] DeviceStatusBits = { "Primary Variable Out of Limits", "Non-Primary Variable Out of Limits",
            "Loop Current Saturated", "Loop Current Fixed", "More Status Available", "Cold Start", "Configuration Changed",
            "Field Device Malfunction" };

        private System.ComponentModel.IContainer components = null;
        private MForm mainform;
        /// <summary>
        /// Set only by Request, so the timer reacts only to updates for jobs this form posted.
        /// </summary>
        private bool iodataupdate_tri;
        /// <summary>
        /// The job last posted, kept so the timer knows which step just finished.
        /// </summary>
        private byte ioevent;

        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox sendtextBox;
        private System.Windows.Forms.Button Send_BTN;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox recvtextBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label rcodelabel;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label dstatuslabel;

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
            this.sendtextBox = new System.Windows.Forms.TextBox();
            this.Send_BTN = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.recvtextBox = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.rcodelabel = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.dstatuslabel = new System.Windows.Forms.Label();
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
            this.label1.Text = "Send (Hex, without checksum) :";
            // 
            // sendtextBox
            // 
            this.sendtextBox.Location = new System.Drawing.Point(12, 34);
            this.sendtextBox.Name = "sendtextBox";
            this.sendtextBox.Size = new System.Drawing.Size(380, 22);
            this.sendtextBox.TabIndex = 0;
            this.sendtextBox.Text = "02 80 00 00";
            // 
            // Send_BTN
            // 
            this.Send_BTN.Location = new System.Drawing.Point(400, 33);
            this.Send_BTN.Name = "Send_BTN";
            this.Send_BTN.Size = new System.Drawing.Size(70, 22);
            this.Send_BTN.TabIndex = 1;
            this.Send_BTN.Text = "Send";
            this.Send_BTN.UseVisualStyleBackColor = true;
            this.Send_BTN.Click += new System.EventHandler(this.Send_BTN_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 68);
            this.label2.Name = "label2";
            this.label2.Text = "Receive (Hex) :";
            // 
            // recvtextBox
            // 
            this.recvtextBox.Location = new System.Drawing.Point(12, 86);
            this.recvtextBox.Multiline = true;
            this.recvtextBox.Name = "recvtextBox";
            this.recvtextBox.ReadOnly = true;
            this.recvtextBox.Size = new System.Drawing.Size(458, 60);
            this.recvtextBox.TabIndex = 2;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 158);
            this.label3.Name = "label3";
            this.label3.Text = "Response Code :";
            // 
            // rcodelabel
            // 
            this.rcodelabel.AutoSize = true;
            this.rcodelabel.Location = new System.Drawing.Point(110, 158);
            this.rcodelabel.Name = "rcodelabel";
            this.rcodelabel.Text = "";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 180);
            this.label4.Name = "label4";
            this.label4.Text = "Device Status :";
            // 
            // dstatuslabel
            // 
            this.dstatuslabel.AutoSize = true;
            this.dstatuslabel.Location = new System.Drawing.Point(110, 180);
            this.dstatuslabel.Name = "dstatuslabel";
            this.dstatuslabel.Text = "";
            // 
            // ThroughMode
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(482, 210);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.sendtextBox);
            this.Controls.Add(this.Send_BTN);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.recvtextBox);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.rcodelabel);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.dstatuslabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "ThroughMode";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Through Mode";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        public ThroughMode(MForm myForm)
        {
            InitializeComponent();
            this.mainform = myForm;
        }

        private void Disable_Control_Object()
        {
            Send_BTN.Enabled = false;
        }

        private void Enable_Control_Object()
        {
            Send_BTN.Enabled = true;
        }

        /// <summary>
        /// iodataupdate is cleared before the job number is set, so a flag left over from an
        /// earlier job is not read as this one finishing.
        /// </summary>
        private void Request(byte ev)
        {
            this.ioevent = ev;
            this.iodataupdate_tri = true;
            Disable_Control_Object();
            mainform.module.iodataupdate = false;
            mainform.module.iScanUserProcess = this.ioevent;
        }

        private void Send_BTN_Click(object sender, EventArgs e)
        {
            // A nonzero job number means a job is still queued, so the click is ignored.
            if (mainform.module.iScanUserProcess != 0)
                return;
            byte[] frame = Device_Info.ParseHex(sendtextBox.Text);
            // Delimiter, a short (1 byte) or long (5 bytes) address, command and byte count.
            if (frame == null || frame.Length < 4 || frame.Length < ((frame[0] & 0x80) != 0 ? 8 : 4) || frame.Length > 254)
            {
                MessageBox.Show("Please enter the frame as hex bytes: delimiter, address, command, byte count and data.", "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // sdata[0] counts the frame plus its checksum byte, and the 254-byte cap keeps that at
            // most 255. Example: the default "02 80 00 00" gives sdata 05 02 80 00 00 82, because
            // 02 XOR 80 is 82.
            byte check = 0;
            mainform.module.sdata[0] = (byte)(frame.Length + 1);
            for (int i = 0; i < frame.Length; i++)
            {
                mainform.module.sdata[i + 1] = frame[i];
                check ^= frame[i];
            }
            mainform.module.sdata[frame.Length + 1] = check;
            // Cleared first so a failed job or a missing reply does not leave the last reply's
            // values showing.
            recvtextBox.Text = "";
            rcodelabel.Text = "";
            dstatuslabel.Text = "";
            Request(38);
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Both flags are needed: the form must have asked, and the module must report the
            // update.
            if (!(this.iodataupdate_tri && mainform.module.iodataupdate))
                return;
            this.iodataupdate_tri = false;
            mainform.module.iodataupdate = false;
            byte ev = this.ioevent;
            this.ioevent = 0;
            // The worker has shown why a job failed; nothing is read after a refused send.
            if (mainform.module.JobResult == 0)
            {
                // A successful send is chained to a read. Returning here keeps the button off
                // until the read is done.
                if (ev == 38 && mainform.module.iScanUserProcess == 0)
                {
                    Request(36);
                    return;
                }
                if (ev == 36)
                    Show_Reply();
            }
            Enable_Control_Object();
        }

        private void Show_Reply()
        {
            byte[] r = mainform.module.rdata;
            // The first byte is the reply length, and 0 means no field device answered.
            int len = r[0];
            if (len == 0)
            {
                recvtextBox.Text = "No reply (Receive Timeout)";
                return;
            }
            byte[] frame = new byte[len];
            Array.Copy(r, 1, frame, 0, len);
            recvtextBox.Text = Device_Info.Hex(frame, len);
            // The reply's data starts with the response code and the device status.
            int at = ((frame[0] & 0x80) != 0 ? 8 : 4);
            // Response code, status and checksum must all fit after the data start. For a short
            // frame (at = 4), the reply needs at least 7 bytes.
            if (len < at + 3)
                return;
            rcodelabel.Text = frame[at].ToString() + " (" + ResponseName(frame[at]) + ")";
            string status = "";
            // Goes from the high bit down. Example: status 0x41 shows "Configuration Changed,
            // Primary Variable Out of Limits".
            for (int bit = 7; bit >= 0; bit--)
            {
                if ((frame[at + 1] & (1 << bit)) != 0)
                    status += (status == "" ? "" : ", ") + DeviceStatusBits[bit];
            }
            dstatuslabel.Text = "0x" + frame[at + 1].ToString("X2") + " (" + (status == "" ? "OK" : status) + ")";
        }

        private static string ResponseName(byte code)
        {
            // Bit 7 set: the device saw a communication error in the request.
            if ((code & 0x80) != 0)
                return "Communication Error";
            // Any code not listed, such as 1 or 8 to 15, is reported as command specific.
            switch (code)
            {
                case 0: return "Success";
                case 2: return "Invalid Selection";
                case 3: return "Passed Parameter Too Large";
                case 4: return "Passed Parameter Too Small";
                case 5: return "Too Few Data Bytes Received";
                case 6: return "Device-Specific Command Error";
                case 7: return "In Write Protect Mode";
                case 16: return "Access Restricted";
                case 32: return "Device is Busy";
                case 64: return "Command Not Implemented";
                default: return "Command Specific Response";
            }
        }
    }
}
