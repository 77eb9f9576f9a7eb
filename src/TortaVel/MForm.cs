/*
 * Main window of a serial-port utility. It loads or creates a small binary settings file and opens
 * the port through module.hart_mf_net. A BackgroundWorker loop then drives the device through a
 * numbered step machine held in module.iScanUserProcess. The UI thread and the worker share state
 * through the static fields and the CModule instance. Connect sets the step to 1, the worker walks
 * through registration, configuration, name and firmware checks, and Connection_state updates
 * module.connection and the status images as it goes; Disconnect asks the worker to stop through
 * module.tricomclose before releasing the port.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.IO.Compression;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

namespace TortaVel
{
	public class MForm : Form
	{
		/// <summary>
		/// Names accepted in step 5. The name read from the device must equal one of these entries,
		/// otherwise the connect sequence is abandoned with an error message.
		/// </summary>
		private static readonly string[] DEVICE_MAP_STRING = {"HRT-710","HRT-711", "HRT-310", "I-9720"};		
		
		/// <summary>
		/// Static port object handed by reference to Hart_Init when connecting. Because it is
		/// static, every MForm instance shares it.
		/// </summary>
		private static SerialPort hPort = new  SerialPort();
		
		/// <summary>
		/// Owns serialPort1 and imglistICON, which are created with it in InitializeComponent, so
		/// Dispose releases them together.
		/// </summary>
		private IContainer components;		
		private PictureBox Mini_PB;
		private PictureBox Close_PB;
		private PictureBox Animation_PB;
		private Button Connect_BTN;
		private Button Disconnect_BTN;
		private PictureBox Traffic_PB;
		private PictureBox ComSetting_PB;
		private Label label1;
		private PictureBox Device_info_PB;
		private Label label2;
		private PictureBox Device_config_PB;
		private Label label3;
		private PictureBox DefOutput_PB;
		private Label label4;
		private PictureBox Addr_Map_PB;
		private Label label5;
		private PictureBox Device_diag_PB;
		private Label label6;
		private PictureBox Through_mode_PB;
		private Label label7;
		private PictureBox About_PB;
		private Label label8;
		/// <summary>
		/// Only its ReadTimeout is set in this file; the connection itself is opened through hPort.
		/// </summary>
		private System.IO.Ports.SerialPort serialPort1;
		/// <summary>
		/// Runs CmdWorker_DoWork for as long as ThreadRun stays true. It is started at the end of
		/// init.
		/// </summary>
		private System.ComponentModel.BackgroundWorker CmdWorker;
		
		/// <summary>
		/// Cursor position in client coordinates at the moment the left button went down, used as
		/// the drag anchor by MForm_MouseMove.
		/// </summary>
		private static MOUSEOFFSET MouseOffset; 
		/// <summary>
		/// True between a left-button press and the next release on the form background; it gates
		/// window dragging.
		/// </summary>
		private static bool IsMouseDown;
		
		/// <summary>
		/// Records which image Mini_PB currently shows, so the hover handlers swap the image only
		/// on a real change and not on every MouseMove.
		/// </summary>
		private static bool Mini_PB_Image;
		private static bool Close_PB_Image;
		
		/// <summary>
		/// Absolute path of TortaVel.set, resolved against the current directory when init runs.
		/// </summary>
		private static string SFilePath;
		
		/// <summary>
		/// Loop flag of the worker. MForm_FormClosing clears it, and CmdWorker_DoWork then leaves
		/// its while loop after the current pass.
		/// </summary>
		private static bool ThreadRun = true;
		/// <summary>
		/// Counts command failures seen by the worker. Reaching 3 shows a summary message and parks
		/// the step machine, and step 0 resets the count to 0. Step 13 sets it to -1 so the first
		/// failure after a reset does not raise the configuration error dialog.
		/// </summary>
		private static int error_count = 0;
		/// <summary>
		/// Shared device state: port settings, connection level, step number, data buffers and the
		/// driver object. It is public, so windows constructed with this form as argument can reach
		/// it.
		/// </summary>
		public CModule module = new CModule();
		private Label label9;
		private PictureBox Format_Translation_PB;
		/// <summary>
		/// Holds a gray and a normal variant of each menu icon: keys 0-8 are the gray ones and 9-17
		/// the normal ones, in the same order.
		/// </summary>
		private ImageList imglistICON;
		
		/// <summary>
		/// Disposes the designer container first, then lets Form release the controls and the
		/// window handle.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// Designer layout. It creates every control and places it on a borderless 533x447 window,
		/// then wires the click and mouse handlers. Disconnect starts disabled and the traffic
		/// light starts red, which matches connection level 0.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MForm));
			this.Mini_PB = new System.Windows.Forms.PictureBox();
			this.Close_PB = new System.Windows.Forms.PictureBox();
			this.Animation_PB = new System.Windows.Forms.PictureBox();
			this.Connect_BTN = new System.Windows.Forms.Button();
			this.Disconnect_BTN = new System.Windows.Forms.Button();
			this.Traffic_PB = new System.Windows.Forms.PictureBox();
			this.ComSetting_PB = new System.Windows.Forms.PictureBox();
			this.label1 = new System.Windows.Forms.Label();
			this.Device_info_PB = new System.Windows.Forms.PictureBox();
			this.label2 = new System.Windows.Forms.Label();
			this.Device_config_PB = new System.Windows.Forms.PictureBox();
			this.label3 = new System.Windows.Forms.Label();
			this.DefOutput_PB = new System.Windows.Forms.PictureBox();
			this.label4 = new System.Windows.Forms.Label();
			this.Addr_Map_PB = new System.Windows.Forms.PictureBox();
			this.label5 = new System.Windows.Forms.Label();
			this.Device_diag_PB = new System.Windows.Forms.PictureBox();
			this.label6 = new System.Windows.Forms.Label();
			this.Through_mode_PB = new System.Windows.Forms.PictureBox();
			this.label7 = new System.Windows.Forms.Label();
			this.About_PB = new System.Windows.Forms.PictureBox();
			this.label8 = new System.Windows.Forms.Label();
			this.serialPort1 = new System.IO.Ports.SerialPort(this.components);
			this.CmdWorker = new System.ComponentModel.BackgroundWorker();
			this.label9 = new System.Windows.Forms.Label();
			this.Format_Translation_PB = new System.Windows.Forms.PictureBox();
			this.imglistICON = new System.Windows.Forms.ImageList(this.components);
			((System.ComponentModel.ISupportInitialize)(this.Mini_PB)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.Close_PB)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.Animation_PB)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.Traffic_PB)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ComSetting_PB)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.Device_info_PB)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.Device_config_PB)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.DefOutput_PB)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.Addr_Map_PB)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.Device_diag_PB)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.Through_mode_PB)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.About_PB)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.Format_Translation_PB)).BeginInit();
			this.SuspendLayout();
			this.Mini_PB.Image = global::TortaVel.Properties.Resources.mini_dark;
			this.Mini_PB.InitialImage = null;
			this.Mini_PB.Location = new System.Drawing.Point(482, 6);
			this.Mini_PB.Name = "Mini_PB";
			this.Mini_PB.Size = new System.Drawing.Size(17, 12);
			this.Mini_PB.TabIndex = 1;
			this.Mini_PB.TabStop = false;
			this.Mini_PB.Click += new System.EventHandler(this.Mini_PB_Click);
			this.Mini_PB.MouseLeave += new System.EventHandler(this.Mini_PB_MouseLeave);
			this.Close_PB.Image = global::TortaVel.Properties.Resources.close_dark;
			this.Close_PB.InitialImage = null;
			this.Close_PB.Location = new System.Drawing.Point(510, 6);
			this.Close_PB.Name = "Close_PB";
			this.Close_PB.Size = new System.Drawing.Size(17, 12);
			this.Close_PB.TabIndex = 2;
			this.Close_PB.TabStop = false;
			this.Close_PB.Click += new System.EventHandler(this.Close_PB_Click);
			this.Close_PB.MouseLeave += new System.EventHandler(this.Close_PB_MouseLeave);
			this.Animation_PB.BackColor = System.Drawing.Color.Transparent;
			this.Animation_PB.Image = global::TortaVel.Properties.Resources._break;
			this.Animation_PB.Location = new System.Drawing.Point(0, 262);
			this.Animation_PB.Name = "Animation_PB";
			this.Animation_PB.Size = new System.Drawing.Size(226, 59);
			this.Animation_PB.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.Animation_PB.TabIndex = 4;
			this.Animation_PB.TabStop = false;
			this.Connect_BTN.BackColor = System.Drawing.Color.Transparent;
			this.Connect_BTN.Image = ((System.Drawing.Image)(resources.GetObject("Connect_BTN.Image")));
			this.Connect_BTN.Location = new System.Drawing.Point(12, 397);
			this.Connect_BTN.Name = "Connect_BTN";
			this.Connect_BTN.Size = new System.Drawing.Size(94, 38);
			this.Connect_BTN.TabIndex = 5;
			this.Connect_BTN.UseVisualStyleBackColor = false;
			this.Connect_BTN.Click += new System.EventHandler(this.Connect_BTN_Click);
			this.Disconnect_BTN.BackColor = System.Drawing.Color.Transparent;
			this.Disconnect_BTN.Enabled = false;
			this.Disconnect_BTN.Image = ((System.Drawing.Image)(resources.GetObject("Disconnect_BTN.Image")));
			this.Disconnect_BTN.Location = new System.Drawing.Point(121, 397);
			this.Disconnect_BTN.Name = "Disconnect_BTN";
			this.Disconnect_BTN.Size = new System.Drawing.Size(94, 38);
			this.Disconnect_BTN.TabIndex = 6;
			this.Disconnect_BTN.UseVisualStyleBackColor = false;
			this.Disconnect_BTN.Click += new System.EventHandler(this.Disconnect_BTN_Click);
			this.Traffic_PB.BackColor = System.Drawing.Color.Transparent;
			this.Traffic_PB.Image = global::TortaVel.Properties.Resources.traffic_red;
			this.Traffic_PB.Location = new System.Drawing.Point(12, 22);
			this.Traffic_PB.Name = "Traffic_PB";
			this.Traffic_PB.Size = new System.Drawing.Size(29, 37);
			this.Traffic_PB.TabIndex = 7;
			this.Traffic_PB.TabStop = false;
			this.ComSetting_PB.BackColor = System.Drawing.Color.Transparent;
			this.ComSetting_PB.Image = ((System.Drawing.Image)(resources.GetObject("ComSetting_PB.Image")));
			this.ComSetting_PB.Location = new System.Drawing.Point(243, 41);
			this.ComSetting_PB.Name = "ComSetting_PB";
			this.ComSetting_PB.Size = new System.Drawing.Size(65, 65);
			this.ComSetting_PB.TabIndex = 8;
			this.ComSetting_PB.TabStop = false;
			this.ComSetting_PB.Click += new System.EventHandler(this.ComSetting_PB_Click);
			this.label1.AutoSize = true;
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.Location = new System.Drawing.Point(235, 114);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(80, 24);
			this.label1.TabIndex = 9;
			this.label1.Text = "Communication\r\n      Settings";
			this.Device_info_PB.BackColor = System.Drawing.Color.Transparent;
			this.Device_info_PB.Image = ((System.Drawing.Image)(resources.GetObject("Device_info_PB.Image")));
			this.Device_info_PB.Location = new System.Drawing.Point(350, 41);
			this.Device_info_PB.Name = "Device_info_PB";
			this.Device_info_PB.Size = new System.Drawing.Size(65, 65);
			this.Device_info_PB.TabIndex = 10;
			this.Device_info_PB.TabStop = false;
			this.Device_info_PB.Click += new System.EventHandler(this.Device_info_PB_Click);
			this.label2.AutoSize = true;
			this.label2.BackColor = System.Drawing.Color.Transparent;
			this.label2.Location = new System.Drawing.Point(352, 114);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(61, 24);
			this.label2.TabIndex = 11;
			this.label2.Text = "   Device\r\nInformation";
			this.Device_config_PB.BackColor = System.Drawing.Color.Transparent;
			this.Device_config_PB.Image = ((System.Drawing.Image)(resources.GetObject("Device_config_PB.Image")));
			this.Device_config_PB.Location = new System.Drawing.Point(456, 41);
			this.Device_config_PB.Name = "Device_config_PB";
			this.Device_config_PB.Size = new System.Drawing.Size(65, 65);
			this.Device_config_PB.TabIndex = 12;
			this.Device_config_PB.TabStop = false;
			this.Device_config_PB.Click += new System.EventHandler(this.Device_config_PB_Click);
			this.label3.AutoSize = true;
			this.label3.BackColor = System.Drawing.Color.Transparent;
			this.label3.Location = new System.Drawing.Point(454, 114);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(71, 24);
			this.label3.TabIndex = 13;
			this.label3.Text = "      Device\r\nConfiguration";
			this.DefOutput_PB.BackColor = System.Drawing.Color.Transparent;
			this.DefOutput_PB.Image = ((System.Drawing.Image)(resources.GetObject("DefOutput_PB.Image")));
			this.DefOutput_PB.Location = new System.Drawing.Point(243, 179);
			this.DefOutput_PB.Name = "DefOutput_PB";
			this.DefOutput_PB.Size = new System.Drawing.Size(65, 65);
			this.DefOutput_PB.TabIndex = 14;
			this.DefOutput_PB.TabStop = false;
			this.DefOutput_PB.Click += new System.EventHandler(this.DefOutput_PB_Click);
			this.label4.AutoSize = true;
			this.label4.BackColor = System.Drawing.Color.Transparent;
			this.label4.Location = new System.Drawing.Point(245, 247);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(61, 24);
			this.label4.TabIndex = 15;
			this.label4.Text = "    Default\r\nOutput Data";
			this.Addr_Map_PB.BackColor = System.Drawing.Color.Transparent;
			this.Addr_Map_PB.Image = ((System.Drawing.Image)(resources.GetObject("Addr_Map_PB.Image")));
			this.Addr_Map_PB.Location = new System.Drawing.Point(350, 179);
			this.Addr_Map_PB.Name = "Addr_Map_PB";
			this.Addr_Map_PB.Size = new System.Drawing.Size(65, 65);
			this.Addr_Map_PB.TabIndex = 16;
			this.Addr_Map_PB.TabStop = false;
			this.Addr_Map_PB.Click += new System.EventHandler(this.Addr_Map_PB_Click);
			this.label5.AutoSize = true;
			this.label5.BackColor = System.Drawing.Color.Transparent;
			this.label5.Location = new System.Drawing.Point(361, 247);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(42, 24);
			this.label5.TabIndex = 17;
			this.label5.Text = "Address\r\n    Map";
			this.Device_diag_PB.BackColor = System.Drawing.Color.Transparent;
			this.Device_diag_PB.Image = ((System.Drawing.Image)(resources.GetObject("Device_diag_PB.Image")));
			this.Device_diag_PB.Location = new System.Drawing.Point(456, 179);
			this.Device_diag_PB.Name = "Device_diag_PB";
			this.Device_diag_PB.Size = new System.Drawing.Size(65, 65);
			this.Device_diag_PB.TabIndex = 18;
			this.Device_diag_PB.TabStop = false;
			this.Device_diag_PB.Click += new System.EventHandler(this.Device_diag_PB_Click);
			this.label6.AutoSize = true;
			this.label6.BackColor = System.Drawing.Color.Transparent;
			this.label6.Location = new System.Drawing.Point(461, 247);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(54, 24);
			this.label6.TabIndex = 19;
			this.label6.Text = "   Device\r\nDiagnostic";
			this.Through_mode_PB.BackColor = System.Drawing.Color.Transparent;
			this.Through_mode_PB.Image = ((System.Drawing.Image)(resources.GetObject("Through_mode_PB.Image")));
			this.Through_mode_PB.Location = new System.Drawing.Point(243, 321);
			this.Through_mode_PB.Name = "Through_mode_PB";
			this.Through_mode_PB.Size = new System.Drawing.Size(65, 65);
			this.Through_mode_PB.TabIndex = 20;
			this.Through_mode_PB.TabStop = false;
			this.Through_mode_PB.Click += new System.EventHandler(this.Through_mode_PB_Click);
			this.label7.AutoSize = true;
			this.label7.BackColor = System.Drawing.Color.Transparent;
			this.label7.Location = new System.Drawing.Point(254, 389);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(46, 24);
			this.label7.TabIndex = 21;
			this.label7.Text = "Through\r\n  Mode";
			this.About_PB.BackColor = System.Drawing.Color.Transparent;
			this.About_PB.Image = ((System.Drawing.Image)(resources.GetObject("About_PB.Image")));
			this.About_PB.Location = new System.Drawing.Point(456, 321);
			this.About_PB.Name = "About_PB";
			this.About_PB.Size = new System.Drawing.Size(65, 65);
			this.About_PB.TabIndex = 22;
			this.About_PB.TabStop = false;
			this.About_PB.Click += new System.EventHandler(this.About_PB_Click);
			this.label8.AutoSize = true;
			this.label8.BackColor = System.Drawing.Color.Transparent;
			this.label8.Location = new System.Drawing.Point(473, 389);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(34, 12);
			this.label8.TabIndex = 23;
			this.label8.Text = "About";
			this.CmdWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.CmdWorker_DoWork);
			this.label9.AutoSize = true;
			this.label9.BackColor = System.Drawing.Color.Transparent;
			this.label9.Location = new System.Drawing.Point(355, 389);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(57, 24);
			this.label9.TabIndex = 25;
			this.label9.Text = "   Format\r\nTranslation";
			this.Format_Translation_PB.BackColor = System.Drawing.Color.Transparent;
			this.Format_Translation_PB.Image = ((System.Drawing.Image)(resources.GetObject("Format_Translation_PB.Image")));
			this.Format_Translation_PB.Location = new System.Drawing.Point(350, 321);
			this.Format_Translation_PB.Name = "Format_Translation_PB";
			this.Format_Translation_PB.Size = new System.Drawing.Size(65, 65);
			this.Format_Translation_PB.TabIndex = 24;
			this.Format_Translation_PB.TabStop = false;
			this.Format_Translation_PB.Click += new System.EventHandler(this.Format_Translation_PB_Click);
			this.imglistICON.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imglistICON.ImageStream")));
			this.imglistICON.TransparentColor = System.Drawing.Color.Transparent;
			this.imglistICON.Images.SetKeyName(0, "com_setting_gray.jpg");
			this.imglistICON.Images.SetKeyName(1, "device_info_gray.jpg");
			this.imglistICON.Images.SetKeyName(2, "device_config_gray.jpg");
			this.imglistICON.Images.SetKeyName(3, "doutput_data_gray.jpg");
			this.imglistICON.Images.SetKeyName(4, "addr_map_gray.jpg");
			this.imglistICON.Images.SetKeyName(5, "device_diag_gray.jpg");
			this.imglistICON.Images.SetKeyName(6, "through_mode_gray.jpg");
			this.imglistICON.Images.SetKeyName(7, "format_translation_gray.jpg");
			this.imglistICON.Images.SetKeyName(8, "about_gray.jpg");
			this.imglistICON.Images.SetKeyName(9, "com_setting.jpg");
			this.imglistICON.Images.SetKeyName(10, "device_info.jpg");
			this.imglistICON.Images.SetKeyName(11, "device_config.jpg");
			this.imglistICON.Images.SetKeyName(12, "doutput_data.jpg");
			this.imglistICON.Images.SetKeyName(13, "addr_map.jpg");
			this.imglistICON.Images.SetKeyName(14, "device_diag.jpg");
			this.imglistICON.Images.SetKeyName(15, "through_mode.jpg");
			this.imglistICON.Images.SetKeyName(16, "format_translation.jpg");
			this.imglistICON.Images.SetKeyName(17, "about.jpg");
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = global::TortaVel.Properties.Resources.background;
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.ClientSize = new System.Drawing.Size(533, 447);
			this.Controls.Add(this.label9);
			this.Controls.Add(this.Format_Translation_PB);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.About_PB);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.Through_mode_PB);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.Device_diag_PB);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.Addr_Map_PB);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.DefOutput_PB);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.Device_config_PB);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.Device_info_PB);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.ComSetting_PB);
			this.Controls.Add(this.Traffic_PB);
			this.Controls.Add(this.Disconnect_BTN);
			this.Controls.Add(this.Connect_BTN);
			this.Controls.Add(this.Animation_PB);
			this.Controls.Add(this.Close_PB);
			this.Controls.Add(this.Mini_PB);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "MForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "TortaVel";
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MForm_MouseDown);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MForm_MouseMove);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MForm_MouseUp);
			((System.ComponentModel.ISupportInitialize)(this.Mini_PB)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.Close_PB)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.Animation_PB)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.Traffic_PB)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ComSetting_PB)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.Device_info_PB)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.Device_config_PB)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.DefOutput_PB)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.Addr_Map_PB)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.Device_diag_PB)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.Through_mode_PB)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.About_PB)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.Format_Translation_PB)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		
		/// <summary>
		/// Order matters here. Controls must exist before the extra handlers are attached and
		/// before init touches buttons and images. checkarg runs after init, so a valid
		/// command-line argument overrides the settings loaded from TortaVel.set; this lasts for
		/// the session only, because nothing rewrites the file afterwards.
		/// </summary>
		public MForm(String[] args)
		{
			InitializeComponent();
			
			// Hover-enter handlers for the two title images are attached here; their MouseLeave
			// handlers are wired in InitializeComponent.
			Mini_PB.MouseMove += new MouseEventHandler(Mini_PB_MouseMove);
			Close_PB.MouseMove += new MouseEventHandler(Close_PB_MouseMove);
			// MForm_FormClosing disconnects and stops the worker loop when the window closes. init
			// also calls it directly, with null arguments.
			FormClosing += new FormClosingEventHandler(MForm_FormClosing);
			
			IsMouseDown = false;
			
			Mini_PB_Image = false;
			Mini_PB.Image = global::TortaVel.Properties.Resources.mini_dark;
			Close_PB_Image = false;
			Close_PB.Image = global::TortaVel.Properties.Resources.close_dark;
			
			init();
			
			// Only a single argument is parsed. Zero or several arguments leave the loaded
			// settings untouched.
			if(args.Length == 1)
				checkarg(args);
		}
		
		private void ChangeICON(bool bConn) {
		}
		
		/// <summary>
		/// Sets default port settings, then either replaces them from TortaVel.set or writes a
		/// fresh file, and finally starts the worker. The file holds one selector byte followed by
		/// 11-byte records. Each record holds port, baud as four big-endian bytes, data bits, stop
		/// bits, parity, protocol, network id and the extra timeout value.
		/// </summary>
		private void init()
		{
			bool bIniFileCreate = true;			
			// Puts the UI and module.connection at level 0 before anything else, so the buttons
			// match a closed port.
			com_disable();
			
			module.selecteddevicesn = 0;
			
			// setup default communication port ( COM1 ) & baudrate = 115200;
			module.comport.port = 0;
			// Defaults: port index 0 (COM1), 115200 baud, 8 data bits, 1 stop bit, no parity,
			// protocol 1 (RTU in step 1), network id 1, and an extra timeout value of 20 used by
			// GetTimeOutValue.
			module.comport.baud = 115200;
			module.comport.databits = 8;
			module.comport.stopbits = 1;
			module.comport.parity = 0;
			module.comprotocol = 1;
			module.comnetid = 1;
			module.comswap_code = 0;
			module.com_ExtTOVal = 20;
			// This 2000 ms timeout applies to serialPort1 only, not to the port opened through
			// Hart_Init.
			serialPort1.ReadTimeout = 2000;
			
			// The name is relative, so the file is looked up in the process's current directory.
			SFilePath = Path.GetFullPath("TortaVel.set");
			
			// check file exist or not
			if(File.Exists("TortaVel.set"))
			{
				try 
				{
					// A file created before the fixed cutoff time is deleted and recreated with
					// defaults instead of being read.
					DateTime dtCreate = File.GetCreationTime(SFilePath);
					DateTime dtUserDefine = new DateTime(2013,10,3,0,0,0);
					
					if( DateTime.Compare(dtCreate, dtUserDefine) >= 0 )
					{
            			// Byte 0 selects which 11-byte record to use, and record n starts at
            			// offset 1+11*n. Example: selector 1 reads the port from byte 12 and the
            			// baud from bytes 13-16.
            			byte[] MyFileData = File.ReadAllBytes("TortaVel.set");
						module.selecteddevicesn = MyFileData[0];
						module.comport.port = MyFileData[1+11*module.selecteddevicesn];
						// Baud is stored big-endian: bytes 00 01 C2 00 rebuild to 0x0001C200 =
						// 115200.
						module.comport.baud = (UInt32)MyFileData[2+11*module.selecteddevicesn] << 24;
						module.comport.baud |= (UInt32)MyFileData[3+11*module.selecteddevicesn] << 16;
						module.comport.baud |= (UInt32)MyFileData[4+11*module.selecteddevicesn] << 8;
						module.comport.baud |= (UInt32)MyFileData[5+11*module.selecteddevicesn] << 0;
						module.comport.databits = MyFileData[6+11*module.selecteddevicesn];
						module.comport.stopbits = MyFileData[7+11*module.selecteddevicesn];
						module.comport.parity = MyFileData[8+11*module.selecteddevicesn];
						module.comprotocol = MyFileData[9+11*module.selecteddevicesn];
						module.comnetid = MyFileData[10+11*module.selecteddevicesn];
						module.com_ExtTOVal = MyFileData[11+11*module.selecteddevicesn];
						// Reaching this point means the selected record was read, so no default
						// file is written below.
						bIniFileCreate = false;
						if(File.ReadAllBytes("TortaVel.set").Length < 11)
						{
							MForm_FormClosing(null, null);
							MyFileData = File.ReadAllBytes("TortaVel.set");
						}
					}
					else
					{
						// Deleting leaves bIniFileCreate true, so a default file is written below.
						File.Delete(SFilePath);
					}
				}
				catch (Exception) 
				{
					// Rethrows out of the constructor. For example, a selector of 2 or more in a
					// 23-byte file indexes past the end and ends construction with an
					// IndexOutOfRangeException.
					throw;
				}
			}
			
			if(bIniFileCreate)
			{
				try 
				{
					// 23 bytes = 1 selector byte + 2 records of 11. Both records get the same
					// current settings, and the selector takes module.selecteddevicesn, which is 0
					// on this path.
					byte[] iData = new byte[23];
					int i=0;
					iData[0] = module.selecteddevicesn;
					for(i=0; i<2; i++) {
						iData[1+11*i] = module.comport.port;
						iData[2+11*i] = (byte)(module.comport.baud >> 24);
						iData[3+11*i] = (byte)(module.comport.baud >> 16);
						iData[4+11*i] = (byte)(module.comport.baud >> 8);
						iData[5+11*i] = (byte)(module.comport.baud >> 0);
						iData[6+11*i] = module.comport.databits;
						iData[7+11*i] = module.comport.stopbits;
						iData[8+11*i] = module.comport.parity;
						iData[9+11*i] = module.comprotocol;
						iData[10+11*i] = module.comnetid;
						iData[11+11*i] = module.com_ExtTOVal;
					}
            		// Overwrites any file at the path. On failure the exception text is shown and
            		// the exception is rethrown out of the constructor.
            		File.WriteAllBytes(SFilePath, iData);

				}
				catch (Exception ex) 
				{
					MessageBox.Show(ex.ToString());
					throw;
				}
			}
			// ccomport must be set before Connect builds its port string; index 0 gives COM1.
			SetComPortName(module.comport.port);
			// ThreadRun must be true before RunWorkerAsync, or the loop would exit at once. The
			// worker then idles in step 0 until Connect sets step 1.
			ThreadRun = true;
			CmdWorker.RunWorkerAsync();
		}
		
		private void Mini_PB_Click(object sender, EventArgs e)
		{
			// Only minimizes the window; the worker and any open connection keep running.
			this.WindowState = FormWindowState.Minimized;
		}
		
		/// <summary>
		/// Switches to the light image on the first move over the control; the flag keeps later
		/// moves from reassigning it.
		/// </summary>
		private void Mini_PB_MouseMove(object sender, EventArgs e)
		{
			if(Mini_PB_Image == false)
			{
				Mini_PB_Image = true;
				this.Mini_PB.Image = global::TortaVel.Properties.Resources.mini_light;		
			}
		}

		/// <summary>
		/// Restores the dark image when the pointer leaves, and only if the image was lit.
		/// </summary>
		private void Mini_PB_MouseLeave(object sender, EventArgs e)
		{
			if(Mini_PB_Image == true)
			{
				Mini_PB_Image = false;
				this.Mini_PB.Image = global::TortaVel.Properties.Resources.mini_dark;
			}
		}
		
		private void Close_PB_Click(object sender, EventArgs e)
		{
			// Close raises FormClosing, which runs MForm_FormClosing and so disconnects and stops
			// the worker.
			this.Close();
		}

		/// <summary>
		/// Same hover scheme as Mini_PB, using the close images and Close_PB_Image.
		/// </summary>
		private void Close_PB_MouseMove(object sender, EventArgs e)
		{
			if(Close_PB_Image == false)
			{
				Close_PB_Image = true;
				this.Close_PB.Image = global::TortaVel.Properties.Resources.close_light;
			}
		}

		private void Close_PB_MouseLeave(object sender, EventArgs e)
		{
			if(Close_PB_Image == true)
			{
				Close_PB_Image = false;
				this.Close_PB.Image = global::TortaVel.Properties.Resources.close_dark;
			}
		}
		
		/// <summary>
		/// A left press on the form background starts a drag. X and Y are client coordinates, which
		/// stay fixed relative to the window while it moves.
		/// </summary>
		private void MForm_MouseDown(object sender, MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Left)
			{
				IsMouseDown = true;
				MouseOffset.X = e.X;
				MouseOffset.Y = e.Y;
			}
		}
		
		private void MForm_MouseUp(object sender, MouseEventArgs e)
		{
			// Any button release ends the drag, not only the left one.
			IsMouseDown = false;
		}
		
		/// <summary>
		/// Moves the window by the pointer's offset from the anchor. Example: pressed at (100,10)
		/// with the pointer now at (130,15), the window shifts 30 right and 5 down. After the move
		/// the pointer sits at (100,10) in client coordinates again.
		/// </summary>
		private void MForm_MouseMove(object sender, MouseEventArgs e)
		{	
			if(IsMouseDown)
			{
				this.Location = new Point(this.Location.X + e.X - MouseOffset.X, this.Location.Y + e.Y - MouseOffset.Y);
			}
		}
		
		private void ComSetting_PB_Click(object sender, EventArgs e)
		{
			// Communication settings may be changed only while module.connection is 0; any
			// open-port level blocks them.
			if(module.connection > 0)
			{
				MessageBox.Show("The utility has connected to module.\nPlease disconnect the module firstly !!", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			CPSetting CPForm = new CPSetting(this);
			CPForm.Show();
		}
		
		private void Device_info_PB_Click(object sender, EventArgs e)
		{
			// Levels 0-1 mean no device yet, and level 2 means the configuration was read but name
			// and firmware are not yet confirmed. The window opens only at level 3 or higher.
			if(module.connection <= 1)
			{
				MessageBox.Show("Please connect the module firstly !!", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			else if(module.connection == 2)
			{
				MessageBox.Show("The module is not ready yet, please wait.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			Device_Info DIForm = new Device_Info(this);
			DIForm.Show();
		}
		
		/// <summary>
		/// Same level-3 gate as Device_info_PB_Click, here before opening the configuration window.
		/// </summary>
		private void Device_config_PB_Click(object sender, EventArgs e)
		{
			if(module.connection <= 1)
			{
				MessageBox.Show("Please connect the module firstly !!", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			else if(module.connection == 2)
			{
				MessageBox.Show("The module is not ready yet, please wait.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			DeviceConfig DCFGForm = new DeviceConfig(this);
			DCFGForm.Show();
		}
		
		/// <summary>
		/// Same level-3 gate before opening the default output window.
		/// </summary>
		private void DefOutput_PB_Click(object sender, EventArgs e)
		{
			if(module.connection <= 1)
			{
				MessageBox.Show("Please connect the module firstly !!", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			else if(module.connection == 2)
			{
				MessageBox.Show("The module is not ready yet, please wait.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			DefOutput DOUTForm = new DefOutput(this);
			DOUTForm.Show();
		}
		
		/// <summary>
		/// Same level-3 gate before opening the address map window.
		/// </summary>
		private void Addr_Map_PB_Click(object sender, EventArgs e)
		{
			if(module.connection <= 1)
			{
				MessageBox.Show("Please connect the module firstly !!", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			else if(module.connection == 2)
			{
				MessageBox.Show("The module is not ready yet, please wait.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			AddrMap AddrMapForm = new AddrMap(this);
			AddrMapForm.Show();
		}
		
		/// <summary>
		/// Same level-3 gate before opening the diagnostic window.
		/// </summary>
		private void Device_diag_PB_Click(object sender, EventArgs e)
		{
			if(module.connection <= 1)
			{
				MessageBox.Show("Please connect the module firstly !!", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			else if(module.connection == 2)
			{
				MessageBox.Show("The module is not ready yet, please wait.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			DeviceDiag DiagForm = new DeviceDiag(this);
			DiagForm.Show();
		}
		
		/// <summary>
		/// Same level-3 gate before opening the through-mode window.
		/// </summary>
		private void Through_mode_PB_Click(object sender, EventArgs e)
		{
			if(module.connection <= 1)
			{
				MessageBox.Show("Please connect the module firstly !!", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			else if(module.connection == 2)
			{
				MessageBox.Show("The module is not ready yet, please wait.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			ThroughMode ThForm = new ThroughMode(this);
			ThForm.Show();
		}
		
		private void Format_Translation_PB_Click(object sender, EventArgs e)
		{
			// Opens without any connection check, unlike the device windows.
			FormatTranslate Transform = new FormatTranslate(this);
			Transform.Show();
		}
		
		private void About_PB_Click(object sender, EventArgs e)
		{
			// The About window is created without a reference to this form.
			AboutHU AboutHUForm = new AboutHU();
			AboutHUForm.Show();
		}
		
		/// <summary>
		/// Builds a port string from the module settings and opens the port. On success it sets
		/// connection level 1 and step 1, so the worker begins registration.
		/// </summary>
		private void Connect_BTN_Click(object sender, EventArgs e)
		{
			try
			{
				int iValue;
				String strPortSetting;
				
				// combose com port setting parameter
				strPortSetting = module.ccomport +":," ;
				// Example with defaults: "COM1:,115200,N,8,1". Parity values 0, 1 and 2 map to N,
				// O and E, and any other value falls back to N.
				strPortSetting += module.comport.baud.ToString() + ",";
				switch(module.comport.parity) {
					case 0: strPortSetting += "N,"; break;
					case 1: strPortSetting += "O,"; break;
					case 2: strPortSetting += "E,"; break;
					default: strPortSetting += "N,"; break;
				}
				strPortSetting += module.comport.databits.ToString() + ",";
				strPortSetting += module.comport.stopbits.ToString();
				
				// Open COM
				iValue = module.hart_mf_net.Hart_Init(strPortSetting, ref hPort, 1);
				if(iValue == 0) {
					// com_enable runs before the step is set, so module.connection is already 1
					// when the worker later reaches step 3; a 0 there would abort with a port
					// message.
					com_enable();
					module.iScanUserProcess = 1;
				} else {
					MessageBox.Show("Can't Open Com !!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			
			} catch(Exception ex) {
				MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				// On an exception the UI returns to level 0.
				com_disable();
			}
		}
		
		/// <summary>
		/// Asks the worker to stop its current step, then releases the port. The polling blocks the
		/// calling thread while it waits.
		/// </summary>
		private void Disconnect_BTN_Click(object sender, EventArgs e)
		{
			byte hcount = 0;
			
			// The worker clears tricomclose at the end of its next pass and resets the step to 0.
			// This loop waits for that and gives up after 100 polls of 50 ms, about 5 s.
			module.tricomclose = true;
			while(module.tricomclose)
			{
				Thread.Sleep(50);
				if(hcount >= 100)
					break;
				hcount += 1;
			}
			try
			{
				int iValue;
				// Close COM
				iValue = module.hart_mf_net.Hart_Release(1);
				// A result of 0 means released. The UI then drops to level 0, which also zeroes
				// the step and module.connection; a nonzero result leaves the level unchanged.
				if( iValue == 0) {
					com_disable();
				}
				else {
					MessageBox.Show("Can't Close Com !!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			
			} catch(Exception ex) {
				MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Maps a level from 0 to 3 onto the traffic light, the animation image, the button states
		/// and module.connection; other values change nothing. Levels 2 and 3 leave the buttons as
		/// level 1 set them.
		/// </summary>
		private void Connection_state(byte state)
		{
			switch(state)
			{
				//com is not open yet
				case 0 : 
						 Traffic_PB.Image	= global::TortaVel.Properties.Resources.traffic_red;
						 Animation_PB.Image	= global::TortaVel.Properties.Resources._break;
						 Connect_BTN.Enabled = true;
						 Disconnect_BTN.Enabled = false;
						 // Level 0 also parks the worker in step 0.
						 module.iScanUserProcess = 0;
						 module.connection = 0;
						 break;				
						 
				case 1 : 
						Traffic_PB.Image	= global::TortaVel.Properties.Resources.traffic_yellow;
						Animation_PB.Image	= global::TortaVel.Properties.Resources.c1;
						Connect_BTN.Enabled = false;
						Disconnect_BTN.Enabled = true;
				    	module.connection = 1;
						break;
				
				//com is ready but device is not connected yet
				case 2 : 
						Traffic_PB.Image	= global::TortaVel.Properties.Resources.traffic_green;
						Animation_PB.Image	= global::TortaVel.Properties.Resources.c2;
				    	module.connection = 2;
						break;
				
				//com is ready and device is connected
				case 3 : 
						Traffic_PB.Image	= global::TortaVel.Properties.Resources.traffic_green;
						Animation_PB.Image	= global::TortaVel.Properties.Resources.c2;
				    	module.connection = 3;
						break;					 
			}
		}
		
		/// <summary>
		/// Parses one argument of seven comma-separated fields: port 1-8, baud, parity letter, data
		/// bits, stop bits, protocol and network id. Any field out of range returns without
		/// changing anything. A field that is not a number makes Convert throw, and that exception
		/// is rethrown out of the constructor.
		/// </summary>
		private void checkarg(String[] args)
		{
			try {		
				string[] sValue;
				byte arg_port;
				uint arg_baudrate;
				byte arg_parity;
				byte arg_databits;
				byte arg_stopbits;
				byte arg_protocol;
				byte arg_netid;

				// Example: "3,9600,E,8,1,2,5" passes every check. It sets port index 2 (COM3),
				// 9600 baud, parity 2, 8 data bits, 1 stop bit, protocol 2 (ASCII in step 1) and
				// id 5.
				sValue = args[0].Split(new char[] {','});
				if(sValue.Length == 7)
				{
					arg_port = Convert.ToByte(sValue[0]);
					if(arg_port < 1 || arg_port > 8)
						return;
					
					arg_baudrate = Convert.ToUInt32(sValue[1]);
					// Only these listed rates are accepted.
					switch(arg_baudrate)
					{
						case 1200:
						case 2400:
						case 4800:
						case 9600:
						case 19200:
						case 38400:
						case 57600:
						case 115200:break;
						default:return;
					}
					
					// The parity letter is case-insensitive; any other text, including an empty
					// field, aborts.
					switch(sValue[2])
					{
						case "N":
						case "n":
							arg_parity = 0;
							break;
						case "O":
						case "o":
							arg_parity = 1;
							break;
						case "E":
						case "e":
							arg_parity = 2;
							break;
						default:return;
					}
					
					arg_databits = Convert.ToByte(sValue[3]);
					if(arg_databits != 7 && arg_databits != 8)
						return;
					
					arg_stopbits = Convert.ToByte(sValue[4]);
					if(arg_stopbits != 1 && arg_stopbits != 2)
						return;
					
					arg_protocol = Convert.ToByte(sValue[5]);
					// Protocol 0 also passes; step 1 treats any value other than 2 as RTU.
					if(arg_protocol > 2)
						return;
					
					arg_netid = Convert.ToByte(sValue[6]);
					// The network id must lie in 1-247.
					if(arg_netid < 1 || arg_netid > 247)
						return;


					// Arg Check Correct

					switch(arg_port)
					{
						case 1:
							module.comport.port = 0; break;
						case 2:
							module.comport.port = 1; break;
						case 3:
							module.comport.port = 2; break;
						case 4:
							module.comport.port = 3; break;
						case 5:
							module.comport.port = 4; break;
						case 6:
							module.comport.port = 5; break;
						case 7:
							module.comport.port = 6; break;
						case 8:
							module.comport.port = 7; break;
						default:
							module.comport.port = 0; break;							
					}
					// Refreshes ccomport right away, so Connect uses the new port name.
					SetComPortName(module.comport.port);
					
					module.comport.baud = arg_baudrate;
					module.comport.databits = arg_databits;
					module.comport.stopbits = arg_stopbits;
					module.comport.parity = arg_parity;				
					
					module.comprotocol = arg_protocol;
					module.comnetid = arg_netid;
					
				}
			} catch (Exception) {
				throw;
			}
		}
		
		/// <summary>
		/// Turns the zero-based index into a name: 0 gives COM1 and 7 gives COM8.
		/// </summary>
		private void SetComPortName(byte port)
		{
			module.ccomport = "COM" + (port + 1).ToString();
		}

		private void com_enable()
		{
		    Connection_state(1);  
		}
		
		private void com_disable()
		{
		    Connection_state(0);			    
		}
		
		/// <summary>
		/// Loops until ThreadRun is cleared, running one step of module.iScanUserProcess per pass
		/// with a 10 ms sleep between passes. Odd steps issue one driver call. Each even step from
		/// 2 computes the reply timeout for the odd step that follows and advances to it. From step
		/// 3 on, a result of 0 completes the step, a negative result is a failure, and a positive
		/// result leaves the step unchanged so it repeats on the next pass.
		/// </summary>
		private void CmdWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			string strMessage;
			// Carries the timeout from an even step to the next odd step; it keeps its last value
			// across passes.
			UInt32 MsgTimeOutValue = 0;
			
			while(ThreadRun)
			{
				switch(module.iScanUserProcess)
				{	
					// Idle state: polls every 100 ms, plus the 10 ms below, and clears
					// error_count.
					case 0 :    Thread.Sleep(100);
								error_count = 0;
						        break;
							   
					//device register
					case 1 :    string strProtocol;
						
								switch(module.comprotocol)
								{
									case 1: strProtocol = "RTU,"; break;
									case 2: strProtocol = "ASCII,"; break;
									default: strProtocol = "RTU,"; break;
								}
								
								// Example with defaults: protocol 1 and id 1 give "RTU,1".
								strProtocol += module.comnetid.ToString();
								// Port is zero based
								byte btemp = module.comport.port;
								// The driver takes a 1-based port number, so index 0 is passed as
								// 1.
								btemp += 1;
								module.JobResult = module.hart_mf_net.HartDevice_REGISTRATION(0, btemp, -1, strProtocol);
								if(module.JobResult == 0)
								{
									module.iScanUserProcess += 1;
								}
								else
								{
									MessageBox.Show("HartDevice_REGISTRATION failed !!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
									error_count += 1;
									// A registration failure returns to idle without changing the
									// connection level, so the UI still shows level 1.
									module.iScanUserProcess = 0;
								}
						        break; 
							   
					case 2 :	// Add delay for HartDevice_REGISTRATION
								// Step 2 gives step 3 its timeout. Failure paths in later steps
								// jump back here, so configuration, name and firmware are read
								// again.
								MsgTimeOutValue = GetTimeOutValue(3486);
								module.iScanUserProcess += 1;
								break;
					
					//device get configuration
					case 3 :    if(module.connection == 0)
								{
									// Guard shared by every command step: if the port was closed
									// in the meantime, the step machine drops to idle.
									MessageBox.Show("Com Port isn't open yet !!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
									module.iScanUserProcess = 0;
								}
								else
								{
									
									// Success moves to step 4 and shows level 2. A negative result
									// keeps step 3, so the configuration read is retried on each
									// pass and adds to error_count until the check at the bottom
									// of the loop stops it at 3.
									module.JobResult = module.hart_mf_net.Get_Configuration(0, MsgTimeOutValue);
									if(module.JobResult <= 0)
									{
										// Neither in timeout nor not connected
										if(module.JobResult == 0)
										{
											module.iScanUserProcess += 1;
											// Change to ready to connect 
											Connection_state(2);
										}
										else 
										{	
											// error_count is -1 only right after a successful
											// reset in step 13, so the first failure after a reset
											// shows no dialog.
											if(error_count >= 0)
											{
												strMessage = "Get configuration failed !!" + Environment.NewLine;
												strMessage += "Please check the connection, module power and communication settings";
											    MessageBox.Show(strMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
											}
											error_count += 1;
										}
									}
								}
								break;
					
					case 4 :	// Add delay for get config
								MsgTimeOutValue = GetTimeOutValue(33);
								module.iScanUserProcess += 1;
								break;
							   
					//device get name of module		   
					case 5 :    int Nlen;
					               // cTag holds 32 characters, and its full length is passed to
					               // the driver as the buffer size.
					               char[] cTag = new char[32];
					               int count;
								   int ismatch = 0;
					if(module.connection == 0)
					{
						MessageBox.Show("Com Port isn't open yet !!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
						module.iScanUserProcess = 0;
					}
					else
					{
						Nlen = cTag.Length;
						
						module.JobResult = module.hart_mf_net.Get_NameOfModule(0 ,ref cTag, Nlen, MsgTimeOutValue);
						if(module.JobResult <= 0)
						{
							if(module.JobResult == 0)
							{
								// The whole 32-character buffer becomes the name and is compared
								// with each DEVICE_MAP_STRING entry. A match advances to step 6.
								// No match returns to idle while level 2 stays shown.
								module.devicename = new string(cTag);
								for (count=0; count < DEVICE_MAP_STRING.Length; count++ )
								{
									if( String.Compare(DEVICE_MAP_STRING[count], module.devicename) == 0)
									{
										ismatch = 1;
									}
								}
								
								if(ismatch == 1)
								module.iScanUserProcess += 1;
								else
								{
                                    strMessage = "The connection module is not match in the communication setting!!" + Environment.NewLine;
                                    strMessage += "Please disconnect first and select the correct module in the communication settings.";
									MessageBox.Show(strMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
									module.iScanUserProcess = 0;
								}
									
							}
							else
							{
						        strMessage = "Get device name failed !!" + Environment.NewLine;
                                strMessage += "Please check the connection and communication settings";
								MessageBox.Show(strMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
								error_count += 1;
								// A name-read failure restarts from step 2 and drops the display
								// to level 1. Most later failure branches do the same.
								module.iScanUserProcess = 2;
								Connection_state(1);
							}
						}
					}
						        break; 
						
					case 6 :	// Add delay for Get_NameOfModule
								MsgTimeOutValue = GetTimeOutValue(25);
								module.iScanUserProcess += 1;
								break;
							   
					//device get firmware version 		   
					case 7 :    char[] cFW_Version = new char[32];
					
					if(module.connection == 0)
					{
						MessageBox.Show("Com Port isn't open yet !!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
						module.iScanUserProcess = 0;
					}
					else
					{	
						module.JobResult = module.hart_mf_net.Get_FWVersionOfModule(0 ,ref cFW_Version, cFW_Version.Length, MsgTimeOutValue);
						if(module.JobResult <= 0)
						{
							if(module.JobResult == 0)
							{
								// End of the connect sequence: the firmware text is stored, the
								// worker goes idle, iodataupdate is raised and level 3 enables the
								// device windows.
								module.fwversion = new string(cFW_Version);
								module.iScanUserProcess = 0;
								module.iodataupdate = true;
								// change to connect state
								Connection_state(3);
							}
							else
							{
						        strMessage = "Get firmware version failed !!" + Environment.NewLine;
                                strMessage += "Please check the connection and communication settings";
								MessageBox.Show(strMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
								error_count += 1;
								module.iScanUserProcess = 2;
								Connection_state(1);
							}
						}
					}
						        break;
								
					case 8 :	// Add delay for Get_FWVersionOfModule
								MsgTimeOutValue = GetTimeOutValue(1085);
								module.iScanUserProcess += 1;
								break;
							   
					//read device default output data		   
					case 9 :    if(module.connection == 0)
								{
									MessageBox.Show("Com Port isn't open yet !!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
									module.iScanUserProcess = 0;
								}
								else
								{	
									// Steps 9 to 39 run only when iScanUserProcess is set to them
									// or to their even predecessor. On success they return to
									// idle, and every one except step 13 raises iodataupdate on
									// both success and failure.
									module.JobResult = module.hart_mf_net.Read_DefOut_Data(0 ,ref module.rdata, module.rdata.Length, MsgTimeOutValue);
									if(module.JobResult <= 0)
									{
										if(module.JobResult == 0)
										{
											module.iScanUserProcess = 0;
										}
										else
										{
									        strMessage = "Get default output data failed !!" + Environment.NewLine;
                                            strMessage += "Please check the connection and communication settings";
											MessageBox.Show(strMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
											error_count += 1;
											module.iScanUserProcess = 2;
											Connection_state(1);
										}
										module.iodataupdate = true;
									}
								}
						        break;		   
								
					case 10 :	// Add delay for Read_DefOut_Data
								MsgTimeOutValue = GetTimeOutValue(1257);
								module.iScanUserProcess += 1;
								break;

					//send device default output data
					case 11 :   if(module.connection == 0)
					            {
					            	MessageBox.Show("Com Port isn't open yet !!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					            	module.iScanUserProcess = 0;
					            }
					            else
					            {	
					            	// Writes module.sdata. The read steps instead fill the buffer
					            	// passed by ref and use its full length as the size.
					            	module.JobResult = module.hart_mf_net.Write_DefOut_Data(0 ,ref module.sdata, module.sdata.Length, MsgTimeOutValue);
					            	if(module.JobResult <= 0)
					            	{
					            		if(module.JobResult == 0)
					            		{
					            			module.iScanUserProcess = 0;
					            		}
					            		else
					            		{
									        strMessage = "Send default output data failed !!" + Environment.NewLine;
                                            strMessage += "Please check the connection and communication settings";
					            			MessageBox.Show(strMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					            			error_count += 1;
									    	module.iScanUserProcess = 2;
									    	Connection_state(1);
					            		}
                                        module.iodataupdate = true;
					            	}
					            }
						        break;
								
					case 12 :	// Add delay for Write_DefOut_Data
								MsgTimeOutValue = GetTimeOutValue(29);
								module.iScanUserProcess += 1;
								break;

					//device reset
					case 13 :   if(module.connection == 0)
					            {
					            	MessageBox.Show("Com Port isn't open yet !!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					            	module.iScanUserProcess = 0;
					            }
					            else
					            {
					            
					            	module.JobResult = module.hart_mf_net.HartMod_Reset(0, MsgTimeOutValue);
					            	if(module.JobResult <= 0)
					            	{
					            		if(module.JobResult == 0)
					            		{
					            			// After a successful reset the worker blocks for 3 s,
					            			// then restarts from step 2 to re-read configuration,
					            			// name and firmware. The display shows level 1 until
					            			// that completes.
					            			Thread.Sleep(3000);
					            			error_count = -1;
					            			module.iScanUserProcess = 2;
					            			Connection_state(1);
					            		}
					            		else
					            		{
									        strMessage = "Send reset command failed !!" + Environment.NewLine;
                                            strMessage += "Please check the connection and communication settings";
					            			MessageBox.Show(strMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					            			error_count += 1;
					            			// A failed reset goes idle without changing the
					            			// connection level.
					            			module.iScanUserProcess = 0;
					            		}
					            	}
					            }
						        break;
								
					case 14 :	// Add delay for HartMod_Reset
								MsgTimeOutValue = GetTimeOutValue(189);
								module.iScanUserProcess += 1;
								break;

					//Read all diagnositic status
					case 15 :   if(module.connection == 0)
					            {
					            	MessageBox.Show("Com Port isn't open yet !!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					            	module.iScanUserProcess = 0;
					            }
					            else
					            {	
					            	module.JobResult = module.hart_mf_net.Diagnostic_ALL_Status(0, MsgTimeOutValue);
					            	if(module.JobResult <= 0)
					            	{
					            		if(module.JobResult == 0)
					            		{
					            			module.iScanUserProcess = 0;
					            		}
					            		else
					            		{
									        strMessage = "Update diagnostic status failed !!" + Environment.NewLine;
                                            strMessage += "Please check the connection and communication settings";
					            			MessageBox.Show(strMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					            			error_count += 1;
					            			module.iScanUserProcess = 2;
					            			Connection_state(1);
					            		}
                                        module.iodataupdate = true;
					            	}
					            }
						        break;
								
					case 16 :	// Add delay for Diagnostic_ALL_Status
								MsgTimeOutValue = GetTimeOutValue(133);
								module.iScanUserProcess += 1;
								break;
							   
					//Read error record 1 (by Index)
					case 17 :   if(module.connection == 0)
					            {
					            	MessageBox.Show("Com Port isn't open yet !!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					            	module.iScanUserProcess = 0;
					            }
					            else
					            {	
					            	// Steps 17, 19 and 21 read error records 0, 1 and 2 into the
					            	// same rdata buffer. Each returns to idle on success, so each
					            	// read needs its own request.
					            	module.JobResult = module.hart_mf_net.Get_ErrorRecord(0, 0, ref module.rdata, module.rdata.Length, MsgTimeOutValue);
					            	if(module.JobResult <= 0)
					            	{
					            		if(module.JobResult == 0)
					            		{
					            			module.iScanUserProcess = 0;
					            		}
					            		else
					            		{
									        strMessage = "Get Error Record 1 failed !!" + Environment.NewLine;
                                            strMessage += "Please check the connection and communication settings";
					            			MessageBox.Show(strMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					            			error_count += 1;
					            			module.iScanUserProcess = 2;
					            			Connection_state(1);
					            		}
                                        module.iodataupdate = true;
					            	}
					            }
						        break;
								
					case 18 :	// Add delay for Get_ErrorRecord
								MsgTimeOutValue = GetTimeOutValue(133);
								module.iScanUserProcess += 1;
								break;
							   
					//Read error record 2 (by Index)
					case 19 :   if(module.connection == 0)
					            {
					            	MessageBox.Show("Com Port isn't open yet !!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					            	module.iScanUserProcess = 0;
					            }
					            else
					            {	
					            	module.JobResult = module.hart_mf_net.Get_ErrorRecord(0, 1, ref module.rdata, module.rdata.Length, MsgTimeOutValue);
					            	if(module.JobResult <= 0)
					            	{
					            		if(module.JobResult == 0)
					            		{
					            			module.iScanUserProcess = 0;
					            		}
					            		else
					            		{
									        strMessage = "Get Error Record 2 failed !!" + Environment.NewLine;
                                            strMessage += "Please check the connection and communication settings";
					            			MessageBox.Show(strMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					            			error_count += 1;
					            			module.iScanUserProcess = 2;
					            			Connection_state(1);
					            		}
                                        module.iodataupdate = true;
					            	}
					            }
						        break;
								
					case 20 :	// Add delay for Get_ErrorRecord
								MsgTimeOutValue = GetTimeOutValue(133);
								module.iScanUserProcess += 1;
								break;
							   
					//Read error record 3 (by Index)
					case 21 :   if(module.connection == 0)
					            {
					            	MessageBox.Show("Com Port isn't open yet !!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					            	module.iScanUserProcess = 0;
					            }
					            else
					            {	
					            	module.JobResult = module.hart_mf_net.Get_ErrorRecord(0, 2, ref module.rdata, module.rdata.Length, MsgTimeOutValue);
					            	if(module.JobResult <= 0)
					            	{
					            		if(module.JobResult == 0)
					            		{
					            			module.iScanUserProcess = 0;
					            		}
					            		else
					            		{
									        strMessage = "Get Error Record 3 failed !!" + Environment.NewLine;
                                            strMessage += "Please check the connection and communication settings";
					            			MessageBox.Show(strMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					            			error_count += 1;
					            			module.iScanUserProcess = 2;
					            			Connection_state(1);
					            		}
                                        module.iodataupdate = true;
					            	}
					            }
						        break;
								
					case 22 :	// Add delay for Get_ErrorRecord
								MsgTimeOutValue = GetTimeOutValue(23);
								module.iScanUserProcess += 1;
								break;
							   
					//Read System Output Data Status
					case 23 :   if(module.connection == 0)
					            {
					            	MessageBox.Show("Com Port isn't open yet !!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					            	module.iScanUserProcess = 0;
					            }
					            else
					            {	
					            	// Unlike most reads, this one fills sdata rather than rdata.
					            	module.JobResult = module.hart_mf_net.Read_SysOut_Data(0 ,ref module.sdata, module.sdata.Length, MsgTimeOutValue);
					            	if(module.JobResult <= 0)
					            	{
					            		if(module.JobResult == 0)
					            		{
					            			module.iScanUserProcess = 0;
					            		}
					            		else
					            		{
									        strMessage = "Get System output data failed !!" + Environment.NewLine;
                                            strMessage += "Please check the connection and communication settings";
					            			MessageBox.Show(strMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					            			error_count += 1;
					            			module.iScanUserProcess = 2;
					            			Connection_state(1);
					            		}
                                        module.iodataupdate = true;
					            	}
					            }
						        break;
								
					case 24 :	// Add delay for Read_SysOut_Data
								MsgTimeOutValue = GetTimeOutValue(23);
								module.iScanUserProcess += 1;
								break;
							   
					//Read System Input Data Status
					case 25 :   if(module.connection == 0)
					            {
					            	MessageBox.Show("Com Port isn't open yet !!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					            	module.iScanUserProcess = 0;
					            }
					            else
					            {	
					            	module.JobResult = module.hart_mf_net.Read_SysIn_Data(0, ref module.rdata, module.rdata.Length, MsgTimeOutValue);
					            	if(module.JobResult <= 0)
					            	{
					            		if(module.JobResult == 0)
					            		{
					            			module.iScanUserProcess = 0;
					            		}
					            		else
					            		{
									        strMessage = "Get System input data failed !!" + Environment.NewLine;
                                            strMessage += "Please check the connection and communication settings";
					            			MessageBox.Show(strMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					            			error_count += 1;
					            			module.iScanUserProcess = 2;
					            			Connection_state(1);
					            		}
                                        module.iodataupdate = true;
					            	}
					            }
						        break;
								
					case 26 :	// Add delay for Read_SysIn_Data
								MsgTimeOutValue = GetTimeOutValue(27);
								module.iScanUserProcess += 1;
								break;

					//Write System Output Data
					case 27 :   if(module.connection == 0)
					            {
					            	MessageBox.Show("Com Port isn't open yet !!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					            	module.iScanUserProcess = 0;
					            }
					            else
					            {	
					            	module.JobResult = module.hart_mf_net.Write_SysOut_Data(0 ,ref module.sdata, module.sdata.Length, MsgTimeOutValue);
					            	if(module.JobResult <= 0)
					            	{
					            		if(module.JobResult == 0)
					            		{
					            			module.iScanUserProcess = 0;
					            		}
					            		else
					            		{
									        strMessage = "Get System output data failed !!" + Environment.NewLine;
                                            strMessage += "Please check the connection and communication settings";
					            			MessageBox.Show(strMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					            			error_count += 1;
					            			module.iScanUserProcess = 2;
					            			Connection_state(1);
					            		}
                                        module.iodataupdate = true;
					            	}
					            }
						        break;
								
					case 28 :	// Add delay for Write_SysOut_Data
								MsgTimeOutValue = GetTimeOutValue(290);
								module.iScanUserProcess += 1;
								break;
							   
					//Read data from (Normal mode)
					case 29 :   if(module.connection == 0)
					            {
					            	MessageBox.Show("Com Port isn't open yet !!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					            	module.iScanUserProcess = 0;
					            }
					            else
					            {	
					            	// ccmd_index selects whose data is read; steps 31 and 33 use
					            	// it the same way.
					            	module.JobResult = module.hart_mf_net.Read_Cmd_Out_Data(0, module.ccmd_index, ref module.sdata, module.sdata.Length, MsgTimeOutValue);
					            	if(module.JobResult <= 0)
					            	{
					            		if(module.JobResult == 0)
					            		{
					            			module.iScanUserProcess = 0;
					            		}
					            		else
					            		{
									        strMessage = "Read command output data failed !!" + Environment.NewLine;
                                            strMessage += "Please check the connection and communication settings";
					            			MessageBox.Show(strMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					            			error_count += 1;
					            			module.iScanUserProcess = 2;
					            			Connection_state(1);
					            		}
                                        module.iodataupdate = true;
					            	}
					            }
						        break;
							   
					case 30 :	// Add delay for Read_Cmd_Out_Data
								MsgTimeOutValue = GetTimeOutValue(290);
								module.iScanUserProcess += 1;
								break;
					
					//Read input data (Normal mode)
					case 31 :   if(module.connection == 0)
					            {
					            	MessageBox.Show("Com Port isn't open yet !!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					            	module.iScanUserProcess = 0;
					            }
					            else
					            {	
					            	module.JobResult = module.hart_mf_net.Read_Cmd_In_Data(0, module.ccmd_index, ref module.rdata, module.rdata.Length, MsgTimeOutValue);
					            	if(module.JobResult <= 0)
					            	{
					            		if(module.JobResult == 0)
					            		{
					            			module.iScanUserProcess = 0;
					            		}
					            		else
					            		{
									        strMessage = "Read command input data failed !!" + Environment.NewLine;
                                            strMessage += "Please check the connection and communication settings";
					            			MessageBox.Show(strMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					            			error_count += 1;
					            			module.iScanUserProcess = 2;
					            			Connection_state(1);
					            		}
                                        module.iodataupdate = true;
					            	}
					            }
						        break;
								
					case 32 :	// Add delay for Read_Cmd_In_Data
								MsgTimeOutValue = GetTimeOutValue(298);
								module.iScanUserProcess += 1;
								break;
					
					//Write data to (Normal mode)
					case 33 :   if(module.connection == 0)
					            {
					            	MessageBox.Show("Com Port isn't open yet !!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					            	module.iScanUserProcess = 0;
					            }
					            else
					            {	
					            	module.JobResult = module.hart_mf_net.Write_Cmd_Out_Data(0, module.ccmd_index, ref module.sdata, module.sdata.Length, MsgTimeOutValue);
					            	if(module.JobResult <= 0)
					            	{
					            		if(module.JobResult == 0)
					            		{
					            			module.iScanUserProcess = 0;
					            		}
					            		else
					            		{
									        strMessage = "Write command output data failed !!" + Environment.NewLine;
                                            strMessage += "Please check the connection and communication settings";
					            			MessageBox.Show(strMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					            			error_count += 1;
					            			module.iScanUserProcess = 2;
					            			Connection_state(1);
					            		}
                                        module.iodataupdate = true;
					            	}
					            }
						        break;
								
					case 34 :	// Add delay for Write_Cmd_Out_Data
								MsgTimeOutValue = GetTimeOutValue(3971);
								module.iScanUserProcess += 1;
								break;
							   
					//Send system setting to device
					case 35 :   if(module.connection == 0)
					            {
					            	MessageBox.Show("Com Port isn't open yet !!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					            	module.iScanUserProcess = 0;
					            }
					            else
					            {	
					            	// Sends the contents of module.sdata as the configuration,
					            	// sized by its full length.
					            	module.JobResult = module.hart_mf_net.Send_Configuration(0 ,ref module.sdata, module.sdata.Length, MsgTimeOutValue);
					            	if(module.JobResult <= 0)
					            	{
					            		if(module.JobResult == 0)
					            		{
					            			module.iScanUserProcess = 0;
					            		}
					            		else
					            		{
									        strMessage = "Send system setting failed !!" + Environment.NewLine;
                                            strMessage += "Please check the connection and communication settings";
					            			MessageBox.Show(strMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					            			error_count += 1;
					            			module.iScanUserProcess = 2;
					            			Connection_state(1);
					            		}
					            		module.iodataupdate = true;
					            	}
					            }
						        break;
								
					case 36 :	// Add delay for Send_Configuration
								MsgTimeOutValue = GetTimeOutValue(341);
								module.iScanUserProcess += 1;
								break;
							   
					//Read data from (Through mode)
					case 37 :   if(module.connection == 0)
					            {
					            	MessageBox.Show("Com Port isn't open yet !!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					            	module.iScanUserProcess = 0;
					            }
					            else
					            {	
					            	// Through-mode read with no index, filling rdata.
					            	module.JobResult = module.hart_mf_net.TRead_Cmd_Data(0, ref module.rdata, module.rdata.Length, MsgTimeOutValue);
					            	if(module.JobResult <= 0)
					            	{
					            		if(module.JobResult == 0)
					            		{
					            			module.iScanUserProcess = 0;
					            		}
					            		else
					            		{
									        strMessage = "Read command data(Through mode) failed !!" + Environment.NewLine;
                                            strMessage += "Please check the connection and communication settings";
					            			MessageBox.Show(strMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					            			error_count += 1;
					            			module.iScanUserProcess = 2;
					            			Connection_state(1);
					            		}
                                        module.iodataupdate = true;
					            	}
					            }
						        break;
								
					case 38 :	// Add delay for TRead_Cmd_Data
								MsgTimeOutValue = GetTimeOutValue(394);
								module.iScanUserProcess += 1;
								break;
							   
					//Send data to (Through mode)
					case 39 :    if(module.connection == 0)
					            {
					            	MessageBox.Show("Com Port isn't open yet !!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					            	module.iScanUserProcess = 0;
					            }
					            else
					            {		
					            	module.JobResult = module.hart_mf_net.TWrite_Cmd_Data(0, ref module.sdata, module.sdata.Length, MsgTimeOutValue);
					            	if(module.JobResult <= 0)
					            	{
					            		if(module.JobResult == 0)
					            		{
					            			module.iScanUserProcess = 0;
					            		}
					            		else if(module.JobResult == -71)
					            		{
									        // -71 gets its own message and returns to idle while
									        // keeping the connection level, unlike the general
									        // failure below.
									        strMessage = "Send command data (Through mode) failed !!" + Environment.NewLine;
                                            strMessage += "The Auto-Polling mode should not be enabled.";
					            			MessageBox.Show(strMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					            			error_count += 1;
					            			module.iScanUserProcess = 0;			
					            		}
					            		else
					            		{
									        strMessage = "Send command data(Through mode) failed !!" + Environment.NewLine;
                                            strMessage += "Please check the connection and communication settings";
					            			MessageBox.Show(strMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					            			error_count += 1;
					            			module.iScanUserProcess = 2;
					            			Connection_state(1);
					            		}
                                        module.iodataupdate = true;
					            	}
					            }
					             break;
					
					default :
								// Any unknown step number resets to idle.
								module.iScanUserProcess = 0;
						        break;	
				}
				// Short pause between passes so the loop does not spin at full speed.
				Thread.Sleep(10);
				
				// Disconnect's stop request is honoured here, after the current step. Clearing the
				// flag is the acknowledgement Disconnect_BTN_Click polls for.
				if(module.tricomclose)
				{
					module.tricomclose = false;
					module.iScanUserProcess = 0;
				}
				
				// error_count is not cleared here; step 0 clears it on the next pass, so the
				// dialog appears once for each run of failures.
				if(error_count >= 3)
				{
                    strMessage = "Error Count is bigger than 3 times !!" + Environment.NewLine;
                    strMessage += "Please click disconnect button and check the connection and communication settings." + Environment.NewLine;
                    strMessage += "And click connect button again";
                    MessageBox.Show(strMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					module.iScanUserProcess = 0;
				}
			}
		}

		/// <summary>
		/// Serves as the FormClosing handler and is also called directly from init with null
		/// arguments. It disconnects first if any connection level is set, then clears ThreadRun so
		/// the worker exits after its current pass. Exceptions are rethrown.
		/// </summary>
		private void MForm_FormClosing(object sender, EventArgs e)
		{
			try {
				if(module.connection != 0)
				{
					Disconnect_BTN_Click(sender, e);
				}
				ThreadRun = false;
			} catch (Exception) {
				throw;
			}
		}
		
		/// <summary>
		/// Converts a byte count into a reply timeout in milliseconds from the current line
		/// settings. It adds a margin from com_ExtTOVal and enforces a 200 ms floor.
		/// </summary>
		private UInt32 GetTimeOutValue(uint bytecount)
		{
			// unit : ms  --> ( 1 / baud ) * 1000;
			UInt32 TimeOutValue = 0;
			// Bits per character: 1 start bit + data bits + stop bits, plus 1 when parity is used.
			// 8N1 gives 10 and 7E2 gives 11.
			Byte byte_length = 0; 

			// start bit
			byte_length = 1;			
			
			// data bits
			byte_length += module.comport.databits;
	
			// stop bits
			byte_length += module.comport.stopbits;
			
			// check parity exist or not
			if(module.comport.parity != 0)
			{
				byte_length += 1;
			}
			
			// Integer division gives whole milliseconds per character, and the +1 rounds up. At
			// 115200 baud 10*1000/115200 is 0, giving 1 ms; at 9600 baud it is 1, giving 2 ms. A
			// baud of 0 would throw DivideByZeroException.
			TimeOutValue = (UInt32) ((byte_length * 1000) / module.comport.baud) ;
			TimeOutValue += 1;
			
			if(module.comprotocol == 2)
			{
				// ASCII framing sends each byte as two characters, so the per-byte time is
				// doubled.
				TimeOutValue = (UInt32) bytecount * TimeOutValue * 2;	// 1 byte to 2 bytes
			}
			else
			{
				TimeOutValue = (UInt32) bytecount * TimeOutValue;
			}
			
			// Worked example with defaults: 33 bytes * 1 ms = 33, plus 20*9 = 180, gives 213,
			// which is above the floor. With com_ExtTOVal at 0 the same call gives 33 and is
			// raised to 200.
			TimeOutValue += ((UInt32) (module.com_ExtTOVal*9));
			if(TimeOutValue < 200)
				TimeOutValue = 200;
			
			return TimeOutValue;
		}
	}
}
