using System;
using TABLEPERSONALITY;

namespace garnobex
{
	/// <summary>
	/// A serial port opened, set up, written and read through the kernel32 calls that Module1
	/// declares. Not written yet: its issue is open.
	/// </summary>
	public class Rs232
	{
		public void Open(int nPort, int nBaudRate, int nDataBits, DataParity eParity, DataStopBit eStopBit, int nBufferSize)
		{
			throw new NotImplementedException();
		}

		public void Close()
		{
		}

		public void Write(string Buffer)
		{
			throw new NotImplementedException();
		}

		public void Write(byte[] Buffer)
		{
			throw new NotImplementedException();
		}
	}
}
