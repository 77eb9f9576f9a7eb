/*
 * Shows a fixed-size About dialog whose label gives the running assembly's simple name and its
 * version cut to three parts; OK closes it.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace TortaVel
{
    /// <summary>
    /// The program's name and version, from the assembly.
    /// </summary>
    public class AboutHU : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label namelabel;
        private System.Windows.Forms.Button OK_BTN;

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
            this.namelabel = new System.Windows.Forms.Label();
            this.OK_BTN = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // namelabel
            // 
            this.namelabel.Location = new System.Drawing.Point(12, 20);
            this.namelabel.Name = "namelabel";
            this.namelabel.Size = new System.Drawing.Size(226, 20);
            this.namelabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // OK_BTN
            // 
            this.OK_BTN.Location = new System.Drawing.Point(94, 54);
            this.OK_BTN.Name = "OK_BTN";
            this.OK_BTN.Size = new System.Drawing.Size(63, 24);
            this.OK_BTN.TabIndex = 0;
            this.OK_BTN.Text = "OK";
            this.OK_BTN.UseVisualStyleBackColor = true;
            this.OK_BTN.Click += new System.EventHandler(this.OK_BTN_Click);
            // 
            // AboutHU
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(250, 90);
            this.Controls.Add(this.namelabel);
            this.Controls.Add(this.OK_BTN);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutHU";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "About";
            this.ResumeLayout(false);
        }
        #endregion

        public AboutHU()
        {
            InitializeComponent();
            AssemblyName name = Assembly.GetExecutingAssembly().GetName();
            namelabel.Text = name.Name + " " + name.Version.ToString(3);
        }

        private void OK_BTN_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
