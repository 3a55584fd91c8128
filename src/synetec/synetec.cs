/*
 * Holds the path and NC-word data from which DSA shapes are built. CPlotLineTo3D is one path
 * element, carrying its type, end point, M-code device and register data, tool and speeds, and it
 * has helpers that measure distance and angles to another element. CNCCode holds one NC word (its
 * letter, value text and character positions) and converts the value to numbers. Every conversion
 * failure is turned by ThrowErrorMsg into an exception whose message gives a 1-based line number.
 */
using System;

namespace synetec
{
    public class CPlotLineTo3D             
    {
        public int    m_nType;   
        public int    m_nFlags;               
        public double m_lfX;
        public double m_lfY;
        public double m_lfZ;
        public int    m_nMCodeType;                  
        public byte   m_byteDeviceAddress;           
        public UInt16 m_uRegisterAddress;                                  
        public UInt16 m_uRegisterValue;
        public Int16  m_nsTool;
        public Int16  m_nsToolType;
			  public Int16  m_nsRPM;
        public double m_lfSpeed;
        public double m_lfVSpeed;
        public double m_lfRadius;
        public double m_lfLength;
        public CPlotLineTo3D(CPlotLineTo3D Line)                    // copy constructor
        {
          Copy(Line);
        }
        public CPlotLineTo3D()
        {}
        /// <summary>
        /// Assigns all sixteen fields, so after the call every value held by this object matches
        /// Move.
        /// </summary>
        public void Copy(CPlotLineTo3D Move) 
        {
	    m_nType  		   = Move.m_nType;
		m_nFlags    	   = Move.m_nFlags;
		m_lfX     		   = Move.m_lfX;
		m_lfY     		   = Move.m_lfY;
		m_lfZ     		   = Move.m_lfZ;
		m_nsTool		   = Move.m_nsTool;
		m_nsToolType	   = Move.m_nsToolType;
		m_nsRPM            = Move.m_nsRPM;		
		m_lfSpeed          = Move.m_lfSpeed ;
		m_lfVSpeed         = Move.m_lfVSpeed; 
		m_lfRadius         = Move.m_lfRadius;
		m_lfLength         = Move.m_lfLength;
		m_nMCodeType       = Move.m_nMCodeType;
		m_byteDeviceAddress = Move.m_byteDeviceAddress; 
		m_uRegisterAddress  = Move.m_uRegisterAddress;
		m_uRegisterValue    = Move.m_uRegisterValue;
	}
        public double GetLength(CPlotLineTo3D Move)
        {
          return Math.Sqrt(  (m_lfZ - Move.m_lfZ) * (m_lfZ - Move.m_lfZ)
                                              + (m_lfY - Move.m_lfY) * (m_lfY - Move.m_lfY) 
                                              + (m_lfX - Move.m_lfX) * (m_lfX - Move.m_lfX));
        }
        public double GetAngle(CPlotLineTo3D Move)      // projection on XY plane
        {
          double AngleXY;
          double dX;
          double dY;
          dX = m_lfX - Move.m_lfX;
          dY = m_lfY - Move.m_lfY;
          // Atan2(dX, dY) measures from the +Y axis toward +X: a pure +X move gives π/2, a pure +Y
          // move 0 and a pure -X move -π/2.
          AngleXY = Math.Atan2(dX,dY);
          return AngleXY;
        }
        public double GetAngleZ(CPlotLineTo3D Move)      // angle above XY plane
        {
          double AngleZ;
          double dZ;
          double dXY;
          dZ = m_lfZ - Move.m_lfZ;
          dXY = Math.Sqrt( (m_lfY - Move.m_lfY) * (m_lfY - Move.m_lfY) 
                          + (m_lfX - Move.m_lfX) * (m_lfX - Move.m_lfX));
          // A move with no Z change returns 0; otherwise the angle is measured from the Z axis, so
          // a straight rise also gives 0 and a 45° climb (dXY 1, dZ 1) gives π/4.
          AngleZ = 0;
          if (dZ != 0)
            AngleZ = Math.Atan2(dXY,dZ);
          return AngleZ;
        }
        public string GetStrData()
        {
            string result = $"Type={m_nType:0} ";
            result += $"X={m_lfX:0.000}, Y={m_lfY:0.000}, Z={m_lfZ:0.000}";
            return result;
        }
    }
    public partial class CNCCode
    {
        public char m_cCode;
        public string m_strCodeVal;
        public UInt32 m_nStartChar;
        public UInt32 m_nEndChar;
        public CNCCode()
        {
            m_cCode = '\0';
            m_strCodeVal = "";
            m_nStartChar = 0;
            m_nEndChar = 0;
        }
        public void ThrowErrorMsg(int nLineNumber, string strErrorMessage)
    						/********************************************/
    						/* Error Handler					        */
    						/********************************************/
        {						        
            nLineNumber = nLineNumber + 1;	
            throw new Exception(string.Format("Error Found at Line Number {0}.\r\n" +
                                              "Invalid {1} Value\r\n\r\nPlease correct " +
                                              "error before sending to machine!!!", nLineNumber,
                                                            strErrorMessage));		/* Line number is not zero based*/
        }
        public double ToDouble(int nLineNumber, double dScale, string strNCCode)
        {
            try
            {
                // The first character of strNCCode picks the divisor: F uses 0.4233 and I, J, K,
                // X, Y, Z use 25400, so an X value of 50800 gives 2.0. Any other letter keeps the
                // caller's dScale. An empty strNCCode or an unparsable value ends in
                // ThrowErrorMsg, which always throws, so the final return 0 is never reached.
                switch (strNCCode[0])
                {
                    case 'F': dScale = 0.4233; break;	/* Speed in mm/sec, Feed in mm/minute		                  */
                    case 'I': dScale = 25400; break;			/* Center of Arc w.r.t Arc Start Point in inches 	        */
                    case 'J': dScale = 25400; break;			/* Center of Arc w.r.t Arc Start Point in inches 	        */
                    case 'K': dScale = 25400; break;
                    case 'X': dScale = 25400; break;			/* Co-Ordinates in all three axes X,Y & Z,in inches 	      */
                    case 'Y': dScale = 25400; break;		
                    case 'Z': dScale = 25400; break;		
                }

                return ToDouble(m_strCodeVal) / dScale;
            }
            catch (System.Exception e)
            {
                ThrowErrorMsg(nLineNumber, strNCCode);
            }
            return 0;
        }
        public double ToDouble(int nLineNumber, string strNCCode)	        /* Line number is zero based */
        {
            try
            {
                return ToDouble(m_strCodeVal);
            }
            catch (System.Exception e)
            {
                ThrowErrorMsg(nLineNumber, strNCCode);
            }
            return 0;
        }
        public Int32 ToInt32(int nLineNumber, string strNCCode)			
        {
            try
            {
                // Convert.ToInt32 rejects an empty or non-integer value, and the catch reports
                // that through ThrowErrorMsg.
                return Convert.ToInt32(m_strCodeVal);			/* Value in Feed rate per 100  */
            }
            catch (System.Exception e)
            {
                ThrowErrorMsg(nLineNumber, strNCCode);
            }
            return 0;
        }
        public UInt32 ToUInt32(int nLineNumber, string strNCCode)			
        {
            try
            {
                // An empty, non-integer or negative value fails Convert.ToUInt32 and is reported
                // through ThrowErrorMsg.
                return Convert.ToUInt32(m_strCodeVal);			/* Value in Feed rate per 100  */
            }
            catch (System.Exception e)
            {
                ThrowErrorMsg(nLineNumber, strNCCode);
            }
            return 0;
        }
        public Int32 ToPRITATRATool(int nLineNumber)			
        {
            Int32 nTool;
            try
            {
                // Tools 1–16 map to a single bit, 1 << (n-1), so tool 3 gives 4 and tool 16 gives
                // 32768; tools 101–116 give 0. Any other number throws inside the try, so the
                // catch replaces the range message with the generic "Tool" one.
                nTool = Convert.ToInt32(m_strCodeVal);
                if (nTool > 0 && nTool <= 16)			
                    return 1 << (nTool - 1);
                if (nTool > 100 && nTool <= 116)			
                {
                    nTool = -100;
                    return 0;
                }                
                ThrowErrorMsg(nLineNumber, "Tool( Value Out of Range)");
            }
            catch (System.Exception e)
            {
                ThrowErrorMsg(nLineNumber, "Tool");
            }
            return 0;
        }
        /// <summary>
        /// Returns 1 for tools 1 to 16 and 2 for tools 101 to 116. As in ToPRITATRATool, the range
        /// error is replaced by the "Tool" catch message.
        /// </summary>
        public Int32 ToPRITATRAToolType(int nLineNumber)			
        {
            try
            {
                Int32 nTool = Convert.ToInt32(m_strCodeVal);
                if (nTool > 0 && nTool <= 16)			
                    return 1;
                if (nTool > 100 && nTool <= 116)			
                    return 2;
                ThrowErrorMsg(nLineNumber, "Tool Type(Value Out of Range)");
            }
            catch (System.Exception e)
            {
                ThrowErrorMsg(nLineNumber, "Tool Type");
            }
            return 0;
        }
        public void ClearNCCodeValue()
        {
            m_strCodeVal = "";
        }
    }
}
