/*
 * Represents one motion command and turns it into CPlotLineTo3D point records. Linear moves set or
 * add X/Y/Z on a line according to flag bits. Arcs first apply the move to a copy of the start to
 * get the end, then find the centre in one of three formats, then compute a signed sweep angle.
 * They append up to 255 intermediate chord points to a list, optionally capping the feed through
 * CCentAccel. The static MACHINE_TOLERANCE is overwritten from the AMC object on every arc call,
 * so its value is shared by all instances. The arc's radius, sweep and centre are written back
 * into this move's fields.
 */
using System;

namespace synetec
{
	public class CPlotMoveTo3D
	{
		/// <summary>
		/// Smallest angle per chord, in radians; also the threshold for treating a near-zero sweep
		/// as a full circle.
		/// </summary>
		private static double MINIMUM_ARC_SEGMENT_ANGLE = 1.2E-05;
		/// <summary>
		/// Reassigned on every ArcMoveToLines3D call, so it holds the arc error of the last arc
		/// processed by any instance.
		/// </summary>
		private static double MACHINE_TOLERANCE = 0.002;
		public int m_nType;
		public int m_nFlags;
		public int m_nLine;
		public short m_nsTool;
		public short m_nsToolType;
		public short m_nsRPM;
		public double m_lfSpeed;
		public double m_lfVSpeed;
		public double m_lfX;
		public double m_lfY;
		public double m_lfZ;
		public double m_lfA;
		public double m_lfB;
		public double m_lfC;
		public double m_lfCenterX;
		public double m_lfCenterY;
		public double m_lfCenterZ;
		public double m_lfNormalX;
		public double m_lfNormalY;
		public double m_lfNormalZ;
		public double m_lfRadius;
		public double m_lfLength;
		public double m_lfCx;
		public double m_lfCy;
		public double m_lfCz;
		public double m_lfAngle;
		public bool m_bFirstHole;
		public double m_lfDrillRapidZ;
		public double m_lfDrillClearZ;
		public string m_strSubProgram;
		public int m_nRepeats;
		public int m_nMCodeType;
		public byte m_byteDeviceAddress;
		public ushort m_uRegisterAddress;
		public ushort m_uRegisterValue;
		/// <summary>
		/// Centre format: 0 means absolute centre, 1 means relative to the start, and any other
		/// value means relative to the end; InitDefault sets 1.
		/// </summary>
		private int m_nArcCenterMode;
		private bool m_bTestArcsNow;
		private double m_lfArcTolerance;

        /// <summary>
        /// InitDefault runs first because Copy does not transfer the arc-mode fields, m_lfLength or
        /// m_lfCx/Cy/Cz.
        /// </summary>
        public CPlotMoveTo3D(CPlotMoveTo3D Move)
        {
            InitDefault();
            Copy(Move);
        }

        public CPlotMoveTo3D()
        {
            InitDefault();
        }

        public void InitDefault()
        {
            m_nArcCenterMode = 1;
            m_bTestArcsNow = false;
            m_lfArcTolerance = 0.001;

        }

