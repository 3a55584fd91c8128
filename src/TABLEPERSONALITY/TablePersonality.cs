/*
 * Defines plain value-type records for serial port settings, tool entries, position entries and a
 * combined personality, plus a class that holds one PortSettings and one TPPersonality and can
 * load an XML file. ReadXML opens the file with a reader that has no resolver, loads it into an
 * XmlDocument and passes the root element to ParseNode. Any exception during loading is printed to
 * the console rather than thrown, and the reader is closed either way. DisplayTree and Format
 * separately print a node tree depth-first to the console. Because the records are structs,
 * property getters hand out copies, so edits to a returned record only stick once it is assigned
 * back through the setter.
 */
using System;
using System.Xml;
using System.Runtime.InteropServices;
using Microsoft.Win32;
namespace TABLEPERSONALITY
{
   //////////////////////////////////////////////////////////////////////////////
    //PortSettings
	[StructLayout(LayoutKind.Sequential)]
    public struct PortSettings
    {
        /// <summary>
        /// Defaults come from the constructor below, but default(PortSettings), array elements and
        /// a PortSettings field inside another struct never run it, so they start with port 0, baud
        /// 0 and null buffers.
        /// </summary>
        public int miPort;
        public int miTimeout;
        public int miBaudRate;
        public DataParity meParity;
        public DataStopBit meStopBit;
        public int miDataBit;
        public int miBufferSize;
        /// <summary>
        /// Neither this nor mabtTmpTxBuf is allocated by the constructor; both stay null until
        /// assigned, and copying the struct copies only the array reference, so copies share the
        /// same bytes.
        /// </summary>
        public byte[] mabtRxBuf;
        public Mode meMode;
        public bool mbWaitOnRead;
        public bool mbWaitOnWrite;
        public bool mbWriteErr;
        public byte[] mabtTmpTxBuf;
        public int miTmpBytes2Read;
        public EventMasks meMask;

				///////////////////////////////
        public PortSettings()
        {
            // Only these seven fields get explicit values; the remaining ones keep their zero,
            // false or null defaults.
            miPort = 1;
            miTimeout = 500;
            miBaudRate = 19200;
            meParity = DataParity.Parity_None;
            meStopBit = DataStopBit.StopBit_1;
            miDataBit = 8;
            // Evaluates to 4096 - 48 = 4048; nothing in this struct allocates a buffer of that
            // size.
            miBufferSize = (4 * 1024) - 48;
        }

				///////////////////////////////
        public int Port
        {
           // Port and BaudRate are the only properties on this struct; every other setting is read
           // and written through its public field directly.
           get { return miPort; }
			set { miPort = value; }		
        }

				///////////////////////////////
        public int BaudRate
        {
           get { return miBaudRate; }
			set { miBaudRate = value; }		
        }        
      
    }
    //////////////////////////////////////////////////////////////////////////////
    // tool type reference
    [StructLayout(LayoutKind.Sequential)]
    public struct TPTools
    {
        /// <summary>
        /// Each property only passes its field through with no checks, so negative numbers or a
        /// null description are stored exactly as given.
        /// </summary>
        public int m_nToolNo;
        public int m_nPosition;
        public int m_nBitIndex;
        public double m_dBitDepth;
        public string m_strDescription;

        public int ToolNo
        {
            get { return m_nToolNo; }
            set { m_nToolNo = value; }
        }

        public int Position
        {
            get { return m_nPosition; }
            set { m_nPosition = value; }
        }

        public int BitIndex
        {
            get { return m_nBitIndex; }
            set { m_nBitIndex = value; }
        }

        public double BitDepth
        {
            get { return m_dBitDepth; }
            set { m_dBitDepth = value; }
        }

        public string Description
        {
            get { return m_strDescription; }
            set { m_strDescription = value; }
        }

    }

    //////////////////////////////////////////////////////////////////////////////
    // position reference
    [StructLayout(LayoutKind.Sequential)]
    public struct TPPositions
    {
        /// <summary>
        /// One position entry, a copyable record whose properties only read and write the matching
        /// field.
        /// </summary>
        public int m_nPositionNo;
        public string m_strType;
        public double m_dXOffSet;
        public double m_dYOffSet;

        public int PositionNo
        {
            get { return m_nPositionNo; }
            set { m_nPositionNo = value; }
        }

        public double XOffSet
        {
            get { return m_dXOffSet; }
            set { m_dXOffSet = value; }
        }

        public double YOffSet
        {
            get { return m_dYOffSet; }
            set { m_dYOffSet = value; }
        }

