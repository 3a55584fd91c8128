/*
 * Holds the numeric codes used with the serial calls: modem status bits, event mask bits, purge
 * flags, line functions, parity and stop bits. The status, event, purge, line and parity values
 * match the Win32 constants they stand for.
 */
namespace TABLEPERSONALITY
{
    /// <summary>
    /// These bits are tested against the status word from GetCommModemStatus.
    /// </summary>
    public enum ModemStatusBits
    {
        CarrierDetect = 0x80,
        RingIndicatorOn = 0x40,
        DataSetReadyOn = 0x20,
        ClearToSendOn = 0x10
    }

    //EV Mask flags
    public enum EventMasks
    {
        /// <summary>
        /// These are single bits, so several events combine with bitwise OR into one mask.
        /// </summary>
        Ring = 0x100,
        StatusError = 0x80,
        Break = 0x40,
        ReceiveLine = 0x20,
        DataSetReady = 0x10,
        ClearToSend = 0x8,
        TxBufferEmpty = 0x4,
        RXFlag = 0x2,
        RxChar = 0x1
    }

    public enum Mode
    {
        NonOverlapped = 0,
        Overlapped = 1
    };

    public enum PurgeBuffers
    {
        TxClear = 0x4,
        TxAbort = 0x1,
        RXClear = 0x8,
        RXAbort = 0x2
    }

    public enum Lines
    {
        ClearBreak = 9,
        SetBreak = 8,
        ResetDev = 7,
        ClearDtr = 6,
        SetDtr = 5,
        ClearRts = 4,
        SetRts = 3
    }
    public enum DataStopBit
    {
        StopBit_1 = 1,
        StopBit_2 = 2
    }
    public enum DataParity
    {
        Parity_None = 0,
        Parity_Odd = 1,
        Parity_Even = 2,
        Parity_Mark = 3,
        Parity_Space = 4
    }
}
