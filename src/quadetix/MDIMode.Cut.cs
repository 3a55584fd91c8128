using System;
using System.Collections.Specialized;
using System.IO;

namespace quadetix
{
    // Members whose issues are open stand as throws so that the rest builds.
    public partial class MDIMode
    {
        private string m_strFilename;

        public MDIMode()
        {
            string strTemp = Path.GetTempPath();
            m_AMC = new garnobex.Rs232_AMC();
            m_CNC = new synetec.CNC();
            m_DSA = new galtarex.CDSA(m_CNC);
            m_CentAccel = new galtarex.CCentAccel(typeof(MDIMode).Assembly.GetName().Name);
            m_DNCLogFile = Path.Combine(strTemp, "DNCInterface.log");
            m_DNCFileIn = Path.Combine(strTemp, "DNCInterface.nc");
            m_strFilename = "";
        }

        /// <summary>
        /// The controller name of the file last sent or cut.
        /// </summary>
        public string GetFilename()
        {
            return m_strFilename;
        }

        /// <summary>
        /// Sends the lines as a file that the controller runs once it is stored.
        /// </summary>
        public void AutoStartCut(string strAMCFile, StringCollection arGCode, int nPort)
        {
            WriteGCodeFile(arGCode);
            AMCSendFile(m_DNCFileIn, strAMCFile, nPort, true);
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

        private void WriteGCodeFile(StringCollection arGCode)
        {
            string[] arLines = new string[arGCode.Count];
            arGCode.CopyTo(arLines, 0);
            File.WriteAllLines(m_DNCFileIn, arLines);
        }
    }
}
