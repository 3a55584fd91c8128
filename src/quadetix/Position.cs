/*
 * Plain record of a tool type, a spare field and X/Y offsets.
 */
namespace quadetix
{
	public class Position
	{
        public int nToolType;
        public int nSpare;
        public int nXOffset;
        public int nYOffset;
	}	
	
}
