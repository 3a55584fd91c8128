using System;
using System.Collections;
using System.Windows.Forms;
using garnobex;

namespace galtarex
{
	// The NC-to-DSA conversion's issue is open: its members stand as throws so that the rest builds.
	public class CDSA
	{
		public short nsMaxDim;
		public ArrayList arShapes = new ArrayList();
		private synetec.CNC m_CNC;

		public CDSA(synetec.CNC cnc)
		{
			m_CNC = cnc;
		}

		public void ConvertToDSA(string strFilename, Rs232_AMC AMC, CCentAccel CentAccel, ProgressBar progressBar, StatusBar statusBar)
		{
			throw new NotImplementedException();
		}
	}

	public class CDSAFile
	{
		public string GetTempFilename()
		{
			throw new NotImplementedException();
		}

		public void WriteFile(CDSA dsa, ProgressBar progressBar, StatusBar statusBar)
		{
			throw new NotImplementedException();
		}
	}
}
