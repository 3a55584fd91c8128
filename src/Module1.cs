/*
 * Declares raw kernel32 entry points for serial communication through pointers. They cover opening
 * a port with CreateFile, configuring it with BuildCommDCB, GetCommState, SetCommState, SetupComm
 * and SetCommTimeouts, and overlapped I/O through CreateEvent, ReadFile, WriteFile,
 * WaitForSingleObject and GetOverlappedResult. They also cover line control, purging, error and
 * modem-status queries. The ANSI entry points are named explicitly, so every string parameter is a
 * null-terminated 8-bit sbyte pointer.
 */
using System.Runtime.InteropServices;
using System.Security;

internal static unsafe class Module1
{
	/// <summary>
	/// dwFunc takes the Win32 line codes that the Lines enumeration mirrors, for example 5 to raise
	/// DTR and 6 to drop it.
	/// </summary>
	[DllImport("kernel32"), SuppressUnmanagedCodeSecurity]
	public static extern int EscapeCommFunction(void* hFile, uint dwFunc);
	/// <summary>
	/// The status word receives the bits named in ModemStatusBits, such as 0x10 when CTS is on.
	/// </summary>
	[DllImport("kernel32"), SuppressUnmanagedCodeSecurity]
	public static extern int GetCommModemStatus(void* hFile, uint* lpModemStat);
	/// <summary>
	/// dwFunc combines the PurgeBuffers flags, for example TxAbort | RXClear is 0x9.
	/// </summary>
	[DllImport("kernel32"), SuppressUnmanagedCodeSecurity]
	public static extern int PurgeComm(void* hFile, uint dwFunc);
	[DllImport("kernel32"), SuppressUnmanagedCodeSecurity]
	public static extern int CloseHandle(void* hObject);
	[DllImport("kernel32", EntryPoint = "FormatMessageA"), SuppressUnmanagedCodeSecurity]
	public static extern uint FormatMessage(uint dwFlags, void* lpSource, uint dwMessageId, uint dwLanguageId, sbyte* lpBuffer, uint nSize, sbyte** Arguments);
	[DllImport("kernel32"), SuppressUnmanagedCodeSecurity]
	public static extern int SetCommTimeouts(void* hFile, _COMMTIMEOUTS* lpCOMTimouts);
	[DllImport("kernel32"), SuppressUnmanagedCodeSecurity]
	public static extern int SetupComm(void* hFile, uint dwInQueue, uint dwOutQueue);
	[DllImport("kernel32"), SuppressUnmanagedCodeSecurity]
	public static extern uint GetLastError();
	[DllImport("kernel32"), SuppressUnmanagedCodeSecurity]
	public static extern int SetCommState(void* hFile, _DCB* lpDCB);
	[DllImport("kernel32", EntryPoint = "BuildCommDCBA"), SuppressUnmanagedCodeSecurity]
	public static extern int BuildCommDCB(sbyte* lpDef, _DCB* lpDCB);
	[DllImport("kernel32"), SuppressUnmanagedCodeSecurity]
	public static extern int GetCommState(void* hFile, _DCB* lpDCB);
	/// <summary>
	/// Clears the port's error state, which lets I/O continue after a comm error, and reports queue
	/// counts through the COMSTAT argument.
	/// </summary>
	[DllImport("kernel32"), SuppressUnmanagedCodeSecurity]
	public static extern int ClearCommError(void* hFile, uint* lpErrors, _COMSTAT* lpStat);
	/// <summary>
	/// Failure returns INVALID_HANDLE_VALUE, which is -1 as a pointer, rather than null.
	/// </summary>
	[DllImport("kernel32", EntryPoint = "CreateFileA"), SuppressUnmanagedCodeSecurity]
	public static extern void* CreateFile(sbyte* lpFileName, uint dwDesiredAccess, uint dwShareMode, _SECURITY_ATTRIBUTES* lpSecurityAttributes, uint dwCreationDisposition, uint dwFlagsAndAttributes, void* hTemplateFile);
	[DllImport("kernel32"), SuppressUnmanagedCodeSecurity]
	public static extern int GetOverlappedResult(void* hFile, _OVERLAPPED* lpOverlapped, uint* lpNumberOfBytesTransferred, int bWait);
	/// <summary>
	/// Returns 0 when the object is signalled and 0x102 on timeout; 0xFFFFFFFF as the wait means no
	/// timeout.
	/// </summary>
	[DllImport("kernel32"), SuppressUnmanagedCodeSecurity]
	public static extern uint WaitForSingleObject(void* hHandle, uint dwMilliseconds);
	/// <summary>
	/// On an overlapped handle a zero return with last error 997 means the read is still pending,
	/// and GetOverlappedResult collects the count later.
	/// </summary>
	[DllImport("kernel32"), SuppressUnmanagedCodeSecurity]
	public static extern int ReadFile(void* hFile, void* lpBuffer, uint nNumberOfBytesToRead, uint* lpNumberOfBytesRead, _OVERLAPPED* lpOverlapped);
	[DllImport("kernel32", EntryPoint = "CreateEventA"), SuppressUnmanagedCodeSecurity]
	public static extern void* CreateEvent(_SECURITY_ATTRIBUTES* lpEventAttributes, int bManualReset, int bInitialState, sbyte* lpName);
	[DllImport("kernel32"), SuppressUnmanagedCodeSecurity]
	public static extern int WriteFile(void* hFile, void* lpBuffer, uint nNumberOfBytesToWrite, uint* lpNumberOfBytesWritten, _OVERLAPPED* lpOverlapped);
	[DllImport("kernel32"), SuppressUnmanagedCodeSecurity]
	public static extern void Sleep(uint dwMilliseconds);
	/// <summary>
	/// Fills the structure with UTC time, not local time.
	/// </summary>
	[DllImport("kernel32"), SuppressUnmanagedCodeSecurity]
	public static extern void GetSystemTime(_SYSTEMTIME* lpSystemTime);
}
