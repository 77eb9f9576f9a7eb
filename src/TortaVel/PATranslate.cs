/*
 * A small fixed dialog that converts between text and HART packed ASCII in both directions.
 * Pack_BTN_Click checks the typed text and pads it. It then packs each group of four characters
 * into three bytes and writes both the padded text and the hex bytes back to the form.
 * Unpack_BTN_Click parses the hex box and checks the byte count. It then expands each three bytes
 * back into four characters in the text box. The two handlers share no state beyond the two text
 * boxes.
 */
using System;
using System.Windows.Forms;

namespace TortaVel
{
    /// <summary>
    /// Converts text to HART packed ASCII and back. Each character keeps its low six bits and four
    /// characters pack into three bytes; the text is padded with spaces to a multiple of four.
    /// Only space to underscore (upper case) can be packed.
    /// </summary>
    public class PATranslate : Form
    {
        private System.ComponentModel.IContainer components = null;
        private MForm mainform;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox texttextBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox packedtextBox;
        private System.Windows.Forms.Button Pack_BTN;
        private System.Windows.Forms.Button Unpack_BTN;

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
            this.texttextBox = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.packedtextBox = new System.Windows.Forms.TextBox();
            this.Pack_BTN = new System.Windows.Forms.Button();
            this.Unpack_BTN = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Text = "Text :";
            // 
            // texttextBox
            // 
            this.texttextBox.Location = new System.Drawing.Point(110, 12);
            this.texttextBox.Name = "texttextBox";
            this.texttextBox.Size = new System.Drawing.Size(260, 22);
            this.texttextBox.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 47);
            this.label2.Name = "label2";
            this.label2.Text = "Packed ASCII (Hex) :";
            // 
            // packedtextBox
            // 
            this.packedtextBox.Location = new System.Drawing.Point(110, 44);
            this.packedtextBox.Name = "packedtextBox";
            this.packedtextBox.Size = new System.Drawing.Size(260, 22);
            this.packedtextBox.TabIndex = 1;
            // 
            // Pack_BTN
            // 
            this.Pack_BTN.Location = new System.Drawing.Point(220, 78);
            this.Pack_BTN.Name = "Pack_BTN";
            this.Pack_BTN.Size = new System.Drawing.Size(70, 22);
            this.Pack_BTN.TabIndex = 2;
            this.Pack_BTN.Text = "Pack";
            this.Pack_BTN.UseVisualStyleBackColor = true;
            this.Pack_BTN.Click += new System.EventHandler(this.Pack_BTN_Click);
            // 
            // Unpack_BTN
            // 
            this.Unpack_BTN.Location = new System.Drawing.Point(300, 78);
            this.Unpack_BTN.Name = "Unpack_BTN";
            this.Unpack_BTN.Size = new System.Drawing.Size(70, 22);
            this.Unpack_BTN.TabIndex = 3;
            this.Unpack_BTN.Text = "Unpack";
            this.Unpack_BTN.UseVisualStyleBackColor = true;
            this.Unpack_BTN.Click += new System.EventHandler(this.Unpack_BTN_Click);
            // 
            // PATranslate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(382, 112);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.texttextBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.packedtextBox);
            this.Controls.Add(this.Pack_BTN);
            this.Controls.Add(this.Unpack_BTN);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "PATranslate";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Packed ASCII Convert";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// The main form is stored as given; the conversion handlers work only on the dialog's own
        /// controls.
        /// </summary>
        public PATranslate(MForm myForm)
        {
            InitializeComponent();
            mainform = myForm;
        }

        private void Pack_BTN_Click(object sender, EventArgs e)
        {
            string text = texttextBox.Text;
            foreach (char c in text)
            {
                // Any character outside 0x20..0x5F stops the whole conversion before anything is
                // changed, so lower-case letters must be typed as upper case.
                if (c < ' ' || c > '_')
                {
                    MessageBox.Show("Only the characters from space to '_' (upper case) can be packed.", "Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            // Rounds the length up to a multiple of four, e.g. "AB" becomes "AB" plus two spaces,
            // and empty text stays empty so no bytes are made.
            text = text.PadRight((text.Length + 3) / 4 * 4);
            byte[] packed = new byte[text.Length / 4 * 3];
            for (int i = 0; i < text.Length / 4; i++)
            {
                // Four six-bit codes, aaaaaa bbbbbb cccccc dddddd, give aaaaaabb bbbbcccc ccdddddd.
                int bits = (text[4 * i] & 0x3F) << 18 | (text[4 * i + 1] & 0x3F) << 12 | (text[4 * i + 2] & 0x3F) << 6 | (text[4 * i + 3] & 0x3F);
                packed[3 * i] = (byte)(bits >> 16);
                packed[3 * i + 1] = (byte)(bits >> 8);
                packed[3 * i + 2] = (byte)bits;
            }
            // Writing the padded text back shows the trailing spaces that were packed.
            texttextBox.Text = text;
            packedtextBox.Text = Device_Info.Hex(packed, packed.Length);
        }

        private void Unpack_BTN_Click(object sender, EventArgs e)
        {
            byte[] packed = Device_Info.ParseHex(packedtextBox.Text);
            // A null result or a count not divisible by three is refused, because each group of
            // four characters needs exactly three bytes.
            if (packed == null || packed.Length % 3 != 0)
            {
                MessageBox.Show("Packed ASCII is hex bytes, three for every four characters.", "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            string text = "";
            for (int i = 0; i < packed.Length; i += 3)
            {
                int bits = packed[i] << 16 | packed[i + 1] << 8 | packed[i + 2];
                for (int shift = 18; shift >= 0; shift -= 6)
                {
                    // Codes below 0x20 stand for '@' to '_', the others for space to '?'.
                    int code = (bits >> shift) & 0x3F;
                    // Reversing the packing example, 0x04 0x28 0x20 gives codes 0x01, 0x02, 0x20
                    // and 0x20, which become "A", "B" and two spaces.
                    text += (char)(code < 0x20 ? code + 0x40 : code);
                }
            }
            texttextBox.Text = text;
        }
    }
}
