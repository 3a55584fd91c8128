// Stand-in for the router table's motion controller (AMC): the pseudo-terminal and the frame layer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace AMCController
{
    // A pseudo-terminal: the client opens the slave as its serial port, we use the master.
    sealed class Pty
    {
        const int O_RDWR = 2, O_NOCTTY = 0x100, TCSANOW = 0;

        [DllImport("libc", SetLastError = true)] static extern int posix_openpt(int flags);
        [DllImport("libc", SetLastError = true)] static extern int grantpt(int fd);
        [DllImport("libc", SetLastError = true)] static extern int unlockpt(int fd);
        [DllImport("libc")] static extern IntPtr ptsname(int fd);
        [DllImport("libc", SetLastError = true)] static extern int open(string path, int flags);
        [DllImport("libc", SetLastError = true)] static extern int tcgetattr(int fd, byte[] termios);
        [DllImport("libc")] static extern void cfmakeraw(byte[] termios);
        [DllImport("libc", SetLastError = true)] static extern int tcsetattr(int fd, int action, byte[] termios);
        [DllImport("libc", SetLastError = true)] static extern IntPtr read(int fd, byte[] buf, IntPtr count);
        [DllImport("libc", SetLastError = true)] static extern IntPtr write(int fd, byte[] buf, IntPtr count);

        readonly int master, slave;
        readonly byte[] inBuf = new byte[4096];
        int inPos, inLen;

        public string SlavePath { get; }

        public Pty()
        {
            master = posix_openpt(O_RDWR | O_NOCTTY);
            if (master < 0 || grantpt(master) != 0 || unlockpt(master) != 0) Fail("posix_openpt");
            SlavePath = Marshal.PtrToStringAnsi(ptsname(master));
            // The slave stays open for good, so the master never reads EIO when a client closes it.
            slave = open(SlavePath, O_RDWR | O_NOCTTY);
            var tio = new byte[256];
            if (slave < 0 || tcgetattr(slave, tio) != 0) Fail("open " + SlavePath);
            cfmakeraw(tio);
            if (tcsetattr(slave, TCSANOW, tio) != 0) Fail("tcsetattr");
        }

        static void Fail(string what) =>
            throw new InvalidOperationException(what + " failed, errno " + Marshal.GetLastWin32Error());

        public byte ReadByte()
        {
            while (inPos >= inLen)
            {
                long n = (long)read(master, inBuf, (IntPtr)inBuf.Length);
                if (n <= 0) { Thread.Sleep(10); continue; }   // interrupted or hung up: try again
                inPos = 0;
                inLen = (int)n;
            }
            return inBuf[inPos++];
        }

        public void Write(byte[] data)
        {
            while (data.Length > 0)
            {
                int n = (int)write(master, data, (IntPtr)data.Length);
                if (n > 0) data = data.Skip(n).ToArray();
                else Thread.Sleep(10);
            }
        }
    }

    // One frame from the PC: its command byte, its payload and whether its checksum matched.
    sealed class Frame { public char Cmd; public byte[] Payload; public bool ChecksumOk; }

    // SOH cmd ETX payload ETB c1 c2 EOT, both ways; c1 c2 sum the first payload length + 2 bytes.
    static class Framing
    {
        const byte SOH = 0x01, ETX = 0x03, EOT = 0x04, ETB = 0x17;

        // Bytes are Latin-1: one byte, one char.
        public static string Latin1(byte[] b, int start, int count) =>
            new string(b.Skip(start).Take(count).Select(x => (char)x).ToArray());
        public static string Latin1(byte[] b) => Latin1(b, 0, b.Length);
        public static byte[] Bytes(string s) => s.Select(c => (byte)c).ToArray();

        // The client's GetChecksum: the first count bytes added modulo 256.
        static string Checksum(IList<byte> frame, int count)
        {
            byte sum = 0;
            for (int i = 0; i < count && i < frame.Count; i++) sum += frame[i];
            return sum.ToString("X2");
        }

        public static Frame Read(Pty pty)
        {
            while (pty.ReadByte() != SOH) { }
            var raw = new List<byte> { SOH, pty.ReadByte(), pty.ReadByte() };
            char cmd = (char)raw[1];
            if (raw[2] != ETX) return new Frame { Cmd = cmd, Payload = new byte[0], ChecksumOk = false };
            if (cmd == 'd')
            {
                // The payload's first two bytes give its whole length, so binary data cannot mislead us.
                raw.Add(pty.ReadByte());
                raw.Add(pty.ReadByte());
                int len = raw[3] | raw[4] << 8;
                for (int i = 2; i < len; i++) raw.Add(pty.ReadByte());
                for (int i = 0; i < 4; i++) raw.Add(pty.ReadByte());
            }
            else
            {
                do raw.Add(pty.ReadByte());
                while (!(raw.Count >= 7 && raw[raw.Count - 1] == EOT && raw[raw.Count - 4] == ETB));
            }
            int n = raw.Count, payloadLen = n - 7;
            bool ok = raw[n - 4] == ETB && raw[n - 1] == EOT
                && Checksum(raw, payloadLen + 2) == Latin1(new[] { raw[n - 3], raw[n - 2] });
            return new Frame { Cmd = cmd, Payload = raw.GetRange(3, payloadLen).ToArray(), ChecksumOk = ok };
        }

        public static void Write(Pty pty, char status, string payload)
        {
            var frame = new List<byte> { SOH, (byte)status, ETX };
            frame.AddRange(Bytes(payload));
            frame.Add(ETB);
            frame.AddRange(Bytes(Checksum(frame, payload.Length + 2)));
            frame.Add(EOT);
            pty.Write(frame.ToArray());
        }
    }
}
