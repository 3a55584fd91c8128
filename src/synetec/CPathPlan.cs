/*
 * Plain data record for one path point: spindle RPM, linear speed, X/Y/Z position and a centre
 * point, with each public field also reachable through a property that reads and writes the same
 * storage.
 */
namespace synetec
{
	public class CPathPlan
	{
		public short m_nsRPM;				// Revolution per minu
		public double m_lfSpeed;				// Linear speed control
		public double m_lfX;					// Position axis
		public double m_lfY;					// Position axis
		public double m_lfZ;					// Position axis
		public double m_lfCenterX;
		public double m_lfCenterY;
		public double m_lfCenterZ;

		/// <summary>
		/// All fields start at zero; the constructor sets nothing.
		/// </summary>
		public CPathPlan()
		{
		}
		public short RPM
		{
			get { return m_nsRPM; }
			set { m_nsRPM = value; }
		}
		public double lfSpeed
		{
			get { return m_lfSpeed; }
			set { m_lfSpeed = value; }
		}
		public double lfX
		{
			get { return m_lfX; }
			set { m_lfX = value; }
		}
		public double lfY
		{
			get { return m_lfY; }
			set { m_lfY = value; }
		}
		public double lfZ
		{
			get { return m_lfZ; }
			set { m_lfZ = value; }
		}
		public double lfCenterX
		{
			get { return m_lfCenterX; }
			set { m_lfCenterX = value; }
		}
		public double lfCenterY
		{
			get { return m_lfCenterY; }
			set { m_lfCenterY = value; }
		}
		public double lfCenterZ
		{
			get { return m_lfCenterZ; }
			set { m_lfCenterZ = value; }
		}
	};
}
