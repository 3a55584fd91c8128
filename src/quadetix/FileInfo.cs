/*
 * Holds a file size and checksum parsed from hex text: eight digits at offset 4 give the size, and
 * the next eight give the checksum, which is read only when the size is positive.
 */
using System;

namespace quadetix 
{
	public class FileInfo 
	{
		public Int32 nFileSize;
		public Int32 nCheckSum;

		public string Value 
		{
			set 
			{
				nFileSize=(int)UInt32.Parse(value.Substring(4,8),System.Globalization.NumberStyles.HexNumber);
				if (nFileSize>0) 
				{
					nCheckSum=(int)UInt32.Parse(value.Substring(12,8),System.Globalization.NumberStyles.HexNumber);
				}
				else 
				{
					nCheckSum=0;
				}
			}
			get 
			{
				return string.Format("{0:X8}{1:X8}",nFileSize,nCheckSum);
			}
		}
	}
}
