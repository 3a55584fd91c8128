/*
 * Turns the raw counts held in the part objects into user-unit values, and turns those values back
 * into a string of eight-digit hex fields for the machine. UpdateMachineParameters must run again
 * after the units, calibration or any count changes. Its order matters: dUnits comes first, then
 * the calibrations, and every other value is divided or scaled by a calibration.
 * GetStrMachineParam reverses each conversion, clamps several fields and appends them in a fixed
 * order. TheOSVersionNumber chooses between two encodings of linear acceleration.
 */
using System;

namespace quadetix
{
	public class MachineInfo
	{
        /// <summary>
        /// Starts at 0 until TheOSVersionNumber is set, so until then both acceleration conversions
        /// take the branch for versions below 9.9.
        /// </summary>
        public double            m_dOSVersionNumber;
        public String            m_strValue;

		public AccelFactor       accelfactor;
		public Calibration       calibration;
		public Origin            origin;
		public Pause             pause;
		public Speed             speed;
		public TableSize         tablesize;
		public UnitsAndResolution unitsandresolution;
		public MachineName		 machinename;
		public PositionSettings  positionsettings;
        public TravelRate        travelrate;

		/// <summary>
		/// Numerator shared by GetSpeed and by the feed and travel rate encodings in
		/// GetStrMachineParam, so those two stay exact inverses of each other.
		/// </summary>
		public double  dIrqConstant;
		public double  dUnits;
		public double  dXCalib;
		public double  dYCalib;
		public double  dZCalib;
		public double  dXSize;
		public double  dYSize;
		public double  dZSize;
		public double  dXOrigin;
		public double  dYOrigin;
		public double  dZOrigin;
		public double  dLinearAccel;
		public double  dCentripetalAccel;
		public double  dArcError;
		public double  dMinLength;
		public double  dCornerPause;
		public double  dStartPause;
		public double  dFeedRate;
        public double  dTravelRate;
		public double  dVSpeed;

		/// <summary>
		/// Each part starts with its own defaults, and the user-unit values are derived from them.
		/// A speed is dIrqConstant / (count x calibration); 8640000 is chosen so that the default
		/// count 0x22 at the default calibration gives about 200 a minute.
		/// </summary>
		public MachineInfo()
		{
			accelfactor = new AccelFactor();
			calibration = new Calibration();
			origin = new Origin();
			pause = new Pause();
			speed = new Speed();
			tablesize = new TableSize();
			unitsandresolution = new UnitsAndResolution();
			machinename = new MachineName();
			positionsettings = new PositionSettings();
			travelrate = new TravelRate();
			dIrqConstant = 8640000;
			UpdateMachineParameters();
		}

        public string Value
        {
            get
            {
                return this.m_strValue;
            }
        }

        public double TheOSVersionNumber
        {
            get
            {
               return this.m_dOSVersionNumber;
            }
            set
            {
                this.m_dOSVersionNumber = value;
            }
        }

		public void UpdateMachineParameters()
		{
			// GetCalib multiplies by dUnits, so dUnits has to be set before any calibration is
			// computed.
			dUnits=GetUnits();
			System.Diagnostics.Trace.WriteLine(string.Format("dUnits = [{0}]",dUnits));
			// X and Y counts are divided by 65536 and Z counts by 16384. For example, nUnits 1
			// (dUnits 25.4) with a count of 65536 gives dXCalib 25.4, and a table-size count of
			// 254 then gives dXSize 10.
			dXCalib=GetCalib(calibration.nx,65536);
			dYCalib=GetCalib(calibration.ny,65536);
			dZCalib=GetCalib(calibration.nz,16384);
			System.Diagnostics.Trace.WriteLine(string.Format("dXCalib = [{0}]",dXCalib));

			dXSize=GetSize(tablesize.nx,dXCalib); 
			dYSize=GetSize(tablesize.ny,dYCalib); 
			dZSize=GetSize(tablesize.nz,dZCalib); 
			dXOrigin=GetSize(origin.nx,dXCalib);	   
			dYOrigin=GetSize(origin.ny,dYCalib);	   
			dZOrigin=GetSize(origin.nz,dZCalib);	   
			
			dLinearAccel=GetLinearAccel(accelfactor.nLinear ,dXCalib);
			dCentripetalAccel=GetCentripetalAccel(accelfactor.nCentripetal ,dXCalib);
			dMinLength=GetMinLineLength(unitsandresolution.nMinLength ,dXCalib); 
			dArcError=GetArcError(unitsandresolution.nArcError ,dXCalib);

			// The pause counts are divided by 34, so a count of 68 gives 2. GetStrMachineParam
			// multiplies by 34 to restore the count.
			dCornerPause=GetCornerPause(pause.nCorner,(double)34);
			dStartPause=GetStartPause(pause.nStart,(double)34);
			dFeedRate=GetSpeed(speed.nIntRate,dXCalib);
            dTravelRate = GetSpeed(travelrate.nTravelRate, dXCalib);
			// Reads dFeedRate, so it must come after the feed rate is computed two lines above.
			dVSpeed=GetPlungeRate(speed.nVSpeed,dXCalib,dZCalib,dFeedRate);
		}

