/*
 * Holds four 32-bit identifiers and a connected flag parsed from a fixed-layout text reply, and
 * formats the numbers back as hex.
 */
using System;

namespace quadetix
{
	public class FlashInfo
	{
		public uint uID;
		public uint uTimeOn;
		public uint uAMCVer;
		public uint uDSAVer;
		public bool bMachineConnected;

		public FlashInfo()
		{
			uID = 0;
			uTimeOn = 0;
			uAMCVer = 0;
			uDSAVer = 0;
			bMachineConnected = false;
			
		}

		public string Value
		{
			get
			{			
				string strValue;
				// X4 gives at least four uppercase hex digits, so 0x1A prints as 001A and values
				// above 0xFFFF print longer.
				strValue = String.Format("{0:X4} {1:X4} {2:X4} ", uID, uTimeOn, uAMCVer);
				strValue += String.Format("{0:X4}", uDSAVer);
				return strValue;
			}
			set
            {

				if (value != null)
				{
					if (value.Length > 1)
					{
						// Only the second character decides the flag; a string of length 0 or 1
						// leaves it unchanged.
						if (value[1] == 'A')
						{
							bMachineConnected = true;
						}
						else
						{
							bMachineConnected = false;
						}
					}

					// Four 8-digit hex fields start at offsets 3, 12, 21 and 30, the last ending
					// at 38; shorter strings leave the numbers unchanged, and non-hex text makes
					// Parse throw.
					if (value.Length > 37)
					{
						uID = UInt32.Parse(value.Substring(3, 8),
							System.Globalization.NumberStyles.HexNumber);
						uTimeOn = UInt32.Parse(value.Substring(12, 8),
							System.Globalization.NumberStyles.HexNumber);
						uAMCVer = UInt32.Parse(value.Substring(21, 8),
							System.Globalization.NumberStyles.HexNumber);
						uDSAVer = UInt32.Parse(value.Substring(30, 8),
							System.Globalization.NumberStyles.HexNumber);

					}
				}
			}
		}

		public bool IsMachineConnected
		{
			get
			{
				return bMachineConnected;
			}
		}
	}
	
}
