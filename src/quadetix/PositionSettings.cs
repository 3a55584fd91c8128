/*
 * Keeps nMaxPosition records of four int fields each and converts them to and from hex text. The
 * setter reads the fields packed with no separators, 32 digits per record. The getter writes a
 * space after each field, so its output is laid out differently from what the setter reads.
 */
using System;
using System.Collections;

namespace quadetix
{
	public class PositionSettings
	{
		/// <summary>
		/// Both Value accessors loop this many times. The getter indexes arrayPosition directly, so
		/// the list must hold at least this many records.
		/// </summary>
		public int		nMaxPosition;
		public ArrayList	arrayPosition;

		public PositionSettings()
		{
			arrayPosition=new ArrayList();
			nMaxPosition=4;
			for (int i = 0; i < nMaxPosition; i++)
				arrayPosition.Add(new Position());
		}

        public string Value
        {
            set
            {
                int nStart = 0;
                // The list is cleared before parsing. If a string is too short, Substring throws
                // part-way through and leaves only the records read so far.
                arrayPosition.Clear();
                int i;

                Position position;
                for (i = 0; i < nMaxPosition; i++)
                {
                    position = new Position();
                    // Parsing through UInt32 and casting lets FFFFFFFF come back as -1.
                    position.nToolType = (int)UInt32.Parse(value.Substring(nStart, 8), System.Globalization.NumberStyles.HexNumber);
                    nStart += 8;
                    position.nSpare = (int)UInt32.Parse(value.Substring(nStart, 8), System.Globalization.NumberStyles.HexNumber);
                    nStart += 8;
                    position.nXOffset = (int)UInt32.Parse(value.Substring(nStart, 8), System.Globalization.NumberStyles.HexNumber);
                    nStart += 8;
                    position.nYOffset = (int)UInt32.Parse(value.Substring(nStart, 8), System.Globalization.NumberStyles.HexNumber);
                    nStart += 8;
                    arrayPosition.Add(position);
                }
            }
            get
            {
                string strValue = "";
                int i;

                Position position;
                for (i = 0; i < nMaxPosition; i++)
                {
                    position = (Position)arrayPosition[i];
                    strValue += string.Format("{0:X8} ", position.nToolType);
                    strValue += string.Format("{0:X8} ", position.nSpare);
                    strValue += string.Format("{0:X8} ", position.nXOffset);
                    strValue += string.Format("{0:X8} ", position.nYOffset);
                }

                return strValue;
            }
        }

		/// <summary>
		/// These accessors cast entries directly. An index outside the list throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public int GetToolType(int nIndex)
		{
			return ((Position)arrayPosition[nIndex]).nToolType;
		}

		public void SetToolType(int nToolType,int nIndex)
		{
			((Position)arrayPosition[nIndex]).nToolType=nToolType;
		}

		public int GetSpare(int nIndex)
		{
			return ((Position)arrayPosition[nIndex]).nSpare;
		}

		public void SetSpare(int nSpare,int nIndex)
		{
			((Position)arrayPosition[nIndex]).nSpare=nSpare;
		}

		public int GetXOffset(int nIndex)
		{
			return ((Position)arrayPosition[nIndex]).nXOffset;
		}

		public void SetXOffset(int nXOffset,int nIndex)
		{
			((Position)arrayPosition[nIndex]).nXOffset=nXOffset;
		}

		public int GetYOffset(int nIndex)
		{
			return ((Position)arrayPosition[nIndex]).nYOffset;
		}

		public void SetYOffset(int nYOffset,int nIndex)
		{
			((Position)arrayPosition[nIndex]).nYOffset=nYOffset;
		}

	}
}