        public string PositionType
        {
            get { return m_strType; }
            set { m_strType = value; }
        }
    }
    //////////////////////////////////////////////////////////////////////////////
    // personality data
    [StructLayout(LayoutKind.Sequential)]
    public struct TPPersonality
    {
        /// <summary>
        /// Copying a TPPersonality copies this embedded PortSettings by value, while the two arrays
        /// below are references, so every copy shares the same tool and position elements.
        /// </summary>
        public PortSettings m_AMCPortSetting;
        public TPTools[] m_arTPTools;
        public TPPositions[] m_arTPPositions;
        public string m_strFlashId;
        public string m_strMachineName;
        public string m_strDriver;
        public string m_strUnits;
        public string m_strVersion;
        public double m_dAccelerationLinear;
        public double m_dAccelerationCentripetal;
        public double m_dPlotResolutionMinLine;
        public double m_dPlotResolutionArcError;
        public double m_dMaximumSpeedFeedRate;
        public double m_dMaximumSpeedTravelRate;
        public double m_dMaximumSpeedPlungeRate;
        public double m_dStartPause;
        public double m_dCornerPause;
        public double m_dCalibrationX;
        public double m_dCalibrationY;
        public double m_dCalibrationZ;
        public double m_dSizeX;
        public double m_dSizeY;
        public double m_dSizeZ;
        public double m_dHomePositionX;
        public double m_dHomePositionY;
        public double m_dEndPointSearchRadius;
        public double m_dAMCYOffset;
        public double m_dAMCZOffset;
        public int m_nMultiTool;

        public PortSettings AMCPortSetting
        {
            // Returns a copy, so writing p.AMCPortSetting.miPort = 2 does not compile; read it
            // into a local, change the local, then assign it back through the setter.
            get { 
                PortSettings portSetting;
                portSetting = m_AMCPortSetting; 
                return portSetting;
            }
            set { m_AMCPortSetting = value; }
        }

        public string FlashId
        {
            get { return m_strFlashId; }
            set { m_strFlashId = value; }
        }

        public string MachineName
        {
            get { return m_strMachineName; }
            set { m_strMachineName = value; }
        }

        public string Driver
        {
            get { return m_strDriver; }
            set { m_strDriver = value; }
        }

        public string Units
        {
            get { return m_strUnits; }
            set { m_strUnits = value; }
        }

        public string Version
        {
            get { return m_strVersion; }
            set { m_strVersion = value; }
        }

        /// <summary>
        /// The getter returns the stored array itself, so tp.Personality.arTPTools[0].ToolNo = 3
        /// changes the stored element even though Personality returns a copy of the struct.
        /// </summary>
        public TPTools[] arTPTools
        {
            get { return m_arTPTools; }
            set { m_arTPTools = value; }
        }

        public TPPositions[] arTPPositions
        {
            get { return m_arTPPositions; }
            set { m_arTPPositions = value; }
        }

        public double CalibrationX
        {
            get { return m_dCalibrationX; }
            set { m_dCalibrationX = value; }
        }

        public double CalibrationY
        {
            get { return m_dCalibrationY; }
            set { m_dCalibrationY = value; }
        }

        public double CalibrationZ
        {
            get { return m_dCalibrationZ; }
            set { m_dCalibrationZ = value; }
        }

        public double SizeX
        {
            get { return m_dSizeX; }
            set { m_dSizeX = value; }
        }

        public double SizeY
        {
            get { return m_dSizeY; }
            set { m_dSizeY = value; }
        }

        public double SizeZ
        {
            get { return m_dSizeZ; }
            set { m_dSizeZ = value; }
        }

        public double AccelerationLinear
        {
            get { return m_dAccelerationLinear; }
            set { m_dAccelerationLinear = value; }
        }

        public double AccelerationCentripetal
        {
            get { return m_dAccelerationCentripetal; }
            set { m_dAccelerationCentripetal = value; }
        }

        public double PlotResolutionMinLine
        {
            get { return m_dPlotResolutionMinLine; }
            set { m_dPlotResolutionMinLine = value; }
        }

        public double PlotResolutionArcError
        {
            get { return m_dPlotResolutionArcError; }
            set { m_dPlotResolutionArcError = value; }
        }

        public double MaximumSpeedFeedRate
        {
            get { return m_dMaximumSpeedFeedRate; }
            set { m_dMaximumSpeedFeedRate = value; }
        }

        public double MaximumSpeedTravelRate
        {
            get { return m_dMaximumSpeedTravelRate; }
            set { m_dMaximumSpeedTravelRate = value; }
        }

        public double MaximumSpeedPlungeRate
        {
            get { return m_dMaximumSpeedPlungeRate; }
            set { m_dMaximumSpeedPlungeRate = value; }
        }

        public double StartPause
        {
            get { return m_dStartPause; }
            set { m_dStartPause = value; }
        }

        public double CornerPause
        {
            get { return m_dCornerPause; }
            set { m_dCornerPause = value; }
        }

        public double HomePositionX
        {
            get { return m_dHomePositionX; }
            set { m_dHomePositionX = value; }
        }

        public double HomePositionY
        {
            get { return m_dHomePositionY; }
            set { m_dHomePositionY = value; }
        }

        public double EndPointSearchRadius
        {
            get { return m_dEndPointSearchRadius; }
            set { m_dEndPointSearchRadius = value; }
        }

        public double AMCYOffset
        {
            get { return m_dAMCYOffset; }
            set { m_dAMCYOffset = value; }
        }

