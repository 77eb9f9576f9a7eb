/*
 * Shows a connected device's primary-variable sensor data (serial number, limit unit, upper and
 * lower limits, minimum span) in a dialog. It works through the shared module object reached via
 * the main form. The constructor stores that form and the command index, then sends a request
 * right away through the Update handler. The handler posts the request by writing the module's
 * iScanUserProcess field and then disables the button. A timer polls the module's iodataupdate
 * flag; once the reply is flagged, it re-enables the button and decodes rdata into the labels.
 */
namespace TortaVel
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class Cmd14_OP : Form
    {
        private IContainer components;
        private GroupBox groupBox1;
        /// <summary>
        /// True only while this form has a request outstanding, so the timer ignores completions
        /// that belong to other requests.
        /// </summary>
        private bool iodataupdate_tri;
        private Label label3;
        private Label label5;
        private Label label7;
        private Label label8;
        private Label label9;
        private Label LSLlabel;
        private MForm mainform;
        private Label MSpanlabel;
        private Button OUpdatebutton;
        private Label SLUlabel;
        private Label SSNlabel;
        private Label USLlabel;
        private TableLayoutPanel tableLayoutPanel1;
        private Timer timer1;
        /// <summary>
        /// Request code this form posts to the module; it is 30 while a request is pending and 0
        /// otherwise.
        /// </summary>
        private byte ioevent;
        private int cmd_index;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager manager = new System.ComponentModel.ComponentResourceManager(typeof(Cmd14_OP));
            this.OUpdatebutton = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.label9 = new System.Windows.Forms.Label();
            this.SSNlabel = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.SLUlabel = new System.Windows.Forms.Label();
            this.USLlabel = new System.Windows.Forms.Label();
            this.LSLlabel = new System.Windows.Forms.Label();
            this.MSpanlabel = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            this.OUpdatebutton.Location = new System.Drawing.Point(0x135, 0x98);
            this.OUpdatebutton.Name = "OUpdatebutton";
            this.OUpdatebutton.Size = new System.Drawing.Size(70, 22);
            this.OUpdatebutton.TabIndex = 4;
            this.OUpdatebutton.Text = "Update";
            this.OUpdatebutton.UseVisualStyleBackColor = true;
            this.OUpdatebutton.Click += new System.EventHandler(this.OUpdatebutton_Click);
            this.timer1.Enabled = true;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            this.groupBox1.BackColor = Color.Transparent;
            this.groupBox1.Controls.Add(this.tableLayoutPanel1);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(0x179, 134);
            this.groupBox1.TabIndex = 0x1c;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Information : Read Primary Variable Sensor Information";
            this.tableLayoutPanel1.BackColor = Color.FromArgb(0xc0, 0xff, 0xc0);
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(SizeType.Percent, 50.1385f));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(SizeType.Percent, 49.8615f));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(SizeType.Absolute, 20f));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(SizeType.Absolute, 20f));
            this.tableLayoutPanel1.Controls.Add(this.label9, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.SSNlabel, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.label3, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.label5, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.SLUlabel, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.USLlabel, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.LSLlabel, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.MSpanlabel, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.label7, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.label8, 0, 3);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(6, 0x15);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 5;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(SizeType.Percent, 20f));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(SizeType.Percent, 20f));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(SizeType.Percent, 20f));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(SizeType.Percent, 20f));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(SizeType.Percent, 20f));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(0x169, 0x63);
            this.tableLayoutPanel1.TabIndex = 0;
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(3, 0x4c);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(0x56, 12);
            this.label9.TabIndex = 15;
            this.label9.Text = "Minumum Span :";
            this.SSNlabel.AutoSize = true;
            this.SSNlabel.Location = new System.Drawing.Point(0xb7, 0);
            this.SSNlabel.Name = "SSNlabel";
            this.SSNlabel.Size = new System.Drawing.Size(11, 12);
            this.SSNlabel.TabIndex = 1;
            this.SSNlabel.Text = "0";
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(3, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(0x70, 12);
            this.label3.TabIndex = 0;
            this.label3.Text = "Sensor Serial Number :";
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(3, 0x13);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(0x61, 12);
            this.label5.TabIndex = 4;
            this.label5.Text = "Sensor Limits Unit :";
            this.SLUlabel.AutoSize = true;
            this.SLUlabel.Location = new System.Drawing.Point(0xb7, 0x13);
            this.SLUlabel.Name = "SLUlabel";
            this.SLUlabel.Size = new System.Drawing.Size(11, 12);
            this.SLUlabel.TabIndex = 9;
            this.SLUlabel.Text = "0";
            this.USLlabel.AutoSize = true;
            this.USLlabel.Location = new System.Drawing.Point(0xb7, 0x26);
            this.USLlabel.Name = "USLlabel";
            this.USLlabel.Size = new System.Drawing.Size(11, 12);
            this.USLlabel.TabIndex = 10;
            this.USLlabel.Text = "0";
            this.LSLlabel.AutoSize = true;
            this.LSLlabel.Location = new System.Drawing.Point(0xb7, 0x39);
            this.LSLlabel.Name = "LSLlabel";
            this.LSLlabel.Size = new System.Drawing.Size(11, 12);
            this.LSLlabel.TabIndex = 11;
            this.LSLlabel.Text = "0";
            this.MSpanlabel.AutoSize = true;
            this.MSpanlabel.Location = new System.Drawing.Point(0xb7, 0x4c);
            this.MSpanlabel.Name = "MSpanlabel";
            this.MSpanlabel.Size = new System.Drawing.Size(11, 12);
            this.MSpanlabel.TabIndex = 12;
            this.MSpanlabel.Text = "0";
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(3, 0x26);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(0x66, 12);
            this.label7.TabIndex = 13;
            this.label7.Text = "Upper Sensor Limit :";
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(3, 0x39);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(0x67, 12);
            this.label8.TabIndex = 14;
            this.label8.Text = "Lower Sensor Limit :";
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            this.BackgroundImage = (Image) manager.GetObject("$this.BackgroundImage");
            base.ClientSize = new System.Drawing.Size(0x191, 0xb6);
            base.Controls.Add(this.groupBox1);
            base.Controls.Add(this.OUpdatebutton);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.Name = "Cmd14_OP";
            base.ShowIcon = false;
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Command 14 IO Data";
            this.groupBox1.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        public Cmd14_OP(MForm myForm, int index)
        {
            this.InitializeComponent();
            this.mainform = myForm;
            this.cmd_index = index;
            // Passing null sender and args is fine because the handler reads neither, so the form
            // sends its first request as soon as it opens.
            this.OUpdatebutton_Click(null, null);
        }

        private void Disable_Control_Object()
        {
            this.OUpdatebutton.Enabled = false;
        }

        private void Enable_Control_Object()
        {
            this.OUpdatebutton.Enabled = true;
        }

        private void OUpdatebutton_Click(object sender, EventArgs e)
        {
            // A request is posted only when the module is idle (zero); a click while another
            // request runs is silently ignored.
            if (this.mainform.module.iScanUserProcess == 0)
            {
                this.ioevent = 30;
                this.mainform.module.ccmd_index = (uint) this.cmd_index;
                this.iodataupdate_tri = true;
                this.Disable_Control_Object();
                // Cleared before the request code is written, so an earlier completion left true
                // cannot be taken as this reply.
                this.mainform.module.iodataupdate = false;
                this.mainform.module.iScanUserProcess = this.ioevent;
            }
        }

        /// <summary>
        /// Runs on the UI thread at the timer's default interval, because the timer is enabled at
        /// design time with no interval set.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            if (this.iodataupdate_tri && this.mainform.module.iodataupdate)
            {
                this.iodataupdate_tri = false;
                this.mainform.module.iodataupdate = false;
                if (this.ioevent == 30)
                {
                    this.Enable_Control_Object();
                    this.Update_IO_Data();
                    this.ioevent = 0;
                }
            }
        }

        private void Update_IO_Data()
        {
            string str;
            double num = 0.0;
            // The serial number is three big-endian bytes, rdata[2..4]; for example 0x01,0x02,0x03
            // gives 65536 + 512 + 3 = 66051.
            uint byte3 = ((uint) (this.mainform.module.rdata[2] << 0x10)) + ((uint) (this.mainform.module.rdata[3] << 8));
            this.SSNlabel.Text = (byte3 + this.mainform.module.rdata[4]).ToString();
            char[] chArray = new char[0x40];
            // A zero return means the unit code in rdata[5] was resolved into the 64-char buffer;
            // any other result shows "???".
            if (this.mainform.module.hart_mf_net.GetUnitFromCode(this.mainform.module.rdata[5], ref chArray, chArray.Length) == 0)
            {
                str = new string(chArray);
                this.SLUlabel.Text = str;
            }
            else
            {
                this.SLUlabel.Text = "???";
            }
            // Each limit is a four-byte float: upper at rdata[6..9], lower at [10..13] and span at
            // [14..17], with zero meaning the conversion succeeded.
            if (this.mainform.module.hart_mf_net.GetFloatFromByte(ref num, this.mainform.module.rdata[6], this.mainform.module.rdata[7], this.mainform.module.rdata[8], this.mainform.module.rdata[9]) == 0)
            {
                this.USLlabel.Text = num.ToString();
            }
            else
            {
                this.USLlabel.Text = "???";
            }
            if (this.mainform.module.hart_mf_net.GetFloatFromByte(ref num, this.mainform.module.rdata[10], this.mainform.module.rdata[11], this.mainform.module.rdata[12], this.mainform.module.rdata[13]) == 0)
            {
                this.LSLlabel.Text = num.ToString();
            }
            else
            {
                this.LSLlabel.Text = "???";
            }
            if (this.mainform.module.hart_mf_net.GetFloatFromByte(ref num, this.mainform.module.rdata[14], this.mainform.module.rdata[15], this.mainform.module.rdata[0x10], this.mainform.module.rdata[0x11]) == 0)
            {
                this.MSpanlabel.Text = num.ToString();
            }
            else
            {
                this.MSpanlabel.Text = "???";
            }
            this.ioevent = 0;
        }
    }
}
