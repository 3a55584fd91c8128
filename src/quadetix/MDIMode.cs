/*
 * Drives a DNC-capable controller through the serial object m_AMC. It opens the port for each
 * operation and closes it in finally blocks, so the port is released even when a send or run
 * throws. A file being sent is first converted to a DSA file with the shared m_DSA and m_CentAccel
 * objects, and the controller filename is recorded afterwards. G-code lines collect in m_arGCode
 * between InitWriteGCode and a cut, and m_nPort, set by SetPortNumber, feeds the parameterless DNC
 * on and off calls. Controller replies are checked at fixed character positions.
 */
using System;
using System.Windows.Forms;
using garnobex;
using galtarex;

namespace quadetix
{
    /// <summary>
    /// Summary description for MDIMode.
    /// </summary>
    public partial class MDIMode
    {
        /////////////////////////
        //DNC object
        private string m_strValue;
        public string Value
        {
            get { return m_strValue; }
            set { m_strValue = value; }
        }
        ///////////////////////


        public void WriteDNCLog(string strLog, bool bAppend)
        {
            // Each call opens and closes its own writer, so no handle stays open between calls;
            // with bAppend false the log is overwritten by this one line.
            if (WriteDNCLogEnable == true)
            {
                System.IO.StreamWriter output = new System.IO.StreamWriter(m_DNCLogFile, bAppend);
                if (output != null)
                {
                    output.WriteLine(strLog);
                    output.Close();
                }
            }
        }
        public void WriteFile(string strFilename, string strNCCode, bool bAppend)
        {
            if (WriteLogEnable == true)
            {
                System.IO.StreamWriter output = new System.IO.StreamWriter(strFilename, bAppend);
                if (output != null)
                {
                    output.WriteLine(strNCCode);
                    output.Close();
                }
            }
        }

        /// <summary>
        /// Scales both moves by the calibration factors, drops the fractional part, and builds "M"
        /// followed by three 8-digit hex fields, the last fixed at 1000; a scaled X of 255 and Y of
        /// 16 give "M000000FF 00000010 000003E8 ".
        /// </summary>
        public string GetStrMove(double dXMove, double dYMove)
        {
            string strGCode = "M";
            double dx1 = m_AMC.dXCalib * dXMove;
            double dy1 = m_AMC.dYCalib * dYMove;

            strGCode += this.GetStrDWordHex((uint)dx1);
            strGCode += this.GetStrDWordHex((uint)dy1);
            strGCode += this.GetStrDWordHex(1000);

            return (strGCode);
        }
        public string GetStrDWordHex(UInt32 uInt32Val)
        {
            string strGCode = string.Format("{0:X8} ", uInt32Val);
            return (strGCode);
        }
        private garnobex.Rs232_AMC m_AMC;
        private synetec.CNC m_CNC;
		private galtarex.CDSA m_DSA;
        private galtarex.CCentAccel m_CentAccel;
        
        
		public int GetThePortNumber(string strAppTitle)
		{
			return (m_AMC.GetRegistryPortNumber(strAppTitle));
		}

    	public void SetPortNumber(int nCommPort, string strAppTitle)
        {
            // Stored for the parameterless MDISetDNCOn and SetDNCOff, then saved under the
            // application title.
            m_nPort = nCommPort;
            m_AMC.SetRegistryPortNumber(nCommPort, strAppTitle);
        }

        public string TryConnectMachine(int nPortNumber, ProgressBar progressBar, StatusBar statusBar)
        {
            return (m_AMC.TryConnectMachine(nPortNumber, progressBar, statusBar));
        }

        private bool m_bAsync;
        private int m_nPort;
        private string m_DNCLogFile;
        private string m_DNCFileIn;
        private string m_DNCFileOut;

        private bool m_bClose;

        /// <summary>
        /// Skips the first character and collects the digits that follow, up to the first
        /// non-digit, so "N120X" gives 120. It returns -1 when the string is shorter than two
        /// characters or its second character is not a digit.
        /// </summary>
        public int ToInt32(string strValue)
        {
            int nRes, nStop;
            string strRes = null;

            nRes = 1;
            nStop = strValue.Length;
            if (nRes < strValue.Length)
            {
                do
                {
					char ch = (char)(System.Convert.ToChar(strValue.Substring(nRes, 1)));
					if (!System.Char.IsDigit(ch))
						break;
					strRes += System.Convert.ToString(ch);
					++nRes;
                } while (nRes < strValue.Length);
                if (nRes < 2)
                    return (-1);
            }
            else
                return (-1);
            // Convert.ToInt32 throws OverflowException when the collected digits exceed the int
            // range.
            nRes = System.Convert.ToInt32(strRes);
            return (nRes);
        }

        private int m_nPreviousMCode;

        /// <summary>
        /// True only when a buffer exists and holds fewer than five lines.
        /// </summary>
        public bool IsDoMove()
        {
            bool retval = false;
            if (m_arGCode != null)
            {
                if (m_arGCode.Count < 5)
                {
                    retval = true;
                }
            }
            return retval;
        }
        
