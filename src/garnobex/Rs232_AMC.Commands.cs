using System;
using System.Windows.Forms;

namespace garnobex
{
	// Members whose issues are open stand as throws so that the rest builds.
	public partial class Rs232_AMC
	{
		public string AMCCommand(char Command, string strData)
		{
			throw new NotImplementedException();
		}

		public string DNCBinCommand(char DNCCommand, char KeyPressed, char RequestCode, int nIndex, byte[] Buffer, short nsByteTotal)
		{
			throw new NotImplementedException();
		}

		public void ReadMachineInfo()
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
