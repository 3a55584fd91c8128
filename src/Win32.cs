/*
 * Sequential layout keeps these fields in declaration order, so a struct's address can go straight
 * to kernel32. Rs232 builds a _DCB and a _COMMTIMEOUTS on the stack and passes pointers to them.
 */
using System.Runtime.InteropServices;

/// <summary>
/// The Win32 structs that Module1's kernel32 declarations take, in their native layouts.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct _DCB
{
	/// <summary>
	/// Win32 takes the size of the structure in this field.
	/// </summary>
	public uint DCBlength;
	/// <summary>
	/// In Rs232, BuildCommDCB fills this from the "baud=" text.
	/// </summary>
	public uint BaudRate;
	// fBinary, fParity, the flow-control flags and the rest of the Win32 bit fields.
	public uint fBits;
	public ushort wReserved;
	public ushort XonLim;
	public ushort XoffLim;
	public byte ByteSize;
	public byte Parity;
	public byte StopBits;
	/// <summary>
	/// sbyte matches the native signed CHAR.
	/// </summary>
	public sbyte XonChar;
	public sbyte XoffChar;
	public sbyte ErrorChar;
	public sbyte EofChar;
	public sbyte EvtChar;
	public ushort wReserved1;
}

[StructLayout(LayoutKind.Sequential)]
internal struct _COMMTIMEOUTS
{
	public uint ReadIntervalTimeout;
	public uint ReadTotalTimeoutMultiplier;
	public uint ReadTotalTimeoutConstant;
	public uint WriteTotalTimeoutMultiplier;
	public uint WriteTotalTimeoutConstant;
}

[StructLayout(LayoutKind.Sequential)]
internal struct _COMSTAT
{
	public uint fBits;
	public uint cbInQue;
	public uint cbOutQue;
}

[StructLayout(LayoutKind.Sequential)]
internal unsafe struct _SECURITY_ATTRIBUTES
{
	public uint nLength;
	/// <summary>
	/// The pointer's width follows the process, so on 64-bit the layout gets padding after nLength,
	/// as native code does.
	/// </summary>
	public void* lpSecurityDescriptor;
	public int bInheritHandle;
}

[StructLayout(LayoutKind.Sequential)]
internal unsafe struct _OVERLAPPED
{
	/// <summary>
	/// UIntPtr matches ULONG_PTR at either bitness.
	/// </summary>
	public System.UIntPtr Internal;
	public System.UIntPtr InternalHigh;
	public uint Offset;
	public uint OffsetHigh;
	public void* hEvent;
}

[StructLayout(LayoutKind.Sequential)]
internal struct _SYSTEMTIME
{
	public ushort wYear;
	public ushort wMonth;
	/// <summary>
	/// Win32 places the day of the week between the month and the day; 0 is Sunday.
	/// </summary>
	public ushort wDayOfWeek;
	public ushort wDay;
	public ushort wHour;
	public ushort wMinute;
	public ushort wSecond;
	public ushort wMilliseconds;
}
