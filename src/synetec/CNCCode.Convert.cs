using System;
using System.Globalization;

namespace synetec
{
	public partial class CNCCode
	{
		// NC values use '.' whatever the culture; an empty value throws.
		private static double ToDouble(string strValue)
		{
			return Convert.ToDouble(strValue, CultureInfo.InvariantCulture);
		}
	}
}
