/*
 * Holds the settings for limiting arc feed rate by radius: an apply flag, a radius range, feed
 * rates and a linear acceleration, each kept in a field behind a plain property. The constructor
 * sets defaults and then loads stored values through solnoro.CAXYZReg under the given application
 * name. WriteCentAccelToRegistry saves them under the same keys. FeedRate has no registry key, so
 * it is neither loaded nor saved.
 */
using System;

namespace galtarex
{
	public partial class CCentAccel
	{
		solnoro.CAXYZReg	m_Registry;
		double m_dMaxRadius;
		double m_dMaxFeedRate;
		double m_dMinRadius;
		double m_dMinFeedRate;
		bool m_bApplyFlag;
		double m_dFeedRate;
		double m_dLinearAcceleration;

		/// <summary>
		/// Defaults must be assigned before the registry read, because each current value is passed
		/// as the fallback for its key.
		/// </summary>
		public CCentAccel(string strApplicationName)
		{
			//registry stuff
			m_Registry = new solnoro.CAXYZReg();
			m_dMaxRadius = 0;
			m_dMaxFeedRate = 400;
			m_dMinRadius = 0;
			m_dMinFeedRate = 20;
			m_dLinearAcceleration = 10;
			m_dFeedRate = 50;
			m_bApplyFlag = false;
			
			ReadCentAccelFromRegistry(strApplicationName);
		}

		public double MaxRadius
		{
			get { return m_dMaxRadius; }
			set { m_dMaxRadius = value; }
		}
		public double MaxFeedRate
		{
			get { return m_dMaxFeedRate; }
			set { m_dMaxFeedRate = value; }
		}
		public double MinRadius
		{
			get { return m_dMinRadius; }
			set { m_dMinRadius = value; }
		}
		public double MinFeedRate
		{
			get { return m_dMinFeedRate; }
			set { m_dMinFeedRate = value; }
		}
		public bool ApplyFlag
		{
			get { return m_bApplyFlag; }
			set { m_bApplyFlag = value;}
		}
		public double LinearAcceleration
		{
			get { return m_dLinearAcceleration; }
			set{m_dLinearAcceleration = value;}
		}
		public double FeedRate
		{
			get { return m_dFeedRate; }
			set{m_dFeedRate = value;}
		}
        /// <summary>
        /// An absent key yields the formatted current value, so the field keeps what it held;
        /// numbers pass through three-decimal text, so a default of 400 is read as "400.000".
        /// </summary>
        public void ReadCentAccelFromRegistry(string strApplicationName)
		{
			MaxRadius = ToDouble(m_Registry.ReadRegistry(strApplicationName, "CCentAccelMaxRadius", string.Format("{0:0.000}", MaxRadius)));
			MaxFeedRate = ToDouble(m_Registry.ReadRegistry(strApplicationName, "CCentAccelMaxFeedRate", string.Format("{0:0.000}", MaxFeedRate)));
			MinRadius = ToDouble(m_Registry.ReadRegistry(strApplicationName, "CCentAccelMinRadius", string.Format("{0:0.000}", MinRadius)));
			MinFeedRate = ToDouble(m_Registry.ReadRegistry(strApplicationName, "CCentAccelMinFeedRate", string.Format("{0:0.000}", MinFeedRate)));
			// The flag is kept as Boolean text from string.Format and parsed back with
			// Convert.ToBoolean.
			ApplyFlag = Convert.ToBoolean(m_Registry.ReadRegistry(strApplicationName, "CCentAccelApplyFlag", string.Format("{0}", ApplyFlag)));
			LinearAcceleration = ToDouble(m_Registry.ReadRegistry(strApplicationName, "CCentAccelLinearAcceleration", string.Format("{0:0.000}", LinearAcceleration)));
		}
		/// <summary>
		/// Keys are written in a different order than they are read, but the names match, so order
		/// has no effect; values finer than 0.001 are rounded on save.
		/// </summary>
		public void WriteCentAccelToRegistry(string strApplicationName)
		{
			m_Registry.WriteRegistry(strApplicationName, "CCentAccelMaxRadius", string.Format("{0:0.000}", MaxRadius));
			m_Registry.WriteRegistry(strApplicationName, "CCentAccelMinFeedRate", string.Format("{0:0.000}", MinFeedRate));
			m_Registry.WriteRegistry(strApplicationName, "CCentAccelMinRadius", string.Format("{0:0.000}", MinRadius));
			m_Registry.WriteRegistry(strApplicationName, "CCentAccelMaxFeedRate", string.Format("{0:0.000}", MaxFeedRate));
			m_Registry.WriteRegistry(strApplicationName, "CCentAccelApplyFlag", string.Format("{0}", ApplyFlag));
			m_Registry.WriteRegistry(strApplicationName, "CCentAccelLinearAcceleration", string.Format("{0:0.000}", LinearAcceleration));
		}
	};
}
