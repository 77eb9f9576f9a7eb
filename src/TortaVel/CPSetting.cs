/*
 * A dialog that edits the serial communication settings of the device chosen in cbxDeviceList,
 * keeping them in two places: the fields of mainform.module and a byte image of the TortaVel.set
 * file. The constructor loads the file and fills the controls from the module. Selecting the
 * device then makes the change handler reload most of the controls from that device's record in
 * the file. OK validates the Net ID and timeout, copies the selections back into the module
 * through the *Set helpers, writes them into the device's record, saves the whole file and closes.
 * Cancel closes without changing either.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace TortaVel
{
	/// <summary>
	/// CPSetting 的摘要描述。
	/// </summary>
	public class CPSetting : System.Windows.Forms.Form
	{
		/// <summary>
		/// Main form whose module object holds the live settings this dialog reads at start and
		/// overwrites on OK.
		/// </summary>
		private MForm mainform;
		/// <summary>
		/// Resolved against the working directory once, when the class is first used, so every
		/// instance reads and writes the same absolute path.
		/// </summary>
		static private string SFilePath = System.IO.Path.GetFullPath("TortaVel.set");
		public string comport;

		private System.Windows.Forms.Button Cancelbutton;
		private System.Windows.Forms.Button OKbutton;
		private System.Windows.Forms.GroupBox gbxPortSetting;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.TextBox TOtextBox;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.TextBox NetIDtextBox;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.ComboBox ProtocolcomboBox;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.ComboBox ParitycomboBox;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.ComboBox StopbitscomboBox;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.ComboBox DatabitscomboBox;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ComboBox BaudratecomboBox;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox PortcomboBox;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox cbxDeviceList;
        private System.Windows.Forms.Label label10;
        /// <summary>
        /// Whole settings-file image. Byte 0 is the selected device index, then each device n has
        /// an 11-byte record starting at 1 + 11*n. The record holds port, a big-endian baud (4
        /// bytes), data bits, stop bits, parity, protocol, Net ID and timeout. For device 1 the
        /// record spans bytes 12 to 22, so the file needs at least 23 bytes.
        /// </summary>
        private byte[] confData;
        /// <summary>
		/// 設計工具所需的變數。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public CPSetting(MForm myForm)
		{
			//
			// windows 表單設計工具支援必須存在
			//
			InitializeComponent();
            // Must run before Init_ComboBox, since selecting a device there fires the change
            // handler, which indexes into confData; a missing file throws here and the dialog is
            // never built.
            confData = File.ReadAllBytes(SFilePath);
			this.mainform = myForm;
			// Needs mainform already set, because both initialisers read mainform.module.
			this.Init_ComboBox();
			// Runs after Init_ComboBox, so the Net ID text taken from the module replaces the one
			// the device-change handler loaded from the file.
			this.Init_textBox();
		}
		private void Init_ComboBox()
		{
			int i = 0;

			// The designer list holds only 8 entries; replacing it with 255 makes index n stand
			// for COM(n+1), the same mapping PortComboBoxSet uses when saving.
			this.PortcomboBox.Items.Clear();
			for (i=1; i<256; i++)
			{
				//add Port No.
				this.PortcomboBox.Items.Add("COM"+i.ToString());
			}
			// The stored port byte is used directly as the index, so 0 selects COM1 and values up
			// to 254 are in range.
			this.PortcomboBox.SelectedIndex = (int)mainform.module.comport.port; 
			// Protocol codes 1 and 2 map to list positions 0 and 1; any other code falls back to
			// the first entry.
			switch (mainform.module.comprotocol)
			{
				case (byte)1:
					this.ProtocolcomboBox.SelectedIndex = 0;
					break;
				case (byte)2:
					this.ProtocolcomboBox.SelectedIndex = 1;
					break;
				default:
					this.ProtocolcomboBox.SelectedIndex = 0;
					break;
			}
			// Each known rate picks its position in the 8-entry list, e.g. 9600 selects index 3;
			// an unlisted rate shows as 115200 (index 7).
			switch (mainform.module.comport.baud)
			{
				case 1200:
					this.BaudratecomboBox.SelectedIndex = 0;
					break;
				case 2400:
					this.BaudratecomboBox.SelectedIndex = 1;
					break;
				case 4800:
					this.BaudratecomboBox.SelectedIndex = 2;
					break;
				case 9600:
					this.BaudratecomboBox.SelectedIndex = 3;
					break;
				case 19200:
					this.BaudratecomboBox.SelectedIndex = 4;
					break;
				case 38400:
					this.BaudratecomboBox.SelectedIndex = 5;
					break;
				case 57600:
					this.BaudratecomboBox.SelectedIndex = 6;
					break;
				case 115200:
					this.BaudratecomboBox.SelectedIndex = 7;
					break;
				default:
					this.BaudratecomboBox.SelectedIndex = 7;
					break;
			}
			// Data bits 7/8, stop bits 1/2 and parity 0/1/2 map to consecutive indexes from 0;
			// other values fall back to 8, 1 and 0 respectively.
			switch (mainform.module.comport.databits)
			{
				case 7:
					this.DatabitscomboBox.SelectedIndex = 0;
					break;
				case 8:
					this.DatabitscomboBox.SelectedIndex = 1;
					break;
				default:
					this.DatabitscomboBox.SelectedIndex = 1;
					break;
			}
			switch (mainform.module.comport.stopbits)
			{
				case 1:
					this.StopbitscomboBox.SelectedIndex = 0;
					break;
				case 2:
					this.StopbitscomboBox.SelectedIndex = 1;
					break;
				default:
					this.StopbitscomboBox.SelectedIndex = 0;
					break;
			}
			switch (mainform.module.comport.parity)
			{
				case 0:
					this.ParitycomboBox.SelectedIndex = 0;
					break;
				case 1:
					this.ParitycomboBox.SelectedIndex = 1;
					break;
				case 2:
					this.ParitycomboBox.SelectedIndex = 2;
					break;
				default:
					this.ParitycomboBox.SelectedIndex = 0;
					break;
			}
			// Changing this index fires cbxDeviceList_SelectedIndexChanged. That handler
			// re-selects port, protocol, baud, data bits, stop bits and parity from the chosen
			// device's file record, replacing the selections made above from the module.
			this.cbxDeviceList.SelectedIndex = Convert.ToInt32(mainform.module.selecteddevicesn);


		}
		private void Init_textBox()
		{
			this.NetIDtextBox.Text = this.mainform.module.comnetid.ToString();
			this.TOtextBox.Text = this.mainform.module.com_ExtTOVal.ToString();
		}

		/// <summary>
		/// Enables the Net ID box and the four line-setting combos; DisableCPSetting below is its
		/// exact inverse, and neither touches port, protocol or timeout.
		/// </summary>
		private void EnableCPSetting()
		{
			this.NetIDtextBox.Enabled = true;
			this.BaudratecomboBox.Enabled=true;
			this.DatabitscomboBox.Enabled=true;
			this.StopbitscomboBox.Enabled=true;
			this.ParitycomboBox.Enabled=true;
		}

		private void DisableCPSetting()
		{
			this.NetIDtextBox.Enabled=false;
			this.BaudratecomboBox.Enabled=false;
			this.DatabitscomboBox.Enabled=false;
			this.StopbitscomboBox.Enabled=false;
			this.ParitycomboBox.Enabled=false;
		}

		private void PortComboBoxSet(int port)
		{
			// Index 0 is stored as port 0 and named "COM1", so the saved byte is always one less
			// than the COM number.
			this.mainform.module.comport.port = (byte)port;
			this.mainform.module.ccomport = "COM" + (this.mainform.module.comport.port + 1).ToString();
		}

		private void ProtocolcomboBoxSet(int protocol)
		{
			// Reads the combo's current index itself: index 0 gives protocol 1, index 1 gives 2,
			// anything else 1, the inverse of the mapping in Init_ComboBox.
			switch (this.ProtocolcomboBox.SelectedIndex)
			{
				case 0:
					this.mainform.module.comprotocol = 1;
					break;
				case 1:
					this.mainform.module.comprotocol = 2;
					break;
				default:
					this.mainform.module.comprotocol = 1;
					break;
			}
		}

		private void BaudratecomboBoxSet(int baud)
		{
			int i = baud;
			// Inverse of the baud switch in Init_ComboBox, from list position to rate: index 4
			// gives 19200, and out-of-range indexes give 115200.
			switch (i)
			{
				case 0:
					this.mainform.module.comport.baud = 1200;
					break;
				case 1:
					this.mainform.module.comport.baud = 2400;
					break;
				case 2:
					this.mainform.module.comport.baud = 4800;
					break;
				case 3:
					this.mainform.module.comport.baud = 9600;
					break;
				case 4:
					this.mainform.module.comport.baud = 19200;
					break;
				case 5:
					this.mainform.module.comport.baud = 38400;
					break;
				case 6:
					this.mainform.module.comport.baud = 57600;
					break;
				case 7:
					this.mainform.module.comport.baud = 115200;
					break;
				default:
					this.mainform.module.comport.baud = 115200;
					break;
			}
		}

		private void DatabitscomboBoxSet(int databits)
		{
			int i = databits;
			// Index 0 stores 7 data bits and index 1 stores 8, so the file value minus 7 gives the
			// index back when a device is reloaded.
			switch (i)
			{
				case 0:
					this.mainform.module.comport.databits = 7;
					break;
				case 1:
					this.mainform.module.comport.databits = 8;
					break;
				default:
					this.mainform.module.comport.databits = 8;
					break;
			}
		}

		private void StopbitscomboBoxSet(int stopbits)
		{
			int i = stopbits;
			// Index 0 stores 1 stop bit and index 1 stores 2, the reverse of the minus-one step in
			// the device-change handler.
			switch (i)
			{
				case 0:
					this.mainform.module.comport.stopbits = 1;
					break;
				case 1:
					this.mainform.module.comport.stopbits = 2;
					break;
				default:
					this.mainform.module.comport.stopbits = 1;
					break;
			}
		}

		private void ParitycomboBoxSet(int parity)
		{
			int i = parity;
			// Parity index and stored value are the same 0 to 2 number; anything else is stored as
			// 0.
			switch (i)
			{
				case 0:
					this.mainform.module.comport.parity = 0;
					break;
				case 1:
					this.mainform.module.comport.parity = 1;
					break;
				case 2:
					this.mainform.module.comport.parity = 2;
					break;
				default:
					this.mainform.module.comport.parity = 0;
					break;
			}
		}
		/// <summary>
		/// Validates only the Net ID; the timeout box is checked by the OK handler. One error box
		/// covers both a non-number and an out-of-range value.
		/// </summary>
		private bool CheckTextBox()
		{
			//check Net ID
			bool checkvalue = true;
			string ModbusNetID;
			ModbusNetID = this.NetIDtextBox.Text;
			// NumberStyles.Integer accepts surrounding white space and a leading sign but no
			// decimal point, so "12.5" fails here while " 12" passes.
			if (this.IsNumeric(ModbusNetID) == false)
			{
				checkvalue = false;
			}
			if (checkvalue == true)
			{
				// A digit string too long for Int32, such as "99999999999", passes IsNumeric as a
				// double but overflows here and is caught as invalid.
				try
				{
					Int32 temp = Convert.ToInt32(ModbusNetID);
					// The range is 1 to 247 inclusive: "0" and "248" are rejected, "247" is
					// accepted.
					if ((temp < 1) || (temp > 247))
					{
						checkvalue = false;
					}
				}
				catch (Exception )
				{
					checkvalue = false;
				}
			}
			if (checkvalue == false)
			{
				MessageBox.Show("Net ID is not between 1~247","Error");
			}
			return checkvalue;
		}
		private bool IsNumeric(string InputValue)
		{
			double strValue = 0;
			bool result;
			// Parses as a double only to test the format, using the current culture; the parsed
			// value is discarded.
			result = double.TryParse(InputValue,System.Globalization.NumberStyles.Integer,null,out strValue);
			return result;
		}

		private void OKbutton_Click(object sender, System.EventArgs e)
		{
			// Nothing in the module or the file changes unless the Net ID passes.
			if (this.CheckTextBox())
			{
				// com_ExtTOVal is a single byte, so values above 255 are refused and the dialog
				// stays open with nothing stored. It is taken before the file is written, which
				// holds it.
				if (Convert.ToUInt32(TOtextBox.Text) > 255 )
				{
					MessageBox.Show("Timeout Max Value is 255 !!","Error",MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return;
				}
				// Module fields are updated before the file write, so if indexing or saving fails
				// below, the module already holds the new values while the file does not.
				mainform.module.com_ExtTOVal = Convert.ToByte(TOtextBox.Text);
				this.mainform.module.comnetid = Convert.ToByte(NetIDtextBox.Text);
				// Each helper turns a list position back into the stored code, the reverse of what
				// Init_ComboBox and the device-change handler do.
				this.PortComboBoxSet(PortcomboBox.SelectedIndex);
				this.ProtocolcomboBoxSet(ProtocolcomboBox.SelectedIndex);
				this.BaudratecomboBoxSet(BaudratecomboBox.SelectedIndex);
				this.DatabitscomboBoxSet(DatabitscomboBox.SelectedIndex);
				this.StopbitscomboBoxSet(StopbitscomboBox.SelectedIndex);
				this.ParitycomboBoxSet(ParitycomboBox.SelectedIndex);
				// Set before the file block, which reads it back through confData[0] to choose the
				// record to overwrite.
				this.mainform.module.selecteddevicesn=Convert.ToByte(cbxDeviceList.SelectedIndex);

                try
                {
                    // Byte 0 records the chosen device, and that same byte then sets the record
                    // base: device 1 writes bytes 12 to 22.
                    confData[0] = mainform.module.selecteddevicesn;
                    confData[1 + (11 * confData[0])] = this.mainform.module.comport.port;
                    // The baud is split high byte first; 115200 (0x0001C200) is stored as 00 01 C2
                    // 00.
                    confData[2 + (11 * confData[0])] = (Byte)(mainform.module.comport.baud >> 24);
                    confData[3 + (11 * confData[0])] = (Byte)(mainform.module.comport.baud >> 16);
                    confData[4 + (11 * confData[0])] = (Byte)(mainform.module.comport.baud >> 8);
                    confData[5 + (11 * confData[0])] = (Byte)mainform.module.comport.baud;
                    confData[6 + (11 * confData[0])] = mainform.module.comport.databits;
                    confData[7 + (11 * confData[0])] = mainform.module.comport.stopbits;
                    confData[8 + (11 * confData[0])] = mainform.module.comport.parity;
                    confData[9 + (11 * confData[0])] = mainform.module.comprotocol;
                    confData[10 + (11 * confData[0])] = mainform.module.comnetid;
                    confData[11 + (11 * confData[0])] = mainform.module.com_ExtTOVal;
                    // Rewrites the whole image, so the other device's record and any trailing
                    // bytes are saved unchanged.
                    File.WriteAllBytes(SFilePath, confData);
                }
                catch (Exception)
                {
                    // The exception propagates to the caller, so Close below is skipped and the
                    // dialog stays open.
                    throw;
                }
                this.Close();

				
				
			}
			


		}

		private void Cancelbutton_Click(object sender, System.EventArgs e)
		{
			// Closes without touching the module or the file; any selections made here, including
			// those loaded by device changes, are discarded.
			this.Close();
		}

		private void ProtocolcomboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{

		}

		private void cbxDeviceList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// This number serves both as the record offset multiplier and as the layout switch
			// below.
			Byte devicenum =  Convert.ToByte(cbxDeviceList.SelectedIndex);
			int i = 0;
			// Device 1 shows only the port row: every other label and input is hidden and the
			// group box shrinks to 60 pixels high, while the buttons keep their position.
			if (devicenum == 1)
			{
				this.label2.Visible=false;
				this.label3.Visible=false;
				this.label4.Visible=false;
				this.label5.Visible=false;
				this.label6.Visible=false;
				this.label7.Visible=false;
				this.label8.Visible=false;
				this.label9.Visible=false;
				
				this.ProtocolcomboBox.Visible=false;
				this.NetIDtextBox.Visible=false;
				this.BaudratecomboBox.Visible=false;
				this.DatabitscomboBox.Visible=false;
				this.StopbitscomboBox.Visible=false;
				this.ParitycomboBox.Visible=false;
				this.TOtextBox.Visible=false;

				this.gbxPortSetting.Size=new System.Drawing.Size(447,60);
				
			}
			else
			{
				this.label2.Visible=true;
				this.label3.Visible=true;
				this.label4.Visible=true;
				this.label5.Visible=true;
				this.label6.Visible=true;
				this.label7.Visible=true;
				this.label8.Visible=true;
				this.label9.Visible=true;
				
				this.ProtocolcomboBox.Visible=true;
				this.NetIDtextBox.Visible=true;
				this.BaudratecomboBox.Visible=true;
				this.DatabitscomboBox.Visible=true;
				this.StopbitscomboBox.Visible=true;
				this.ParitycomboBox.Visible=true;
				this.TOtextBox.Visible=true;
				// Restores the full 126-pixel group box and places the OK and Cancel buttons at y
				// = 181 below it.
				this.gbxPortSetting.Size=new System.Drawing.Size(447,126);
				this.OKbutton.Location = new System.Drawing.Point(318,181);
				this.Cancelbutton.Location = new System.Drawing.Point(396,181);
			}

			// Rebuilds the same 255-entry COM list as Init_ComboBox, so port byte n again selects
			// COM(n+1).
			this.PortcomboBox.Items.Clear();
			for (i=1; i<256; i++)
			{
				//add Port No.
				this.PortcomboBox.Items.Add("COM"+i.ToString());
			}
			this.PortcomboBox.SelectedIndex = (int)(confData[1 + (11 * devicenum)]); 
			// Stored protocol codes 1 and 2 become indexes 0 and 1; a stored value outside the
			// list's range makes the assignment throw.
			this.ProtocolcomboBox.SelectedIndex = (int)(confData[9 + (11 * devicenum)]) - 1;

            // The four bytes were written high byte first. Reversing them gives the low-byte-first
            // order that BitConverter reads on a little-endian host, e.g. 00 00 25 80 becomes
            // 9600.
            byte[] array = new byte[4];
            Array.Copy(confData, 2 + (11 * devicenum), array, 0, 4);
            Array.Reverse(array);
				switch (BitConverter.ToUInt32(array, 0))
			{
				
				case 1200:
					this.BaudratecomboBox.SelectedIndex = 0;
					break;
				case 2400:
					this.BaudratecomboBox.SelectedIndex = 1;
					break;
				case 4800:
					this.BaudratecomboBox.SelectedIndex = 2;
					break;
				case 9600:
					this.BaudratecomboBox.SelectedIndex = 3;
					break;
				case 19200:
					this.BaudratecomboBox.SelectedIndex = 4;
					break;
				case 38400:
					this.BaudratecomboBox.SelectedIndex = 5;
					break;
				case 57600:
					this.BaudratecomboBox.SelectedIndex = 6;
					break;
				case 115200:
					this.BaudratecomboBox.SelectedIndex = 7;
					break;
				default:
					this.BaudratecomboBox.SelectedIndex = 7;
					break;
			}
			// Data bits 7/8 become indexes 0/1 and stop bits 1/2 become 0/1, undoing the offsets
			// of the *Set helpers; parity is stored as its own index.
			this.DatabitscomboBox.SelectedIndex = (int)(confData[6 + (11 * devicenum)]) - 7; 
			this.StopbitscomboBox.SelectedIndex = (int)(confData[7 + (11 * devicenum)]) - 1;
			this.ParitycomboBox.SelectedIndex = (int)(confData[8 + (11 * devicenum)]);

			// Of the two text boxes, only the Net ID is reloaded from the record; the timeout box
			// keeps its current text.
			this.NetIDtextBox.Text = confData[10 + (11 * devicenum)].ToString();

		}



		/// <summary>
		/// 清除任何使用中的資源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{

			// Components are released only on an explicit Dispose, not when called from a
			// finalizer.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows 表單設計工具產生的程式碼
		/// <summary>
		/// 此為設計工具支援所需的方法 - 請勿使用程式碼編輯器修改
		/// 這個方法的內容。
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CPSetting));
			this.Cancelbutton = new System.Windows.Forms.Button();
			this.OKbutton = new System.Windows.Forms.Button();
			this.gbxPortSetting = new System.Windows.Forms.GroupBox();
			this.label9 = new System.Windows.Forms.Label();
			this.TOtextBox = new System.Windows.Forms.TextBox();
			this.label8 = new System.Windows.Forms.Label();
			this.NetIDtextBox = new System.Windows.Forms.TextBox();
			this.label7 = new System.Windows.Forms.Label();
			this.ProtocolcomboBox = new System.Windows.Forms.ComboBox();
			this.label6 = new System.Windows.Forms.Label();
			this.ParitycomboBox = new System.Windows.Forms.ComboBox();
			this.label5 = new System.Windows.Forms.Label();
			this.StopbitscomboBox = new System.Windows.Forms.ComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.DatabitscomboBox = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.BaudratecomboBox = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.PortcomboBox = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.cbxDeviceList = new System.Windows.Forms.ComboBox();
			this.label10 = new System.Windows.Forms.Label();
			this.gbxPortSetting.SuspendLayout();
			this.SuspendLayout();
			// 
			// Cancelbutton
			// 
			resources.ApplyResources(this.Cancelbutton, "Cancelbutton");
			this.Cancelbutton.Name = "Cancelbutton";
			this.Cancelbutton.UseVisualStyleBackColor = true;
			this.Cancelbutton.Click += new System.EventHandler(this.Cancelbutton_Click);
			// 
			// OKbutton
			// 
			resources.ApplyResources(this.OKbutton, "OKbutton");
			this.OKbutton.Name = "OKbutton";
			this.OKbutton.UseVisualStyleBackColor = true;
			this.OKbutton.Click += new System.EventHandler(this.OKbutton_Click);
			// 
			// gbxPortSetting
			// 
			this.gbxPortSetting.BackColor = System.Drawing.Color.Transparent;
			this.gbxPortSetting.Controls.Add(this.label9);
			this.gbxPortSetting.Controls.Add(this.TOtextBox);
			this.gbxPortSetting.Controls.Add(this.label8);
			this.gbxPortSetting.Controls.Add(this.NetIDtextBox);
			this.gbxPortSetting.Controls.Add(this.label7);
			this.gbxPortSetting.Controls.Add(this.ProtocolcomboBox);
			this.gbxPortSetting.Controls.Add(this.label6);
			this.gbxPortSetting.Controls.Add(this.ParitycomboBox);
			this.gbxPortSetting.Controls.Add(this.label5);
			this.gbxPortSetting.Controls.Add(this.StopbitscomboBox);
			this.gbxPortSetting.Controls.Add(this.label4);
			this.gbxPortSetting.Controls.Add(this.DatabitscomboBox);
			this.gbxPortSetting.Controls.Add(this.label3);
			this.gbxPortSetting.Controls.Add(this.BaudratecomboBox);
			this.gbxPortSetting.Controls.Add(this.label2);
			this.gbxPortSetting.Controls.Add(this.PortcomboBox);
			this.gbxPortSetting.Controls.Add(this.label1);
			resources.ApplyResources(this.gbxPortSetting, "gbxPortSetting");
			this.gbxPortSetting.Name = "gbxPortSetting";
			this.gbxPortSetting.TabStop = false;
			// 
			// label9
			// 
			resources.ApplyResources(this.label9, "label9");
			this.label9.BackColor = System.Drawing.Color.Transparent;
			this.label9.Name = "label9";
			// 
			// TOtextBox
			// 
			resources.ApplyResources(this.TOtextBox, "TOtextBox");
			this.TOtextBox.Name = "TOtextBox";
			// 
			// label8
			// 
			resources.ApplyResources(this.label8, "label8");
			this.label8.BackColor = System.Drawing.Color.Transparent;
			this.label8.Name = "label8";
			// 
			// NetIDtextBox
			// 
			resources.ApplyResources(this.NetIDtextBox, "NetIDtextBox");
			this.NetIDtextBox.Name = "NetIDtextBox";
			// 
			// label7
			// 
			resources.ApplyResources(this.label7, "label7");
			this.label7.BackColor = System.Drawing.Color.Transparent;
			this.label7.Name = "label7";
			// 
			// ProtocolcomboBox
			// 
			this.ProtocolcomboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ProtocolcomboBox.FormattingEnabled = true;
			this.ProtocolcomboBox.Items.AddRange(new object[] {
            resources.GetString("ProtocolcomboBox.Items"),
            resources.GetString("ProtocolcomboBox.Items1")});
			resources.ApplyResources(this.ProtocolcomboBox, "ProtocolcomboBox");
			this.ProtocolcomboBox.Name = "ProtocolcomboBox";
			// 
			// label6
			// 
			resources.ApplyResources(this.label6, "label6");
			this.label6.BackColor = System.Drawing.Color.Transparent;
			this.label6.Name = "label6";
			// 
			// ParitycomboBox
			// 
			this.ParitycomboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ParitycomboBox.FormattingEnabled = true;
			this.ParitycomboBox.Items.AddRange(new object[] {
            resources.GetString("ParitycomboBox.Items"),
            resources.GetString("ParitycomboBox.Items1"),
            resources.GetString("ParitycomboBox.Items2")});
			resources.ApplyResources(this.ParitycomboBox, "ParitycomboBox");
			this.ParitycomboBox.Name = "ParitycomboBox";
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.BackColor = System.Drawing.Color.Transparent;
			this.label5.Name = "label5";
			// 
			// StopbitscomboBox
			// 
			this.StopbitscomboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.StopbitscomboBox.FormattingEnabled = true;
			this.StopbitscomboBox.Items.AddRange(new object[] {
            resources.GetString("StopbitscomboBox.Items"),
            resources.GetString("StopbitscomboBox.Items1")});
			resources.ApplyResources(this.StopbitscomboBox, "StopbitscomboBox");
			this.StopbitscomboBox.Name = "StopbitscomboBox";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.BackColor = System.Drawing.Color.Transparent;
			this.label4.Name = "label4";
			// 
			// DatabitscomboBox
			// 
			this.DatabitscomboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.DatabitscomboBox.FormattingEnabled = true;
			this.DatabitscomboBox.Items.AddRange(new object[] {
            resources.GetString("DatabitscomboBox.Items"),
            resources.GetString("DatabitscomboBox.Items1")});
			resources.ApplyResources(this.DatabitscomboBox, "DatabitscomboBox");
			this.DatabitscomboBox.Name = "DatabitscomboBox";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.BackColor = System.Drawing.Color.Transparent;
			this.label3.Name = "label3";
			// 
			// BaudratecomboBox
			// 
			this.BaudratecomboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.BaudratecomboBox.FormattingEnabled = true;
			this.BaudratecomboBox.Items.AddRange(new object[] {
            resources.GetString("BaudratecomboBox.Items"),
            resources.GetString("BaudratecomboBox.Items1"),
            resources.GetString("BaudratecomboBox.Items2"),
            resources.GetString("BaudratecomboBox.Items3"),
            resources.GetString("BaudratecomboBox.Items4"),
            resources.GetString("BaudratecomboBox.Items5"),
            resources.GetString("BaudratecomboBox.Items6"),
            resources.GetString("BaudratecomboBox.Items7")});
			resources.ApplyResources(this.BaudratecomboBox, "BaudratecomboBox");
			this.BaudratecomboBox.Name = "BaudratecomboBox";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.BackColor = System.Drawing.Color.Transparent;
			this.label2.Name = "label2";
			// 
			// PortcomboBox
			// 
			this.PortcomboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.PortcomboBox.FormattingEnabled = true;
			this.PortcomboBox.Items.AddRange(new object[] {
            resources.GetString("PortcomboBox.Items"),
            resources.GetString("PortcomboBox.Items1"),
            resources.GetString("PortcomboBox.Items2"),
            resources.GetString("PortcomboBox.Items3"),
            resources.GetString("PortcomboBox.Items4"),
            resources.GetString("PortcomboBox.Items5"),
            resources.GetString("PortcomboBox.Items6"),
            resources.GetString("PortcomboBox.Items7")});
			resources.ApplyResources(this.PortcomboBox, "PortcomboBox");
			this.PortcomboBox.Name = "PortcomboBox";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.Name = "label1";
			// 
			// cbxDeviceList
			// 
			this.cbxDeviceList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbxDeviceList.FormattingEnabled = true;
			this.cbxDeviceList.Items.AddRange(new object[] {
            resources.GetString("cbxDeviceList.Items"),
            resources.GetString("cbxDeviceList.Items1")});
			resources.ApplyResources(this.cbxDeviceList, "cbxDeviceList");
			this.cbxDeviceList.Name = "cbxDeviceList";
			this.cbxDeviceList.SelectedIndexChanged += new System.EventHandler(this.cbxDeviceList_SelectedIndexChanged);
			// 
			// label10
			// 
			resources.ApplyResources(this.label10, "label10");
			this.label10.BackColor = System.Drawing.Color.Transparent;
			this.label10.Name = "label10";
			// 
			// CPSetting
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.cbxDeviceList);
			this.Controls.Add(this.label10);
			this.Controls.Add(this.gbxPortSetting);
			this.Controls.Add(this.OKbutton);
			this.Controls.Add(this.Cancelbutton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "CPSetting";
			this.gbxPortSetting.ResumeLayout(false);
			this.gbxPortSetting.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
