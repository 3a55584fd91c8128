/*
 * Parses available memory and a block number from hex text at offsets 4 and 12, and writes both
 * back as sixteen digits with no prefix.
 */
using System;


namespace quadetix 
{
	public class MemInfo
	{
		public Int32 nMemAvailable;
		public Int32 nBlockNumber;
		public string Value 
		{
			set 
			{
				nMemAvailable=(int)UInt32.Parse(value.Substring(4,8),System.Globalization.NumberStyles.HexNumber);
				nBlockNumber=(int)UInt32.Parse(value.Substring(12,8),System.Globalization.NumberStyles.HexNumber);
			}
			get 
			{
				return string.Format("{0:X8}{1:X8}",nMemAvailable,nBlockNumber);
			}
		}
	}
}
