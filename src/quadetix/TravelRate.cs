/*
 * Holds the travel rate count, 34 by default, read from the first eight hex digits and written
 * back as eight digits and a space.
 */
using System;

namespace quadetix 
{
    public class TravelRate 
    {
        public int	 nTravelRate;
        public TravelRate() 
        {
            nTravelRate=34;
        }
        public string Value
        {
            set 
            {
                nTravelRate=(int)UInt32.Parse(value.Substring(0,8),System.Globalization.NumberStyles.HexNumber);
                
            }
            get 
            {
                return string.Format("{0:X8} ",nTravelRate);
            }
        }
    }
}
