using System;

namespace TortaVel
{
	/// <summary>
	/// What the main window and its forms share about the module: the host's port settings, the
	/// worker's job step and its result, the names shown in the trees, and the data buffers of the
	/// job in flight. hart_mf_net is the module library every job goes through.
	/// </summary>
	public class CModule
	{
		/// <summary>
		/// HART devices a module holds, and user commands besides their two default ones.
		/// </summary>
		public byte MAX_MODULE = 8;
		public byte MAX_USER_CMD = 32;

		/// <summary>
		/// Device kind chosen in CPSetting, the index of its record in TortaVel.set.
		/// </summary>
		public byte selecteddevicesn;
		/// <summary>
		/// port is zero based; ccomport names it, "COM1" for port 0.
		/// </summary>
		public STRUCT_HCOMSetting comport;
		public string ccomport = "COM1";
		/// <summary>
		/// 1 Modbus RTU, 2 Modbus ASCII.
		/// </summary>
		public byte comprotocol;
		public byte comnetid;
		public byte comswap_code;
		/// <summary>
		/// Extra reply timeout, 9 ms a unit (MForm.GetTimeOutValue).
		/// </summary>
		public byte com_ExtTOVal;

		public HART_MF_NET hart_mf_net = new HART_MF_NET();

		/// <summary>
		/// The worker's step (MForm.CmdWorker_DoWork), 0 when idle. A form starts a job by setting
		/// it to the job's even step.
		/// </summary>
		public int iScanUserProcess;
		/// <summary>
		/// 0 port closed, 1 port open, 2 configuration read, 3 module identified.
		/// </summary>
		public byte connection;
		public int JobResult;
		/// <summary>
		/// Set by the worker when a job ends, done or failed; the form that asked clears it.
		/// </summary>
		public bool iodataupdate;
		/// <summary>
		/// Set by Disconnect; the worker clears it once it has stopped the job in flight.
		/// </summary>
		public bool tricomclose;
		/// <summary>
		/// The hart[0].cmd slot that the command jobs (steps 28 to 33) read or write.
		/// </summary>
		public uint ccmd_index;

		/// <summary>
		/// Large enough for the whole input area, which ends at 1236 + 16 * 26.
		/// </summary>
		public byte[] rdata = new byte[1236 + 16 * 26];
		public byte[] sdata = new byte[1236 + 16 * 26];

		public string devicename = "";
		public string fwversion = "";
		public string systemname = "System";
		public string[] modulename;
		public string dcmd0name = "Default Cmd(0)";
		public string dcmd3name = "Default Cmd(3)";
		public string ucmdname = "User Cmd";

		public CModule()
		{
			modulename = new string[MAX_MODULE];
			for (int i = 0; i < MAX_MODULE; i++)
			{
				modulename[i] = "HART Device " + i.ToString();
			}
		}
	}
}