		public double GetUnits()
		{
			// nUnits 0, 1 and 2 map to 1, 25.4 and 2.54. Any other value falls through to 25.4,
			// the same as case 1.
			switch (unitsandresolution.nUnits )
			{
				case 0: return 1;//units:1-INCH	 
			    case 1: return 25.4;//units:2-MM	 
			    case 2: return 2.54;//units:3-CM	 
			}
			return 25.4;
		}
		
		///calculate dcalibx,dcability,dcalibz
		public double GetCalib(int Calib, int Factor)
		{			
			// A negative count gives a negative calibration. The conversions below use Math.Abs on
			// it, while GetStrMachineParam writes the signed value back.
			return dUnits*Calib/Factor;
		}

		public double ConvertToUnitsMeasure(int Value ,double dCalib)
		{
			// A calibration of zero gives infinity for a nonzero Value and NaN for a Value of
			// zero, because the division is done in double.
			return Value/Math.Abs(dCalib);
		}
		
		///calculate dXSize,dYSize,dZSize
		public double GetSize(int Value,double dCalib)
		{
			return ConvertToUnitsMeasure(Value,dCalib);;
		}

		///calculate dXOrigin,dYOrigin,dZOrigin
		public double GetOrigin(int Value,double dCalib)
		{
			return ConvertToUnitsMeasure(Value,dCalib);
		}

		///calculate LinearAccel(mm/sec^2)
		public double GetLinearAccel(int LinearAccel, double dCalib)
		{
            double dOSversion = TheOSVersionNumber;
            System.Diagnostics.Trace.WriteLine(string.Format("===========  dOSversion = [{0:0.000}]", dOSversion));
            // Below 9.9 the count is an exponent, giving 2^(count-3)/|calib|, so a count of 5
            // gives 4/|calib|. From 9.9 up it is linear, giving count/(8·|calib|).
            if (TheOSVersionNumber < 9.9)
            {
                return (((0x00000001 << (LinearAccel - 3)) >> 0) / Math.Abs(dCalib));
            }
            else
            {
                return (LinearAccel / (Math.Abs(dCalib) * 8));
            }     
		}

		///calculate CentripetalAccel(mm/sec^2)
		public double GetCentripetalAccel(int CentripetalAccel, double dCalib)
		{
			// Inversely proportional to the count. A count of zero gives infinity.
			return 256000.0/(Math.Abs(dCalib)*CentripetalAccel);
		}

		///calculate MinLength
		public double GetMinLineLength(int Value,double dCalib)
		{
			return ConvertToUnitsMeasure(Value,dCalib);
		}


		///calculate ArcError = 0.5*Units (Inch)  Min=0.001Inch
		public double GetArcError(int Value,double dCalib)
		{
			return ConvertToUnitsMeasure(Value,dCalib);
		}

		///calculate CornerPause (msec)
		public double GetCornerPause(int Value,double dFactor)
		{
			return ((double)(Value))/dFactor;
		}

		///calculate StartPause(msec)
		public double GetStartPause(int Value,double dFactor)
		{
			return ((double)(Value)/dFactor);
		}

		///calculate FeedRate
		public double GetSpeed(int Value,double dCalib)
		{
			// Speeds are inversely proportional to the stored count: dIrqConstant divided by
			// (count times calibration). As in ConvertToUnitsMeasure, only the size of the
			// calibration counts. A count of zero gives infinity.
			return dIrqConstant/((double)Value*Math.Abs(dCalib));
		}


		///calculate Vspeed(inch/sec)
		public double GetPlungeRate(int Value,double dxcalib,double dzcalib,double dMaxSpeed)
		{
			// Value is in thousandths: a Value of 500 gives half of dMaxSpeed, scaled by the size
			// of the X-to-Z calibration ratio.
			return Math.Abs(dxcalib/dzcalib)*dMaxSpeed*((double)Value*(1.0/1000.0));
		}

		public string GetStrDWordHex(UInt32 uInt32Val)
		{
			// Each field is eight uppercase hex digits followed by a space. A negative int cast to
			// UInt32 prints as its two's-complement bits.
			return string.Format("{0:X8} ",uInt32Val);
		}

