using System;
using System.Xml;
namespace TABLEPERSONALITY
{
    // Not written yet: its issue is open.
    public partial class TablePersonality
    {
        public void ParseNode(XmlNode node)
        {
            throw new NotImplementedException();
        }

        public void WriteXML(string strFilename)
        {
            throw new NotImplementedException();
        }
    }
}
