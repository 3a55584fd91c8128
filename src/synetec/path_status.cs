namespace synetec
{
	/// <summary>
	/// CPlotMoveTo3D.m_nType and CPlotLineTo3D.m_nType: the motion types 1 to 3 are the numbers
	/// CPlotMoveTo3D compares against; the rest are commands with no motion of their own.
	/// </summary>
	public enum path_status
	{
		PATH_MOVE = 0,
		PATH_LINE = 1,
		PATH_CW_ARC = 2,
		PATH_CCW_ARC = 3,
		PATH_MCODE = 4,
		PATH_SETZERO = 5
	}
}
