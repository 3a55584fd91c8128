using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using quadetix;

namespace garnobex
{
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

		/// <summary>
		/// The DNC payload of WriteDNCBinCommand, then the reply as AMCCommand returns it.
		/// </summary>
		public string DNCBinCommand(char DNCCommand, char KeyPressed, char RequestCode, int nIndex, byte[] Buffer, short nsByteTotal)
		{
			this.WriteDNCBinCommand(DNCCommand, KeyPressed, RequestCode, nIndex, Buffer, nsByteTotal);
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

		public string SetDNCOnICut()
		{
			this.OpenAMC(this.m_nPort);
			return this.AMCCommand('U');
		}

		/// <summary>
		/// Sends a DSA file on the open port under the controller name of strAMCFile, replacing a
		/// file of that name; with bAutoRun the controller runs it once it is closed.
		/// CancelSendDSAFile stops it between pieces, and the file is then not closed.
		/// </summary>
		public void SendDSAFile(string strAMCFile, string strDSAFile, string strLogFile, bool bAutoRun, ProgressBar progressBar, StatusBar statusBar)
		{
			this.m_bCancel = false;
			string text = File.ReadAllText(strDSAFile);
			if (!this.IsEnoughAMCMemory(text.Length))
			{
				return;
			}
			string strName = this.GetAMCFilename(strAMCFile, false);
			if (this.IsFileExist(strName))
			{
				this.DeleteAMCFile(strName);
			}
			this.AMCCommand('O', this.GetAMCFilename(strAMCFile, bAutoRun));
			foreach (string piece in Pieces(text))
			{
				if (this.m_bCancel)
				{
					return;
				}
				this.WriteDNCLog(strLogFile, piece, true);
				this.AMCCommand('W', piece);
			}
			this.AMCCloseFile();
		}

		/// <summary>
		/// Reads the image, then resets the controller's OS, loads the image and ends the boot;
		/// the tool info and machine parameters read before the reset are written back after.
		/// </summary>
		public void DownloadAMCOS(int miPort, double dUnitScale, string strPathname, ProgressBar progressBar, StatusBar statusBar)
		{
			byte[] image = File.ReadAllBytes(strPathname);
			this.OpenAMC(miPort);
			this.ReadMachineParam();
			this.AMCResetOS();
			foreach (string piece in Pieces(new string(Array.ConvertAll(image, b => (char)b))))
			{
				this.AMCCommand('L', piece);
			}
			this.AMCSendEndOfOSBoot();
			this.Close();
			this.UpdateOSFlash(miPort, dUnitScale);
		}

		private static System.Collections.Generic.IEnumerable<string> Pieces(string text)
		{
			for (int i = 0; i < text.Length; i += 512)
			{
				yield return text.Substring(i, Math.Min(512, text.Length - i));
			}
		}
	}
}
