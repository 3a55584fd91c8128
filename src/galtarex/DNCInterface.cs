/*
 * Builds and serializes DSA shape data by turning CPlotLineTo3D path elements into a shape header
 * and a list of relative vertex moves in calibrated machine counts. A CDSAShape is started with
 * InitializeShapeHdr, and optionally InitializeShapeHdr2. It then grows through AddVertex and
 * AddDummyVertex, which track the running absolute position in m_nPrevX/Y/Z. FinalizeShapeHdr
 * closes the shape by setting its vertex count and shape flag, and SplitVertexCountOverMax breaks
 * oversized shapes into pieces. Header and vertex classes convert their fields to and from
 * fixed-width uppercase hex strings and can write those strings to a log file.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Windows.Forms;
using System.Text;
using garnobex;
using synetec;
using quadetix;
using galtarex;

using System.Runtime.InteropServices;
#pragma warning disable 0219

namespace galtarex
{
#region CDSAFileHdr

/// <summary>
/// File-level header whose fields travel together as one 96-character hex string through Value.
/// </summary>
public class CDSAFileHdr
{
    public int nXMBL;
    public int nYMBL;
    public int nXMTR;
    public int nYMTR;
    public short nsMaxDim;
    public short nsToolFlag;
    public int nNumShapes;
    public short nsDSAVer;
    public int nComp;
    public int nTabOffset;
    public int nFillet;
    public int nKnifeOffset;
    public short nZero1;
    public short nsDim;
    public short nZero2;

    public CDSAFileHdr(){}

    /// <summary>
    /// Layout by character offset: four 8-digit ints (0–31), two 4-digit shorts (32–39), an 8-digit
    /// count (40–47), a 4-digit short (48–51), four 8-digit ints (52–83) and three 4-digit shorts
    /// (84–95). The setter needs at least 96 characters or Substring throws. Parsing as unsigned
    /// and then casting turns "FFFFFFFF" into -1 for ints and "FFFF" into -1 for shorts, and the
    /// X8/X4 getter formats write those values back the same way, so a string round-trips.
    /// </summary>
    public string Value
    {
        set
        {
            nXMBL = (int)UInt32.Parse(value.Substring(0,  8), System.Globalization.NumberStyles.HexNumber);
            nYMBL = (int)UInt32.Parse(value.Substring(8,  8), System.Globalization.NumberStyles.HexNumber);
            nXMTR = (int)UInt32.Parse(value.Substring(16, 8), System.Globalization.NumberStyles.HexNumber);
            nYMTR = (int)UInt32.Parse(value.Substring(24, 8), System.Globalization.NumberStyles.HexNumber);
            nsMaxDim    = (Int16)UInt32.Parse(value.Substring(32, 4), System.Globalization.NumberStyles.HexNumber);
            nsToolFlag  = (Int16)UInt32.Parse(value.Substring(36, 4), System.Globalization.NumberStyles.HexNumber);
            nNumShapes  = (int)UInt32.Parse(value.Substring(40, 8), System.Globalization.NumberStyles.HexNumber);
            nsDSAVer    = (Int16)UInt32.Parse(value.Substring(48, 4), System.Globalization.NumberStyles.HexNumber);
            nComp       = (int)UInt32.Parse(value.Substring(52, 8), System.Globalization.NumberStyles.HexNumber);
            nTabOffset  = (int)UInt32.Parse(value.Substring(60, 8), System.Globalization.NumberStyles.HexNumber);
            nFillet     = (int)UInt32.Parse(value.Substring(68, 8), System.Globalization.NumberStyles.HexNumber);
            nKnifeOffset= (int)UInt32.Parse(value.Substring(76, 8), System.Globalization.NumberStyles.HexNumber);;
            nZero1 = (Int16)UInt16.Parse(value.Substring(84, 4), System.Globalization.NumberStyles.HexNumber);;	// as zero for now
            nsDim = (Int16)UInt16.Parse(value.Substring(88, 4), System.Globalization.NumberStyles.HexNumber);;	// as dim
            nZero2 = (Int16)UInt16.Parse(value.Substring(92, 4), System.Globalization.NumberStyles.HexNumber);
        }
        get
        {
            StringBuilder strb = new StringBuilder();
            strb.Append(string.Format("{0:X8}", nXMBL));
            strb.Append(string.Format("{0:X8}", nYMBL));
            strb.Append(string.Format("{0:X8}", nXMTR));
            strb.Append(string.Format("{0:X8}", nYMTR));
            strb.Append(string.Format("{0:X4}", nsMaxDim));
            strb.Append(string.Format("{0:X4}", nsToolFlag));
            strb.Append(string.Format("{0:X8}", nNumShapes));
            strb.Append(string.Format("{0:X4}", nsDSAVer));
            strb.Append(string.Format("{0:X8}", nComp));
            strb.Append(string.Format("{0:X8}", nTabOffset));
            strb.Append(string.Format("{0:X8}", nFillet));
            strb.Append(string.Format("{0:X8}", nKnifeOffset));
            strb.Append(string.Format("{0:X4}", nZero1));
            strb.Append(string.Format("{0:X4}", nsDim));
            strb.Append(string.Format("{0:X4}", nZero2));

            return strb.ToString();
        }
    }

    public void Int32ToBytes(ArrayList arBinaryDSA, int nValue)
    {
    }

    public void PrepareBinaryDSAHdr(Array arBinaryDSA)
    {
    }

    public void Trace()
    {
        // Writes only a fixed label; no field values are traced.
        System.Diagnostics.Trace.WriteLine(string.Format(" {0}\r\n", "debug shape header"));
        
    }
}


#endregion

#region CDSAShapeHdr

/// <summary>
/// Per-shape header: start point, vertex count, shape flag, tool, feed rate, Z start and split go
/// in the 52-character Value string, while vertical speed and RPM travel separately in the
/// 8-character Value2.
/// </summary>
public class CDSAShapeHdr
{
    public int nXStart;
    public int nYStart;
    public int nVtxCnt;
    public Int16 nsShapeFlag;
    public Int16 nsToolNum;
    public volatile Int16 nsFeedRate;
    public int nZStart;
    public int nSplit;

    public Int16 nsVSpeed;
    public Int16 nsRPM;

    public bool WriteDSALogEnable = false;

    public CDSAShapeHdr(CDSAShapeHdr dsaShapeHdr)               // copy constructor
    {
        nXStart = dsaShapeHdr.nXStart;
        nYStart = dsaShapeHdr.nYStart;
        nVtxCnt = dsaShapeHdr.nVtxCnt;
        nsShapeFlag = dsaShapeHdr.nsShapeFlag;
        nsToolNum = dsaShapeHdr.nsToolNum;
        nsFeedRate = dsaShapeHdr.nsFeedRate;
        nZStart = dsaShapeHdr.nZStart;
        nSplit = dsaShapeHdr.nSplit;
        nsVSpeed = dsaShapeHdr.nsVSpeed;
        nsRPM = dsaShapeHdr.nsRPM;

        // In the copy, RPM values below 10, negatives included, are stored as 0; all other fields
        // are copied as they are, and WriteDSALogEnable stays false.
        if (nsRPM < 10)
            nsRPM = 0;

    }
    public CDSAShapeHdr()
    { }
    /// <summary>
    /// Offsets: X 0–7, Y 8–15, count 16–23, flag 24–27, tool 28–31, feed rate 32–35, Z 36–43, split
    /// 44–51. HexNumber parsing reads full-width values as two's complement, so "FFFFFFF6" gives
    /// -10, which matches what the X8 getter writes for a negative value. Setting Value leaves
    /// nsVSpeed and nsRPM untouched.
    /// </summary>
    public string Value
    {
        set
        {
            nXStart = Int32.Parse(value.Substring(0, 8), System.Globalization.NumberStyles.HexNumber);
            nYStart = Int32.Parse(value.Substring(8, 8), System.Globalization.NumberStyles.HexNumber);
            nVtxCnt = Int32.Parse(value.Substring(16, 8), System.Globalization.NumberStyles.HexNumber);
            nsShapeFlag = Int16.Parse(value.Substring(24, 4), System.Globalization.NumberStyles.HexNumber);
            nsToolNum = Int16.Parse(value.Substring(28, 4), System.Globalization.NumberStyles.HexNumber);
            nsFeedRate = (Int16)Int32.Parse(value.Substring(32, 4), System.Globalization.NumberStyles.HexNumber);
            nZStart = Int32.Parse(value.Substring(36, 8), System.Globalization.NumberStyles.HexNumber);
            nSplit = Int32.Parse(value.Substring(44, 8), System.Globalization.NumberStyles.HexNumber);
        }
        get
        {
            StringBuilder strb = new StringBuilder();
            strb.Append(string.Format("{0:X8}", nXStart));
            strb.Append(string.Format("{0:X8}", nYStart));
            strb.Append(string.Format("{0:X8}", nVtxCnt));
            strb.Append(string.Format("{0:X4}", nsShapeFlag));
            strb.Append(string.Format("{0:X4}", nsToolNum));
            strb.Append(string.Format("{0:X4}", nsFeedRate));
            strb.Append(string.Format("{0:X8}", nZStart));
            strb.Append(string.Format("{0:X8}", nSplit));
            return strb.ToString();
        }
    }
    /// <summary>
    /// Writes one 60-character line (Value followed by Value2) and opens the file again on each
    /// call; the enable flag is checked by CDSAShape.WriteDSALog, not here.
    /// </summary>
    public void WriteDSALog(string strLogFile, [MarshalAs(UnmanagedType.U1)]bool bAppend)
    {
        using (System.IO.StreamWriter output = new System.IO.StreamWriter(strLogFile, bAppend))
            output.WriteLine(Value + Value2);
    }
    public string Value2
    {
        set
        {
            nsVSpeed = Int16.Parse(value.Substring(0, 4), System.Globalization.NumberStyles.HexNumber);
            nsRPM = Int16.Parse(value.Substring(4, 4), System.Globalization.NumberStyles.HexNumber);
        }
        get
        {
            StringBuilder strb = new StringBuilder();
            strb.Append(string.Format("{0:X4}", nsVSpeed));
            strb.Append(string.Format("{0:X4}", nsRPM));
            return strb.ToString();
        }
    }
}
#endregion

#region CDSAVertex

/// <summary>
/// One relative move of a shape: the X/Y/Z steps are in machine counts and stored as Int16, so each
/// step lies in -32768..32767, alongside the feed rate for that step.
/// </summary>
public class CDSAVertex
{
    public bool WriteDSALogEnable = false;
    public Int16 nX;
    public Int16 nY;
    public Int16 nZ;
    public Int16 nsFeedRate;

    /// <summary>
    /// Copies only the motion and feed fields; WriteDSALogEnable keeps its default of false.
    /// </summary>
    public CDSAVertex(CDSAVertex dsaVertex)               // copy constructor
    {
        nX = dsaVertex.nX;
        nY = dsaVertex.nY;
        nZ = dsaVertex.nZ;
        nsFeedRate = dsaVertex.nsFeedRate;
    }
    
    public CDSAVertex()
    {
        nX = 0;
        nY = 0;
        nZ = 0;
        nsFeedRate = 50;
    }
	
    /// <summary>
    /// 12-character X/Y/Z form. The setter reads Z only when the string is longer than 8
    /// characters, so an 8-character value updates X and Y and keeps the previous nZ.
    /// </summary>
    public string Value
    {
        set
        {
            nX = Int16.Parse(value.Substring(0, 4), System.Globalization.NumberStyles.HexNumber);
            nY = Int16.Parse(value.Substring(4, 4), System.Globalization.NumberStyles.HexNumber);
            if (value.Length > 8)
                nZ = Int16.Parse(value.Substring(8, 4), System.Globalization.NumberStyles.HexNumber);
        }
        get
        {
            StringBuilder strb = new StringBuilder();
            strb.Append(string.Format("{0:X4}", nX));
            strb.Append(string.Format("{0:X4}", nY));
            strb.Append(string.Format("{0:X4}", nZ));
            return strb.ToString();
        }
    }

    /// <summary>
    /// 16-character form that appends the feed rate after X, Y and Z; it has no setter.
    /// </summary>
    public string Value3DNC
    {
        get
        {
            StringBuilder strb = new StringBuilder();
            strb.Append(string.Format("{0:X4}", nX));
            strb.Append(string.Format("{0:X4}", nY));
            strb.Append(string.Format("{0:X4}", nZ));
            strb.Append(string.Format("{0:X4}", nsFeedRate));
            return strb.ToString();
        }
    } 
	
    /// <summary>
    /// Each line is the index, a space and the 12-character Value, so the feed rate does not appear
    /// in the log.
    /// </summary>
    public void WriteDSALog(string strLogFile, int nIndex, [MarshalAs(UnmanagedType.U1)]bool bAppend)
    {
        using (System.IO.StreamWriter output = new System.IO.StreamWriter(strLogFile, bAppend))
            output.WriteLine(string.Format("{0} {1}", nIndex, Value));
    }

    /// <summary>
    /// 8-character X/Y form; nZ and the feed rate are neither read nor written.
    /// </summary>
    public string Value2D
    {
        set
        {
            nX = Int16.Parse(value.Substring(0, 4), System.Globalization.NumberStyles.HexNumber);
            nY = Int16.Parse(value.Substring(4, 4), System.Globalization.NumberStyles.HexNumber);
        }
        get
        {
            StringBuilder strb = new StringBuilder();
            strb.Append(string.Format("{0:X4}", nX));
            strb.Append(string.Format("{0:X4}", nY));
            return strb.ToString();
        }
    } 
}
#endregion


#region CDSAShape

/// <summary>
/// A shape under construction: a header plus an ordered list of relative vertices, with
/// m_nPrevX/Y/Z holding the absolute position reached after the last vertex added.
/// </summary>
public class CDSAShape
{
    public CDSAShapeHdr		dsaShapeHdr;
    public ArrayList		arVertices;
    public ArrayList		arBlocks;	
    public Rs232_AMC		m_CommPort;
    /// <summary>
    /// Running absolute position in calibrated counts, seeded by InitializeShapeHdr or
    /// InitializeStartZ and advanced by every added vertex; AddVertex measures each new delta from
    /// it.
    /// </summary>
    public int				m_nPrevX;
    public int				m_nPrevY;
    public int				m_nPrevZ;
    public bool             m_bHeaderComplete;
    /// <summary>
    /// Backing field for IsTwoAndHalfD; while it is set, AddVertex generates no Z motion.
    /// </summary>
    public bool             m_bTwoandHalfDFlag;
    public bool WriteDSALogEnable;

    /// <summary>
    /// Builds the piece that covers vertices nStart up to, but not including, nEnd of Shape.
    /// Because vertices are relative, the start point is moved forward by the sum of the deltas of
    /// vertices 0..nStart-1; for example, deltas (+10,0,0) and (0,+5,0) before nStart shift the
    /// start by (10,5,0). The vertex objects are shared with Shape rather than duplicated.
    /// </summary>
    public CDSAShape(CDSAShape Shape,int nStart, int nEnd)
    {
		dsaShapeHdr = new CDSAShapeHdr(Shape.dsaShapeHdr);
		dsaShapeHdr.nVtxCnt = nEnd - nStart;
		HeaderComplete = true;
		for (int i=0; i < nStart; i++)
		{
      CDSAVertex Vertex = (CDSAVertex) Shape.arVertices[i];
			dsaShapeHdr.nXStart = Vertex.nX + dsaShapeHdr.nXStart;
			dsaShapeHdr.nYStart = Vertex.nY + dsaShapeHdr.nYStart;
			dsaShapeHdr.nZStart = Vertex.nZ + dsaShapeHdr.nZStart;
		}
		arVertices = new ArrayList();
        // nVtxCnt reads the header count set above, so GetRange takes exactly nEnd - nStart
        // entries.
        arVertices.AddRange(Shape.arVertices.GetRange(nStart, nVtxCnt));
		HeaderComplete = false;

        WriteDSALogEnable = false;
	}
    public CDSAShape()
    {
        dsaShapeHdr = new CDSAShapeHdr();
        arVertices = new ArrayList();
        arBlocks = new ArrayList();
        HeaderComplete = false;
        IsTwoAndHalfD = false;
        WriteDSALogEnable = false;
    }

    public Rs232_AMC CommPort { set { m_CommPort = value; } }
 
    public  bool HeaderComplete
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get    {   return   m_bHeaderComplete;    }
		set    {   m_bHeaderComplete = value;    }
	}
    public string       HdrValue	   { set { dsaShapeHdr.Value  = value; } } 
    public string       HdrValue2      { set { dsaShapeHdr.Value2 = value; } } 
    public int			nXStart	       { get { return dsaShapeHdr.nXStart;     }  set { dsaShapeHdr.nXStart	= value; } }
    public int			nYStart	       { get { return dsaShapeHdr.nYStart;	   }  set { dsaShapeHdr.nYStart	= value; } }
    public int			nVtxCnt	       { get { return dsaShapeHdr.nVtxCnt;	   }  set { dsaShapeHdr.nVtxCnt	= value; } }
    public Int16		nsShapeFlag    { get { return dsaShapeHdr.nsShapeFlag;     }  set { dsaShapeHdr.nsShapeFlag	= value; } }
    public Int16		nsToolNum 	   { get { return dsaShapeHdr.nsToolNum;	   }  set { dsaShapeHdr.nsToolNum	= value; } }
    public Int16		nsFeedRate 	   { get { return dsaShapeHdr.nsFeedRate; 	   }  set { dsaShapeHdr.nsFeedRate	= value; } }
    public int			nZStart	       { get { return dsaShapeHdr.nZStart;	   }  set { dsaShapeHdr.nZStart	= value; } }
    public int			nSplit	       { get { return dsaShapeHdr.nSplit;	   }  set { dsaShapeHdr.nSplit	= value; } }
	  public Int16        nsVSpeed       { get { return dsaShapeHdr.nsVSpeed;	   }  set { dsaShapeHdr.nsVSpeed= value; } }
    public Int16        nsRPM          { get { return dsaShapeHdr.nsRPM;		   }  set { dsaShapeHdr.nsRPM	= value; } }
    public bool IsTwoAndHalfD
    {
    		[return: MarshalAs(UnmanagedType.U1)]
    		get    {   return   m_bTwoandHalfDFlag;    }
    		set    {   m_bTwoandHalfDFlag = value;    }
    }
    
    /// <summary>
    /// M-code shapes keep the code in the shape flag offset by 5000, so MCode 7 is stored as flag
    /// 5007; reading it back subtracts the offset.
    /// </summary>
    public Int16        MCode
    {
      get   { return (Int16)(dsaShapeHdr.nsShapeFlag - 5000); }		
      set   { dsaShapeHdr.nsShapeFlag = (Int16)(value + 5000); }		
    }
    /// <summary>
    /// Reuses the header's feed-rate field for the device address, so an M-code shape's Value
    /// string carries it at offsets 32–35.
    /// </summary>
    public int          DeviceAddress
    {
      get   { return (Int16) dsaShapeHdr.nsFeedRate; }		
      set   { dsaShapeHdr.nsFeedRate = (Int16) value; }		
    }
    /// <summary>
    /// Kept in the nZStart field, which is offsets 36–43 of the header string.
    /// </summary>
    public Int16        RegisterAddress
    {
      get   { return (Int16) dsaShapeHdr.nZStart; }		
      set   { dsaShapeHdr.nZStart = value; }		
    }
    public int          RegisterValue
    {
      get   { return dsaShapeHdr.nSplit; }		
      set   
      {
        // For the SETA_HEIGHT M-code a nonzero value is stored as value*2+1, so 5 becomes 11 while
        // 0 stays 0, and the getter returns this stored form. MCode must already be set when this
        // setter runs.
        if (MCode == (Int16)CMachine.MCodeType.SETA_HEIGHT_MCODE && value != 0)
        {
          value = (value*2) + 1;
        }
        dsaShapeHdr.nSplit = value; 
      }		
    }

    /// <summary>
    /// Starts a shape at Line's point. Each coordinate is multiplied by its axis calibration factor
    /// and truncated to counts, so X 2.5 with dXCalib 1000 gives 2500. The same values seed
    /// m_nPrev*, so the first AddVertex measures from this point; count, flag and split are reset,
    /// and the feed rate comes from SetFeedRate.
    /// </summary>
    public void InitializeShapeHdr(CPlotLineTo3D Line, Rs232_AMC AMC)
    {
			m_nPrevX = (int) (AMC.dXCalib * Line.m_lfX);
			m_nPrevY = (int) (AMC.dYCalib * Line.m_lfY);
			m_nPrevZ = (int) (AMC.dZCalib * Line.m_lfZ);
			nXStart = m_nPrevX;
			nYStart = m_nPrevY;
      nZStart = m_nPrevZ;
			nVtxCnt = 0;
      nsShapeFlag = 0;
			nsToolNum = Line.m_nsTool;
      SetFeedRate(Line, AMC);
			nSplit = 0;
    }

    public void InitializeShapeHdr(CPlotLineTo3D Line, MachineParameters mchParameters)
    {
    }

    /// <summary>
    /// Sets vertical speed as a per-mille share of the plunge rate, capped at 1000, so m_lfVSpeed 2
    /// with dPlungeRate 8 gives 250. RPM is kept in hundreds and truncated, so 2450 becomes 24; the
    /// results are then traced.
    /// </summary>
    public void InitializeShapeHdr2(CPlotLineTo3D Line, Rs232_AMC AMC)
    {

      double dVSpeed, dPlungeRate;
      dVSpeed = Line.m_lfVSpeed;
      if (dVSpeed > AMC.dPlungeRate)
          dVSpeed = AMC.dPlungeRate;
      nsVSpeed = (Int16)(dVSpeed * 1000/AMC.dPlungeRate);
      nsRPM = (Int16)(Line.m_nsRPM * 0.01);
      dPlungeRate = AMC.dPlungeRate;
            System.Diagnostics.Trace.Write(
                string.Format(
                    "< Speed PR{0:0.000} lfVS{1:0.000} {2} >\r\n",
                    dPlungeRate,
                    Line.m_lfVSpeed,
                    nsVSpeed
                )
            );

    }

    /// <summary>
    /// Feed rate as a per-mille share of the machine maximum. Speeds above dFeedRate are clamped,
    /// so the result tops out at 1000; speed 5 with dFeedRate 20 gives 250.
    /// </summary>
    public void SetFeedRate(CPlotLineTo3D Line, Rs232_AMC AMC)
    {
      double dFeedRate;
      dFeedRate = Line.m_lfSpeed;
      if (dFeedRate > AMC.dFeedRate)
        dFeedRate = AMC.dFeedRate;
      nsFeedRate = (Int16)(dFeedRate * 1000/AMC.dFeedRate);
    }

    public void AddDummyVertex(CPlotLineTo3D currentLine, CPlotLineTo3D previousLine, Rs232_AMC AMC)
    {
    /***********************************************************************/
    /* This function calculates velocity in X,Y and Z & add dummy		   */
    /* vertices( move to move ) to satisfy acceleration & velocity limits  */
    /***********************************************************************/
        CDSAVertex dsaVertex;
        short nVelocityZ;
        double dZ = AMC.dZCalib * 0.001;                                                 // Add dummy 1 mil vertical move
        // Appends one vertex with no X/Y motion and a Z step of dZCalib*0.001 counts, truncated,
        // so dZCalib 25400 gives 25. Its feed rate is the vertical speed scaled against dFeedRate
        // without clamping, and the running position advances by the step so later deltas stay
        // correct.
        nVelocityZ = (Int16)(currentLine.m_lfVSpeed * 1000 / AMC.dFeedRate);
 
  			dsaVertex = new CDSAVertex();
        dsaVertex.nX = 0;
        dsaVertex.nY = 0;
        dsaVertex.nZ = (Int16) dZ;
        dsaVertex.nsFeedRate = (Int16) nVelocityZ;
        arVertices.Add(dsaVertex);

        m_nPrevX = dsaVertex.nX + m_nPrevX;
        m_nPrevY = dsaVertex.nY + m_nPrevY;
        m_nPrevZ = dsaVertex.nZ + m_nPrevZ;
    }

    /// <summary>
    /// Sets the shape's Z start and the running Z together, so the next AddVertex measures Z from
    /// this height.
    /// </summary>
    public void InitializeStartZ(CPlotLineTo3D currentLine, Rs232_AMC AMC)
    {
        nZStart = (int) (AMC.dZCalib * currentLine.m_lfZ);
        m_nPrevZ = nZStart;
    }
    
    public void AddVertex(CPlotLineTo3D currentLine, CPlotLineTo3D previousLine, Rs232_AMC AMC)
    {
    /***********************************************************************/
    /* This function calculates velocity in X,Y and Z & add dummy		   */
    /* vertices( move to move ) to satisfy acceleration & velocity limits  */
    /***********************************************************************/

        CDSAVertex dsaVertex;
        int nCount;
        double dScaleFactor,dVelocityX,dVelocityY,dVelocityZ;
        UInt32 nI;
        short nVelocityX,nVelocityY,nVelocityZ,nVelocity;

        // Each delta runs from the running position m_nPrev* to the line's calibrated end point.
        // Because m_nPrev* advances only by the truncated steps that are actually stored, any
        // fraction lost now is included in the next call's delta: a delta of 10.7 stores 10 and
        // leaves 0.7 for later.
        dVelocityX = (AMC.dXCalib * currentLine.m_lfX) - m_nPrevX;
        dVelocityY = (AMC.dYCalib * currentLine.m_lfY) - m_nPrevY;
        // In 2.5D mode Z never changes within the shape; when the list is still empty, nZStart is
        // instead set to the line's height.
        if (IsTwoAndHalfD)
        {
        		dVelocityZ = 0;

        		if (arVertices.Count == 0)
        		{
        				nZStart = (int) (AMC.dZCalib * currentLine.m_lfZ);
        		}
        }
        else
        {
        		dVelocityZ = (AMC.dZCalib * currentLine.m_lfZ) - m_nPrevZ;
        }

        // The per-vertex feed rate is the line speed as a per-mille share of dFeedRate; unlike
        // SetFeedRate, it is not clamped.
        nVelocity = (Int16)(currentLine.m_lfSpeed*1000/AMC.dFeedRate);
        // The int casts truncate toward zero, so a move of less than one count on every axis adds
        // no vertex.
        if ((int)dVelocityX != 0 || (int)dVelocityY != 0 || (int)dVelocityZ != 0)
        {
            // Steps must fit in Int16, so the move is cut into nCount equal steps of at most 32512
            // counts each. A 100000-count X move gives 100000/32512 + 1 = 4.07, truncated to 4
            // steps of 25000. Any nonzero move yields nCount of at least 1.
            nCount = (int)((Math.Max(Math.Abs(dVelocityZ), Math.Max(Math.Abs(dVelocityX), Math.Abs(dVelocityY))) * (1.0 / 32512) + 1));
            dScaleFactor = 1.0 / (nCount);
            dVelocityX = dScaleFactor * dVelocityX;                             // X-Vel
            dVelocityY = dScaleFactor * dVelocityY;                             // Y-Vel
            dVelocityZ = dScaleFactor * dVelocityZ; 	                                            // Z-Vel
            if (nCount > 0)
            {
                nVelocityX = (Int16)dVelocityX;
                nVelocityY = (Int16)dVelocityY;
                nVelocityZ = (Int16)dVelocityZ;
                nI = (UInt32)nCount;
                do
                {
                    dsaVertex = new CDSAVertex();
                    dsaVertex.nX = (Int16)nVelocityX;
                    dsaVertex.nY = (Int16)nVelocityY;
                    dsaVertex.nZ = (Int16)nVelocityZ;
                    dsaVertex.nsFeedRate = (Int16)nVelocity;
                    arVertices.Add(dsaVertex);
                    m_nPrevX = dsaVertex.nX + m_nPrevX;
                    m_nPrevY = dsaVertex.nY + m_nPrevY;
                    m_nPrevZ = dsaVertex.nZ + m_nPrevZ;
                    nI--;

                } while (nI > 0);
            }
        }

    }
    /// <summary>
    /// Vertices go out in blocks of 80, and this returns true while block nBlockIndex starts inside
    /// the list. With 160 vertices, indexes 0 and 1 give true and 2 gives false; an empty shape
    /// gives false for index 0.
    /// </summary>
    public Boolean IsMoreBlock(int nBlockIndex)
    {
        int vbArraySize = arVertices.Count;
        return ((nBlockIndex*80) < vbArraySize);
    }
	public void FinalizeShapeHdr(CPlotLineTo3D lastLine, CPlotLineTo3D previousLine , Rs232_AMC AMC)
    {
    /***********************************************************************/
    /* Core Routine for MCODES, Tool changing, SetZero											 */
		/* Here after all shape vertices are calculated and then core routine  */
		/* add shape header, updates shape header and send DSA for nesting.		 */
    /***********************************************************************/

        nVtxCnt = arVertices.Count;
        // A shape without vertices is a command rather than a cut, and the last line's type
        // decides its kind; any other type leaves the flag as it was set earlier.
        if (nVtxCnt == 0)
        {
            System.Diagnostics.Trace.WriteLine(
                string.Format(
                    "lastLine->m_nMCodeType={0}",
                    lastLine.m_nMCodeType
                )
            );
            if (lastLine.m_nType == (int) path_status.PATH_MCODE)
            {
                // MCode is assigned before RegisterValue because the RegisterValue setter reads
                // MCode.
                MCode = (Int16)lastLine.m_nMCodeType;
                DeviceAddress = (int) lastLine.m_byteDeviceAddress;
                RegisterValue = (int) lastLine.m_uRegisterValue;
                RegisterAddress = (Int16) lastLine.m_uRegisterAddress;
            }
            else if (lastLine.m_nType == (int) path_status.PATH_MOVE)
            {
                nsShapeFlag = 0;
            }
            else if (lastLine.m_nType == (int)path_status.PATH_SETZERO)
            {
                nsShapeFlag = 6;
            }          
        }
        else
        {
            System.Diagnostics.Trace.WriteLine("-------->Line.... ");

            int EndPointX,EndPointY,EndPointZ;
            EndPointX = (int) (AMC.dXCalib * lastLine.m_lfX);
            EndPointY = (int) (AMC.dYCalib * lastLine.m_lfY);
            EndPointZ = (int) (AMC.dZCalib * lastLine.m_lfZ);

            // Tool type 2 always gives an open cut. Otherwise the shape is closed when its start
            // equals the last line's calibrated end point on all three axes; a closed shape with
            // more than one vertex is a cut, and every other case is flagged 0.
            if (lastLine.m_nsToolType == 2)
            {
                nsShapeFlag = (int) shapeflag_status.CUT_OPEN;  // Open
            }       
            else if (nXStart == EndPointX &&
                nYStart == EndPointY &&
                nZStart == EndPointZ)
            {
                if (nVtxCnt > 1)
                {
                    nsShapeFlag = (int) shapeflag_status.CUT_NORMAL;  // Cut
                }
                else
                {
                    nsShapeFlag = (int) 0;  // Move
                }
            }
            else
            {
                nsShapeFlag = (int) 0;
            }
        }
    }




	
    public void WriteDSALog(string strLogFile, [MarshalAs(UnmanagedType.U1)]bool bAppend)
    {
      // Logs only when WriteDSALogEnable is set: the header line comes first, then one line per
      // vertex tagged with its index, and each record reopens the file with the given bAppend.
      if (WriteDSALogEnable)
      {
        int i;
        int nVtxCnt;
        CDSAVertex dsaVertex;
        dsaShapeHdr.WriteDSALog (strLogFile, bAppend);

			  nVtxCnt = (int) arVertices.Count;
			  for (i = 0; i < nVtxCnt; i++)
			  {
				  dsaVertex = (CDSAVertex) arVertices[i];
				  dsaVertex.WriteDSALog(strLogFile, i, bAppend);
			  }
      }
    }

    /// <summary>
    /// Shapes of more than 32767 vertices are split into pieces of 32767 vertices, with the
    /// remainder in the last piece.
    /// </summary>
    public void SplitVertexCountOverMax(ArrayList arShapesTemp)
    {
          // A shape within the limit of 32767, which is Int16.MaxValue, is added as this same
          // instance, not as a copy.
          if (arVertices.Count <= 32767)
              arShapesTemp.Add(this);
          else
          {
              // Ceiling division: 70000 vertices give (70000+32766)/32767 = 3 pieces covering
              // 0–32767, 32767–65534 and 65534–70000, with the last piece holding 4466.
              int nSize1 = (arVertices.Count + 32766) / 32767;
              for (int j = 0; j < nSize1; j++)
              {
                  int nStart = j * 32767;
                  int nEnd;
                  if ((j + 1) < nSize1)
                      nEnd = nStart + 32767;
                  else
                      nEnd = arVertices.Count;

                  System.Diagnostics.Trace.WriteLine(
                      string.Format(
                          "Count={2}, Start={0}, End={1}",
                          nStart,
                          nEnd,
                          arVertices.Count
                      )
                  );

                  CDSAShape dsaShape = new CDSAShape(this, nStart, nEnd);
                  arShapesTemp.Add(dsaShape);
              }
        }
    } 
}	// end of CDSAShape
#endregion

}
