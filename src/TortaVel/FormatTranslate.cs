/*
 * A small fixed dialog with two links, each opening a new non-modal converter window for packed
 * ASCII or IEEE 754 and passing it the main form this dialog received.
 */
using System;
using System.Windows.Forms;

namespace TortaVel
{
	public class FormatTranslate:Form
	{
		private System.ComponentModel.IContainer components;
		private LinkLabel PA_Label;
		private LinkLabel IEEE_Label;
		private MForm mainform;
		
		protected override void Dispose(Boolean disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.PA_Label = new System.Windows.Forms.LinkLabel();
			this.IEEE_Label = new System.Windows.Forms.LinkLabel();
			this.SuspendLayout();
			// 
			// PA_Label
			// 
			this.PA_Label.AutoSize = true;
			this.PA_Label.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.PA_Label.Location = new System.Drawing.Point(12, 11);
			this.PA_Label.Name = "PA_Label";
			this.PA_Label.Size = new System.Drawing.Size(136, 16);
			this.PA_Label.TabIndex = 0;
			this.PA_Label.TabStop = true;
			this.PA_Label.Text = "Packed ASCII Convert";
			this.PA_Label.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.PA_Label_LinkClicked);
			// 
			// IEEE_Label
			// 
			this.IEEE_Label.AutoSize = true;
			this.IEEE_Label.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.IEEE_Label.Location = new System.Drawing.Point(12, 35);
			this.IEEE_Label.Name = "IEEE_Label";
			this.IEEE_Label.Size = new System.Drawing.Size(110, 16);
			this.IEEE_Label.TabIndex = 1;
			this.IEEE_Label.TabStop = true;
			this.IEEE_Label.Text = "IEEE 754 Convert";
			this.IEEE_Label.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.IEEE_Label_LinkClicked);
			// 
			// FormatTranslate
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.ClientSize = new System.Drawing.Size(229, 78);
			this.Controls.Add(this.IEEE_Label);
			this.Controls.Add(this.PA_Label);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "FormatTranslate";
			this.ShowIcon = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Format Convert";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		public FormatTranslate(MForm myForm)
		{
			InitializeComponent();
			mainform = myForm;
		}
		
		private void PA_Label_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Each click builds a fresh window, so repeated clicks open several converters at
			// once.
			PATranslate PA_translate = new PATranslate(mainform);
			PA_translate.Show();
		}
		void IEEE_Label_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			IEEETranslate t = new IEEETranslate(mainform);
			t.Show();
		}
		
	}
}
