/*
 * Holds one tool slot's position, bit index, bit depth and description. The description always
 * reads back cut or padded to exactly 15 characters, the width ToolInfo uses for tool records.
 */
namespace quadetix
{
    public class Tool
    {
        private int m_nToolPosition;
        private int m_nBitIndex;
        private int m_nBitDepth;
        private string m_strDescription;

        public Tool()
        {
        }

        public int ToolPosition
        {
            get
            {
                return this.m_nToolPosition;
            }
            set
            {
                this.m_nToolPosition = value;
            }
        }

        public int BitIndex
        {
            get
            {
                return this.m_nBitIndex;
            }
            set
            {
                this.m_nBitIndex = value;
            }
        }

        public int BitDepth
        {
            get
            {
                return this.m_nBitDepth;
            }
            set
            {
                this.m_nBitDepth = value;
            }
        }

        public string Description
        {
            set
            {
                m_strDescription = value;
            }
            get
            {
                // The field starts null, so reading Description before it is set throws
                // NullReferenceException.
                string strTmp = this.m_strDescription;
                if (strTmp.Length > 15)
                {
                    strTmp = this.m_strDescription.Substring(0, 15);
                }

                return strTmp.PadRight(15, ' ');
            }
        }

    }
}
