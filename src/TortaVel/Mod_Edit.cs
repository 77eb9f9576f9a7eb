/*
 * Edits one HART device setting in a modal dialog. The constructor fills every field from the
 * caller's structure, and first writes defaults into that structure when the device is new. OK
 * validates the numeric text boxes and closes the dialog only if all of them pass. WriteSetting
 * then depends on that validation when it copies the fields back. Combo box positions map directly
 * to setting values, so the item order in InitializeComponent is part of the encoding; for
 * example, Primary Master at index 1 is master_type 1.
 */
using System;
using System.Windows.Forms;

namespace TortaVel
{
    /// <summary>
    /// Modal dialog that edits one HART device of a configuration: channel, link settings, address
    /// and unique id, and the modes of its default commands 0 and 3 (0 disable, 1 initial, 2
    /// polling). The channel rules are DeviceConfig's, checked after the dialog closes.
    /// </summary>
    public class Mod_Edit : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button Cancel_BTN;
        private System.Windows.Forms.Button OK_BTN;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Text boxes hold numbers typed as decimal text, while combo boxes hold positions that
        /// become setting values unchanged.
        /// </summary>
        private System.Windows.Forms.TextBox mchtextBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox mautocfgcomboBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox mnetworkcomboBox;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox mpreambletextBox;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox mmastercomboBox;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox mframecomboBox;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox maddresstextBox;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.ComboBox mgetidcomboBox;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox mmanufacturertextBox;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TextBox mdevtypetextBox;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox mdevidtextBox;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.ComboBox mcmd0comboBox;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.ComboBox mcmd3comboBox;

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
            this.label1 = new System.Windows.Forms.Label();
            this.mchtextBox = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.mautocfgcomboBox = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.mnetworkcomboBox = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.mpreambletextBox = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.mmastercomboBox = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.mframecomboBox = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.maddresstextBox = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.mgetidcomboBox = new System.Windows.Forms.ComboBox();
            this.label9 = new System.Windows.Forms.Label();
            this.mmanufacturertextBox = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.mdevtypetextBox = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.mdevidtextBox = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.mcmd0comboBox = new System.Windows.Forms.ComboBox();
            this.label13 = new System.Windows.Forms.Label();
            this.mcmd3comboBox = new System.Windows.Forms.ComboBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1: two columns of label and field, seven rows
            // 
            this.groupBox1.BackColor = System.Drawing.Color.Transparent;
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(459, 236);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "HART Device";
            this.label1.Text = "HART Channel :";
            this.label2.Text = "Auto Configuration :";
            this.label3.Text = "Network :";
            this.label4.Text = "Preamble Length :";
            this.label5.Text = "Master Type :";
            this.label6.Text = "Frame Type :";
            this.label7.Text = "Module Address :";
            this.label8.Text = "Auto Get Unique ID :";
            this.label9.Text = "Manufacturer ID :";
            this.label10.Text = "Device Type :";
            this.label11.Text = "HART Device ID :";
            this.label12.Text = "Default Command(0) :";
            this.label13.Text = "Default Command(3) :";
            this.mautocfgcomboBox.Items.AddRange(new object[] { "Disable", "Enable" });
            this.mnetworkcomboBox.Items.AddRange(new object[] { "Point to Point", "Multi-Drop" });
            this.mmastercomboBox.Items.AddRange(new object[] { "Secondary Master", "Primary Master" });
            this.mframecomboBox.Items.AddRange(new object[] { "Short Frame", "Long Frame" });
            this.mgetidcomboBox.Items.AddRange(new object[] { "Disable", "Enable" });
            this.mcmd0comboBox.Items.AddRange(new object[] { "Disable", "Initial", "Polling" });
            this.mcmd3comboBox.Items.AddRange(new object[] { "Disable", "Initial", "Polling" });
            Label[] labels = { label1, label2, label3, label4, label5, label6, label7, label8, label9, label10, label11, label12, label13 };
            Control[] fields = { mchtextBox, mautocfgcomboBox, mnetworkcomboBox, mpreambletextBox, mmastercomboBox, mframecomboBox, maddresstextBox,
                mgetidcomboBox, mmanufacturertextBox, mdevtypetextBox, mdevidtextBox, mcmd0comboBox, mcmd3comboBox };
            for (int i = 0; i < labels.Length; i++)
            {
                labels[i].AutoSize = true;
                labels[i].Location = new System.Drawing.Point(9 + (i % 2) * 226, 24 + (i / 2) * 30);
                fields[i].Location = new System.Drawing.Point(125 + (i % 2) * 226, 20 + (i / 2) * 30);
                fields[i].Size = new System.Drawing.Size(98, 22);
                fields[i].TabIndex = i;
                if (fields[i] is ComboBox)
                    ((ComboBox)fields[i]).DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                this.groupBox1.Controls.Add(labels[i]);
                this.groupBox1.Controls.Add(fields[i]);
            }
            // 
            // OK_BTN
            // 
            this.OK_BTN.Location = new System.Drawing.Point(339, 260);
            this.OK_BTN.Name = "OK_BTN";
            this.OK_BTN.Size = new System.Drawing.Size(63, 24);
            this.OK_BTN.TabIndex = 1;
            this.OK_BTN.Text = "OK";
            this.OK_BTN.UseVisualStyleBackColor = true;
            this.OK_BTN.Click += new System.EventHandler(this.OK_BTN_Click);
            // 
            // Cancel_BTN
            // 
            this.Cancel_BTN.Location = new System.Drawing.Point(408, 260);
            this.Cancel_BTN.Name = "Cancel_BTN";
            this.Cancel_BTN.Size = new System.Drawing.Size(63, 24);
            this.Cancel_BTN.TabIndex = 2;
            this.Cancel_BTN.Text = "Cancel";
            this.Cancel_BTN.UseVisualStyleBackColor = true;
            this.Cancel_BTN.Click += new System.EventHandler(this.Cancel_BTN_Click);
            // 
            // Mod_Edit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(486, 296);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.OK_BTN);
            this.Controls.Add(this.Cancel_BTN);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "Mod_Edit";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "HART Device Edit";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// setting is passed by ref, so the new-device defaults below are written into the caller's
        /// structure and not only into the dialog's fields.
        /// </summary>
        public Mod_Edit(MForm mainform, ref STRUC_HModule_Setting setting, bool new_module)
        {
            InitializeComponent();

            if (new_module)
            {
                // A new device starts as Load Default Setting's: channel 0, auto configuration,
                // 5 preambles, primary master, short frame, point to point, address 0, command 0
                // initial and command 3 polling.
                this.Text = "New HART Device";
                setting.auto_config = 1;
                setting.preamble_len = 5;
                setting.master_type = 1;
                setting.cmd0_mode = 1;
                setting.cmd3_mode = 2;
            }
            mchtextBox.Text = setting.ch.ToString();
            // Masking with 0x01 keeps the index inside the two-item lists: a stored 2 shows as
            // index 0 and a stored 3 as index 1.
            mautocfgcomboBox.SelectedIndex = setting.auto_config & 0x01;
            mnetworkcomboBox.SelectedIndex = setting.network & 0x01;
            mpreambletextBox.Text = setting.preamble_len.ToString();
            mmastercomboBox.SelectedIndex = setting.master_type & 0x01;
            mframecomboBox.SelectedIndex = setting.frame_type & 0x01;
            maddresstextBox.Text = setting.address.ToString();
            mgetidcomboBox.SelectedIndex = setting.auto_getid & 0x01;
            mmanufacturertextBox.Text = setting.manufacturerid.ToString();
            mdevtypetextBox.Text = setting.devicetype.ToString();
            mdevidtextBox.Text = setting.hartdeviceid.ToString();
            // Modes above 2 show as Polling; for example, a stored 5 selects index 2, and saving
            // then writes 2.
            mcmd0comboBox.SelectedIndex = Math.Min((int)setting.cmd0_mode, 2);
            mcmd3comboBox.SelectedIndex = Math.Min((int)setting.cmd3_mode, 2);
        }

