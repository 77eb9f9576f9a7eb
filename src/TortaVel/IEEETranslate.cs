/*
 * Converts between a decimal number and its IEEE 754 single precision bytes in a small dialog. One
 * button parses the number text and writes four hex bytes, most significant first. The other
 * parses the hex text and asks the module library, held by the main form, to rebuild the number.
 * Each text box is both input and output, so each conversion overwrites the other box.
 */
using System;
using System.Windows.Forms;

namespace TortaVel
{
    /// <summary>
    /// Converts a decimal number to its IEEE 754 single precision bytes, most significant first as
    /// HART sends them, and four such bytes back to the number through the module library.
    /// </summary>
    public class IEEETranslate : Form
    {
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Main form whose module library decodes the bytes back into a number; the encoding
        /// direction does not use it.
        /// </summary>
        private MForm mainform;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox numbertextBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox bytestextBox;
        private System.Windows.Forms.Button ToBytes_BTN;
        private System.Windows.Forms.Button ToNumber_BTN;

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
            this.label1 = new System.Windows.Forms.Label();
            this.numbertextBox = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.bytestextBox = new System.Windows.Forms.TextBox();
            this.ToBytes_BTN = new System.Windows.Forms.Button();
            this.ToNumber_BTN = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Text = "Number :";
            // 
            // numbertextBox
            // 
            this.numbertextBox.Location = new System.Drawing.Point(110, 12);
            this.numbertextBox.Name = "numbertextBox";
            this.numbertextBox.Size = new System.Drawing.Size(180, 22);
            this.numbertextBox.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 47);
            this.label2.Name = "label2";
            this.label2.Text = "IEEE 754 (Hex) :";
            // 
            // bytestextBox
            // 
            this.bytestextBox.Location = new System.Drawing.Point(110, 44);
            this.bytestextBox.Name = "bytestextBox";
            this.bytestextBox.Size = new System.Drawing.Size(180, 22);
            this.bytestextBox.TabIndex = 1;
            // 
            // ToBytes_BTN
            // 
            this.ToBytes_BTN.Location = new System.Drawing.Point(110, 78);
            this.ToBytes_BTN.Name = "ToBytes_BTN";
            this.ToBytes_BTN.Size = new System.Drawing.Size(85, 22);
            this.ToBytes_BTN.TabIndex = 2;
            this.ToBytes_BTN.Text = "To IEEE 754";
            this.ToBytes_BTN.UseVisualStyleBackColor = true;
            this.ToBytes_BTN.Click += new System.EventHandler(this.ToBytes_BTN_Click);
            // 
            // ToNumber_BTN
            // 
            this.ToNumber_BTN.Location = new System.Drawing.Point(205, 78);
            this.ToNumber_BTN.Name = "ToNumber_BTN";
            this.ToNumber_BTN.Size = new System.Drawing.Size(85, 22);
            this.ToNumber_BTN.TabIndex = 3;
            this.ToNumber_BTN.Text = "To Number";
            this.ToNumber_BTN.UseVisualStyleBackColor = true;
            this.ToNumber_BTN.Click += new System.EventHandler(this.ToNumber_BTN_Click);
            // 
            // IEEETranslate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(302, 112);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.numbertextBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.bytestextBox);
            this.Controls.Add(this.ToBytes_BTN);
            this.Controls.Add(this.ToNumber_BTN);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "IEEETranslate";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "IEEE 754 Convert";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        public IEEETranslate(MForm myForm)
        {
            InitializeComponent();
            mainform = myForm;
        }

        private void ToBytes_BTN_Click(object sender, EventArgs e)
        {
            float value;
            // A null provider means the current culture's separators, and NumberStyles.Float
            // accepts exponents such as 1e3.
            if (!float.TryParse(numbertextBox.Text, System.Globalization.NumberStyles.Float, null, out value))
            {
                MessageBox.Show("Please enter a decimal number.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            byte[] b = BitConverter.GetBytes(value);
            // GetBytes uses machine order, so on a little-endian host 1.0 comes out as 00 00 80 3F
            // and is reversed to 3F 80 00 00.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(b);
            bytestextBox.Text = Device_Info.Hex(b, 4);
        }

        private void ToNumber_BTN_Click(object sender, EventArgs e)
        {
            byte[] b = Device_Info.ParseHex(bytestextBox.Text);
            // Anything other than exactly four bytes stops here before the library call, including
            // a null result from ParseHex.
            if (b == null || b.Length != 4)
            {
                MessageBox.Show("Please enter four hex bytes, most significant first.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            double num = 0.0;
            // A nonzero return is treated as failure and shown as ???; the double is narrowed to
            // float so the text shows single precision digits.
            if (mainform.module.hart_mf_net.GetFloatFromByte(ref num, b[0], b[1], b[2], b[3]) == 0)
                numbertextBox.Text = ((float)num).ToString();
            else
                numbertextBox.Text = "???";
        }
    }
}
