namespace galtarex
{
	/// <summary>
	/// CDSAShapeHdr.nsShapeFlag of a shape with vertices; 0 is a move, 6 a set-zero and 5000 and
	/// up an M-code.
	/// </summary>
	public enum shapeflag_status
	{
		CUT_NORMAL = 1,
		CUT_OPEN = 2
	}

	public class CMachine
	{
		/// <summary>
		/// The M-code whose register value CDSAShape stores doubled plus one; its number is chosen
		/// here.
		/// </summary>
		public enum MCodeType
		{
			SETA_HEIGHT_MCODE = 50
		}
	}
}
