/*
 * Holds a multiple-tool flag, Y and Z offsets and 16 Tool records, loaded from a machine reply
 * through Value and written out by GetStrToolInfo. A reply needs 'A' at index 1, then three
 * eight-digit hex fields from index 3. After those come 16 records, each three hex fields and a
 * 15-character description, 39 characters apiece, ending at character 651. GetStrToolInfo adds a
 * space after each hex field, so its layout differs from what Value reads. Offsets and bit depths
 * are stored as counts and are converted with a calibration and unit scale supplied by the caller.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace quadetix 
{
    public class ToolInfo 
    {
        private bool m_bIsMultipleTools;
        private int m_nAMCYOffset;
        private int m_nAMCZOffset;
        /// <summary>
        /// Holds 16 tools: the constructor adds 16, the setter swaps it only for a full list of 16,
        /// and GetStrToolInfo reads indexes 0 to 15.
        /// </summary>
        private System.Collections.ArrayList arrayToolInfo;
        private string m_strValue;

        public ToolInfo() 
        {
            m_bIsMultipleTools=false;
            m_nAMCYOffset=0;
            m_nAMCZOffset=0;
            System.Diagnostics.Trace.WriteLine("*********************Start Set Default Value");
            System.Diagnostics.Trace.WriteLine(string.Format("{0:X8} ",m_bIsMultipleTools));
            System.Diagnostics.Trace.WriteLine(string.Format("{0:X8} ",m_nAMCYOffset));
            System.Diagnostics.Trace.WriteLine(string.Format("{0:X8} ",m_nAMCZOffset));
            arrayToolInfo=new ArrayList();

            Tool tool;
            // Counting down from 16 simply repeats the body 16 times; i is not used inside it.
            for (uint  i=16; i>0; i--)
            {
                tool=new Tool();
                tool.ToolPosition=0;
                tool.BitIndex=1;
                tool.BitDepth=0;
                // This 11-character text reads back padded to 15 characters.
                tool.Description="Single Tool";
                System.Diagnostics.Trace.WriteLine( string.Format("{0:X8} ",tool.ToolPosition));
                System.Diagnostics.Trace.WriteLine( string.Format("{0:X8} ",tool.BitIndex));
                System.Diagnostics.Trace.WriteLine( string.Format("{0:X8} ",tool.BitDepth));
                System.Diagnostics.Trace.WriteLine( string.Format("{0} ",tool.Description));
                arrayToolInfo.Add(tool);
            }
            System.Diagnostics.Trace.WriteLine("*********************End Set Default Value");
        }

        public string Value
        {
            get
            {
                return m_strValue;
            }
            set 
            {
                // Stored before any check, so the getter returns this raw string even when it is
                // ignored or fails to parse.
                m_strValue=value;
                if (value!=null)
                {
                    // A string shorter than two characters throws IndexOutOfRangeException out of
                    // the setter.
                    if (value[1]=='A') 
                    {
                        //load all values
                        m_bIsMultipleTools=UInt32.Parse(value.Substring(3,8),System.Globalization.NumberStyles.HexNumber)==0?false:true;
                        m_nAMCYOffset=(int)UInt32.Parse(value.Substring(11,8),System.Globalization.NumberStyles.HexNumber);

                        m_nAMCZOffset=(int)UInt32.Parse(value.Substring(19,8),System.Globalization.NumberStyles.HexNumber);

                        int nStart=27;
                        System.Diagnostics.Trace.WriteLine("*********************Start Load ToolInfo Values ");
                        System.Diagnostics.Trace.WriteLine( string.Format("{0:X8} ",m_bIsMultipleTools));
                        System.Diagnostics.Trace.WriteLine( string.Format("{0:X8} ",m_nAMCYOffset));
                        System.Diagnostics.Trace.WriteLine( string.Format("{0:X8} ",m_nAMCZOffset));

                        // The tools are read into a new list that replaces the old one only once all
                        // 16 are read, so a string that is too short throws and keeps the old tools.
                        ArrayList arTools=new ArrayList();
                        Tool tool;
                        for (uint  i=16; i>0; i--)
                        {
                            tool=new Tool();
                            tool.ToolPosition=(int)UInt32.Parse(value.Substring(nStart,8),System.Globalization.NumberStyles.HexNumber);
                            nStart+=8;

                            tool.BitIndex=(int)UInt32.Parse(value.Substring(nStart,8),System.Globalization.NumberStyles.HexNumber);
                            nStart+=8;

                            tool.BitDepth=(int)UInt32.Parse(value.Substring(nStart,8),System.Globalization.NumberStyles.HexNumber);
                            nStart+=8;

                            // Exactly 15 characters are taken, spaces included, with no trimming.
                            tool.Description=value.Substring(nStart,15);
                            nStart+=15;
                            System.Diagnostics.Trace.WriteLine( string.Format("{0:X8} ",tool.ToolPosition));
                            System.Diagnostics.Trace.WriteLine( string.Format("{0:X8} ",tool.BitIndex));
                            System.Diagnostics.Trace.WriteLine( string.Format("{0:X8} ",tool.BitDepth));
                            System.Diagnostics.Trace.WriteLine( string.Format("{0} ",tool.Description));
                            
                            arTools.Add(tool);
                        }
                        arrayToolInfo=arTools;
                        System.Diagnostics.Trace.WriteLine("*******************End Load ToolInfo Values From Machine");

                    }
                    else
                    {
                        System.Diagnostics.Trace.WriteLine("*******************Load ToolInfo Default Values");
                    }
                }
                else
                {
                    System.Diagnostics.Trace.WriteLine("*******************Load ToolInfo Default Values");
                }
            }
        }


        public bool IsMultipleTools
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this.m_bIsMultipleTools;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this.m_bIsMultipleTools = value;
            }
        }


        public double GetZOffset(double dZCalib,double dUnitScale)
        {
            // Count × scale / calib / 16384. For example, a count of 16384 with calib 1 and scale
            // 25.4 gives 25.4. The Y conversion uses 65536, matching the factors MachineInfo uses
            // for Z and for X and Y.
            return (((double)m_nAMCZOffset)*(dUnitScale/dZCalib)*(double)(1.0/16384.0));
        }

        public void SetZOffset(double dValue,double dZCalib,double dUnitScale)
        {
            // Rounds to the nearest count, negative values included.
            m_nAMCZOffset=((int)Math.Floor(dValue / dUnitScale * dZCalib * 16384.0 + 0.5));
        }
        

        public double GetYOffset(double dYCalib,double dUnitScale)
        {
            return (((double)m_nAMCYOffset)*(dUnitScale/dYCalib)*(double)(1.0/65536.0));
        }

        public void SetYOffset(double dValue,double dYCalib,double dUnitScale)
        {
            // Rounds to the nearest count, as SetZOffset does.
            m_nAMCYOffset=((int)Math.Floor(dValue / dUnitScale * dYCalib * 65536.0 + 0.5));
        }

        public int GetBitIndex(int nIndex)
        {
            return ((Tool)arrayToolInfo[nIndex]).BitIndex;
        }

        public void SetBitIndex(int nBitIndex,int nIndex)
        {
            ((Tool)arrayToolInfo[nIndex]).BitIndex=nBitIndex;
        }

        public void SetToolDescription(string strDescription,int nIndex)
        {
            ((Tool)arrayToolInfo[nIndex]).Description=strDescription;
        }

        public string GetToolDescription(int nIndex)
        {
            return ((Tool)arrayToolInfo[nIndex]).Description;
        }

        public int GetToolPosition(int nIndex)
        {
            return ((Tool)arrayToolInfo[nIndex]).ToolPosition;
        }

        public void SetToolPosition(int nToolPosition,int nIndex)
        {
            ((Tool)arrayToolInfo[nIndex]).ToolPosition=nToolPosition;
        }

        public double GetToolBitDepth(int nIndex,double dZCalib,double dUnitScale)
        {
            // The count is scaled without the 16384 factor that the offsets use.
            return ((Tool)arrayToolInfo[nIndex]).BitDepth*(dUnitScale/dZCalib);
        }

        public void SetToolBitDepth(double dBitDepth,int nIndex,double dZCalib,double dUnitScale)
        {
            ((Tool)arrayToolInfo[nIndex]).BitDepth=(int)(dBitDepth/dUnitScale*dZCalib+0.5);
        }

        public string GetStrDWordHex(UInt32 uInt32Val)
        {
            return string.Format("{0:X8} ",uInt32Val);
        }

        public string GetStrToolInfo(double dUnitScale)
        {
            String Value="";
            // The flag is written as 1 or 0. Negative offsets print as eight-digit
            // two's-complement values.
            Value=Value+string.Format("{0:X8} ",m_bIsMultipleTools?1:0);
            Value=Value+string.Format("{0:X8} ",m_nAMCYOffset);
            Value=Value+string.Format("{0:X8} ",m_nAMCZOffset);
            System.Diagnostics.Trace.WriteLine("*********************Get Value");
            System.Diagnostics.Trace.WriteLine( string.Format("{0:X8} ",m_bIsMultipleTools));
            System.Diagnostics.Trace.WriteLine( string.Format("{0:X8} ",m_nAMCYOffset));
            System.Diagnostics.Trace.WriteLine( string.Format("{0:X8} ",m_nAMCZOffset));
            Tool tool;

            for (int i=0; i<16; i++)
            {
                tool=(Tool)arrayToolInfo[i];
                Value=Value+string.Format("{0:X8} ",tool.ToolPosition);
                Value=Value+string.Format("{0:X8} ",tool.BitIndex);
                Value=Value+string.Format("{0:X8} ",tool.BitDepth);
                // The description is appended with no separator, at the fixed 15 characters from
                // Tool.Description.
                Value=Value+tool.Description;

                System.Diagnostics.Trace.WriteLine( string.Format("{0:X8} ",tool.ToolPosition));
                System.Diagnostics.Trace.WriteLine( string.Format("{0:X8} ",tool.BitIndex));
                System.Diagnostics.Trace.WriteLine( string.Format("{0:X8} ",tool.BitDepth));
                System.Diagnostics.Trace.WriteLine( string.Format("{0} ",tool.Description));
            }
            System.Diagnostics.Trace.WriteLine("*********************End Get Value");
            return Value;
        }
    }
}
