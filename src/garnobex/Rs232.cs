using System;
using System.IO;
using System.Text;
using TABLEPERSONALITY;

namespace garnobex
{
	/// <summary>
	/// A serial port opened, set up, written and read through the kernel32 calls that Module1
	/// declares. Its settings are the fields of TABLEPERSONALITY.PortSettings; miTimeout bounds
	/// each read.
	/// </summary>
	public unsafe class Rs232
	{
		private static readonly void* INVALID_HANDLE_VALUE = (void*)-1;
		protected PortSettings m_Settings = new PortSettings();
		private void* m_hPort = INVALID_HANDLE_VALUE;

		/// <summary>
		/// Opens COMn and sets it up; a port that cannot open throws with the system's message.
		/// </summary>
		public void Open(int nPort, int nBaudRate, int nDataBits, DataParity eParity, DataStopBit eStopBit, int nBufferSize)
		{
			m_Settings.miPort = nPort;
			m_Settings.miBaudRate = nBaudRate;
			m_Settings.miDataBit = nDataBits;
			m_Settings.meParity = eParity;
			m_Settings.meStopBit = eStopBit;
			m_Settings.miBufferSize = nBufferSize;
			m_Settings.mabtRxBuf = new byte[nBufferSize];
			fixed (byte* pName = ToBytes("COM" + nPort + "\0"))
			{
				// GENERIC_READ | GENERIC_WRITE, no sharing, OPEN_EXISTING.
				m_hPort = Module1.CreateFile((sbyte*)pName, 0xC0000000, 0, null, 3, 0, null);
			}
			if (m_hPort == INVALID_HANDLE_VALUE)
				ThrowLastError();

			_DCB dcb = new _DCB();
			_COMMTIMEOUTS timeouts = new _COMMTIMEOUTS();
			// Reads return as soon as any byte is there, or empty after miTimeout ms.
			timeouts.ReadIntervalTimeout = uint.MaxValue;
			timeouts.ReadTotalTimeoutMultiplier = uint.MaxValue;
			timeouts.ReadTotalTimeoutConstant = (uint)m_Settings.miTimeout;
			string strDef = string.Format("baud={0} parity={1} data={2} stop={3}", nBaudRate, "NOEMS"[(int)eParity], nDataBits, (int)eStopBit);
			fixed (byte* pDef = ToBytes(strDef + "\0"))
			{
				if (Module1.SetupComm(m_hPort, (uint)nBufferSize, (uint)nBufferSize) == 0
					|| Module1.GetCommState(m_hPort, &dcb) == 0
					|| Module1.BuildCommDCB((sbyte*)pDef, &dcb) == 0
					|| Module1.SetCommState(m_hPort, &dcb) == 0
					|| Module1.SetCommTimeouts(m_hPort, &timeouts) == 0
					|| Module1.PurgeComm(m_hPort, (uint)(PurgeBuffers.RXClear | PurgeBuffers.TxClear)) == 0)
				{
					ThrowLastError();
				}
			}
		}

		public void Close()
		{
			if (m_hPort != INVALID_HANDLE_VALUE)
			{
				Module1.CloseHandle(m_hPort);
				m_hPort = INVALID_HANDLE_VALUE;
			}
		}

		public void Write(string Buffer)
		{
			Write(ToBytes(Buffer));
		}

		public void Write(byte[] Buffer)
		{
			uint nWritten = 0;
			fixed (byte* pBuffer = Buffer)
			{
				if (Module1.WriteFile(m_hPort, pBuffer, (uint)Buffer.Length, &nWritten, null) == 0 || nWritten != Buffer.Length)
					ThrowLastError();
			}
		}

		/// <summary>
		/// What arrived within the port's timeout, one char a byte; "" when nothing came.
		/// </summary>
		public string Read()
		{
			uint nRead = 0;
			fixed (byte* pBuffer = m_Settings.mabtRxBuf)
			{
				if (Module1.ReadFile(m_hPort, pBuffer, (uint)m_Settings.mabtRxBuf.Length, &nRead, null) == 0)
					ThrowLastError();
			}
			StringBuilder strb = new StringBuilder((int)nRead);
			for (int i = 0; i < nRead; i++)
				strb.Append((char)m_Settings.mabtRxBuf[i]);
			return strb.ToString();
		}

		/// <summary>
		/// Each char cut to its low byte.
		/// </summary>
		protected static byte[] ToBytes(string strValue)
		{
			byte[] array = new byte[strValue.Length];
			for (int i = 0; i < strValue.Length; i++)
				array[i] = (byte)strValue[i];
			return array;
		}

		private void ThrowLastError()
		{
			uint nError = Module1.GetLastError();
			sbyte* pMessage = stackalloc sbyte[256];
			// FORMAT_MESSAGE_FROM_SYSTEM | FORMAT_MESSAGE_IGNORE_INSERTS
			Module1.FormatMessage(0x1000 | 0x200, null, nError, 0, pMessage, 256, null);
			Close();
			throw new IOException(string.Format("COM{0}: {1}", m_Settings.miPort, new string(pMessage)));
		}
	}
}
