/*
 * Exposes a machine's stored parameters as typed properties and exchanges framed serial commands
 * with it to read and write them. The properties are thin views over the PRITATRAParam tree: the
 * Read methods fill its sections from AMCCommand replies, the setters edit it, and
 * WriteMachineParam and WriteToolInfo send it back as strings. Outgoing binary frames are built by
 * WriteAMCBinCommand as SOH, command, ETX, payload, ETB, two hex checksum characters and EOT. DNC
 * frames first get an inner length/key/index header and a CRC from FCRCBlock, then are wrapped the
 * same way. CheckMachineConnection, ReadMachineParam(int) and UpdateOSFlash open the port with
 * OpenAMC and close it again, also when they catch an exception.
 */
using Microsoft.VisualC;
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using quadetix;
using solnoro;
using TABLEPERSONALITY;
namespace garnobex
{
	public partial class Rs232_AMC : Rs232
	{
		/// <summary>
		/// Framing control characters set by the constructor; WriteAMCBinCommand uses m_soh, m_etx,
		/// m_etb and m_eot to delimit every binary frame.
		/// </summary>
		private char m_soh;
		private char m_stx;
		private char m_etx;
		private char m_eot;
		private char m_etb;
		/// <summary>
		/// Tool position selected through the nToolPosition setter; nToolType and the offset
		/// accessors read and write through it, so they throw NullReferenceException until a
		/// position has been selected.
		/// </summary>
		private Position m_nToolPosition;
		private string[] m_NCFiles;
		private int m_nSelectedNCFileIndex;
		private bool m_bCancel;
		/// <summary>
		/// Set to -1 by the constructor and overwritten by SetDNCOnICut(int) with the port it is
		/// given.
		/// </summary>
		private int m_nPort;
		/// <summary>
		/// WriteDNCLog writes only while this is true; the constructor sets it to false.
		/// </summary>
		private bool WriteDNCLogEnable;
		/// <summary>
		/// Holds every section that the Read methods fill and the properties below expose; it is
		/// created once in the constructor and shared by all members.
		/// </summary>
		public MachineParameters PRITATRAParam;
		/// <summary>
		/// Lookup table of 256 entries indexed by a byte value, filled once by the static
		/// constructor and read by FCRCBlock.
		/// </summary>
		public static ushort[] crc_table;
		public string MachineName
		{
			get
			{
				return this.PRITATRAParam.machineinfo.machinename.strMachineName;
			}
			set
			{
				this.PRITATRAParam.machineinfo.machinename.strMachineName = value;
			}
		}
		public string OSVersion
		{
			get
			{
				return this.PRITATRAParam.osversioninfo.Value;
			}
		}
		public double TheOSVersionNumber
		{
			get
			{
				return this.PRITATRAParam.osversioninfo.TheOSVersionNumber;
			}
		}
		public bool IsMachineHasOS
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.PRITATRAParam.osversioninfo.IsMachineHasOS;
			}
		}
		public uint uFlashID
		{
			get
			{
				return this.PRITATRAParam.flashinfo.uID;
			}
			set
			{
				this.PRITATRAParam.flashinfo.uID = value;
			}
		}
		public uint uTimeOn
		{
			get
			{
				return this.PRITATRAParam.flashinfo.uTimeOn;
			}
		}
		public uint uAMCVer
		{
			get
			{
				return this.PRITATRAParam.flashinfo.uAMCVer;
			}
		}
		public uint uDSAVer
		{
			get
			{
				return this.PRITATRAParam.flashinfo.uDSAVer;
			}
		}
		public uint IsMachineConnected
		{
			get
			{
				// Turns the parsed bool into 1 or 0, so callers test it with != 0, as
				// CheckMachineConnection does.
				return this.PRITATRAParam.flashinfo.IsMachineConnected ? 1u : 0u;
			}
		}
		public int nDriver
		{
			get
			{
				return this.PRITATRAParam.machineinfo.unitsandresolution.nDriverType;
			}
			set
			{
				this.PRITATRAParam.machineinfo.unitsandresolution.nDriverType = value;
			}
		}
		public int nUnits
		{
			get
			{
				return this.PRITATRAParam.machineinfo.unitsandresolution.nUnits;
			}
			set
			{
				this.PRITATRAParam.machineinfo.unitsandresolution.nUnits = value;
				// Changing units also calls UpdateMachineParameters, which none of the other
				// setters here do.
				this.PRITATRAParam.machineinfo.UpdateMachineParameters();
			}
		}
		public int nXCalib
		{
			get
			{
				return this.PRITATRAParam.machineinfo.calibration.nx;
			}
		}
		public int nYCalib
		{
			get
			{
				return this.PRITATRAParam.machineinfo.calibration.ny;
			}
		}
		public int nZCalib
		{
			get
			{
				return this.PRITATRAParam.machineinfo.calibration.nz;
			}
		}
		public int nXSize
		{
			get
			{
				return this.PRITATRAParam.machineinfo.tablesize.nx;
			}
		}
		public int nYSize
		{
			get
			{
				return this.PRITATRAParam.machineinfo.tablesize.ny;
			}
		}
		public int nZSize
		{
			get
			{
				return this.PRITATRAParam.machineinfo.tablesize.nz;
			}
		}
		public int nXOrigin
		{
			get
			{
				return this.PRITATRAParam.machineinfo.origin.nx;
			}
		}
		public int nYOrigin
		{
			get
			{
				return this.PRITATRAParam.machineinfo.origin.ny;
			}
		}
		public int nLinearAccel
		{
			get
			{
				return this.PRITATRAParam.machineinfo.accelfactor.nLinear;
			}
		}
		public int nCentripetalAccel
		{
			get
			{
				return this.PRITATRAParam.machineinfo.accelfactor.nCentripetal;
			}
		}
		public int nMinLineLength
		{
			get
			{
				return this.PRITATRAParam.machineinfo.unitsandresolution.nMinLength;
			}
		}
		public int nArcError
		{
			get
			{
				return this.PRITATRAParam.machineinfo.unitsandresolution.nArcError;
			}
		}
		public int nCornerPause
		{
			get
			{
				return this.PRITATRAParam.machineinfo.pause.nCorner;
			}
		}
		public int nStartPause
		{
			get
			{
				return this.PRITATRAParam.machineinfo.pause.nStart;
			}
		}
		public int nIntRate
		{
			get
			{
				return this.PRITATRAParam.machineinfo.speed.nIntRate;
			}
		}
		public int nVSpeed
		{
			get
			{
				return this.PRITATRAParam.machineinfo.speed.nVSpeed;
			}
		}
		public int nTravelRate
		{
			get
			{
				return this.PRITATRAParam.machineinfo.travelrate.nTravelRate;
			}
		}
		public double dUnits
		{
			get
			{
				return this.PRITATRAParam.machineinfo.dUnits;
			}
			set
			{
				this.PRITATRAParam.machineinfo.dUnits = value;
			}
		}
		public double dXCalib
		{
			get
			{
				return this.PRITATRAParam.machineinfo.dXCalib;
			}
			set
			{
				this.PRITATRAParam.machineinfo.dXCalib = value;
			}
		}
		public double dYCalib
		{
			get
			{
				return this.PRITATRAParam.machineinfo.dYCalib;
			}
			set
			{
				this.PRITATRAParam.machineinfo.dYCalib = value;
			}
		}
		public double dZCalib
		{
			get
			{
				return this.PRITATRAParam.machineinfo.dZCalib;
			}
			set
			{
				this.PRITATRAParam.machineinfo.dZCalib = value;
			}
		}
		public double dXSize
		{
			get
			{
				return this.PRITATRAParam.machineinfo.dXSize;
			}
			set
			{
				this.PRITATRAParam.machineinfo.dXSize = value;
			}
		}
		public double dYSize
		{
			get
			{
				return this.PRITATRAParam.machineinfo.dYSize;
			}
			set
			{
				this.PRITATRAParam.machineinfo.dYSize = value;
			}
		}
		public double dZSize
		{
			get
			{
				return this.PRITATRAParam.machineinfo.dZSize;
			}
			set
			{
				this.PRITATRAParam.machineinfo.dZSize = value;
			}
		}
		public double dXOrigin
		{
			get
			{
				return this.PRITATRAParam.machineinfo.dXOrigin;
			}
			set
			{
				this.PRITATRAParam.machineinfo.dXOrigin = value;
			}
		}
		public double dYOrigin
		{
			get
			{
				return this.PRITATRAParam.machineinfo.dYOrigin;
			}
			set
			{
				this.PRITATRAParam.machineinfo.dYOrigin = value;
			}
		}
		public double dLinearAccel
		{
			get
			{
				return this.PRITATRAParam.machineinfo.dLinearAccel;
			}
			set
			{
				this.PRITATRAParam.machineinfo.dLinearAccel = value;
			}
		}
		public double dCentripetalAccel
		{
			get
			{
				return this.PRITATRAParam.machineinfo.dCentripetalAccel;
			}
			set
			{
				this.PRITATRAParam.machineinfo.dCentripetalAccel = value;
			}
		}
		public double dMinLineLength
		{
			get
			{
				return this.PRITATRAParam.machineinfo.dMinLength;
			}
			set
			{
				this.PRITATRAParam.machineinfo.dMinLength = value;
			}
		}
		public double dArcError
		{
			get
			{
				return this.PRITATRAParam.machineinfo.dArcError;
			}
			set
			{
				this.PRITATRAParam.machineinfo.dArcError = value;
			}
		}
		public double dCornerPause
		{
			get
			{
				return this.PRITATRAParam.machineinfo.dCornerPause;
			}
			set
			{
				this.PRITATRAParam.machineinfo.dCornerPause = value;
			}
		}
		public double dStartPause
		{
			get
			{
				return this.PRITATRAParam.machineinfo.dStartPause;
			}
			set
			{
				this.PRITATRAParam.machineinfo.dStartPause = value;
			}
		}
		public double dFeedRate
		{
			get
			{
				return this.PRITATRAParam.machineinfo.dFeedRate;
			}
			set
			{
				this.PRITATRAParam.machineinfo.dFeedRate = value;
			}
		}
		public double dTravelRate
		{
			get
			{
				return this.PRITATRAParam.machineinfo.dTravelRate;
			}
			set
			{
				this.PRITATRAParam.machineinfo.dTravelRate = value;
			}
		}
		public double dPlungeRate
		{
			get
			{
				return this.PRITATRAParam.machineinfo.dVSpeed;
			}
			set
			{
				this.PRITATRAParam.machineinfo.dVSpeed = value;
			}
		}
		public int nToolPosition
		{
			set
			{
				// The cast uses as, so an entry of another type leaves m_nToolPosition null.
				// Because the element is a reference, later writes through nToolType and the
				// offsets change the entry held in arrayPosition itself.
				this.m_nToolPosition = (this.PRITATRAParam.machineinfo.positionsettings.arrayPosition[value] as Position);
			}
		}
		public int nToolType
		{
			get
			{
				return this.m_nToolPosition.nToolType;
			}
			set
			{
				this.m_nToolPosition.nToolType = value;
			}
		}
		public int nPosXOffSet
		{
			get
			{
				return this.m_nToolPosition.nXOffset;
			}
			set
			{
				this.m_nToolPosition.nXOffset = value;
			}
		}
		public int nPosYOffSet
		{
			get
			{
				return this.m_nToolPosition.nYOffset;
			}
			set
			{
				this.m_nToolPosition.nYOffset = value;
			}
		}
		public double dPosXOffSet
		{
			get
			{
				// Converts stored counts to length by dividing by the calibration; 500 counts with
				// dXCalib 1000 gives 0.5.
				return (double)this.nPosXOffSet / this.dXCalib;
			}
		}
		public double dPosYOffSet
		{
			get
			{
				return (double)this.nPosYOffSet / this.dYCalib;
			}
		}
		/// <summary>
		/// Calibration is divided by the unit scale, while the size, origin, rate and acceleration
		/// getters below multiply by it.
		/// </summary>
		public double GetXCalib(double dUnitScale)
		{
			return this.PRITATRAParam.machineinfo.dXCalib / dUnitScale;
		}
		public double GetYCalib(double dUnitScale)
		{
			return this.PRITATRAParam.machineinfo.dYCalib / dUnitScale;
		}
		public double GetZCalib(double dUnitScale)
		{
			return this.PRITATRAParam.machineinfo.dZCalib / dUnitScale;
		}
		public double GetXSize(double dUnitScale)
		{
			return this.PRITATRAParam.machineinfo.dXSize * dUnitScale;
		}
		public double GetYSize(double dUnitScale)
		{
			return this.PRITATRAParam.machineinfo.dYSize * dUnitScale;
		}
		public double GetZSize(double dUnitScale)
		{
			return this.PRITATRAParam.machineinfo.dZSize * dUnitScale;
		}
		public double GetXOrigin(double dUnitScale)
		{
			return this.PRITATRAParam.machineinfo.dXOrigin * dUnitScale;
		}
		public double GetYOrigin(double dUnitScale)
		{
			return this.PRITATRAParam.machineinfo.dYOrigin * dUnitScale;
		}
		public double GetLinearAccel(double dUnitScale)
		{
			return this.PRITATRAParam.machineinfo.dLinearAccel * dUnitScale;
		}
		public double GetCentripetalAccel(double dUnitScale)
		{
			return this.PRITATRAParam.machineinfo.dCentripetalAccel * dUnitScale;
		}
		public double GetMinLineLength(double dUnitScale)
		{
			return this.PRITATRAParam.machineinfo.dMinLength * dUnitScale;
		}
		public double GetArcError(double dUnitScale)
		{
			return this.PRITATRAParam.machineinfo.dArcError * dUnitScale;
		}
		public double GetCornerPause(double dUnitScale)
		{
			return this.PRITATRAParam.machineinfo.dCornerPause;
		}
		public double GetStartPause(double dUnitScale)
		{
			return this.PRITATRAParam.machineinfo.dStartPause;
		}
		public double GetFeedRate(double dUnitScale)
		{
			return this.PRITATRAParam.machineinfo.dFeedRate * dUnitScale;
		}
		public double GetTravelRate(double dUnitScale)
		{
			return this.PRITATRAParam.machineinfo.dTravelRate * dUnitScale;
		}
		public double GetPlungeRate(double dUnitScale)
		{
			return this.PRITATRAParam.machineinfo.dVSpeed * dUnitScale;
		}
		public double GetPosXOffSet(double dUnitScale)
		{
			return (double)this.nPosXOffSet / this.dXCalib * dUnitScale;
		}
		public double GetPosYOffSet(double dUnitScale)
		{
			return (double)this.nPosYOffSet / this.dYCalib * dUnitScale;
		}
		public void SetPosXOffSet(double dValue, double dUnitScale)
		{
			// Reverses GetPosXOffSet and truncates toward zero: value 0.4999, scale 1 and
			// calibration 1000 give 499.9, stored as 499.
			this.nPosXOffSet = (int)(this.dXCalib * (dValue / dUnitScale));
		}
		public void SetPosYOffSet(double dValue, double dUnitScale)
		{
			this.nPosYOffSet = (int)(this.dYCalib * (dValue / dUnitScale));
		}
		public bool IsMultipleTools
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.PRITATRAParam.toolinfo.IsMultipleTools;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.PRITATRAParam.toolinfo.IsMultipleTools = value;
			}
		}
		public int GetToolPosition(int nIndex)
		{
			return this.PRITATRAParam.toolinfo.GetToolPosition(nIndex);
		}
		public void SetToolPosition(int nToolPosition, int nIndex)
		{
			this.PRITATRAParam.toolinfo.SetToolPosition(nToolPosition, nIndex);
		}
		public int GetBitIndex(int nIndex)
		{
			return this.PRITATRAParam.toolinfo.GetBitIndex(nIndex);
		}
		public void SetBitIndex(int nBitIndex, int nIndex)
		{
			this.PRITATRAParam.toolinfo.SetBitIndex(nBitIndex, nIndex);
		}
		public string GetToolDescription(int nIndex)
		{
			return this.PRITATRAParam.toolinfo.GetToolDescription(nIndex);
		}
		public void SetToolDescription(string strDescription, int nIndex)
		{
			this.PRITATRAParam.toolinfo.SetToolDescription(strDescription, nIndex);
		}
		public double GetToolBitDepth(int nIndex, double dZCalib, double dUnitScale)
		{
			return this.PRITATRAParam.toolinfo.GetToolBitDepth(nIndex, dZCalib, dUnitScale);
		}
		public void SetToolBitDepth(double dBitDepth, int nIndex, double dZCalib, double dUnitScale)
		{
			this.PRITATRAParam.toolinfo.SetToolBitDepth(dBitDepth, nIndex, dZCalib, dUnitScale);
		}
		public int nMemAvailable
		{
			get
			{
				return this.PRITATRAParam.meminfo.nMemAvailable;
			}
		}
		public int nBlockNumber
		{
			get
			{
				return this.PRITATRAParam.meminfo.nBlockNumber;
			}
		}
		public double dMemAvailable
		{
			get
			{
				// Scales the raw count by a fixed factor of one over 460, so 4600 gives 10.0.
				return (double)this.nMemAvailable * 0.002173913043478261;
			}
		}
		public bool bFileExist
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				// Only a positive size counts, so a file that reports size 0 is treated as absent
				// by IsFileExist.
				return this.PRITATRAParam.fileinfo.nFileSize > 0L;
			}
		}
		public Rs232_AMC()
		{
			// -1 marks that no port has been recorded yet.
			this.m_nPort = -1;
			this.m_soh = '\u0001';
			this.m_stx = '\u0002';
			this.m_etx = '\u0003';
			this.m_eot = '\u0004';
			this.m_etb = '\u0017';
			this.PRITATRAParam = new MachineParameters();
			this.m_NCFiles = new string[0];
			this.WriteDNCLogEnable = false;
		}
		public void OpenAMC(int miPort)
		{
			this.Close();
			// Closes first so the port can be reopened. The settings are 19200 baud, 8 data bits,
			// no parity and one stop bit.
			this.Open(miPort, 19200, 8, DataParity.Parity_None, DataStopBit.StopBit_1, 4096);
		}
		public void Write(string Buffer)
		{
			base.Write(Buffer);
		}
		public void Write(byte[] Buffer)
		{
			base.Write(Buffer);
		}
		public byte GetChecksum(byte[] Buffer, int nBytes)
		{
			// The sum wraps modulo 256 through the byte cast: 0xF0 + 0x20 = 0x110 becomes 0x10. If
			// nBytes is 0 or less, the result is 0.
			byte b = 0;
			int num = 0;
			if (0 < nBytes)
			{
				do
				{
					b = (byte)(Buffer[num] + b);
					num++;
				}
				while (num < nBytes);
			}
			return b;
		}
		public byte GetChecksum(string Buffer)
		{
			byte b = 0;
			int num = 0;
			if (0 < Buffer.Length)
			{
				do
				{
					// Each char code is added as an int and cast back to byte, so only the low 8
					// bits of the running sum survive. An empty string returns 0.
					b = (byte)(Buffer[num] + b);
					num++;
				}
				while (num < Buffer.Length);
			}
			return b;
		}
		public short FCRCBlock(byte[] pb, int cnt)
		{
			// The register starts as -1, all 16 bits set. With cnt of 0 or less, the caller gets
			// -1 back unchanged.
			short num = -1;
			Trace.WriteLine("CRC Operation");
			int num2 = 0;
			if (0 < cnt)
			{
				do
				{
					// The low register byte is XORed with the data byte to index the table, and
					// the register's high byte is shifted down and XORed in. The mask removes the
					// sign extension of the arithmetic shift: with the starting value -1 and a
					// first byte 0x00, the index is 0x00 ^ 0xFF = 255 and the shifted part is 255.
					num = (short)((short)Rs232_AMC.crc_table[pb[num2] ^ (num & 255)] ^ ((num >> 8) & 255));
					num2++;
				}
				while (num2 < cnt);
			}
			// Returns the raw register; WriteDNCBinCommand complements it before storing.
			return num;
		}
		public byte CharToHex([MarshalAs(UnmanagedType.U2)] char ch)
		{
			// The byte cast wraps, so the additions act as subtractions: '0' (48) + 208 = 256
			// becomes 0. 'A' (65) + 201 = 266 becomes 10, and 'a' (97) + 169 = 266 also becomes
			// 10. Any other character gives 0.
			if (ch >= '0' && ch <= '9')
			{
				return (byte)(ch + 208);
			}
			if (ch >= 'A' && ch <= 'F')
			{
				return (byte)(ch + 201);
			}
			if (ch >= 'a' && ch <= 'f')
			{
				return (byte)(ch + 169);
			}
			return 0;
		}
		public byte TxtHexToByte([MarshalAs(UnmanagedType.U2)] char Hi, [MarshalAs(UnmanagedType.U2)] char Lo)
		{
			// CharToHex never exceeds 15, so the largest result is 15*16+15 = 255 and the checked
			// cast cannot overflow. 'A','3' gives 10*16+3 = 163.
			return checked((byte)((int)this.CharToHex(Hi) * 16 + (int)this.CharToHex(Lo)));
		}
		public string GetAMCFilename(string strFullpath, [MarshalAs(UnmanagedType.U1)] bool bAutoRun)
		{
			// Directory and extension are dropped and the name is upper-cased, so dir\part1.nc
			// gives PART1, or %PART1 when bAutoRun is set.
			string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(strFullpath);
			if (bAutoRun)
			{
				return "%" + fileNameWithoutExtension.ToUpper();
			}
			return fileNameWithoutExtension.ToUpper();
		}
		public long GetAMCMemAvailable()
		{
			this.ReadMemInfo();
			return (long)this.nMemAvailable;
		}
		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsEnoughAMCMemory(long nFileLength)
		{
			// Required memory is taken as half the file length, so a 10000-byte file needs 5000.
			// The available figure is read fresh from the machine on every call.
			long num = checked(nFileLength / 2L);
			long aMCMemAvailable = this.GetAMCMemAvailable();
			bool result;
			if (num > aMCMemAvailable)
			{
				// Shows a modal message box on the shortfall before returning false, so this must
				// run on a thread that can show UI.
				MessageBox.Show(string.Format("Required Memory={0}, Available={1}", num, aMCMemAvailable), "Memory Avalable Exceeded", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				result = false;
			}
			else
			{
				result = true;
			}
			return result;
		}
		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsFileExist(string strAMCFilename)
		{
			// Refreshes fileinfo for this name first, so bFileExist reflects the machine's current
			// answer.
			this.ReadFileInfo(strAMCFilename);
			return this.bFileExist;
		}
		public void CancelSendDSAFile()
		{
			this.m_bCancel = true;
		}
		public void WriteDNCLog(string strLogFile, string strLog, [MarshalAs(UnmanagedType.U1)] bool bAppend)
		{
			if (this.WriteDNCLogEnable)
			{
				// A new writer is opened on every call; bAppend chooses between adding one line
				// and replacing the file.
				StreamWriter streamWriter = new StreamWriter(strLogFile, bAppend);
				if (streamWriter != null)
				{
					streamWriter.WriteLine(strLog);
					streamWriter.Close();
				}
			}
		}
		public string CheckMachineConnection(int miPort)
		{
			// Stays null if any step throws. SetRegistryPortNumber depends on that to return -1.
			string text = null;
			try
			{
				this.OpenAMC(miPort);
				this.ReadFlashInfo();
				if (this.IsMachineConnected != 0u)
				{
					// Provisional text: it remains when the machine reports no OS, or when the
					// flash ID read by ReadMachineParam is 0.
					text = "Machine Connected [No OS]";
					this.ReadOSVersionInfo();
					if (this.IsMachineHasOS)
					{
						this.ReadMachineParam();
						if (this.uFlashID > 0u)
						{
							uint num = this.uFlashID;
							// The flash ID is printed as four uppercase hex digits, so 0x1A2B
							// appears as ID[1A2B].
							text = string.Format("Machine[{0}]  ID[{1:X4}]", this.MachineName, num);
						}
					}
				}
				else
				{
					text = "";
				}
				// The port is closed on both the success path and the exception path, so every
				// call leaves it closed.
				this.Close();
			}
			catch (Exception)
			{
				this.Close();
			}
			return text;
		}
		public string TryConnectMachine(int nPort, ProgressBar progressBar, StatusBar statusBar)
		{
			// Either control may be null, as SetRegistryPortNumber passes; each is touched only
			// when present.
			if (progressBar != null)
			{
				progressBar.Hide();
			}
			if (statusBar != null)
			{
				statusBar.Show();
				statusBar.Text = "Connecting to Table. Please Wait...";
			}
			// The flash ID and the connected flag are cleared first, so a stale answer from an
			// earlier port cannot appear in the status text.
			this.uFlashID = 0u;
			this.PRITATRAParam.flashinfo.bMachineConnected = false;
			string result = this.CheckMachineConnection(nPort);
			if (statusBar != null)
			{
				statusBar.Text = "";
				statusBar.Hide();
			}
			return result;
		}
		public void WriteAMCBinCommand([MarshalAs(UnmanagedType.U2)] char Command, byte[] Buffer, short nsByteTotal)
		{
			// The frame adds seven bytes to the payload: SOH, command and ETX before it, and ETB,
			// two checksum characters and EOT after it. The checked casts throw OverflowException
			// if the total exceeds the short range.
			short num = checked((short)(nsByteTotal + 7));
			byte[] array = new byte[(int)num];
			array.Initialize();
			array[0] = (byte)this.m_soh;
			array[1] = (byte)Command;
			array[2] = (byte)this.m_etx;
			// With a 4-byte payload, the payload sits at 3..6, ETB at 7, the checksum characters
			// at 8 and 9, and EOT at 10, in an 11-byte frame.
			Array.Copy(Buffer, 0, array, 3, (int)nsByteTotal);
			short num2 = checked((short)(nsByteTotal + 3));
			array[(int)num2] = (byte)this.m_etb;
			num2 += 1;
			// Sums the first nsByteTotal+2 bytes of the frame counting from SOH; with a 4-byte
			// payload that is bytes 0 through 5.
			byte checksum = this.GetChecksum(array, nsByteTotal + 2);
			// The checksum goes on the wire as two uppercase ASCII hex characters, so 0x3C is sent
			// as '3' and 'C'.
			string text = string.Format("{0:X2}", checksum);
			array[(int)num2] = (byte)text[0];
			num2 += 1;
			array[(int)num2] = (byte)text[1];
			array[(int)(num2 + 1)] = (byte)this.m_eot;
			Trace.WriteLine("*****************************************");
			StringBuilder stringBuilder = new StringBuilder();
			// Builds a hex dump of the whole frame for the trace output only; nothing in it
			// affects what is sent.
			if (0 < num)
			{
				int num3 = 0;
				uint num4 = (uint)num;
				do
				{
					stringBuilder.Append(string.Format("{0:X2}", array[num3]));
					num3++;
					num4 -= 1u;
				}
				while (num4 > 0u);
			}
			Trace.WriteLine(stringBuilder.ToString());
			Trace.WriteLine("*****************************************");
			this.Write(array);
		}
		public string AMCCommand([MarshalAs(UnmanagedType.U2)] char Command)
		{
			return this.AMCCommand(Command, "");
		}
		/// <summary>
		/// Each read replaces the matching PRITATRAParam section with the raw reply; the property
		/// getters parse from there.
		/// </summary>
		public void ReadFlashInfo()
		{
			this.PRITATRAParam.flashinfo.Value = this.AMCCommand('I');
		}
		public void ReadOSVersionInfo()
		{
			this.PRITATRAParam.osversioninfo.Value = this.AMCCommand('V');
			// Copies the parsed version number into machineinfo as well, so that section holds it
			// alongside its own values.
			this.PRITATRAParam.machineinfo.TheOSVersionNumber = this.PRITATRAParam.osversioninfo.TheOSVersionNumber;
		}
		public void ReadToolInfo()
		{
			this.PRITATRAParam.toolinfo.Value = this.AMCCommand('t');
		}
		public void ReadMemInfo()
		{
			this.PRITATRAParam.meminfo.Value = this.AMCCommand('B');
		}
		public void ReadFileInfo(string strFilename)
		{
			this.PRITATRAParam.fileinfo.Value = this.AMCCommand('F', strFilename);
		}
		public void DeleteAMCFile(string strFilename)
		{
			this.AMCCommand('D', strFilename);
			// The reply is ignored; the 100 ms pause gives the machine time before the next
			// command.
			Thread.Sleep(100);
		}
		public void RunAMCFile(string strFilename)
		{
			this.AMCCommand('G', strFilename);
			Thread.Sleep(100);
		}
		public void ReadMachineParam()
		{
			try
			{
				this.ReadFlashInfo();
				Trace.WriteLine("ReadFlashInfo");
				this.ReadOSVersionInfo();
				Trace.WriteLine("ReadOSVersionInfo");
				this.ReadMachineInfo();
				Trace.WriteLine("ReadMachineInfo");
				this.ReadToolInfo();
				Trace.WriteLine("ReadToolInfo");
			}
			catch (Exception innerException)
			{
				// Rewraps any failure as a plain Exception that carries only the message, so
				// callers cannot catch by the original exception type.
				throw new Exception(innerException.Message);
			}
		}
		public void ReadMachineParam(int miPort)
		{
			try
			{
				this.OpenAMC(miPort);
				// Re-reads flash and OS version as well as machine and tool info, in that order.
				this.ReadMachineParam();
				this.Close();
			}
			catch (Exception)
			{
				// Failures are swallowed after closing. The caller learns of them only through
				// whatever values PRITATRAParam still holds.
				this.Close();
			}
		}
		public void AMCResetOS()
		{
			this.AMCCommand('X');
			// Waits two seconds after the reset command before returning.
			Thread.Sleep(2000);
		}
		public void AMCCloseFile()
		{
			int num = 0;
			string text;
			while (true)
			{
				// Retries until the reply's second character is 'A'. Replies that are null or
				// shorter than two characters count as failures.
				text = this.AMCCommand('C');
				if (text != null && text.Length > 1)
				{
					if (text[1] == 'A')
					{
						break;
					}
					ushort c = (ushort)text[1];
					Trace.WriteLine(string.Format("C Response{0:g}", (char)c));
				}
				// The counter is checked after each failed try, so there are at most 12 tries
				// (counter 0 to 11) with a 1 s sleep between them. No failure is reported when the
				// tries run out.
				if (num > 10)
				{
					break;
				}
				num++;
				Thread.Sleep(1000);
			}
			// A further second of delay follows on every exit, whether the close was acknowledged
			// or not.
			Thread.Sleep(1000);
		}
		/// <summary>
		/// Repeats 'E' with no limit until any non-null reply arrives, then logs its second char if
		/// it has one.
		/// </summary>
		public void AMCSendEndOfOSBoot()
		{
			string text;
			do
			{
				text = this.AMCCommand('E');
			}
			while (text == null);
			if (text.Length > 1)
			{
				ushort c = (ushort)text[1];
				Trace.WriteLine(string.Format("E Response{0:g}", (char)c));
			}
			// Pauses 100 ms after the reply, even when it was a single character.
			Thread.Sleep(100);
		}
		public string SetDNCModeICut(int nPort, int nFlag)
		{
			// Any non-zero flag switches on; only 0 switches off.
			if (nFlag != 0)
			{
				return this.SetDNCOnICut(nPort);
			}
			return this.SetDNCOff(nPort);
		}
		public string SetDNCOnICut(int nPort)
		{
			// Records the port before delegating to the parameterless overload.
			this.m_nPort = nPort;
			return this.SetDNCOnICut();
		}
		public string SetDNCOff(int nPort)
		{
			return this.AMCCommand('u');
		}
		public void SendPCResponse([MarshalAs(UnmanagedType.U2)] char chKey, [MarshalAs(UnmanagedType.U2)] char chRequest, int nIndex, byte[] byteData)
		{
			this.WriteDNCBinCommand('d', chKey, chRequest, nIndex, byteData, (short)byteData.Length);
		}
		public void SendPCResponse([MarshalAs(UnmanagedType.U2)] char chKey, [MarshalAs(UnmanagedType.U2)] char chRequest, int nIndex, string strData, int nMaxChar)
		{
			// Truncates to nMaxChar characters and keeps only the low 8 bits of each char:
			// "ABCDEF" with nMaxChar 4 sends the bytes of "ABCD".
			int length = strData.Length;
			if (length > nMaxChar)
			{
				length = nMaxChar;
			}
			byte[] array = new byte[length];
			array.Initialize();
			int num = 0;
			if (0 < length)
			{
				do
				{
					array[num] = (byte)strData[num];
					num++;
				}
				while (num < length);
			}
			this.SendPCResponse(chKey, chRequest, nIndex, array);
		}
		public string SendPCResponseSynchronous([MarshalAs(UnmanagedType.U2)] char chKey, [MarshalAs(UnmanagedType.U2)] char chRequest, int nIndex, byte[] byteData)
		{
			// Same payload as SendPCResponse, but it goes through DNCBinCommand and returns that
			// call's string, where SendPCResponse returns nothing.
			return this.DNCBinCommand('d', chKey, chRequest, nIndex, byteData, (short)byteData.Length);
		}
		public string SendPCResponseSynchronous([MarshalAs(UnmanagedType.U2)] char chKey, [MarshalAs(UnmanagedType.U2)] char chRequest, int nIndex, string strData, int nMaxChar)
		{
			int length = strData.Length;
			if (length > nMaxChar)
			{
				length = nMaxChar;
			}
			byte[] array = new byte[length];
			array.Initialize();
			int num = 0;
			if (0 < length)
			{
				do
				{
					array[num] = (byte)strData[num];
					num++;
				}
				while (num < length);
			}
			return this.SendPCResponseSynchronous(chKey, chRequest, nIndex, array);
		}
		public void WriteDNCBinCommand([MarshalAs(UnmanagedType.U2)] char DNCCommand, [MarshalAs(UnmanagedType.U2)] char KeyPressed, [MarshalAs(UnmanagedType.U2)] char RequestCode, int nIndex, byte[] Buffer, short nsByteTotal)
		{
			// num counts the 8-byte header plus the payload and is the span covered by the CRC.
			// num2 adds the two CRC bytes and is the full inner frame size; for a 5-byte buffer
			// they are 13 and 15.
			short num = (short)((short)Buffer.Length + 8);
			short num2 = checked((short)(num + 2));
			byte[] array = new byte[(int)num2];
			array.Initialize();
			// The total length, CRC bytes included, is stored little-endian in the first two
			// bytes: 15 becomes 0x0F, 0x00.
			array[0] = (byte)num2;
			array[1] = (byte)(num2 >> 8);
			array[2] = (byte)KeyPressed;
			array[3] = (byte)RequestCode;
			// The index is stored as four little-endian bytes, so 0x01020304 becomes 04 03 02 01.
			array[4] = (byte)nIndex;
			array[5] = (byte)(nIndex >> 8);
			array[6] = (byte)(nIndex >> 16);
			array[7] = (byte)(nIndex >> 24);
			Array.Copy(Buffer, 0, array, 8, Buffer.Length);
			// The CRC covers the header and the payload but not its own two trailing bytes.
			short num3 = this.FCRCBlock(array, num);
			// The complemented CRC is stored low byte first, then high byte, in the last two
			// positions.
			array[array.Length - 2] = (byte)~num3;
			array[array.Length - 1] = (byte)(~num3 >> 8);
			Trace.WriteLine("*****************************************2 + 1 + 1 + 2 + Buffer->Length + 2");
			StringBuilder stringBuilder = new StringBuilder();
			int num4 = 0;
			if (0 < array.Length)
			{
				do
				{
					stringBuilder.Append(string.Format("{0:X2}", array[num4]));
					num4++;
				}
				while (num4 < array.Length);
			}
			Trace.WriteLine(stringBuilder.ToString());
			Trace.WriteLine("*****************************************");
			// The whole inner frame, length and CRC included, becomes the payload of an outer
			// frame with DNCCommand as its command byte.
			this.WriteAMCBinCommand(DNCCommand, array, checked((short)array.Length));
		}
		public void WriteMachineParam(double dUnitScale)
		{
			// Serialises the current machineinfo section at the given unit scale; the reply is
			// only traced.
			string strMachineParam = this.PRITATRAParam.machineinfo.GetStrMachineParam(dUnitScale);
			Trace.WriteLine(string.Format("[{0}]", strMachineParam));
			string text = this.AMCCommand('P', strMachineParam);
			Trace.WriteLine(string.Format("WriteMachineParam_______________Response[{0}]", text));
			Thread.Sleep(100);
		}
		public void WriteToolInfo(double dUnitScale)
		{
			string strToolInfo = this.PRITATRAParam.toolinfo.GetStrToolInfo(dUnitScale);
			Trace.WriteLine(string.Format("[{0}]", strToolInfo));
			string text = this.AMCCommand('T', strToolInfo);
			Trace.WriteLine(string.Format("WriteToolInfo_______________Response[{0}]", text));
			Thread.Sleep(100);
		}
		public void UpdateOSFlash(int miPort, double dUnitScale)
		{
			try
			{
				this.OpenAMC(miPort);
				int num = 0;
				// Writes tool info and machine parameters, then reads tool info back, and retries
				// until that read returns something other than an empty string.
				while (true)
				{
					this.WriteToolInfo(dUnitScale);
					Thread.Sleep(500);
					this.WriteMachineParam(dUnitScale);
					Thread.Sleep(500);
					this.ReadToolInfo();
					if (this.PRITATRAParam.toolinfo.Value != "")
					{
						Trace.WriteLine("data OK");
						break;
					}
					Trace.WriteLine("No data");
					// Checked after each empty read-back, so the write-and-read cycle runs at most
					// 12 times. Each cycle includes two 500 ms pauses plus the write pauses.
					if (num > 10)
					{
						break;
					}
					num++;
				}
				this.Close();
			}
			catch (Exception)
			{
				this.Close();
			}
		}
		public void DownloadAMCOS(int miPort, double dUnitScale, string strPathname)
		{
			this.DownloadAMCOS(miPort, dUnitScale, strPathname, null, null);
		}
		public int GetRegistryPortNumber(string strApplicationTitle)
		{
			// Passes 1 as the third argument of ReadRegistry. Convert.ToInt32 turns a null result
			// into 0 and throws FormatException for non-numeric text.
			object obj = 1;
			return Convert.ToInt32(new CAXYZReg().ReadRegistry(strApplicationTitle, "CommPort", obj));
		}
		public int SetRegistryPortNumber(int nCommPort, string strApplicationTitle)
		{
			object obj = nCommPort;
			// A failed probe returns null, and text.Length then throws inside the try, so that
			// case also ends in -1.
			string text = this.TryConnectMachine(nCommPort, null, null);
			try
			{
				// The port is saved only when the probe returned non-empty text; an empty reply,
				// meaning not connected, returns -1 and leaves the registry alone.
				if (text.Length > 0)
				{
					new CAXYZReg().WriteRegistry(strApplicationTitle, "CommPort", obj);
				}
				else
				{
					nCommPort = -1;
				}
			}
			catch (Exception)
			{
				return -1;
			}
			return nCommPort;
		}
		static Rs232_AMC()
		{
			// Runs once before first use of the type, so FCRCBlock always sees a fully filled
			// table.
			ushort[] array = new ushort[256];
			array.Initialize();
			Rs232_AMC.crc_table = array;
			Rs232_AMC.crc_table[0] = 0;
			Rs232_AMC.crc_table[1] = 4489;
			Rs232_AMC.crc_table[2] = 8978;
			Rs232_AMC.crc_table[3] = 12955;
			Rs232_AMC.crc_table[4] = 17956;
			Rs232_AMC.crc_table[5] = 22445;
			Rs232_AMC.crc_table[6] = 25910;
			Rs232_AMC.crc_table[7] = 29887;
			Rs232_AMC.crc_table[8] = 35912;
			Rs232_AMC.crc_table[9] = 40385;
			Rs232_AMC.crc_table[10] = 44890;
			Rs232_AMC.crc_table[11] = 48851;
			Rs232_AMC.crc_table[12] = 51820;
			Rs232_AMC.crc_table[13] = 56293;
			Rs232_AMC.crc_table[14] = 59774;
			Rs232_AMC.crc_table[15] = 63735;
			Rs232_AMC.crc_table[16] = 4225;
			Rs232_AMC.crc_table[17] = 264;
			Rs232_AMC.crc_table[18] = 13203;
			Rs232_AMC.crc_table[19] = 8730;
			Rs232_AMC.crc_table[20] = 22181;
			Rs232_AMC.crc_table[21] = 18220;
			Rs232_AMC.crc_table[22] = 30135;
			Rs232_AMC.crc_table[23] = 25662;
			Rs232_AMC.crc_table[24] = 40137;
			Rs232_AMC.crc_table[25] = 36160;
			Rs232_AMC.crc_table[26] = 49115;
			Rs232_AMC.crc_table[27] = 44626;
			Rs232_AMC.crc_table[28] = 56045;
			Rs232_AMC.crc_table[29] = 52068;
			Rs232_AMC.crc_table[30] = 63999;
			Rs232_AMC.crc_table[31] = 59510;
			Rs232_AMC.crc_table[32] = 8450;
			Rs232_AMC.crc_table[33] = 12427;
			Rs232_AMC.crc_table[34] = 528;
			Rs232_AMC.crc_table[35] = 5017;
			Rs232_AMC.crc_table[36] = 26406;
			Rs232_AMC.crc_table[37] = 30383;
			Rs232_AMC.crc_table[38] = 17460;
			Rs232_AMC.crc_table[39] = 21949;
			Rs232_AMC.crc_table[40] = 44362;
			Rs232_AMC.crc_table[41] = 48323;
			Rs232_AMC.crc_table[42] = 36440;
			Rs232_AMC.crc_table[43] = 40913;
			Rs232_AMC.crc_table[44] = 60270;
			Rs232_AMC.crc_table[45] = 64231;
			Rs232_AMC.crc_table[46] = 51324;
			Rs232_AMC.crc_table[47] = 55797;
			Rs232_AMC.crc_table[48] = 12675;
			Rs232_AMC.crc_table[49] = 8202;
			Rs232_AMC.crc_table[50] = 4753;
			Rs232_AMC.crc_table[51] = 792;
			Rs232_AMC.crc_table[52] = 30631;
			Rs232_AMC.crc_table[53] = 26158;
			Rs232_AMC.crc_table[54] = 21685;
			Rs232_AMC.crc_table[55] = 17724;
			Rs232_AMC.crc_table[56] = 48587;
			Rs232_AMC.crc_table[57] = 44098;
			Rs232_AMC.crc_table[58] = 40665;
			Rs232_AMC.crc_table[59] = 36688;
			Rs232_AMC.crc_table[60] = 64495;
			Rs232_AMC.crc_table[61] = 60006;
			Rs232_AMC.crc_table[62] = 55549;
			Rs232_AMC.crc_table[63] = 51572;
			Rs232_AMC.crc_table[64] = 16900;
			Rs232_AMC.crc_table[65] = 21389;
			Rs232_AMC.crc_table[66] = 24854;
			Rs232_AMC.crc_table[67] = 28831;
			Rs232_AMC.crc_table[68] = 1056;
			Rs232_AMC.crc_table[69] = 5545;
			Rs232_AMC.crc_table[70] = 10034;
			Rs232_AMC.crc_table[71] = 14011;
			Rs232_AMC.crc_table[72] = 52812;
			Rs232_AMC.crc_table[73] = 57285;
			Rs232_AMC.crc_table[74] = 60766;
			Rs232_AMC.crc_table[75] = 64727;
			Rs232_AMC.crc_table[76] = 34920;
			Rs232_AMC.crc_table[77] = 39393;
			Rs232_AMC.crc_table[78] = 43898;
			Rs232_AMC.crc_table[79] = 47859;
			Rs232_AMC.crc_table[80] = 21125;
			Rs232_AMC.crc_table[81] = 17164;
			Rs232_AMC.crc_table[82] = 29079;
			Rs232_AMC.crc_table[83] = 24606;
			Rs232_AMC.crc_table[84] = 5281;
			Rs232_AMC.crc_table[85] = 1320;
			Rs232_AMC.crc_table[86] = 14259;
			Rs232_AMC.crc_table[87] = 9786;
			Rs232_AMC.crc_table[88] = 57037;
			Rs232_AMC.crc_table[89] = 53060;
			Rs232_AMC.crc_table[90] = 64991;
			Rs232_AMC.crc_table[91] = 60502;
			Rs232_AMC.crc_table[92] = 39145;
			Rs232_AMC.crc_table[93] = 35168;
			Rs232_AMC.crc_table[94] = 48123;
			Rs232_AMC.crc_table[95] = 43634;
			Rs232_AMC.crc_table[96] = 25350;
			Rs232_AMC.crc_table[97] = 29327;
			Rs232_AMC.crc_table[98] = 16404;
			Rs232_AMC.crc_table[99] = 20893;
			Rs232_AMC.crc_table[100] = 9506;
			Rs232_AMC.crc_table[101] = 13483;
			Rs232_AMC.crc_table[102] = 1584;
			Rs232_AMC.crc_table[103] = 6073;
			Rs232_AMC.crc_table[104] = 61262;
			Rs232_AMC.crc_table[105] = 65223;
			Rs232_AMC.crc_table[106] = 52316;
			Rs232_AMC.crc_table[107] = 56789;
			Rs232_AMC.crc_table[108] = 43370;
			Rs232_AMC.crc_table[109] = 47331;
			Rs232_AMC.crc_table[110] = 35448;
			Rs232_AMC.crc_table[111] = 39921;
			Rs232_AMC.crc_table[112] = 29575;
			Rs232_AMC.crc_table[113] = 25102;
			Rs232_AMC.crc_table[114] = 20629;
			Rs232_AMC.crc_table[115] = 16668;
			Rs232_AMC.crc_table[116] = 13731;
			Rs232_AMC.crc_table[117] = 9258;
			Rs232_AMC.crc_table[118] = 5809;
			Rs232_AMC.crc_table[119] = 1848;
			Rs232_AMC.crc_table[120] = 65487;
			Rs232_AMC.crc_table[121] = 60998;
			Rs232_AMC.crc_table[122] = 56541;
			Rs232_AMC.crc_table[123] = 52564;
			Rs232_AMC.crc_table[124] = 47595;
			Rs232_AMC.crc_table[125] = 43106;
			Rs232_AMC.crc_table[126] = 39673;
			Rs232_AMC.crc_table[127] = 35696;
			Rs232_AMC.crc_table[128] = 33800;
			Rs232_AMC.crc_table[129] = 38273;
			Rs232_AMC.crc_table[130] = 42778;
			Rs232_AMC.crc_table[131] = 46739;
			Rs232_AMC.crc_table[132] = 49708;
			Rs232_AMC.crc_table[133] = 54181;
			Rs232_AMC.crc_table[134] = 57662;
			Rs232_AMC.crc_table[135] = 61623;
			Rs232_AMC.crc_table[136] = 2112;
			Rs232_AMC.crc_table[137] = 6601;
			Rs232_AMC.crc_table[138] = 11090;
			Rs232_AMC.crc_table[139] = 15067;
			Rs232_AMC.crc_table[140] = 20068;
			Rs232_AMC.crc_table[141] = 24557;
			Rs232_AMC.crc_table[142] = 28022;
			Rs232_AMC.crc_table[143] = 31999;
			Rs232_AMC.crc_table[144] = 38025;
			Rs232_AMC.crc_table[145] = 34048;
			Rs232_AMC.crc_table[146] = 47003;
			Rs232_AMC.crc_table[147] = 42514;
			Rs232_AMC.crc_table[148] = 53933;
			Rs232_AMC.crc_table[149] = 49956;
			Rs232_AMC.crc_table[150] = 61887;
			Rs232_AMC.crc_table[151] = 57398;
			Rs232_AMC.crc_table[152] = 6337;
			Rs232_AMC.crc_table[153] = 2376;
			Rs232_AMC.crc_table[154] = 15315;
			Rs232_AMC.crc_table[155] = 10842;
			Rs232_AMC.crc_table[156] = 24293;
			Rs232_AMC.crc_table[157] = 20332;
			Rs232_AMC.crc_table[158] = 32247;
			Rs232_AMC.crc_table[159] = 27774;
			Rs232_AMC.crc_table[160] = 42250;
			Rs232_AMC.crc_table[161] = 46211;
			Rs232_AMC.crc_table[162] = 34328;
			Rs232_AMC.crc_table[163] = 38801;
			Rs232_AMC.crc_table[164] = 58158;
			Rs232_AMC.crc_table[165] = 62119;
			Rs232_AMC.crc_table[166] = 49212;
			Rs232_AMC.crc_table[167] = 53685;
			Rs232_AMC.crc_table[168] = 10562;
			Rs232_AMC.crc_table[169] = 14539;
			Rs232_AMC.crc_table[170] = 2640;
			Rs232_AMC.crc_table[171] = 7129;
			Rs232_AMC.crc_table[172] = 28518;
			Rs232_AMC.crc_table[173] = 32495;
			Rs232_AMC.crc_table[174] = 19572;
			Rs232_AMC.crc_table[175] = 24061;
			Rs232_AMC.crc_table[176] = 46475;
			Rs232_AMC.crc_table[177] = 41986;
			Rs232_AMC.crc_table[178] = 38553;
			Rs232_AMC.crc_table[179] = 34576;
			Rs232_AMC.crc_table[180] = 62383;
			Rs232_AMC.crc_table[181] = 57894;
			Rs232_AMC.crc_table[182] = 53437;
			Rs232_AMC.crc_table[183] = 49460;
			Rs232_AMC.crc_table[184] = 14787;
			Rs232_AMC.crc_table[185] = 10314;
			Rs232_AMC.crc_table[186] = 6865;
			Rs232_AMC.crc_table[187] = 2904;
			Rs232_AMC.crc_table[188] = 32743;
			Rs232_AMC.crc_table[189] = 28270;
			Rs232_AMC.crc_table[190] = 23797;
			Rs232_AMC.crc_table[191] = 19836;
			Rs232_AMC.crc_table[192] = 50700;
			Rs232_AMC.crc_table[193] = 55173;
			Rs232_AMC.crc_table[194] = 58654;
			Rs232_AMC.crc_table[195] = 62615;
			Rs232_AMC.crc_table[196] = 32808;
			Rs232_AMC.crc_table[197] = 37281;
			Rs232_AMC.crc_table[198] = 41786;
			Rs232_AMC.crc_table[199] = 45747;
			Rs232_AMC.crc_table[200] = 19012;
			Rs232_AMC.crc_table[201] = 23501;
			Rs232_AMC.crc_table[202] = 26966;
			Rs232_AMC.crc_table[203] = 30943;
			Rs232_AMC.crc_table[204] = 3168;
			Rs232_AMC.crc_table[205] = 7657;
			Rs232_AMC.crc_table[206] = 12146;
			Rs232_AMC.crc_table[207] = 16123;
			Rs232_AMC.crc_table[208] = 54925;
			Rs232_AMC.crc_table[209] = 50948;
			Rs232_AMC.crc_table[210] = 62879;
			Rs232_AMC.crc_table[211] = 58390;
			Rs232_AMC.crc_table[212] = 37033;
			Rs232_AMC.crc_table[213] = 33056;
			Rs232_AMC.crc_table[214] = 46011;
			Rs232_AMC.crc_table[215] = 41522;
			Rs232_AMC.crc_table[216] = 23237;
			Rs232_AMC.crc_table[217] = 19276;
			Rs232_AMC.crc_table[218] = 31191;
			Rs232_AMC.crc_table[219] = 26718;
			Rs232_AMC.crc_table[220] = 7393;
			Rs232_AMC.crc_table[221] = 3432;
			Rs232_AMC.crc_table[222] = 16371;
			Rs232_AMC.crc_table[223] = 11898;
			Rs232_AMC.crc_table[224] = 59150;
			Rs232_AMC.crc_table[225] = 63111;
			Rs232_AMC.crc_table[226] = 50204;
			Rs232_AMC.crc_table[227] = 54677;
			Rs232_AMC.crc_table[228] = 41258;
			Rs232_AMC.crc_table[229] = 45219;
			Rs232_AMC.crc_table[230] = 33336;
			Rs232_AMC.crc_table[231] = 37809;
			Rs232_AMC.crc_table[232] = 27462;
			Rs232_AMC.crc_table[233] = 31439;
			Rs232_AMC.crc_table[234] = 18516;
			Rs232_AMC.crc_table[235] = 23005;
			Rs232_AMC.crc_table[236] = 11618;
			Rs232_AMC.crc_table[237] = 15595;
			Rs232_AMC.crc_table[238] = 3696;
			Rs232_AMC.crc_table[239] = 8185;
			Rs232_AMC.crc_table[240] = 63375;
			Rs232_AMC.crc_table[241] = 58886;
			Rs232_AMC.crc_table[242] = 54429;
			Rs232_AMC.crc_table[243] = 50452;
			Rs232_AMC.crc_table[244] = 45483;
			Rs232_AMC.crc_table[245] = 40994;
			Rs232_AMC.crc_table[246] = 37561;
			Rs232_AMC.crc_table[247] = 33584;
			Rs232_AMC.crc_table[248] = 31687;
			Rs232_AMC.crc_table[249] = 27214;
			Rs232_AMC.crc_table[250] = 22741;
			Rs232_AMC.crc_table[251] = 18780;
			Rs232_AMC.crc_table[252] = 15843;
			Rs232_AMC.crc_table[253] = 11370;
			Rs232_AMC.crc_table[254] = 7921;
			Rs232_AMC.crc_table[255] = 3960;
		}
	}
}