		public void Copy(CPlotMoveTo3D Move)
		{
			m_nType = Move.m_nType;
			m_nFlags = Move.m_nFlags;
			m_nLine = Move.m_nLine;
			m_nsTool = Move.m_nsTool;
			m_nsToolType = Move.m_nsToolType;
			m_nsRPM = Move.m_nsRPM;
			m_lfSpeed = Move.m_lfSpeed;
			m_lfVSpeed = Move.m_lfVSpeed;
			m_lfX = Move.m_lfX;
			m_lfY = Move.m_lfY;
			m_lfZ = Move.m_lfZ;
			m_lfA = Move.m_lfA;
			m_lfB = Move.m_lfB;
			m_lfC = Move.m_lfC;
			m_lfCenterX = Move.m_lfCenterX;
			m_lfCenterY = Move.m_lfCenterY;
			m_lfCenterZ = Move.m_lfCenterZ;
			m_lfNormalX = Move.m_lfNormalX;
			m_lfNormalY = Move.m_lfNormalY;
			m_lfNormalZ = Move.m_lfNormalZ;
			m_lfRadius = Move.m_lfRadius;
			m_lfAngle = Move.m_lfAngle;
			m_bFirstHole = Move.m_bFirstHole;
			m_lfDrillRapidZ = Move.m_lfDrillRapidZ;
			m_lfDrillClearZ = Move.m_lfDrillClearZ;
			m_strSubProgram = Move.m_strSubProgram;
			m_nRepeats = Move.m_nRepeats;
			m_nMCodeType = Move.m_nMCodeType;
			m_byteDeviceAddress = Move.m_byteDeviceAddress;
			m_uRegisterAddress = Move.m_uRegisterAddress;
			m_uRegisterValue = Move.m_uRegisterValue;
		}
		/// <summary>
		/// Only tooling and speed are copied; the line's coordinates are left as the caller set
		/// them.
		/// </summary>
		public void CopyToolingInfo(CPlotLineTo3D Line)
		{
			Line.m_nType = m_nType;
			Line.m_nFlags = m_nFlags;
			Line.m_nsTool = m_nsTool;
			Line.m_nsToolType = m_nsToolType;
			Line.m_nsRPM = m_nsRPM;
			Line.m_lfSpeed = m_lfSpeed;
			Line.m_lfVSpeed = m_lfVSpeed;
		}
		/// <summary>
		/// Carries M-code device and register data but no speed or position.
		/// </summary>
		public void MCodeToLine(CPlotLineTo3D Line)
		{
			Line.m_nType = m_nType;
			Line.m_nFlags = m_nFlags;
			Line.m_nsTool = m_nsTool;
			Line.m_nMCodeType = m_nMCodeType;
			Line.m_byteDeviceAddress = m_byteDeviceAddress;
			Line.m_uRegisterAddress = m_uRegisterAddress;
			Line.m_uRegisterValue = m_uRegisterValue;
		}

		/// <summary>
		/// Bits 0x01, 0x02 and 0x04 select X, Y and Z, and axes whose bit is clear keep the line's
		/// value. Bit 256 makes the values increments. Example: line X=10 and m_lfX=5 with bit 0x01
		/// gives X=5, or X=15 when 256 is also set.
		/// </summary>
		public void LinearMoveToLine3D(CPlotLineTo3D Line)
		{
			CopyToolingInfo(Line);

			if((m_nFlags & 256) == 0)
			{
				if((m_nFlags & 0x01) != 0) Line.m_lfX = m_lfX;
				if((m_nFlags & 0x02) != 0) Line.m_lfY = m_lfY;
				if((m_nFlags & 0x04) != 0) Line.m_lfZ = m_lfZ;
			}
			else
			{
				if((m_nFlags & 0x01) != 0) Line.m_lfX += m_lfX;
				if((m_nFlags & 0x02) != 0) Line.m_lfY += m_lfY;
				if((m_nFlags & 0x04) != 0) Line.m_lfZ += m_lfZ;
			}
		}
		
