namespace synetec
{
	/// <summary>
	/// Reads an NC file into moves. Not written yet: its issue is open.
	/// </summary>
	public class CNC
	{
	}
}
