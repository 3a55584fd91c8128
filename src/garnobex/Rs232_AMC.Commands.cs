using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using quadetix;

namespace garnobex
{
	// Members whose issues are open stand as throws so that the rest builds.
	public partial class Rs232_AMC
	{
		/// <summary>
		/// Sends the frame and returns the controller's whole reply frame, index 0 being SOH, or
		/// null when no EOT arrives within the port's timeout.
		/// </summary>
		public string AMCCommand(char Command, string strData)
		{
			byte[] array = ToBytes(strData);
			this.WriteAMCBinCommand(Command, array, checked((short)array.Length));
			return this.ReadAMCReply();
		}

		private string ReadAMCReply()
		{
			StringBuilder reply = new StringBuilder();
			do
			{
				string text = this.Read();
				if (text.Length == 0)
				{
					return null;
				}
				reply.Append(text);
			}
			while (reply[reply.Length - 1] != this.m_eot);
			return reply.ToString();
		}

		/// <summary>
		/// The 'p' reply holds the parts back to back from index 3, in the order the offsets show.
		/// </summary>
		public void ReadMachineInfo()
		{
			string text = this.AMCCommand('p');
			MachineInfo machineinfo = this.PRITATRAParam.machineinfo;
			machineinfo.m_strValue = text;
			machineinfo.calibration.Value = text.Substring(3);
			machineinfo.tablesize.Value = text.Substring(27);
			machineinfo.accelfactor.Value = text.Substring(51);
			machineinfo.pause.Value = text.Substring(67);
			machineinfo.speed.Value = text.Substring(83);
			machineinfo.unitsandresolution.Value = text.Substring(99);
			machineinfo.origin.Value = text.Substring(139);
			machineinfo.machinename.Value = text.Substring(163, 9).TrimEnd();
			machineinfo.positionsettings.Value = text.Substring(172);
			machineinfo.travelrate.Value = text.Substring(300);
			machineinfo.UpdateMachineParameters();
		}

		public string DNCBinCommand(char DNCCommand, char KeyPressed, char RequestCode, int nIndex, byte[] Buffer, short nsByteTotal)
		{
			throw new NotImplementedException();
		}

		public string SetDNCOnICut()
		{
			throw new NotImplementedException();
		}

		public void SendDSAFile(string strAMCFile, string strDSAFile, string strLogFile, bool bAutoRun, ProgressBar progressBar, StatusBar statusBar)
		{
			throw new NotImplementedException();
		}

		public void DownloadAMCOS(int miPort, double dUnitScale, string strPathname, ProgressBar progressBar, StatusBar statusBar)
		{
			throw new NotImplementedException();
		}
	}
}
