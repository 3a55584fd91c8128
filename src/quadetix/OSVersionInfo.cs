using System;
using System.Runtime.InteropServices;

namespace quadetix 
{
	public partial class OSVersionInfo
	{
		public string OSVersion;
		public bool bMachineHasOS;
		public OSVersionInfo() 
		{
            OSVersion = "";
            bMachineHasOS = false;
		} 
		public string Value 
		{
			get 
			{
				return OSVersion;
			}
			set 
			{
				bMachineHasOS=false;
				// At least seven characters are needed to hold the four that start at index 3. A
				// shorter or non-'A' reply keeps the old OSVersion but clears bMachineHasOS.
				if (value != null && 6 < value.Length) 
				{
					if (value[ 1] == 'A') 
					{
						OSVersion = value.Substring(3, 4);
						bMachineHasOS = true;
					}
				}
			}
		}
		public bool IsMachineHasOS 
		{
            [return: MarshalAs(UnmanagedType.U1)]
            get{return bMachineHasOS;}
		}
		public double TheOSVersionNumber 
		{
			get 
			{
                double dRetValue;
				try
				{
					dRetValue = ToDouble(OSVersion);
				}
				catch (Exception)
				{
					// 9.9 is the threshold at which MachineInfo switches to the linear
					// acceleration encoding.
					dRetValue=9.9;
				}
                return dRetValue;
			}
		}
	}

}
