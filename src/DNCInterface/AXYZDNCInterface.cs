/*
 * Exposes a COM-visible facade over one MDIMode and one TablePersonality, both created in the
 * constructor and kept for the object's life. Table settings go to and from XML through
 * TablePersonality, and the machine calls forward to MDIMode, some adding a port argument or
 * turning strings into unmanaged ANSI pointers. The port is shared state: SetPortNumber stores it
 * both here and in MDIMode, and ConnectTheMachine, SendTheFile, SetDNCOn and SetDNCOff depend on
 * it, so it is set first. A G-code program is built by calling InitWriteGCode, then WriteGCode
 * once per line, then CutGCode.
 */
using System;
using quadetix;
using TABLEPERSONALITY;

namespace DNCInterface
{
    /// <summary>
    /// Summary description for AXYZDNCInterface.
    /// </summary>
    [System.Runtime.InteropServices.ProgId("PRITATRAInterface")]
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    [System.Runtime.InteropServices.GuidAttribute("0210025C-B2F5-4118-9859-ED6CB99C37DF")]
    public class AXYZDNCInterface
    {
        TABLEPERSONALITY.TablePersonality m_TablePersonality;
        quadetix.MDIMode m_MDIMode;
        private string m_strAppTitle;

        /// <summary>
        /// Points to an unmanaged ANSI copy from StringToHGlobalAnsi. Each connect allocates a new
        /// block and releases the one before it with Marshal.FreeHGlobal.
        /// </summary>
        public unsafe SByte* m_chFeedback;
        public int m_nPort;

        public AXYZDNCInterface()
        {
            m_TablePersonality = new TABLEPERSONALITY.TablePersonality();
            m_MDIMode = new MDIMode();
            // The assembly name becomes the application title passed with every registry port
            // lookup and store.
            m_strAppTitle = typeof(AXYZDNCInterface).Assembly.GetName().Name;
        }
        public void ReadXML(string strFilename)
        {
            m_TablePersonality.ReadXML(strFilename);

        }
        public void WriteXML(string strFilename)
        {
            m_TablePersonality.WriteXML(strFilename);

        }

        public int GetPortNumber()
        {
            // Reads the saved port for this title without updating m_nPort, so later calls use the
            // result only after it is passed to SetPortNumber.
            return (m_MDIMode.GetThePortNumber(m_strAppTitle));
        }
        public void SetStrPortNumber(string strPort)
        {
            // Convert.ToInt32 returns 0 for null and throws FormatException for text such as
            // "COM3"; "3" gives port 3.
            int nPort = Convert.ToInt32(strPort);
            SetPortNumber(nPort);


        }
        public void SetPortNumber(int nPort)
        {
            m_nPort = nPort;
            // MDIMode keeps its own copy for its parameterless DNC on and off calls and also saves
            // the port under this application title.
            m_MDIMode.SetPortNumber(m_nPort, m_strAppTitle);
        }
        public unsafe void ConnectTheMachine()
        {
            IntPtr chFeedback;
            string strFeedBack;
            strFeedBack = m_MDIMode.TryConnectMachine(m_nPort, null, null);
            // Releases the previous reply before storing the new one; on the first call the
            // pointer is null, and FreeHGlobal of a zero pointer does nothing.
            System.Runtime.InteropServices.Marshal.FreeHGlobal((IntPtr)m_chFeedback);
            chFeedback = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(strFeedBack);
            m_chFeedback = (SByte*) chFeedback.ToPointer();

        }
        public void SendTheNCCode(string strGCode)
        {
            m_MDIMode.DNC_SendCode(strGCode);
        }
        public void SendTheFile(string strFullPath, string strAMCFile)
        {
            m_MDIMode.AMCSendFile(strFullPath, strAMCFile, m_nPort);
        }
        public string StrConnectMachine(string strPort)
        {
            int nPort = Convert.ToInt32(strPort);
            return (m_MDIMode.TryConnectMachine(nPort, null, null));
        }
        /// <summary>
        /// Unlike ConnectTheMachine, the reply block is not tracked in m_chFeedback, so ownership
        /// passes to the caller, which releases it with Marshal.FreeHGlobal.
        /// </summary>
        public unsafe SByte* ConnectMachine(int nPort)
        {
            string strFeedback;
            IntPtr chFeedback;
            strFeedback = m_MDIMode.TryConnectMachine(nPort, null, null);
            chFeedback = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(strFeedback);
            return (SByte*)chFeedback.ToPointer();
        }
        public int DNC_SendCode(string strGCode)
        {
            return (m_MDIMode.DNC_SendCode(strGCode));
        }
      
        /// <summary>
        /// Both pointers must reference null-terminated 8-bit strings. They are copied into managed
        /// strings first, and the port comes from the argument rather than m_nPort.
        /// </summary>
        public unsafe void SendFile(SByte* chFullPath, SByte* chAMCFile, int nPort)
        {
            string strFullPath, strAMCFile;
            strFullPath = new string(chFullPath);
            strAMCFile = new string(chAMCFile);
            m_MDIMode.AMCSendFile(strFullPath, strAMCFile, nPort);
        }
        public void InitWriteGCode()
        {
            m_MDIMode.InitWriteGCode();
        }
        public void WriteGCode(string strGCode)
        {
            m_MDIMode.WriteGCode(strGCode);
        }

        /// <summary>
        /// Cuts the lines buffered by InitWriteGCode and WriteGCode by reading MDIMode's public
        /// m_arGCode directly, on the given port.
        /// </summary>
        public void CutGCode(string strAMCFile, int nPort)
        {
            m_MDIMode.AutoStartCut(strAMCFile, m_MDIMode.m_arGCode, nPort);
        }
        public void SetDNCOn()
        {
            // The success flag returned by MDISetDNCOn is dropped here.
            m_MDIMode.MDISetDNCOn();
        }
        public void SetDNCOff()
        {
            // Returns only after MDIMode has received the lowercase 'u' acknowledgement it keeps
            // asking for.
            m_MDIMode.SetDNCOff();
        }
        public void AbortTransmission()
        {
            m_MDIMode.MDIAbortTransmission();

        }

        public void AutoStartDNCCut(string strAMCFile, 
                                    System.Collections.Specialized.StringCollection arGCode,
                                    int nPort)
        {
            m_MDIMode.AutoStartDNCCut(strAMCFile, arGCode, nPort);
        }
        public void AutoStartCut(string strAMCFile,
                                 System.Collections.Specialized.StringCollection arGCode,
                                 int nPort)
        {
            m_MDIMode.AutoStartCut(strAMCFile, arGCode, nPort);
        }
        /// <summary>
        /// Same ownership as ConnectMachine: the caller receives a fresh unmanaged ANSI copy of the
        /// name MDIMode reports and must free it.
        /// </summary>
        public unsafe SByte* GetFilename()
        {
            IntPtr pFilename;
            string strFile;
            strFile = m_MDIMode.GetFilename();
            pFilename = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(strFile);
            return ((SByte*)pFilename.ToPointer());
        }
    }
}