		        public int SetRegistryPortNumber(int nCommPort, string strApplicationTitle)
        {
            return (m_AMC.SetRegistryPortNumber(nCommPort, strApplicationTitle));
        }
        
        public void InitWriteGCode()
        {
            // Replaces any earlier buffer, so lines from a previous program are dropped;
            // WriteGCode appends to the buffer created here.
            m_arGCode = new System.Collections.Specialized.StringCollection();
        }
        public void WriteGCode(string strGCode)
        {
            m_arGCode.Add(strGCode);
        }
        public void RunAMCFile(string strAMCFile, int nPort)
        {
            // The finally block closes the port whether or not the run throws.
            m_AMC.OpenAMC(nPort);
            try
            {
                m_AMC.RunAMCFile(strAMCFile);
            }
            finally
            {
                m_AMC.Close();
            }
        }
        /// <summary>
        /// The reply needs at least six characters, with 'K' and 'S' at positions 3 and 4 and the
        /// sub-command at 5; a shorter reply makes the indexing throw.
        /// </summary>
        public bool IsFeedBackValid(string strFeedBack, char chSubCommand)
        {
            bool retval = false;
            if (strFeedBack[3] == 'K' && strFeedBack[4] == 'S' &&
                strFeedBack[5] == chSubCommand)
            {
                retval = true;
            }
            return (retval);
        }
        public string GetAMCRequestData(string strFeedBack)
        {
            // Takes the 8 characters after the six-character header, so the reply must be at least
            // 14 characters long.
            return (strFeedBack.Substring(6, 8));
        }
        public void AMCSendFile(string strFullPath, string strAMCFile, int nPort)
        {
            AMCSendFile(strFullPath, strAMCFile, nPort, false);
        }
        private galtarex.CDSAFile ConvertToDSAFile(string strFullPath)
        {
            // Resetting the dimension and clearing the shapes on the shared converter keeps shapes
            // from an earlier conversion out of this file.
            m_DSA.nsMaxDim = 3;
            m_DSA.arShapes.Clear();
            m_DSA.ConvertToDSA(strFullPath, m_AMC, 
								m_CentAccel,
                                 null, null);
            galtarex.CDSAFile dsaFile = new galtarex.CDSAFile();
			dsaFile.WriteFile(m_DSA, null,
										null);
            return dsaFile;
        }
        /// <summary>
        /// With bAutoRun the controller runs the file once it is stored.
        /// </summary>
        public void AMCSendFile(string strFullPath, string strAMCFile, int nPort, bool bAutoRun)
        {
            // Conversion runs before the port is opened, so a failed conversion never opens the
            // port.
            galtarex.CDSAFile dsaFile = ConvertToDSAFile(strFullPath);
            m_AMC.OpenAMC(nPort);
            try
            {
                m_AMC.SendDSAFile(strAMCFile, dsaFile.GetTempFilename(), m_DNCLogFile,
                                             bAutoRun, null,
                                             null);
            }
            finally
            {
                m_AMC.Close();
            }
            // Reached only when the send did not throw, so m_strFilename keeps the earlier name
            // after a failed send.
            m_strFilename = m_AMC.GetAMCFilename(strAMCFile, false);
        }
        /////////////////////////////////////
        //DNCFile



        public static int FirstTime = 0;
        //Flag to write the dnc log
        private bool WriteDNCLogEnable;
        private bool WriteLogEnable;

        ////////////////////////////////

        //sets the mode to DNC
        public bool MDISetDNCOn(int nPort)
        {
            bool bRet;
            string acknowledgement;

            try
            {
				// Success is an uppercase 'U' at position 3; any exception, including one from a
				// reply shorter than four characters, becomes false.
				acknowledgement = m_AMC.SetDNCModeICut(nPort, 1);

				if (acknowledgement[3] == 'U')
				{
					bRet = true;
				}
				else
				{
					bRet = false;
				}
            }
            catch (Exception)
            {
				bRet = false;
            }
            return bRet;
        }

        public bool MDISetDNCOn()
        {
            return(MDISetDNCOn(m_nPort));
        }

        string SetDNCOff(int nPort)
        {
            string acknowledgement;
            acknowledgement = m_AMC.SetDNCOff(nPort);

            // Repeats the request until position 3 holds a lowercase 'u', then returns that reply.
            if (acknowledgement[3] != 'u')
            {
                do
                {
                    acknowledgement = m_AMC.SetDNCOff(nPort);
                } while (acknowledgement[3] != 'u');
            }
            return acknowledgement;
        }

        public string SetDNCOff()
        {
            return SetDNCOff(m_nPort);
        }
        /// <summary>
        /// Filled by InitWriteGCode and WriteGCode, and public so the interface class can pass it
        /// to AutoStartCut.
        /// </summary>
        public System.Collections.Specialized.StringCollection m_arGCode;

        public int m_nShapeIndex;
        public int m_nBlockIndex;

    };
};