		public string GetStrMachineParam(double dUnitScale)
		{
			string strMachine;
            int    nTravelAccel;
            double dTravelRate;

            double dTmp;

            // When dUnitScale equals dUnits, the calibration lines below undo GetCalib and give
            // back the stored count. For example, dXCalib 25.4 at scale 25.4 gives 65536.
            double dUnits1= 1.0/dUnitScale;

			// A calibration may be negative, so it is rounded as an int before it is written.
			strMachine=GetStrDWordHex((UInt32)(int)Math.Floor(dXCalib*dUnits1*(256.0*256.0)+0.5));
			strMachine=strMachine+GetStrDWordHex((UInt32)(int)Math.Floor(dYCalib*dUnits1*(256.0*256.0)+0.5));
			strMachine=strMachine+GetStrDWordHex((UInt32)(int)Math.Floor(dZCalib*dUnits1*(16384.0)+0.5));

			///get strXSize
			strMachine=strMachine+GetStrDWordHex((UInt32)(Math.Abs(dXCalib)*dXSize));

			///get strYSize
			strMachine=strMachine+GetStrDWordHex((UInt32)(Math.Abs(dYCalib)*dYSize));

			///get strZSize
			strMachine=strMachine+GetStrDWordHex((UInt32)(Math.Abs(dZCalib)*dZSize));

			///get strLinearAccel
			nTravelAccel=4;


            double dOSversion = TheOSVersionNumber ;
            System.Diagnostics.Trace.WriteLine(string.Format("+++++++++  dOSversion = [{0:0.000}]", dOSversion));

            if (TheOSVersionNumber < 9.9)
            {
                // Finds the smallest exponent from 4 to 15 whose 2^(n-3) reaches |calib|·accel. A
                // target of 20 stops at 8, since 2^5 is 32. If nothing reaches the target, the
                // loop ends with 16.
                for (; nTravelAccel<16; nTravelAccel++)
                {
                    if ((0x00000001<<(nTravelAccel-3))>=(int)(Math.Abs(dXCalib)*dLinearAccel)) break;
                }
            }
            else
            {
                // Reverses the linear branch of GetLinearAccel and caps the result at 65535.
                nTravelAccel = (int)((Math.Abs(dXCalib)*dLinearAccel * 8) > 65535 ? 65535 : (Math.Abs(dXCalib)*dLinearAccel * 8));
            }
 

			strMachine=strMachine+GetStrDWordHex((UInt32)(nTravelAccel));

			///get strCentripetalAccel
			strMachine=strMachine+GetStrDWordHex((UInt32)((256000.0)/(Math.Abs(dCentripetalAccel)*Math.Abs(dXCalib))));

			//get strCornerPause
			dTmp=dCornerPause*(double)(34);
			// A corner pause is written as at least 1 count, and the start pause below as at least
			// 3.
			strMachine=strMachine+GetStrDWordHex((UInt32)((dTmp<1?1:dTmp)));
			
			//get strStartPause
			dTmp=(double)(34)*dStartPause;
			strMachine=strMachine+GetStrDWordHex((UInt32)(dTmp<3?3:dTmp));
			
			///get strFeedRate
			dTmp=(double)(dIrqConstant/(Math.Abs(dXCalib)*dFeedRate));
			strMachine=strMachine+GetStrDWordHex((UInt32)(dTmp<7?7:(dTmp>280?280:dTmp)));

			///get strVSpeed
			strMachine=strMachine+GetStrDWordHex((UInt32)(Math.Abs(dZCalib)*dVSpeed*(1000)/(Math.Abs(dXCalib)*dFeedRate)));

			///get strUnits
			strMachine=strMachine+GetStrDWordHex((UInt32)unitsandresolution.nUnits);
			
			///get strArcError
			strMachine=strMachine+GetStrDWordHex((UInt32)(Math.Abs(dXCalib)*((0.001>dArcError)?(0.001):dArcError)+0.5));

			///get strMinLength
			strMachine=strMachine+GetStrDWordHex((UInt32)(Math.Abs(dXCalib)*((0.001>dMinLength)?(0.001):dMinLength)+0.5));
            		
			///get strDriverType
            strMachine = strMachine + GetStrDWordHex((UInt32)((5 < unitsandresolution.nDriverType) ? 5 : ((1 > unitsandresolution.nDriverType) ? 1 : unitsandresolution.nDriverType)));
			///get strXOrigin
			strMachine=strMachine+GetStrDWordHex((UInt32)(Math.Abs(dXCalib)*dXOrigin));

			///get strYOrigin
			strMachine=strMachine+GetStrDWordHex((UInt32)(Math.Abs(dYCalib)*dYOrigin));

			///get strZOrigin
			strMachine=strMachine+GetStrDWordHex((UInt32)(Math.Abs(dZCalib)*((dZSize<dZOrigin)?dZSize:dZOrigin)));

			///get strMachineName
			strMachine=strMachine+machinename.Value;

			///get strPositionSet
            strMachine = strMachine + positionsettings.Value;

            //get strTravelRate
            dTmp = (double)(dIrqConstant / (Math.Abs(dXCalib) * this.dTravelRate));
            dTravelRate = (dTmp<7?7: (dTmp > 280?280:dTmp));

            strMachine = strMachine + GetStrDWordHex((UInt32)dTravelRate);

            return strMachine;
		}
	}        
}