		/// <summary>
		/// Start is the current position and is never modified, since End is a copy. Points are
		/// appended to arLines; when no circle of the given radius fits, a single straight line to
		/// End is appended instead.
		/// </summary>
		public void ArcMoveToLines3D(CPlotLineTo3D Start, System.Collections.ArrayList arLines, garnobex.Rs232_AMC AMC, galtarex.CCentAccel CentAccel)
        {
            MACHINE_TOLERANCE = AMC.dArcError;

			// portion ends up holding the arc centre; Center is scratch storage reused for every
			// generated point.
			CPlotLineTo3D portion = new CPlotLineTo3D(), End = new CPlotLineTo3D(Start);
			CPlotLineTo3D Center = new CPlotLineTo3D();
            CPlotLineTo3D tmpCenter;
			double dist1;
            double reqTol, FeedRate, dx, dy, dz, rz, rx, ry, rt, ra, sp, df, angle, dist, piercept, ratio, scale;
            double ex, ey, ez, proj, len;
			uint j, steps;
            double pt_cx, pt_cy, pt_cz;
			CPlotLineTo3D LastLine;
            int FlagU, FlagV, FlagW;

            // Bits 3, 4 and 5 decide whether the centre offset is applied on X, Y and Z in the
            // point-format branches.
            FlagV = (int) ((m_nFlags >> 4) & 1);
            FlagW = (int) ((m_nFlags >> 5) & 1);
            FlagU = (int)((m_nFlags >> 3) & 1);
			CopyToolingInfo(Center);
			LinearMoveToLine3D(End);
            // Signed distance from start to end along the plane normal, which is the helical rise.
            // Example: normal (0,0,1), start Z=0, end Z=2 gives 2.
            piercept = ((End.m_lfZ - Start.m_lfZ) * m_lfNormalZ) + ((End.m_lfY - Start.m_lfY) * m_lfNormalY) + ((End.m_lfX - Start.m_lfX) * m_lfNormalX);
			if(m_nArcCenterMode == 0)
			{	// Original Center Format
				portion.m_lfX = m_lfCenterX;
				portion.m_lfY = m_lfCenterY;
				portion.m_lfZ = m_lfCenterZ;
				// In absolute format the radius is taken as the distance from the start to the
				// given centre.
				m_lfRadius = Math.Sqrt((portion.m_lfZ - Start.m_lfZ) * (portion.m_lfZ - Start.m_lfZ)
					                + (portion.m_lfY - Start.m_lfY) * (portion.m_lfY - Start.m_lfY)
									+ (portion.m_lfX - Start.m_lfX) * (portion.m_lfX - Start.m_lfX));
				if((m_bTestArcsNow) && ((m_nFlags & 131072) == 0))
				{
					tmpCenter = new CPlotLineTo3D();
					tmpCenter.m_lfX = m_lfNormalX * piercept + portion.m_lfX;
					tmpCenter.m_lfY = m_lfNormalY * piercept + portion.m_lfY;
					tmpCenter.m_lfZ = m_lfNormalZ * piercept + portion.m_lfZ;
                    reqTol = Math.Sqrt((tmpCenter.m_lfZ-End.m_lfZ)*(tmpCenter.m_lfZ-End.m_lfZ)
                                    +(tmpCenter.m_lfY-End.m_lfY)*(tmpCenter.m_lfY-End.m_lfY)
                                    +(tmpCenter.m_lfX-End.m_lfX)*(tmpCenter.m_lfX-End.m_lfX));
                                
					if(Math.Abs(m_lfRadius - reqTol)> m_lfArcTolerance)
					{
					}
					// Setting bit 131072 marks the check as done, so it is skipped on later calls
					// for this move.
					m_nFlags |= 131072;
				}
            }
			else if(m_nArcCenterMode == 1)
			{	// Incremental Center Format
				// Bit 64 means the centre is given as offsets from the start; an axis whose U/V/W
				// bit is clear takes the start's coordinate.
				if((m_nFlags & 64) != 0)
				{	// Format specified center coordinates are points not relative
					if(FlagU != 0) dx = Start.m_lfX + m_lfCenterX;
					else dx = Start.m_lfX;
					portion.m_lfX = dx;
					if(FlagV != 0) dz = Start.m_lfY + m_lfCenterY;
					else dz = Start.m_lfY;
					portion.m_lfY = dz;
					if(FlagW != 0) dy = Start.m_lfZ + m_lfCenterZ;
					else dy = Start.m_lfZ;
					portion.m_lfZ = dy;
					m_lfRadius = Math.Sqrt((portion.m_lfZ - Start.m_lfZ)*(portion.m_lfZ - Start.m_lfZ)
						                + (portion.m_lfY - Start.m_lfY)*(portion.m_lfY - Start.m_lfY)
										+ (portion.m_lfX - Start.m_lfX)*(portion.m_lfX - Start.m_lfX));
					if((m_bTestArcsNow) && ((m_nFlags & 131072)==0))
					{
						tmpCenter = new CPlotLineTo3D();
						tmpCenter.m_lfX = m_lfNormalX * piercept + portion.m_lfX;
						tmpCenter.m_lfY = m_lfNormalY * piercept + portion.m_lfY;
						tmpCenter.m_lfZ = m_lfNormalZ * piercept + portion.m_lfZ;
                        reqTol = Math.Sqrt((tmpCenter.m_lfZ - End.m_lfZ) * (tmpCenter.m_lfZ - End.m_lfZ)
                                        + (tmpCenter.m_lfY - End.m_lfY) * (tmpCenter.m_lfY - End.m_lfY)
                                        + (tmpCenter.m_lfX - End.m_lfX) * (tmpCenter.m_lfX - End.m_lfX));
						if(Math.Abs(m_lfRadius-reqTol) > m_lfArcTolerance)
						{
						}
						m_nFlags |= 131072;
					}
				}
				else
				{	// non formal center option
					// Radius-only format: the centre is solved from the chord and m_lfRadius. The
					// end is first moved back along the normal into the start's plane, unless the
					// rise is within tolerance.
					pt_cx = End.m_lfX;
					pt_cy = End.m_lfY;
					pt_cz = End.m_lfZ;
                    if (Math.Abs(piercept) > MACHINE_TOLERANCE)
					{
						pt_cx -= m_lfNormalX * piercept;
						pt_cy -= m_lfNormalY * piercept;
						pt_cz -= m_lfNormalZ * piercept;
					}
					pt_cx -= Start.m_lfX;
					pt_cy -= Start.m_lfY;
					pt_cz -= Start.m_lfZ;
                    reqTol = Math.Sqrt((pt_cz*pt_cz)+(pt_cy*pt_cy)+(pt_cx*pt_cx));
					// Start and end coincide within tolerance: the centre is taken one radius
					// from the start, giving a full circle through it.
					if(reqTol < MACHINE_TOLERANCE)
					{	// Special case consecutive points on selected plane
						// Type 2 shifts the opposite way to other types.
						if(m_nType == 2) reqTol = -1.0;
						else reqTol = 1.0;
						// The shift axis follows the plane: a normal of exactly ±1 on Z shifts Y,
						// on X shifts Z, otherwise X. Example: radius 5, type 3, Z normal puts the
						// centre at start Y+5.
						portion = new CPlotLineTo3D(Start);
						if(Math.Abs(m_lfNormalZ) == 1.0) portion.m_lfY += (m_lfRadius * reqTol);
						else if(Math.Abs(m_lfNormalX) == 1.0) portion.m_lfZ += (m_lfRadius * reqTol);
						else portion.m_lfX += (m_lfRadius * reqTol);
					}
					else
					{	// Compute center here
						// Normalises the chord to a unit direction, then keeps half its length.
						// Example: chord length 6 gives half chord 3.
						scale = 1.0 / reqTol;
						pt_cx *= scale;
						pt_cy *= scale;
						pt_cz *= scale;
                        reqTol = 0.5 * reqTol;
						// When half the chord is longer than the radius plus tolerance, no centre
						// exists. The method returns before m_lfAngle and the centre fields are
						// updated.
						if(reqTol > m_lfRadius + MACHINE_TOLERANCE)
						{	// Just a line, no valid center because not a point on the arc
							arLines.Add(new CPlotLineTo3D(End));
							return;
						}
						// Normal crossed with the chord direction gives an in-plane perpendicular
						// to the chord; rz, ry and rx hold its X, Y and Z components.
						rz = m_lfNormalY * pt_cz - m_lfNormalZ * pt_cy;
						ry = m_lfNormalZ * pt_cx - m_lfNormalX * pt_cz;
						rx = m_lfNormalX * pt_cy - m_lfNormalY * pt_cx;
                        // Distance from the chord midpoint to the centre. Example: radius 5 and
                        // half chord 3 give 4. Abs keeps the root real when the half chord exceeds
                        // the radius by no more than the tolerance.
                        sp = Math.Sqrt(Math.Abs(m_lfRadius * m_lfRadius - reqTol * reqTol));
						// Type 2 places the centre on the other side of the chord from every other
						// type.
						if(m_nType == 2) ratio = -1.0;
						else ratio = 1.0;
						dist1 = ratio * sp;
						portion.m_lfX = Start.m_lfX + dist1 * rz + reqTol * pt_cx;
						portion.m_lfY = Start.m_lfY + dist1 * ry + reqTol * pt_cy;
						portion.m_lfZ = Start.m_lfZ + dist1 * rx + reqTol * pt_cz;
					}
				}
			}
			else
			{	// Incremental Center Format relative to end
				// End-relative format mirrors the start-relative branches, using End as the base
				// point and the rise applied in the opposite direction.
				if((m_nFlags & 64) != 0)
				{	// Format specified center coordinates are points not relative
					if(FlagU != 0) dx = End.m_lfX + m_lfCenterX;
					else dx = End.m_lfX;
					portion.m_lfX = dx;
					if(FlagV != 0) dz = End.m_lfY + m_lfCenterY;
					else dz = End.m_lfY;
					portion.m_lfY = dz;
					if(FlagW != 0) dy = End.m_lfZ + m_lfCenterZ;
					else dy = End.m_lfZ;
					portion.m_lfZ = dy;
					m_lfRadius = Math.Sqrt((portion.m_lfZ - End.m_lfZ)*(portion.m_lfZ - End.m_lfZ)
						                + (portion.m_lfY - End.m_lfY)*(portion.m_lfY - End.m_lfY)
										+ (portion.m_lfX - End.m_lfX)*(portion.m_lfX - End.m_lfX));
					if((m_bTestArcsNow) && ((m_nFlags & 131072)==0))
					{
						tmpCenter = new CPlotLineTo3D();
						tmpCenter.m_lfX = portion.m_lfX-m_lfNormalX*piercept;
						tmpCenter.m_lfY = portion.m_lfY-m_lfNormalY*piercept;
						tmpCenter.m_lfZ = portion.m_lfZ-m_lfNormalZ*piercept;
                        reqTol = Math.Sqrt((tmpCenter.m_lfZ - Start.m_lfZ)*(tmpCenter.m_lfZ - Start.m_lfZ)
                                        +(tmpCenter.m_lfY - Start.m_lfY)*(tmpCenter.m_lfY - Start.m_lfY)
                                        +(tmpCenter.m_lfX - Start.m_lfX)*(tmpCenter.m_lfX - Start.m_lfX));
						if(Math.Abs(m_lfRadius-reqTol) > m_lfArcTolerance)
						{
						}
						m_nFlags |= 131072;
					}
				}
				else
				{	// non formal center option
					pt_cx = Start.m_lfX;
					pt_cy = Start.m_lfY;
					pt_cz = Start.m_lfZ;
					if(Math.Abs(piercept) > MACHINE_TOLERANCE)
					{
						pt_cx += m_lfNormalX * piercept;
						pt_cy += m_lfNormalY * piercept;
						pt_cz += m_lfNormalZ * piercept;
					}
					pt_cx -= End.m_lfX;
					pt_cy -= End.m_lfY;
					pt_cz -= End.m_lfZ;
                    reqTol = Math.Sqrt(pt_cz * pt_cz + pt_cy * pt_cy + pt_cx * pt_cx);
					if(reqTol < MACHINE_TOLERANCE)
					{	// Special case consecutive points on selected plane
						if(m_nType == 2) reqTol = -1.0;
						else reqTol = 1.0;
						portion = new CPlotLineTo3D(End);
						if(Math.Abs(m_lfNormalZ) == 1.0) portion.m_lfY += (m_lfRadius * reqTol);
						else if(Math.Abs(m_lfNormalX) == 1.0) portion.m_lfZ += (m_lfRadius * reqTol);
						else portion.m_lfX += (m_lfRadius * reqTol);
					}
					else
					{	// Compute center here
						scale = 1.0 / reqTol;
						pt_cx *= scale;
						pt_cy *= scale;
						pt_cz *= scale;
                        reqTol = 0.5 * reqTol;
						if(reqTol > m_lfRadius + MACHINE_TOLERANCE)
						{	// Just a line, no valid center because not a point on the arc
							arLines.Add(new CPlotLineTo3D(End));
							return;
						}
						rz = m_lfNormalY * pt_cz - m_lfNormalZ * pt_cy;
						ry = m_lfNormalZ * pt_cx - m_lfNormalX * pt_cz;
						rx = m_lfNormalX * pt_cy - m_lfNormalY * pt_cx;
                        sp = Math.Sqrt(Math.Abs(m_lfRadius * m_lfRadius - reqTol * reqTol));
						// Signs are swapped relative to the start-based branch because here the
						// chord runs from end to start.
						if(m_nType == 2) ratio = 1.0;
						else ratio = -1.0;
						dist1 = ratio * sp;
						portion.m_lfX = End.m_lfX + dist1 * rz + reqTol * pt_cx;
						portion.m_lfY = End.m_lfY + dist1 * ry + reqTol * pt_cy;
						portion.m_lfZ = End.m_lfZ + dist1 * rx + reqTol * pt_cz;
					}
				}
			}

            // Step angle comes from the allowed chord sag s: acos(1 - s/r). Example: r=10 and
            // s=0.002 give about 0.02 rad. Capping s at r/32 bounds the step for small radii.
            double anglePartII = MACHINE_TOLERANCE;
            if (anglePartII > (m_lfRadius / 32.0)) anglePartII = m_lfRadius / 32.0;
            Double angleStep = Math.Acos(1.0 - (anglePartII / m_lfRadius));
            if (angleStep < MINIMUM_ARC_SEGMENT_ANGLE) angleStep = MINIMUM_ARC_SEGMENT_ANGLE;

            // Unit in-plane vector from the centre to the start, with its component along the
            // normal removed; a zero-length vector is left unscaled.
            dx = Start.m_lfX - portion.m_lfX;
            dy = Start.m_lfY - portion.m_lfY;
            dz = Start.m_lfZ - portion.m_lfZ;
            rz = m_lfNormalZ * dz + m_lfNormalY * dy + m_lfNormalX * dx;

            dx -= (m_lfNormalX * rz);
            dy -= (m_lfNormalY * rz);
            dz -= (m_lfNormalZ * rz);

            rt = Math.Sqrt(dz * dz + dy * dy + dx * dx);
            if (rt >= 1E-38)
            {
                rz = 1.0 / (rt);
                dx *= rz; dy *= rz; dz *= rz;
            }

            // (ra, rz, rt) is the normal crossed with that vector: the in-plane direction 90
            // degrees ahead, completing the basis used for every point.
            ra = m_lfNormalY * dz - m_lfNormalZ * dy;
            rz = m_lfNormalZ * dx - m_lfNormalX * dz;
            rt = m_lfNormalX * dy - m_lfNormalY * dx;

            // Unit in-plane vector from the centre to the end, built the same way.
            ex = End.m_lfX - portion.m_lfX;
            ey = End.m_lfY - portion.m_lfY;
            ez = End.m_lfZ - portion.m_lfZ;
            proj = m_lfNormalZ * ez + m_lfNormalY * ey + m_lfNormalX * ex;

            ex = ex - (m_lfNormalX * proj);
            ey = ey - (m_lfNormalY * proj);
            ez = ez - (m_lfNormalZ * proj);

            len = Math.Sqrt(ez * ez + ey * ey + ex * ex);
            if (len >= 1E-38)
            {
                proj = 1.0 / (len);
                ex *= proj; ey *= proj; ez *= proj;
            }

            // Signed sweep from start to end about the normal, in the range -π to π.
            angle = Math.Atan2(ez * rt + ey * rz + ex * ra, ez * dz + ey * dy + ex * dx);
            // Type 3 is forced positive and type 2 forced negative; a sweep of exactly zero
            // becomes a full turn of +2π or -2π. Other types keep the atan2 value.
            if (m_nType == 3 && angle <= 0.0)
            {
                do
                {
                    angle = angle + 2.0 * Math.PI;
                } while (angle <= 0.0);
            }

            if (m_nType == 2 && angle >= 0.0)
            {
                do
                {
                    angle = angle - 2.0 * Math.PI;
                } while (angle >= 0.0);
            }

            // A near-zero sweep whose start and end directions match in X and Y is taken as a full
            // circle of 2π.
            if((Math.Abs(angle) < MINIMUM_ARC_SEGMENT_ANGLE) && (Math.Abs(dx-ex) < MACHINE_TOLERANCE) && (Math.Abs(dy-ey) < MACHINE_TOLERANCE))
				angle = 2.0 * Math.PI;
			m_lfAngle = angle;
			m_lfCx = portion.m_lfX;
			m_lfCy = portion.m_lfY;
			m_lfCz = portion.m_lfZ;
            // Example: a half circle with a 0.02 rad step needs 158 steps; a full circle needs 315
            // and is clamped to 256, so its chords are longer than the sag rule asks for.
            steps = (uint)Math.Ceiling(Math.Abs(angle / angleStep));
			if(steps < 1) steps = 1;
			else if(steps > 256) steps = 256;
			// The step is recomputed so the steps divide the sweep evenly, and the rise is split
			// per step.
			df = 1.0 / steps;
			angleStep = angle * df;
			piercept *= df;
			angle = angleStep;
			// The feed defaults to this move's programmed speed, which was copied into Center.
			FeedRate = Center.m_lfSpeed;
			if(CentAccel.ApplyFlag)
			{
				// Between MinRadius and MaxRadius the feed scales with radius, and below MinRadius
				// it uses the MinRadius value. Example: MaxRadius 10, MaxFeedRate 400, r=2 give
				// 80, then the cap below lowers it to a programmed 50. With MaxRadius 0, neither
				// branch applies to a positive radius.
				if((m_lfRadius < CentAccel.MaxRadius) && (m_lfRadius >= CentAccel.MinRadius)) FeedRate = (CentAccel.MaxFeedRate * m_lfRadius) / CentAccel.MaxRadius;
				else if(m_lfRadius < CentAccel.MinRadius) FeedRate = (CentAccel.MinRadius * CentAccel.MaxFeedRate) / CentAccel.MaxRadius;
				if(FeedRate > Center.m_lfSpeed) FeedRate = Center.m_lfSpeed;
				LastLine = new CPlotLineTo3D(Start);
				// Points j=1 to steps-1 are centre + r(cos·d + sin·perpendicular) + j·rise along
				// the normal; the point at the full sweep is not appended. Each length is measured
				// from the previous point, the first from Start. A new copy is added each time so
				// list entries are not the scratch Center.
				for(j=1; j<steps; j++)
				{
					reqTol = Math.Cos(angle);
					sp = Math.Sin(angle);
					dist = j;
					Center.m_lfX = m_lfRadius*(sp*ra + reqTol*dx) + m_lfNormalX*dist*piercept + portion.m_lfX;
					Center.m_lfY = m_lfRadius*(sp*rz + reqTol*dy) + m_lfNormalY*dist*piercept + portion.m_lfY;
					Center.m_lfZ = m_lfRadius*(sp*rt + reqTol*dz) + m_lfNormalZ*dist*piercept + portion.m_lfZ;
					m_lfLength = Center.GetLength(LastLine);
					Center.m_lfSpeed = FeedRate;
					Center.m_lfRadius = m_lfRadius;
					Center.m_lfLength = m_lfLength;
					LastLine = new CPlotLineTo3D(Center);
					arLines.Add(LastLine);
					angle += angleStep;
				}
				// The move's speed is overwritten with the feed actually used.
				m_lfSpeed = FeedRate;
			}
			else
			{
				// Same point generation with no radius cap, so every point carries the programmed
				// speed.
				LastLine = new CPlotLineTo3D(Start);
				for(j=1; j<steps; j++)
				{
					reqTol = Math.Cos(angle);
					sp = Math.Sin(angle);
					dist = j;
					Center.m_lfX = m_lfRadius*(sp*ra + reqTol*dx) + m_lfNormalX*dist*piercept + portion.m_lfX;
					Center.m_lfY = m_lfRadius*(sp*rz + reqTol*dy) + m_lfNormalY*dist*piercept + portion.m_lfY;
					Center.m_lfZ = m_lfRadius*(sp*rt + reqTol*dz) + m_lfNormalZ*dist*piercept + portion.m_lfZ;
					m_lfLength = Center.GetLength(LastLine);
					Center.m_lfSpeed = FeedRate;
					Center.m_lfRadius = m_lfRadius;
					Center.m_lfLength = m_lfLength;
					LastLine = new CPlotLineTo3D(Center);
					arLines.Add(LastLine);
					angle += angleStep;
				}
				m_lfSpeed = FeedRate;
			}
		}

        /// <summary>
        /// Body is empty; calling it adds nothing to Lines.
        /// </summary>
        public void DrillCycleLines3D(CPlotLineTo3D Start, System.Collections.ArrayList Lines)
        {
        }
		
		public void CurveMoveToLines3D(System.Collections.ArrayList Lines)
		{
		}

		public void SetCurrentPosition(CPlotLineTo3D Line)
		{
		}

		/// <summary>
		/// Writes the type and tool as one trace line prefixed "[arMoves]".
		/// </summary>
		public void Trace()
		{
			System.Diagnostics.Trace.Write("[arMoves] ");
			System.Diagnostics.Trace.Write(string.Format("m_nType {0} ", m_nType));
			System.Diagnostics.Trace.Write(string.Format("m_nsTool {0} ", m_nsTool));
			System.Diagnostics.Trace.WriteLine("");
		}
	};
}
