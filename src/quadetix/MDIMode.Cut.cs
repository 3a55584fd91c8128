using System;
using System.Collections.Specialized;

namespace quadetix
{
    // Members whose issues are open stand as throws so that the rest builds.
    public partial class MDIMode
    {
        public string GetFilename()
        {
            throw new NotImplementedException();
        }

        public void AutoStartCut(string strAMCFile, StringCollection arGCode, int nPort)
        {
            throw new NotImplementedException();
        }

        public void AutoStartDNCCut(string strAMCFile, StringCollection arGCode, int nPort)
        {
            throw new NotImplementedException();
        }

        public int DNC_SendCode(string strGCode)
        {
            throw new NotImplementedException();
        }

        public void MDIAbortTransmission()
        {
            throw new NotImplementedException();
        }
    }
}
