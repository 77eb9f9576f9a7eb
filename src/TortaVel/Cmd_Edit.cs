/*
 * Runs a modal dialog for creating or editing one command entry: command number, mode, frame
 * format, in size, out size and in offset. The constructor stores the entry, the new-command flag
 * and two buffer addresses, then InitObject fills the controls from defaults or from the stored
 * entry. While the dialog is open, editing the command number or changing the format refills both
 * size boxes from a built-in table of default lengths per command number. OK runs cmddatacheck,
 * which blocks on out-of-range values and only warns when sizes differ from the table.
 * WriteSetting copies the controls into an entry passed by reference and packs mode and format
 * into one byte.
 */
using System;


using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace TortaVel
{
    /// <summary>
    /// The same per-command default sizes appear in three tables: cmddatacheck,
    /// ccmdnumtextBox_TextChanged and cformatcomboBox_SelectedIndexChanged. A changed or added
    /// default must be edited in all three, or the auto-filled sizes and the OK-time warnings will
    /// disagree.
    /// </summary>
    public class Cmd_Edit : Form
    {

        //***********************************************************

        /// <summary>/// Required designer variable./// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button Cancel_BTN;
        private System.Windows.Forms.Button OK_BTN;
        private System.Windows.Forms.GroupBox groupBox4;
        /// <summary>
        /// Out size box; cmddatacheck requires 0..255, and WriteSetting stores it as a byte in
        /// out_len.
        /// </summary>
        private System.Windows.Forms.TextBox coutsizetextBox;
        private System.Windows.Forms.Label label27;
        /// <summary>
        /// In size box; cmddatacheck requires 2..255, and WriteSetting stores it as a byte in
        /// in_len.
        /// </summary>
        private System.Windows.Forms.TextBox cinsizetextBox;
        private System.Windows.Forms.Label label26;
        /// <summary>
        /// Command number box; each text change raises ccmdnumtextBox_TextChanged, which rewrites
        /// both size boxes and resets the format selection.
        /// </summary>
        private System.Windows.Forms.TextBox ccmdnumtextBox;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// DropDownList with three items, so SelectedIndex is 0, 1 or 2 once set; that index is
        /// stored as the low three bits of the mode byte.
        /// </summary>
        private System.Windows.Forms.ComboBox cmodecomboBox;
        /// <summary>
        /// DropDownList with items Normal (0) and Simple (1); the index is stored in bit 3 of the
        /// mode byte. Enabled only while the command number is 1, 2 or 3, the only commands whose
        /// default sizes depend on it.
        /// </summary>
        private System.Windows.Forms.ComboBox cformatcomboBox;
        private System.Windows.Forms.Label label2;
        /// <summary>
        /// In offset box; cmddatacheck does not examine it, so its only range enforcement is the
        /// Convert.ToByte call in WriteSetting.
        /// </summary>
        private System.Windows.Forms.TextBox cinoffsettextBox;
        private System.Windows.Forms.Label label3;
        /// <summary>
        /// Entry handed to the constructor; only InitObject reads it, and only when new_cmd is
        /// false. WriteSetting writes to its own ref parameter, not to this field.
        /// </summary>
        STRUCT_HART_CMD cmd_setting;
        /// <summary>
        /// True selects the defaults branch of InitObject and the "New Command" title; false loads
        /// the controls from cmd_setting.
        /// </summary>
        bool new_cmd;
        /// <summary>
        /// Added to the in size in cmddatacheck's buffer check; the sum must stay below 1000.
        /// </summary>
        uint iaddr;
        /// <summary>
        /// Added to the out size in cmddatacheck's buffer check; the sum must stay below 1000.
        /// </summary>
        uint oaddr;


        //***********************************************************
        protected override void Dispose(bool disposing)
        {
            // Only the disposing path releases the designer container; when called with false,
            // managed components are left alone.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base Form disposes its child controls, including every control created in
            // InitializeComponent.
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        //***********************************************************
        /// <summary>/// Required method for Designer support - do not modify/// the contents of this method with the code editor./// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Cmd_Edit));
            this.Cancel_BTN = new System.Windows.Forms.Button();
            this.OK_BTN = new System.Windows.Forms.Button();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.cformatcomboBox = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cmodecomboBox = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.coutsizetextBox = new System.Windows.Forms.TextBox();
            this.label27 = new System.Windows.Forms.Label();
            this.cinsizetextBox = new System.Windows.Forms.TextBox();
            this.label26 = new System.Windows.Forms.Label();
            this.ccmdnumtextBox = new System.Windows.Forms.TextBox();
            this.label24 = new System.Windows.Forms.Label();
            this.cinoffsettextBox = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.groupBox4.SuspendLayout();
            this.SuspendLayout();
            // 
            // Cancel_BTN
            // 
            this.Cancel_BTN.Location = new System.Drawing.Point(408, 150);
            this.Cancel_BTN.Name = "Cancel_BTN";
            this.Cancel_BTN.Size = new System.Drawing.Size(63, 24);
            this.Cancel_BTN.TabIndex = 3;
            this.Cancel_BTN.Text = "Cancel";
            this.Cancel_BTN.UseVisualStyleBackColor = true;
            this.Cancel_BTN.Click += new System.EventHandler(this.Cancel_BTN_Click);
            // 
            // OK_BTN
            // 
            this.OK_BTN.Location = new System.Drawing.Point(339, 150);
            this.OK_BTN.Name = "OK_BTN";
            this.OK_BTN.Size = new System.Drawing.Size(63, 24);
            this.OK_BTN.TabIndex = 4;
            this.OK_BTN.Text = "OK";
            this.OK_BTN.UseVisualStyleBackColor = true;
            this.OK_BTN.Click += new System.EventHandler(this.OK_BTN_Click);
            // 
            // groupBox4
            // 
            this.groupBox4.BackColor = System.Drawing.Color.Transparent;
            this.groupBox4.Controls.Add(this.cinoffsettextBox);
            this.groupBox4.Controls.Add(this.label3);
            this.groupBox4.Controls.Add(this.cformatcomboBox);
            this.groupBox4.Controls.Add(this.label2);
            this.groupBox4.Controls.Add(this.cmodecomboBox);
            this.groupBox4.Controls.Add(this.label1);
            this.groupBox4.Controls.Add(this.coutsizetextBox);
            this.groupBox4.Controls.Add(this.label27);
            this.groupBox4.Controls.Add(this.cinsizetextBox);
            this.groupBox4.Controls.Add(this.label26);
            this.groupBox4.Controls.Add(this.ccmdnumtextBox);
            this.groupBox4.Controls.Add(this.label24);
            this.groupBox4.Location = new System.Drawing.Point(12, 12);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(459, 118);
            this.groupBox4.TabIndex = 5;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Command";
            // 
            // cformatcomboBox
            // 
            this.cformatcomboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cformatcomboBox.FormattingEnabled = true;
            this.cformatcomboBox.Items.AddRange(new object[] {
            "Normal",
            "Simple"});
            this.cformatcomboBox.Location = new System.Drawing.Point(381, 20);
            this.cformatcomboBox.Name = "cformatcomboBox";
            this.cformatcomboBox.Size = new System.Drawing.Size(68, 20);
            this.cformatcomboBox.TabIndex = 61;
            this.cformatcomboBox.SelectedIndexChanged += new System.EventHandler(this.cformatcomboBox_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label2.Location = new System.Drawing.Point(335, 24);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(44, 12);
            this.label2.TabIndex = 60;
            this.label2.Text = "Format :";
            // 
            // cmodecomboBox
            // 
            this.cmodecomboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmodecomboBox.FormattingEnabled = true;
            this.cmodecomboBox.Items.AddRange(new object[] {
            "Inital",
            "Polling",
            "Manual"});
            this.cmodecomboBox.Location = new System.Drawing.Point(245, 20);
            this.cmodecomboBox.Name = "cmodecomboBox";
            this.cmodecomboBox.Size = new System.Drawing.Size(68, 20);
            this.cmodecomboBox.TabIndex = 59;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label1.Location = new System.Drawing.Point(205, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(38, 12);
            this.label1.TabIndex = 58;
            this.label1.Text = "Mode :";
            // 
            // coutsizetextBox
            // 
            this.coutsizetextBox.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.coutsizetextBox.Location = new System.Drawing.Point(245, 51);
            this.coutsizetextBox.Name = "coutsizetextBox";
            this.coutsizetextBox.Size = new System.Drawing.Size(68, 22);
            this.coutsizetextBox.TabIndex = 51;
            this.coutsizetextBox.Text = "0";
            // 
            // label27
            // 
            this.label27.AutoSize = true;
            this.label27.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label27.Location = new System.Drawing.Point(193, 56);
            this.label27.Name = "label27";
            this.label27.Size = new System.Drawing.Size(50, 12);
            this.label27.TabIndex = 50;
            this.label27.Text = "Out Size :";
            // 
            // cinsizetextBox
            // 
            this.cinsizetextBox.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.cinsizetextBox.Location = new System.Drawing.Point(100, 53);
            this.cinsizetextBox.Name = "cinsizetextBox";
            this.cinsizetextBox.Size = new System.Drawing.Size(68, 22);
            this.cinsizetextBox.TabIndex = 49;
            this.cinsizetextBox.Text = "0";
            // 
            // label26
            // 
            this.label26.AutoSize = true;
            this.label26.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label26.Location = new System.Drawing.Point(55, 56);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(43, 12);
            this.label26.TabIndex = 48;
            this.label26.Text = "In Size :";
            // 
            // ccmdnumtextBox
            // 
            this.ccmdnumtextBox.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.ccmdnumtextBox.Location = new System.Drawing.Point(100, 19);
            this.ccmdnumtextBox.Name = "ccmdnumtextBox";
            this.ccmdnumtextBox.Size = new System.Drawing.Size(68, 22);
            this.ccmdnumtextBox.TabIndex = 45;
            this.ccmdnumtextBox.Text = "0";
            this.ccmdnumtextBox.TextChanged += new System.EventHandler(this.ccmdnumtextBox_TextChanged);
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label24.Location = new System.Drawing.Point(9, 23);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(89, 12);
            this.label24.TabIndex = 32;
            this.label24.Text = "Command Num. :";
            // 
            // cinoffsettextBox
            // 
            this.cinoffsettextBox.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.cinoffsettextBox.Location = new System.Drawing.Point(100, 87);
            this.cinoffsettextBox.Name = "cinoffsettextBox";
            this.cinoffsettextBox.Size = new System.Drawing.Size(68, 22);
            this.cinoffsettextBox.TabIndex = 63;
            this.cinoffsettextBox.Text = "0";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label3.Location = new System.Drawing.Point(46, 90);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(52, 12);
            this.label3.TabIndex = 62;
            this.label3.Text = "In Offset :";
            // 
            // Cmd_Edit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.ClientSize = new System.Drawing.Size(486, 186);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.OK_BTN);
            this.Controls.Add(this.Cancel_BTN);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "Cmd_Edit";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Command Edit";
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        //***********************************************************

        public Cmd_Edit(ref STRUCT_HART_CMD setting,bool new_command, UInt32 in_addr, UInt32 out_addr)
        {
            // Must run first: InitObject writes to controls created here, and the event handlers
            // wired here fire during InitObject.
            InitializeComponent();

            // The four fields are set before InitObject because it branches on new_cmd and reads
            // cmd_setting.
            cmd_setting = setting;
            new_cmd = new_command;
            iaddr = in_addr;
            oaddr = out_addr;
            InitObject();

        }
        //***********************************************************

        void InitObject()
        {
            // Two branches: a new command gets fixed defaults for command 0, while an existing one
            // has every control loaded from cmd_setting.
            if (new_cmd)
            {
                this.Text = "New Command";
                // The designer already sets "0", and a TextBox raises TextChanged only when the
                // text actually changes, so this may not trigger the handler; the lines below set
                // every field explicitly instead.
                ccmdnumtextBox.Text = "0";
                // Index 1 is the second designer item, "Polling".
                cmodecomboBox.SelectedIndex = 1;
                // Command 0 is not 1, 2 or 3, so the format choice does not apply and is locked.
                cformatcomboBox.Enabled = false;
                // Moving the selection from none (-1) to 0 raises
                // cformatcomboBox_SelectedIndexChanged, which already writes 14 and 0 for command
                // 0; the next two lines set the same values again.
                cformatcomboBox.SelectedIndex = 0;
                // 14 in and 0 out are command 0's defaults in all three tables; the in offset box
                // keeps its designer value "0".
                cinsizetextBox.Text = "14";
                coutsizetextBox.Text = "0";
            }
            else
            {
                this.Text = "Command Edit";
                // When the stored number differs from the current text, this raises
                // ccmdnumtextBox_TextChanged, which overwrites both size boxes with table defaults
                // and selects Normal. The mode, format and size assignments below must stay after
                // this line so the stored values win.
                ccmdnumtextBox.Text = cmd_setting.setting.cmd_num.ToString();
                // Same enable rule as in ccmdnumtextBox_TextChanged: only commands 1 to 3 have a
                // Simple format with different default sizes.
                switch (cmd_setting.setting.cmd_num)
                {
                    case 1:
                    case 2:
                    case 3:
                        {
                            cformatcomboBox.Enabled = true;
                            break;
                        }
                    default:
                        {
                            cformatcomboBox.Enabled = false;
                            break;
                        }

                }

                // The low three bits give the mode index; for example, mode 0x09 gives 0x09 & 0x07
                // = 1, Polling. The list has three items, so a stored value of 3 to 7 in these
                // bits is out of range for SelectedIndex and the setter throws
                // ArgumentOutOfRangeException.
                cmodecomboBox.SelectedIndex = cmd_setting.setting.mode & 0x07;
                // Bit 3 gives the format: 0x09 & 0x08 = 8, so Simple is selected. Changing the
                // selection raises cformatcomboBox_SelectedIndexChanged, which writes table sizes
                // into the boxes; the size lines below then replace them.
                if ((cmd_setting.setting.mode & 0x08) == 0)
                    cformatcomboBox.SelectedIndex = 0;
                else
                    cformatcomboBox.SelectedIndex = 1;

                // Placed after both selection changes so the stored lengths replace the defaults
                // written by the event handlers.
                cinsizetextBox.Text = cmd_setting.setting.in_len.ToString();
                coutsizetextBox.Text = cmd_setting.setting.out_len.ToString();
                // Only the edit branch sets the offset; a new command keeps the designer default
                // "0".
                cinoffsettextBox.Text = cmd_setting.setting.in_offset.ToString();
            }
        }

        /// <summary>
        /// Copies the controls into the caller's entry, field by field, reversing what InitObject
        /// reads. Each Convert.ToByte throws FormatException for non-numeric text and
        /// OverflowException for values outside 0..255. cmddatacheck screens command number, in
        /// size and out size, but not the in offset.
        /// </summary>
        public void WriteSetting(ref STRUCT_HART_CMD setting)
        {
            // One byte temporary reused for each converted text field.
            Byte sval;

            

            // ToString on a string returns the same text, so this converts the box contents
            // directly; leading or trailing whitespace is accepted by the parse.
            sval = Convert.ToByte(ccmdnumtextBox.Text.ToString());
            setting.setting.cmd_num = sval;

            // Packs the mode index into bits 0 to 2 and the format index into bit 3, the inverse
            // of InitObject's decoding. Example: Manual (2) with Simple (1) gives 2 | (1 << 3) =
            // 0x0A; Polling with Normal gives 0x01.
            setting.setting.mode = (Byte)(cmodecomboBox.SelectedIndex | (cformatcomboBox.SelectedIndex << 3));

            // Accepted range here is 0..255, wider than cmddatacheck's 2..255 for this field.
            sval = Convert.ToByte(cinsizetextBox.Text.ToString());
            setting.setting.in_len = sval;

            sval = Convert.ToByte(coutsizetextBox.Text.ToString());
            setting.setting.out_len = sval;

            // With no earlier check on this field, text such as "300" or "abc" fails only here, as
            // an exception from Convert.ToByte.
            sval = Convert.ToByte(cinoffsettextBox.Text.ToString());
            setting.setting.in_offset = sval;
        }
        //***********************************************************

        private void OK_BTN_Click(object sender, EventArgs e)
        {

            // DialogResult is set only when validation passes; on a form shown with ShowDialog,
            // setting it closes the dialog. On failure cmddatacheck has already shown its error
            // and the dialog stays open for correction.
            if(cmddatacheck())
                DialogResult = DialogResult.OK;


        }


        //***********************************************************

        private void Cancel_BTN_Click(object sender, EventArgs e)
        {
            // Lets the opener tell a cancel from OK; a dialog closed this way leaves the entry
            // untouched unless WriteSetting is called anyway.
            DialogResult = DialogResult.Cancel;
            // Close is explicit here, unlike OK, which relies on setting DialogResult alone.
            this.Close();
        }


        /// <summary>
        /// True when the text parses as a 32-bit int under NumberStyles.Integer with the current
        /// culture. That style allows surrounding whitespace and a leading sign, so "-3" and " 12 "
        /// pass here, and the range checks that follow reject negatives. Empty text or values
        /// beyond int range return false.
        /// </summary>
        private bool IsNumeric(string InputValue)
        {
            int result;
            // The parsed value is discarded; callers parse again with Convert.ToInt32, which
            // accepts the same forms, so it cannot throw after this returned true.
            bool val = int.TryParse(InputValue, System.Globalization.NumberStyles.Integer, null, out result);

            // Nothing beyond the parse is checked; each caller applies its own range.
            return val;
        }

        //***********************************************************
        private bool cmddatacheck()
        {
            // Fields are checked in order: command number, in size, out size, then the buffer
            // limit. The first failure shows an error box and returns false, so later fields are
            // not examined. valid is never reset, but every path that sets it false returns, so it
            // is still true when each later check starts.
            bool valid = true;
            // Holds the parsed command number; the default-size switch at the end uses it, so it
            // must keep the value from the first check.
            int cmdnum=0;
            int incnt = 0;
            int outcnt=0;
            //command num
            if (IsNumeric(ccmdnumtextBox.Text) == false) valid = false;
            // Convert.ToInt32 is reached only after IsNumeric succeeded, so it cannot throw here.
            if (valid)
            {
                cmdnum = Convert.ToInt32(ccmdnumtextBox.Text);
                // 0..255 matches the byte that WriteSetting stores in cmd_num.
                if (cmdnum < 0 || cmdnum > 255) valid = false;
            }
            if (valid == false)
            {
                MessageBox.Show("Command Num. : Data is not between 0~255", "Error",
                      MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            //In size check

            if (IsNumeric(cinsizetextBox.Text) == false) valid = false;
            if (valid)
            {
                incnt = Convert.ToInt32(cinsizetextBox.Text);
                // The minimum is 2, so "0" or "1" is rejected even though the out size allows 0;
                // "???" left by the event handlers fails the IsNumeric test above.
                if (incnt < 2 || incnt > 255) valid = false;
            }
            if (valid == false)
            {
                MessageBox.Show("In Size : Data is not between 2~255", "Error",
                      MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            //Out size check

            if (IsNumeric(coutsizetextBox.Text) == false) valid = false;
            if (valid)
            {
                outcnt = Convert.ToInt32(coutsizetextBox.Text);
                // Zero is allowed, matching the many table entries whose default out size is 0.
                if (outcnt < 0 || outcnt > 255) valid = false;
            }
            if (valid == false)
            {
                MessageBox.Show("Out Size : Data is not between 0~255", "Error",
                      MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // uint plus int is evaluated as long, so the sum cannot wrap. Example: iaddr 985 with
            // in size 14 gives 999 and passes; iaddr 986 gives 1000 and is rejected. The same
            // limit applies to oaddr plus the out size.
            if ((iaddr + incnt >= 1000) || (oaddr + outcnt >= 1000))
            {
                MessageBox.Show("IO Size are bigger than user buffer size(1000 Bytes)", "Error",
                      MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // Compares the sizes with the table default for the command number. A mismatch only
            // shows a warning and the method still returns true, so the user's sizes are kept;
            // numbers missing from the table, such as 4 or 20, get no comparison at all.
            switch (cmdnum)
            {
                // Command 0 expects 14 in and 0 out, the same values InitObject gives a new
                // command.
                case 0:
                    {
                        if (incnt != 14 || outcnt != 0)
                        {
                            MessageBox.Show("IO Size are not the same with default value(in:14, out:0)", "Warning",
                         MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }

                        break;
                    }
                case 1:
                    {
                        // For commands 1 to 3 the expected sizes depend on the format selection:
                        // index 0 (Normal) or 1 (Simple). Command 1 expects 7/0 for Normal and 4/0
                        // for Simple.
                        if (cformatcomboBox.SelectedIndex == 0)
                        {
                            if (incnt != 7 || outcnt != 0)
                            {
                                MessageBox.Show("IO Size are not the same with default value(in:7, out:0)", "Warning",
                             MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                        }
                        else
                        {
                            if (incnt != 4 || outcnt != 0)
                            {
                                MessageBox.Show("IO Size are not the same with default value(in:4, out:0)", "Warning",
                             MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                        }

                        break;
                    }
                case 2:
                    {
                        // Command 2 expects 10/0 for Normal and 8/0 for Simple.
                        if (cformatcomboBox.SelectedIndex == 0)
                        {
                            if (incnt != 10 || outcnt != 0)
                            {
                                MessageBox.Show("IO Size are not the same with default value(in:10, out:0)", "Warning",
                             MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                        }
                        else
                        {
                            if (incnt != 8 || outcnt != 0)
                            {
                                MessageBox.Show("IO Size are not the same with default value(in:8, out:0)", "Warning",
                             MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                        }


                        break;
                    }
                case 3:
                    {
                        // Command 3 expects 26/0 for Normal and 20/0 for Simple.
                        if (cformatcomboBox.SelectedIndex == 0)
                        {
                            if (incnt != 26 || outcnt != 0)
                            {
                                MessageBox.Show("IO Size are not the same with default value(in:26, out:0)", "Warning",
                             MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                        }
                        else
                        {
                            if (incnt != 20 || outcnt != 0)
                            {
                                MessageBox.Show("IO Size are not the same with default value(in:20, out:0)", "Warning",
                             MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                        }


                        break;
                    }
                case 6:
                    {
                        if (incnt != 3 || outcnt != 1)
                        {
                            MessageBox.Show("IO Size are not the same with default value(in:3, out:1)", "Warning",
                         MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }


                        break;
                    }
                case 11:
                    {
                        if (incnt != 14 || outcnt != 6)
                        {
                            MessageBox.Show("IO Size are not the same with default value(in:14, out:6)", "Warning",
                         MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }


                        break;
                    }
                case 12:
                    {
                        if (incnt != 26 || outcnt != 0)
                        {
                            MessageBox.Show("IO Size are not the same with default value(in:26, out:0)", "Warning",
                         MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }


                        break;
                    }
                case 13:
                    {
                        if (incnt != 23 || outcnt != 0)
                        {
                            MessageBox.Show("IO Size are not the same with default value(in:23, out:0)", "Warning",
                         MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }


                        break;
                    }
                case 14:
                    {
                        if (incnt != 18 || outcnt != 0)
                        {
                            MessageBox.Show("IO Size are not the same with default value(in:18, out:0)", "Warning",
                         MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }


                        break;
                    }
                case 15:
                    {
                        if (incnt != 20 || outcnt != 0)
                        {
                            MessageBox.Show("IO Size are not the same with default value(in:20, out:0)", "Warning",
                         MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }


                        break;
                    }
                case 16:
                    {
                        if (incnt != 5 || outcnt != 0)
                        {
                            MessageBox.Show("IO Size are not the same with default value(in:5, out:0)", "Warning",
                         MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }


                        break;
                    }
                case 17:
                    {
                        if (incnt != 26 || outcnt != 24)
                        {
                            MessageBox.Show("IO Size are not the same with default value(in:26, out:24)", "Warning",
                         MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }


                        break;
                    }
                case 18:
                    {
                        if (incnt != 23 || outcnt != 21)
                        {
                            MessageBox.Show("IO Size are not the same with default value(in:23, out:21)", "Warning",
                         MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }


                        break;
                    }
                case 19:
                    {
                        if (incnt != 5 || outcnt != 3)
                        {
                            MessageBox.Show("IO Size are not the same with default value(in:5, out:3)", "Warning",
                         MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }


                        break;
                    }
                case 33:
                    {
                        if (incnt != 26 || outcnt != 4)
                        {
                            MessageBox.Show("IO Size are not the same with default value(in:26, out:4)", "Warning",
                         MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }


                        break;
                    }
                case 34:
                    {
                        if (incnt != 6 || outcnt != 4)
                        {
                            MessageBox.Show("IO Size are not the same with default value(in:6, out:4)", "Warning",
                         MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }


                        break;
                    }
                case 35:
                    {
                        if (incnt != 11 || outcnt != 9)
                        {
                            MessageBox.Show("IO Size are not the same with default value(in:11, out:9)", "Warning",
                         MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }


                        break;
                    }
                // These six command numbers share one default, 2 in and 0 out, which is also the
                // smallest in size accepted above.
                case 36:
                case 37:
                case 38:
                case 41:
                case 42:
                case 43:
                    {
                        if (incnt != 2 || outcnt != 0)
                        {
                            MessageBox.Show("IO Size are not the same with default value(in:2, out:0)", "Warning",
                         MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }


                        break;
                    }
                // Seven command numbers share 3 in and 1 out, the same pair as command 6.
                case 39:
                case 44:
                case 47:
                case 52:
                case 59:
                case 108:
                case 109:
                    {
                        if (incnt != 3 || outcnt != 1)
                        {
                            MessageBox.Show("IO Size are not the same with default value(in:3, out:1)", "Warning",
                         MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }


                        break;
                    }
                // Six command numbers share 6 in and 4 out, the same pair as command 34.
                case 40:
                case 45:
                case 46:
                case 51:
                case 56:
                case 107:
                    {
                        if (incnt != 6 || outcnt != 4)
                        {
                            MessageBox.Show("IO Size are not the same with default value(in:6, out:4)", "Warning",
                         MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }


                        break;
                    }
                case 48:
                    {
                        if (incnt != 27 || outcnt != 0)
                        {
                            MessageBox.Show("IO Size are not the same with default value(in:27, out:0)", "Warning",
                         MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }


                        break;
                    }
                case 49:
                    {
                        if (incnt != 5 || outcnt != 3)
                        {
                            MessageBox.Show("IO Size are not the same with default value(in:5, out:3)", "Warning",
                         MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }


                        break;
                    }
                case 50:
                    {
                        if (incnt != 6 || outcnt != 0)
                        {
                            MessageBox.Show("IO Size are not the same with default value(in:6, out:0)", "Warning",
                         MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }


                        break;
                    }
                case 53:
                case 69:
                    {
                        if (incnt != 4 || outcnt != 2)
                        {
                            MessageBox.Show("IO Size are not the same with default value(in:4, out:2)", "Warning",
                         MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }


                        break;
                    }
                case 54:
                    {
                        if (incnt != 23 || outcnt != 1)
                        {
                            MessageBox.Show("IO Size are not the same with default value(in:23, out:1)", "Warning",
                         MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }


                        break;
                    }
                case 55:
                case 64:
                    {
                        if (incnt != 7 || outcnt != 5)
                        {
                            MessageBox.Show("IO Size are not the same with default value(in:7, out:5)", "Warning",
                         MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }


                        break;
                    }
                case 57:
                    {
                        if (incnt != 23 || outcnt != 0)
                        {
                            MessageBox.Show("IO Size are not the same with default value(in:23, out:0)", "Warning",
                         MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }


                        break;
                    }
                case 58:
                    {
                        if (incnt != 23 || outcnt != 21)
                        {
                            MessageBox.Show("IO Size are not the same with default value(in:23, out:21)", "Warning",
                         MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }


                        break;
                    }
                case 60:
                case 70:
                    {
                        if(incnt != 12 || outcnt != 1)
                        {
                            MessageBox.Show("IO Size are not the same with default value(in:12, out:1)", "Warning",
                         MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }


                        break;
                    }
                case 61:
                case 110:
                    {
                        if (incnt != 22 || outcnt != 0)
                        {
                            MessageBox.Show("IO Size are not the same with default value(in:22, out:0)", "Warning",
                         MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }


                        break;
                    }
                case 62:
                    {
                        if (incnt != 26 || outcnt != 4)
                        {
                            MessageBox.Show("IO Size are not the same with default value(in:26, out:4)", "Warning",
                         MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }


                        break;
                    }
                case 63:
                    {
                        if (incnt != 18 || outcnt != 1)
                        {
                            MessageBox.Show("IO Size are not the same with default value(in:18, out:1)", "Warning",
                         MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }


                        break;
                    }
                case 65:
                    {
                        if (incnt != 12 || outcnt != 10)
                        {
                            MessageBox.Show("IO Size are not the same with default value(in:12, out:10)", "Warning",
                         MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }


                        break;
                    }
                case 66:
                case 67:
                case 68:
                    {
                        if (incnt != 8 || outcnt != 3)
                        {
                            MessageBox.Show("IO Size are not the same with default value(in:8, out:3)", "Warning",
                         MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }


                        break;
                    }
                // Unlisted numbers fall through with no warning.
                default:
                    {
                        break;
                    }
            }


            // Reached after any warnings; warnings never block OK.
            return true;
        }

        /// <summary>
        /// Runs on every edit of the command number and refills both size boxes with that command's
        /// defaults. Non-numeric text, values outside 0..255, and numbers missing from the table
        /// all put "???" in both boxes; cmddatacheck then rejects "???", so OK fails until real
        /// sizes are typed.
        /// </summary>
        private void ccmdnumtextBox_TextChanged(object sender, EventArgs e)
        {

            bool valid = true;
            int cmdnum = 0;
            int incnt = 0;
            int outcnt = 0;
            // Same parse and range test as cmddatacheck, so the boxes show defaults only for
            // numbers that validation would accept.
            if (IsNumeric(ccmdnumtextBox.Text) == false) valid = false;
            if (valid)
            {
                cmdnum = Convert.ToInt32(ccmdnumtextBox.Text);
                if (cmdnum < 0 || cmdnum > 255) valid = false;
            }
            if (valid)
            {
                // For commands 1 to 3 this table gives the Normal format sizes, because the format
                // is reset to Normal further down.
                switch (cmdnum)
                {
                    case 0:
                        {
                            incnt = 14;
                            outcnt = 0;
                            break;
                        }
                    case 1:
                        {
                            incnt = 7;
                            outcnt = 0;
                            break;
                        }
                    case 2:
                        {
                            incnt = 10;
                            outcnt = 0;
                            break;
                        }
                    case 3:
                        {
                            incnt = 26;
                            outcnt = 0;
                            break;
                        }
                    case 6:
                        {
                            incnt = 3;
                            outcnt = 1;
                            break;
                        }
                    case 11:
                        {
                            incnt = 14;
                            outcnt = 6;
                            break;
                        }
                    case 12:
                        {
                            incnt = 26;
                            outcnt = 0;
                            break;
                        }
                    case 13:
                        {
                            incnt = 23;
                            outcnt = 0;
                            break;
                        }
                    case 14:
                        {
                            incnt = 18;
                            outcnt = 0;
                            break;
                        }
                    case 15:
                        {
                            incnt = 20;
                            outcnt = 0;
                            break;
                        }
                    case 16:
                        {
                            incnt = 5;
                            outcnt = 0;
                            break;
                        }
                    case 17:
                        {
                            incnt = 26;
                            outcnt = 24;
                            break;
                        }
                    case 18:
                        {
                            incnt = 23;
                            outcnt = 21;
                            break;
                        }
                    case 19:
                        {
                            incnt = 5;
                            outcnt = 3;
                            break;
                        }
                    case 33:
                        {
                            incnt = 26;
                            outcnt = 4;
                            break;
                        }
                    case 34:
                        {
                            incnt = 6;
                            outcnt = 4;
                            break;
                        }
                    case 35:
                        {
                            incnt = 11;
                            outcnt = 9;
                            break;
                        }
                    case 36:
                    case 37:
                    case 38:
                    case 41:
                    case 42:
                    case 43:
                        {
                            incnt = 2;
                            outcnt = 0;
                            break;
                        }
                    case 39:
                    case 44:
                    case 47:
                    case 52:
                    case 59:
                    case 108:
                    case 109:
                        {
                            incnt = 3;
                            outcnt = 1;
                            break;
                        }
                    case 40:
                    case 45:
                    case 46:
                    case 51:
                    case 56:
                    case 107:
                        {
                            incnt = 6;
                            outcnt = 4;
                            break;
                        }
                    case 48:
                        {
                            incnt = 27;
                            outcnt = 0;
                            break;
                        }
                    case 49:
                        {
                            incnt = 5;
                            outcnt = 3;
                            break;
                        }
                    case 50:
                        {
                            incnt = 6;
                            outcnt = 0;
                            break;
                        }
                    case 53:
                    case 69:
                        {
                            incnt = 4;
                            outcnt = 2;
                            break;
                        }
                    case 54:
                        {
                            incnt = 23;
                            outcnt = 1;
                            break;
                        }
                    case 55:
                    case 64:
                        {
                            incnt = 7;
                            outcnt = 5;
                            break;
                        }
                    case 57:
                        {
                            incnt = 23;
                            outcnt = 0;
                            break;
                        }
                    case 58:
                        {
                            incnt = 23;
                            outcnt = 21;
                            break;
                        }
                    case 60:
                    case 70:
                        {
                            incnt = 12;
                            outcnt = 1;
                            break;
                        }
                    case 61:
                    case 110:
                        {
                            incnt = 22;
                            outcnt = 0;
                            break;
                        }
                    case 62:
                        {
                            incnt = 26;
                            outcnt = 4;
                            break;
                        }
                    case 63:
                        {
                            incnt = 18;
                            outcnt = 1;
                            break;
                        }
                    case 65:
                        {
                            incnt = 12;
                            outcnt = 10;
                            break;
                        }
                    case 66:
                    case 67:
                    case 68:
                        {
                            incnt = 8;
                            outcnt = 3;
                            break;
                        }
                    default:
                        {
                            // Numbers such as 4 or 20 have no default; clearing valid makes both
                            // boxes show "???".
                            valid = false;
                            break;
                        }
                }
                //format switch
                switch (cmdnum)
                {
                    // Re-evaluated on every edit; the format list is enabled only for 1 to 3.
                    case 1:
                    case 2:
                    case 3:
                        {
                            cformatcomboBox.Enabled = true;
                            break;
                        }
                    default:
                        {
                            // Any other number locks the format list; the reset to Normal below
                            // still applies.
                            cformatcomboBox.Enabled = false;
                            break;
                        }

                }
                // Runs for every number in range, listed or not. When the index actually changes,
                // this raises cformatcomboBox_SelectedIndexChanged, which writes its own sizes
                // first; the assignments below then run and write the same Normal values or "???".
                cformatcomboBox.SelectedIndex = 0;
            }
            // For non-numeric or out-of-range text, the format list keeps its current enabled
            // state and selection; only the size boxes change.
            if (valid == false)
            {
                cinsizetextBox.Text = "???";
                coutsizetextBox.Text = "???";
            }
            else
            {
                // Example: typing "11" sets 14 in and 6 out; typing "2" sets 10 and 0, the Normal
                // defaults.
                cinsizetextBox.Text = incnt.ToString();
                coutsizetextBox.Text = outcnt.ToString();
            }
        }

        /// <summary>
        /// Recomputes both size boxes from the current command number and format selection. The
        /// result differs from ccmdnumtextBox_TextChanged only for commands 1 to 3, where Simple
        /// selects smaller defaults. Also runs when InitObject or the number handler changes the
        /// selection in code, for any command number.
        /// </summary>
        private void cformatcomboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            bool valid = true;
            int cmdnum = 0;
            int incnt = 0;
            int outcnt = 0;
            // The command number is re-parsed from the box on each call, so the result always
            // follows the text currently shown.
            if (IsNumeric(ccmdnumtextBox.Text) == false) valid = false;
            if (valid)
            {
                cmdnum = Convert.ToInt32(ccmdnumtextBox.Text);
                if (cmdnum < 0 || cmdnum > 255) valid = false;
            }
            if (valid)
            {
                switch (cmdnum)
                {
                    case 0:
                        {
                            incnt = 14;
                            outcnt = 0;
                            break;
                        }
                    case 1:
                        {
                            // Command 1: Normal (index 0) gives 7/0 and Simple gives 4/0, the same
                            // pairs that cmddatacheck expects.
                            if (cformatcomboBox.SelectedIndex == 0)
                            {
                                incnt = 7;
                                outcnt = 0;
                            }
                            else
                            {
                                incnt = 4;
                                outcnt = 0;
                            }
                            break;
                        }
                    case 2:
                        {
                            // Command 2: Normal gives 10/0, Simple gives 8/0.
                            if (cformatcomboBox.SelectedIndex == 0)
                            {
                                incnt = 10;
                                outcnt = 0;
                            }
                            else
                            {
                                incnt = 8;
                                outcnt = 0;
                            }
                            break;
                        }
                    case 3:
                        {
                            // Command 3: Normal gives 26/0, Simple gives 20/0.
                            if (cformatcomboBox.SelectedIndex == 0)
                            {
                                incnt = 26;
                                outcnt = 0;
                            }
                            else
                            {
                                incnt = 20;
                                outcnt = 0;
                            }
                            break;
                        }
                    case 6:
                        {
                            incnt = 3;
                            outcnt = 1;
                            break;
                        }
                    case 11:
                        {
                            incnt = 14;
                            outcnt = 6;
                            break;
                        }
                    case 12:
                        {
                            incnt = 26;
                            outcnt = 0;
                            break;
                        }
                    case 13:
                        {
                            incnt = 23;
                            outcnt = 0;
                            break;
                        }
                    case 14:
                        {
                            incnt = 18;
                            outcnt = 0;
                            break;
                        }
                    case 15:
                        {
                            incnt = 20;
                            outcnt = 0;
                            break;
                        }
                    case 16:
                        {
                            incnt = 5;
                            outcnt = 0;
                            break;
                        }
                    case 17:
                        {
                            incnt = 26;
                            outcnt = 24;
                            break;
                        }
                    case 18:
                        {
                            incnt = 23;
                            outcnt = 21;
                            break;
                        }
                    case 19:
                        {
                            incnt = 5;
                            outcnt = 3;
                            break;
                        }
                    case 33:
                        {
                            incnt = 26;
                            outcnt = 4;
                            break;
                        }
                    case 34:
                        {
                            incnt = 6;
                            outcnt = 4;
                            break;
                        }
                    case 35:
                        {
                            incnt = 11;
                            outcnt = 9;
                            break;
                        }
                    case 36:
                    case 37:
                    case 38:
                    case 41:
                    case 42:
                    case 43:
                        {
                            incnt = 2;
                            outcnt = 0;
                            break;
                        }
                    case 39:
                    case 44:
                    case 47:
                    case 52:
                    case 59:
                    case 108:
                    case 109:
                        {
                            incnt = 3;
                            outcnt = 1;
                            break;
                        }
                    case 40:
                    case 45:
                    case 46:
                    case 51:
                    case 56:
                    case 107:
                        {
                            incnt = 6;
                            outcnt = 4;
                            break;
                        }
                    case 48:
                        {
                            incnt = 27;
                            outcnt = 0;
                            break;
                        }
                    case 49:
                        {
                            incnt = 5;
                            outcnt = 3;
                            break;
                        }
                    case 50:
                        {
                            incnt = 6;
                            outcnt = 0;
                            break;
                        }
                    case 53:
                    case 69:
                        {
                            incnt = 4;
                            outcnt = 2;
                            break;
                        }
                    case 54:
                        {
                            incnt = 23;
                            outcnt = 1;
                            break;
                        }
                    case 55:
                    case 64:
                        {
                            incnt = 7;
                            outcnt = 5;
                            break;
                        }
                    case 57:
                        {
                            incnt = 23;
                            outcnt = 0;
                            break;
                        }
                    case 58:
                        {
                            incnt = 23;
                            outcnt = 21;
                            break;
                        }
                    case 60:
                    case 70:
                        {
                            incnt = 12;
                            outcnt = 1;
                            break;
                        }
                    case 61:
                    case 110:
                        {
                            incnt = 22;
                            outcnt = 0;
                            break;
                        }
                    case 62:
                        {
                            incnt = 26;
                            outcnt = 4;
                            break;
                        }
                    case 63:
                        {
                            incnt = 18;
                            outcnt = 1;
                            break;
                        }
                    case 65:
                        {
                            incnt = 12;
                            outcnt = 10;
                            break;
                        }
                    case 66:
                    case 67:
                    case 68:
                        {
                            incnt = 8;
                            outcnt = 3;
                            break;
                        }
                    default:
                        {
                            // An unlisted number sets valid to false, which leads to "???" in both
                            // boxes below.
                            valid = false;
                            break;
                        }
                }

            }
            // Same output rule as the number handler: "???" for anything without a default, so
            // cmddatacheck blocks OK until sizes are typed.
            if (valid == false)
            {
                cinsizetextBox.Text = "???";
                coutsizetextBox.Text = "???";
            }
            else
            {
                // Example: command 3 with Simple selected writes "20" and "0".
                cinsizetextBox.Text = incnt.ToString();
                coutsizetextBox.Text = outcnt.ToString();
            }

        }//End of cformatcomboBox_SelectedIndexChanged

    }//End of Cmd_Edit

}
