using System;
using System.Collections.Specialized;
using System.IO;

namespace quadetix
{
    // Members whose issues are open stand as throws so that the rest builds.
    public partial class MDIMode
    {
        public MDIMode()
        {
            string strTemp = Path.GetTempPath();
            m_AMC = new garnobex.Rs232_AMC();
            m_CNC = new synetec.CNC();
            m_DSA = new galtarex.CDSA(m_CNC);
            m_CentAccel = new galtarex.CCentAccel(typeof(MDIMode).Assembly.GetName().Name);
            m_DNCLogFile = Path.Combine(strTemp, "DNCInterface.log");
            m_DNCFileIn = Path.Combine(strTemp, "DNCInterface.nc");
        }

        public string GetFilename()
        {
            throw new NotImplementedException();
        }

        public void AutoStartCut(string strAMCFile, StringCollection arGCode, int nPort)
        {
            throw new NotImplementedException();
        }

        public void AutoStartDNCCut(string strAMCFile, StringCollection arGCode, int nPort)
        {
            throw new NotImplementedException();
        }

        public int DNC_SendCode(string strGCode)
        {
            throw new NotImplementedException();
        }

        public void MDIAbortTransmission()
        {
            throw new NotImplementedException();
        }
    }
}
