using System;
using System.Globalization;

namespace quadetix
{
	public partial class OSVersionInfo
	{
		// The controller's version text uses '.' whatever the culture.
		private static double ToDouble(string strValue)
		{
			return Convert.ToDouble(strValue, CultureInfo.InvariantCulture);
		}
	}
}
