using System;
using System.Globalization;

namespace galtarex
{
	public partial class CCentAccel
	{
		// The registry values are written with '.' whatever the culture.
		private static double ToDouble(string strValue)
		{
			return Convert.ToDouble(strValue, CultureInfo.InvariantCulture);
		}
	}
}
