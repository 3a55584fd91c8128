/*
 * Small parameter classes each hold a few integers and convert them to and from hex text. Each
 * setter reads consecutive 8-character fields packed with no separators, starting at offset 0, and
 * each getter writes every value as 8 uppercase hex digits followed by a space, so the getter's
 * output is not in the setter's packed layout. MachineName instead stores text and returns it cut
 * and padded to a fixed width.
 */
using System;

namespace quadetix
{
	public class AccelFactor
	{
		public int nLinear;
		public int nCentripetal;

		public AccelFactor()
		{
			// Linear
			nLinear = 0x0e;
			// Centripetal 
			nCentripetal = 0x14f;  
		}
		public string Value 
		{
			set 
            {
				// Parsed as UInt32 and then cast, so in the default unchecked context FFFFFFFF
				// becomes -1; a string shorter than 16 characters makes Substring throw, and a
				// null value throws as well.
				nLinear = (int)UInt32.Parse(value.Substring(0, 8),
					System.Globalization.NumberStyles.HexNumber);
				nCentripetal = (int)UInt32.Parse(value.Substring(8, 8),
					System.Globalization.NumberStyles.HexNumber);
			}
			get 
            {			
				// With the defaults this yields "0000000E 0000014F ", 18 characters including the
				// trailing space.
				return String.Format("{0:X8} {1:X8} ", nLinear, nCentripetal);
			}
		}
	}

	public class Calibration
	{
		public int nx;
		public int ny;
		public int nz;

		public Calibration()
		{
			nx = 0x322143;
			ny = 0x322143;
			nz = 0x4ebd7b; 
		}
		public string Value 
		{
			set 
            {
				// Needs at least 24 characters for the three packed fields x, y, z.
				nx = (int)UInt32.Parse(value.Substring(0, 8),
					System.Globalization.NumberStyles.HexNumber);
				ny = (int)UInt32.Parse(value.Substring(8, 8),
					System.Globalization.NumberStyles.HexNumber);
				nz = (int)UInt32.Parse(value.Substring(16, 8),
					System.Globalization.NumberStyles.HexNumber);
			}
			get 
            {
				
				return String.Format("{0:X8} {1:X8} {2:X8} ", nx, ny, nz);
			}
		}
	}	

	public class Origin
	{
		public int nx;
		public int ny;
		public int nz;

		/// <summary>
		/// Leaves all three coordinates at 0 until Value is set.
		/// </summary>
		public Origin()
		{
		}
		public string Value 
		{
			set 
            {
				nx = (int)UInt32.Parse(value.Substring(0, 8),
					System.Globalization.NumberStyles.HexNumber);
				ny = (int)UInt32.Parse(value.Substring(8, 8),
					System.Globalization.NumberStyles.HexNumber);
				nz = (int)UInt32.Parse(value.Substring(16, 8),
					System.Globalization.NumberStyles.HexNumber);
			}
			get 
            {
				return String.Format("{0:X8} {1:X8} {2:X8} ", nx, ny, nz);
			}
		}
	}	


	public class Pause
	{
		public int nCorner;
		public int nStart;

		public Pause()
		{
			nCorner = 2;
			nStart = 2;
			
		}
		public string Value 
		{
			set 
            {
				// The first field is the corner value and the second the start value, the same
				// order the getter writes them in.
				nCorner = (int)UInt32.Parse(value.Substring(0, 8),
					System.Globalization.NumberStyles.HexNumber);
				nStart = (int)UInt32.Parse(value.Substring(8, 8),
					System.Globalization.NumberStyles.HexNumber);
			}
			get 
            {
				return String.Format("{0:X8} {1:X8} ", nCorner, nStart);
			}
		}
	}

	public class Speed
	{
		public int nIntRate;
		public int nVSpeed;

		public Speed()
		{
			// in/min
			nIntRate = 0x22;
			// 'Plunge'
			nVSpeed = 0x31d; 
		}
		public string Value 
		{
			set 
            {
				// Field order is nIntRate then nVSpeed, matching the getter.
				nIntRate = (int)UInt32.Parse(value.Substring(0, 8),
					System.Globalization.NumberStyles.HexNumber);
				nVSpeed = (int)UInt32.Parse(value.Substring(8, 8),
					System.Globalization.NumberStyles.HexNumber);
			}
			get 
            {
				return String.Format("{0:X8} {1:X8} ", nIntRate, nVSpeed);
			}
		}
	}

	public class TableSize
	{
		public int nx;
		public int ny;
		public int nz;

		public TableSize()
		{

			nx = 0x254dc;
			ny = 0x12aee;
			nz = 0xfa00;
		}
		public string Value 
		{
			set 
            {
				nx = (int)UInt32.Parse(value.Substring(0, 8),
					System.Globalization.NumberStyles.HexNumber);
				ny = (int)UInt32.Parse(value.Substring(8, 8),
					System.Globalization.NumberStyles.HexNumber);
				nz = (int)UInt32.Parse(value.Substring(16, 8),
					System.Globalization.NumberStyles.HexNumber);
			}
			get 
            {
				return String.Format("{0:X8} {1:X8} {2:X8} ", nx, ny, nz);
			}
		}
	}	

	public class UnitsAndResolution
	{
		public int nUnits;
		public int nArcError;
		public int nConfigVer;
		public int nMinLength;
		public int nDriverType;

		public UnitsAndResolution()
		{
			nUnits = 0x01;
			nArcError = 0x06;
			nConfigVer = 0x384;             
			nMinLength = 0x06;
			nDriverType = 0x01;
		}
		public string Value 
		{
			set 
			{
				// Five packed fields need at least 40 characters: offsets 0, 8, 16, 24 and 32.
				nUnits = (int)UInt32.Parse(value.Substring(0, 8),
					System.Globalization.NumberStyles.HexNumber);
				nArcError = (int)UInt32.Parse(value.Substring(8, 8),
					System.Globalization.NumberStyles.HexNumber);
				nConfigVer = (int)UInt32.Parse(value.Substring(16, 8),
					System.Globalization.NumberStyles.HexNumber);
				nMinLength = (int)UInt32.Parse(value.Substring(24, 8),
					System.Globalization.NumberStyles.HexNumber);
				nDriverType = (int)UInt32.Parse(value.Substring(32, 8),
					System.Globalization.NumberStyles.HexNumber);
			}
			get 
            {
				// Built in three pieces, but the result is the same 8-digits-plus-space layout for
				// all five values, 45 characters in total.
				string str;
				str = String.Format("{0:X8} ", nUnits);
				str += String.Format("{0:X8} {1:X8} ", nArcError, nConfigVer);
				str+= String.Format("{0:X8} {1:X8} ", nMinLength, nDriverType);
				return str;
			}
		}
	}

	public class MachineName
	{
		public String strMachineName;

		public MachineName()
		{
			strMachineName = "None    ";
		}
		public string Value 
		{
			set 
            {
				// Stored as given with no trimming or length check; a null value makes the getter
				// throw.
				this.strMachineName = value;
			}
			get 
            {			
				String strTmp;
				strTmp = strMachineName;
				// The getter always returns exactly 9 characters: longer names are cut to 8 and
				// then padded, so "None    " becomes "None     " and "AB" becomes "AB" followed by
				// seven spaces.
				if (strTmp.Length > 8)
				{
					strTmp = strMachineName.Substring(0, 8);
				}
				return strTmp.PadRight(9, ' ');			
			}
		}
	}	
	
}
