using System;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using galtarex;

namespace quadetix
{
    public partial class MDIMode
    {
        private string m_strFilename;
        private volatile bool m_bAbort;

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
            WriteGCodeFile(arGCode);
            DNCCut(ConvertToDSAFile(m_DNCFileIn), nPort);
            m_strFilename = m_AMC.GetAMCFilename(strAMCFile, false);
        }

        /// <summary>
        /// Cuts one typed block in DNC mode on the port last set; returns the number of shapes the
        /// controller took.
        /// </summary>
        public int DNC_SendCode(string strGCode)
        {
            StringCollection arGCode = new StringCollection();
            arGCode.Add(strGCode);
            WriteGCodeFile(arGCode);
            return DNCCut(ConvertToDSAFile(m_DNCFileIn), m_nPort);
        }

        /// <summary>
        /// A DNC job answers its next request with the abort key; a file being sent stops.
        /// </summary>
        public void MDIAbortTransmission()
        {
            m_bAbort = true;
            m_AMC.CancelSendDSAFile();
        }

        private void WriteGCodeFile(StringCollection arGCode)
        {
            string[] arLines = new string[arGCode.Count];
            arGCode.CopyTo(arLines, 0);
            File.WriteAllLines(m_DNCFileIn, arLines);
        }

        /// <summary>
        /// Turns DNC on and answers each controller request from the converted shapes until the
        /// controller ends the job, then turns DNC off. Returns the number of shapes it took.
        /// </summary>
        private int DNCCut(galtarex.CDSAFile dsaFile, int nPort)
        {
            int nShapes = 0;
            CDSAShape shape = null;
            m_bAbort = false;
            if (!MDISetDNCOn(nPort))
            {
                m_AMC.Close();
                return 0;
            }
            string strData = dsaFile.dsaFileHdr.Value;
            string strFeedBack = m_AMC.SendPCResponseSynchronous('K', 'H', 0, strData, strData.Length);
            while (strFeedBack != null && !IsFeedBackValid(strFeedBack, 'E'))
            {
                bool bShape = IsFeedBackValid(strFeedBack, 'S');
                if (!bShape && !IsFeedBackValid(strFeedBack, 'V'))
                    break;
                int nIndex = Convert.ToInt32(GetAMCRequestData(strFeedBack), 16);
                char chKey = 'K';
                if (m_bAbort)
                {
                    chKey = 'A';
                    strData = "";
                }
                else if (bShape && nIndex < m_DSA.arShapes.Count)
                {
                    m_nShapeIndex = nIndex;
                    m_nBlockIndex = 0;
                    shape = (CDSAShape)m_DSA.arShapes[nIndex];
                    strData = shape.dsaShapeHdr.Value + shape.dsaShapeHdr.Value2;
                    nShapes++;
                }
                else if (!bShape && shape != null && shape.IsMoreBlock(nIndex))
                {
                    m_nBlockIndex = nIndex;
                    StringBuilder strb = new StringBuilder();
                    for (int i = nIndex * 80; i < shape.arVertices.Count && i < (nIndex + 1) * 80; i++)
                        strb.Append(((CDSAVertex)shape.arVertices[i]).Value3DNC);
                    strData = strb.ToString();
                }
                else
                    break;
                strFeedBack = m_AMC.SendPCResponseSynchronous(chKey, strFeedBack[5], nIndex, strData, strData.Length);
            }
            SetDNCOff(nPort);
            m_AMC.Close();
            return nShapes;
        }
    }
}