        /// <summary>
        /// Copies the dialog's values into the caller's structure. OK_BTN_Click has checked every
        /// number against its range before the dialog closes with OK.
        /// </summary>
        public void WriteSetting(ref STRUC_HModule_Setting setting)
        {
            // Convert.ToByte throws on text that is not a whole number from 0 to 255, so the range
            // checks in OK_BTN_Click must pass first.
            setting.ch = Convert.ToByte(mchtextBox.Text);
            // The lists are drop-down only and each index is set in the constructor, so every cast
            // here is a listed position.
            setting.auto_config = (byte)mautocfgcomboBox.SelectedIndex;
            setting.network = (byte)mnetworkcomboBox.SelectedIndex;
            setting.preamble_len = Convert.ToByte(mpreambletextBox.Text);
            setting.master_type = (byte)mmastercomboBox.SelectedIndex;
            setting.frame_type = (byte)mframecomboBox.SelectedIndex;
            setting.address = Convert.ToByte(maddresstextBox.Text);
            setting.auto_getid = (byte)mgetidcomboBox.SelectedIndex;
            setting.manufacturerid = Convert.ToByte(mmanufacturertextBox.Text);
            setting.devicetype = Convert.ToByte(mdevtypetextBox.Text);
            // The id is held in 32 bits, but OK_BTN_Click limits it to 16777215, the largest
            // 24-bit value.
            setting.hartdeviceid = Convert.ToUInt32(mdevidtextBox.Text);
            setting.cmd0_mode = (byte)mcmd0comboBox.SelectedIndex;
            setting.cmd3_mode = (byte)mcmd3comboBox.SelectedIndex;
        }

        /// <summary>
        /// The checks run in field order, and &amp;&amp; stops at the first one that fails without
        /// setting DialogResult, so the dialog stays open for correction.
        /// </summary>
        private void OK_BTN_Click(object sender, EventArgs e)
        {
            // The channel indexes DeviceConfig's eight-channel table; a short address is six bits
            // and the device id travels as 24 bits.
            if (Sys_Edit.Check(mchtextBox, 0, 7, "HART Channel") && Sys_Edit.Check(mpreambletextBox, 5, 20, "Preamble Length")
                && Sys_Edit.Check(maddresstextBox, 0, 63, "Module Address") && Sys_Edit.Check(mmanufacturertextBox, 0, 255, "Manufacturer ID")
                && Sys_Edit.Check(mdevtypetextBox, 0, 255, "Device Type") && Sys_Edit.Check(mdevidtextBox, 0, 16777215, "HART Device ID"))
            {
                // Setting DialogResult on a form shown with ShowDialog hides the form and returns
                // OK to the caller, so no Close call is needed.
                DialogResult = DialogResult.OK;
            }
        }

        private void Cancel_BTN_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            // Cancel is set before closing so the caller can tell this exit from OK.
            this.Close();
        }
    }
}
