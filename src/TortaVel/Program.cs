using System;
using System.Windows.Forms;

namespace TortaVel
{
	internal static class Program
	{
		/// <summary>
		/// One argument, "port,baud,parity,databits,stopbits,protocol,netid", overrides the port
		/// settings read from TortaVel.set (MForm.checkarg).
		/// </summary>
		[STAThread]
		private static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new MForm(args));
		}
	}
}