        public double AMCZOffset
        {
            get { return m_dAMCZOffset; }
            set { m_dAMCZOffset = value; }
        }
        public int MultiTool
        {
            get { return m_nMultiTool; }
            set { m_nMultiTool = value; }
        }
        
    }

    //////////////////////////////////////////////////////////////////////////////
    public partial class TablePersonality
    {
        /// <summary>
        /// Kept separately from the AMCPortSetting inside m_TPPersonality; setting one does not
        /// change the other.
        /// </summary>
        private PortSettings m_PortSetting;
        private TPPersonality m_TPPersonality;

        //////////////////////////////////////////////////////////////////////////////
        public PortSettings PortSetting
        {
            get
            {
                PortSettings portSetting;
                portSetting = m_PortSetting;
                return portSetting;
            }
            set { m_PortSetting = value; }
        }

        //////////////////////////////////////////////////////////////////////////////
        public TPPersonality Personality
        {
            // Returns a copy of the whole record; scalar fields changed on it only take effect
            // once the copy is assigned back through this property.
            get
            {
                TPPersonality personality;
                personality = m_TPPersonality;
                return personality;
            }
            set { m_TPPersonality = value; }
        }
        //////////////////////////////////////////////////////////////////////////////
        //////////////////////////////////////////////////////////////////////////////
        public void ReadXML(string strFilename)
        {
            // Declared outside the try so the finally block can close it even when a later step
            // throws.
            XmlTextReader reader = null;

            try
            {
                // Load the reader with the data file and ignore all white space nodes.         
                Console.WriteLine("Reading file {0} ...", strFilename);
                reader = new XmlTextReader(strFilename);
                reader.WhitespaceHandling = WhitespaceHandling.None;
                // With no resolver, external DTDs and entities referenced by the file are not
                // fetched.
                reader.XmlResolver = null;
                // This only means the reader was created; malformed XML is detected by doc.Load,
                // after this message has been printed.
                Console.WriteLine("File {0} read sucessfully ...", strFilename);

                // Load the XmlDocument with the XML.
                XmlDocument doc = new XmlDocument();
                // Load pulls the whole document through the reader, so the whitespace-only nodes
                // it skips never appear in the tree.
                doc.Load(reader);

                Console.WriteLine("XmlDocument loaded with XML data successfully ...");
                Console.WriteLine("Processing ...");
                Console.WriteLine();

                // Only the root element is passed on; the XML declaration and any comments outside
                // the root are not handed to ParseNode.
                ParseNode(doc.DocumentElement);

            }
            catch (Exception exc)
            {
                // Every failure ends here and the method still returns normally, so a caller
                // cannot tell from the call itself whether loading succeeded.
                Console.WriteLine("Exception: {0}", exc.ToString());
            }
            finally
            {

                // Stays null if the XmlTextReader constructor threw, in which case there is
                // nothing to close.
                if (reader != null)
                {
                    reader.Close();
                }
            }
        }
        //////////////////////////////////////////////////////////////////////////////
        //////////////////////////////////////////////////////////////////////////////

        //////////////////////////////////////////////////////////////////////////////
        // This is the display mechanism. 
        //////////////////////////////////////////////////////////////////////////////
        public void DisplayTree(XmlNode node)
        {
            // Pre-order walk: a node is printed before its children, and the children are visited
            // left to right, so <a><b/>x</a> prints a, then b, then #text.
            if (node != null)
            {
                Format(node);
            }

            if (node != null && node.HasChildNodes)
            {
                // The parameter is reused as the sibling cursor, since the parent is no longer
                // needed after it has been printed.
                node = node.FirstChild;

                if (node != null)
                {
                    do
                    {
                        // Recursion depth equals the nesting depth of the document.
                        DisplayTree(node);  // Recursive function call to self.
                        node = node.NextSibling;

                    } while (node != null);
                }
            }
        }
        //////////////////////////////////////////////////////////////////////////////
        // Format               : Displays the node to the console
        //////////////////////////////////////////////////////////////////////////////
        private void Format(XmlNode node)
        {
            // Leaves print a tab, the name and the value in angle brackets: a text node shows as
            // #text<its text>, and an empty element <b x="1"/> shows as b<> because attributes are
            // not child nodes and this early return skips them.
            if (!node.HasChildNodes)
            {
                Console.Write("\t{0}", node.Name);
                Console.WriteLine("<{0}>", node.Value);
                return;
            }

            Console.Write(node.Name);

            // Only elements carry an attribute map; for the document node and other non-element
            // parents, Attributes is null, so this check avoids dereferencing it.
            if (node.NodeType == XmlNodeType.Element)
            {
                int i;
                XmlNamedNodeMap attrMap = node.Attributes;
                for (i = 0; i < attrMap.Count; i++)
                {
                    XmlNode attr = attrMap.Item(i);
                    Console.Write(" " + attr.Name + "<" + attr.Value + "> ");
                }
            }
            Console.WriteLine();
        }                                             

        //////////////////////////////////////////////////////////////////////////////
    }
}
