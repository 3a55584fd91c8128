// Stand-in for the router table's motion controller (AMC): its state, the commands and the DSA decoder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using static AMCController.Framing;
using static AMCController.Program;

namespace AMCController
{
    sealed class Controller
    {
        public uint FlashId = 0x1A2B;
        public string OsVersion = "9.90";
        public string Name = "ROUTER1";
        public long Capacity = 1000000;
        const uint TimeOn = 0, AmcVersion = 0x0101, DsaVersion = 0x0100;
        bool hasOs = true;

        // Machine parameters in 'p' order: calibration x y z, table size x y z, accel linear centripetal,
        // pause corner start, int-rate v-speed, units arc-error config-ver min-length driver, origin x y z.
        readonly uint[] mach = { 0x322143, 0x322143, 0x4EBD7B, 0x254DC, 0x12AEE, 0xFA00, 0xE, 0x14F,
                                 2, 2, 0x22, 0x31D, 1, 6, 0x384, 6, 1, 0, 0, 0 };
        const int ConfigVer = 14;                    // not in the 'P' text
        uint[] positions = new uint[16];             // 4 x (tool type, spare, x offset, y offset)
        uint travelRate = 0x22;

        // Tool info: flag, Y offset, Z offset, then 16 x (position, bit index 1, depth) and a description.
        uint[] toolNums = Enumerable.Range(0, 51).Select(i => i > 3 && i % 3 == 1 ? 1u : 0u).ToArray();
        string[] toolDesc = Enumerable.Repeat("Single Tool".PadRight(15), 16).ToArray();

        readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
        string openName;                             // the file being written, null when none
        bool openRun;
        List<byte> openData;
        List<byte> osImage;                          // the OS being loaded, null when none
        bool dncOn;
        Decoder job;                                 // the DNC job in progress
        int jobShape;
        Action pending;                              // work to do once the reply is sent

        public void RunPending() { var a = pending; pending = null; a?.Invoke(); }

        // Handles one good frame; the result is the reply payload with status A, or null for N.
        public string Handle(char cmd, byte[] payload)
        {
            string text = Latin1(payload), name = text.Trim();
            switch (cmd)
            {
                case 'I':
                    Log("I flash info");
                    return $"{FlashId:X8} {TimeOn:X8} {AmcVersion:X8} {DsaVersion:X8}";
                case 'V':
                    Log(hasOs ? "V os " + OsVersion : "V no os");
                    return hasOs ? OsVersion : null;
                case 'p':
                    Log("p machine parameters read");
                    return string.Concat(mach.Select(X8)) + Name.PadRight(9).Substring(0, 9)
                        + string.Concat(positions.Select(X8)) + X8(travelRate);
                case 'P': return WriteMachine(text);
                case 't':
                    Log("t tool info read");
                    return string.Concat(toolNums.Take(3).Select(X8)) + string.Concat(Enumerable.Range(0, 16)
                        .Select(i => string.Concat(toolNums.Skip(3 + 3 * i).Take(3).Select(X8)) + toolDesc[i]));
                case 'T': return WriteTools(text);
                case 'B':
                    long free = Math.Max(0, Capacity - files.Values.Sum(f => (long)f.Length) / 2);
                    Log($"B memory free {free} files {files.Count}");
                    return "B" + X8((uint)free) + X8((uint)files.Count);
                case 'F':
                    files.TryGetValue(name, out byte[] data);
                    data ??= new byte[0];
                    Log($"F {name} size {data.Length}");
                    return "F" + X8((uint)data.Length) + X8((uint)data.Sum(b => (long)b));
                case 'D':
                    bool had = files.Remove(name);
                    Log(had ? $"D {name} deleted" : $"D {name} not found");
                    return had ? "" : null;
                case 'G':
                    if (!files.TryGetValue(name, out byte[] run)) { Log($"G {name} not found"); return null; }
                    Log("G " + name);
                    pending = () => Run(name, run);
                    return "";
                case 'O':
                    Log("O " + name);
                    openRun = name.StartsWith("%");
                    openName = openRun ? name.Substring(1) : name;
                    openData = new List<byte>();
                    return "";
                case 'W':
                    if (openName == null) { Log("W refused (no open file)"); return null; }
                    openData.AddRange(payload);
                    Log($"W {payload.Length} bytes");
                    return "";
                case 'C':
                    if (openName == null) { Log("C refused (no open file)"); return null; }
                    string stored = openName;
                    byte[] bytes = files[stored] = openData.ToArray();
                    Log($"C {stored} stored {bytes.Length} bytes");
                    if (openRun) pending = () => Run(stored, bytes);
                    (openName, openData) = (null, null);
                    return "";
                case 'X':
                    (hasOs, osImage) = (false, new List<byte>());
                    Log("X os reset");
                    return "";
                case 'L':
                    (osImage ??= new List<byte>()).AddRange(payload);
                    Log($"L {payload.Length} bytes");
                    return "";
                case 'E':
                    if (osImage != null)
                    {
                        OsVersion = Latin1(osImage.Take(4).ToArray()).PadRight(4);
                        (hasOs, osImage) = (true, null);
                    }
                    Log("E os " + OsVersion);
                    return "";
                case 'U':
                    dncOn = true;
                    Log("U DNC on");
                    return "U";
                case 'u':
                    (dncOn, job) = (false, null);
                    Log("u DNC off");
                    return "u";
                case 'd': return Dnc(payload);
                default:
                    Log(cmd + " unknown command");
                    return null;
            }
        }

        static string X8(uint v) => v.ToString("X8");
        static string X8(int v) => v.ToString("X8");

        // What a text that does not parse throws: bad digits, too short, no separator.
        static bool Bad(Exception e) => e is FormatException || e is OverflowException || e is ArgumentException;

        // Reads fixed-width fields one after another.
        sealed class Fields
        {
            readonly string s;
            int at;
            public Fields(string s) { this.s = s; }
            public string Take(int n) => s.Substring((at += n) - n, n);
            // 8 hex digits and the space after them.
            public uint Hex() => Take(9) is var f && f[8] == ' '
                ? uint.Parse(f.Substring(0, 8), NumberStyles.AllowHexSpecifier) : throw new FormatException("no separator");
        }

        string WriteMachine(string text)
        {
            try
            {
                var f = new Fields(text);
                var m = mach.Select((v, i) => i == ConfigVer ? v : f.Hex()).ToArray();
                string name = f.Take(9).TrimEnd(' ');
                var pos = Enumerable.Range(0, 16).Select(_ => f.Hex()).ToArray();
                uint travel = f.Hex();
                m.CopyTo(mach, 0);
                (Name, positions, travelRate) = (name, pos, travel);
                Log($"P machine parameters written (name {Name})");
                return "";
            }
            catch (Exception e) when (Bad(e))
            {
                Log("P machine parameters refused");
                return null;
            }
        }

        string WriteTools(string text)
        {
            try
            {
                var f = new Fields(text);
                var nums = new List<uint> { f.Hex(), f.Hex(), f.Hex() };
                var desc = new string[16];
                for (int i = 0; i < 16; i++)
                {
                    nums.AddRange(new[] { f.Hex(), f.Hex(), f.Hex() });
                    desc[i] = f.Take(15);
                }
                (toolNums, toolDesc) = (nums.ToArray(), desc);
                Log("T tool info written");
                return "";
            }
            catch (Exception e) when (Bad(e))
            {
                Log("T tool info refused");
                return null;
            }
        }

        // Runs a stored DSA text: header line, then per shape its header line and its vertex lines.
        void Run(string name, byte[] bytes)
        {
            Log("run " + name);
            var dec = new Decoder(name);
            var lines = Latin1(bytes).Split('\n').Select(l => l.TrimEnd('\r', ' ')).Where(l => l.Length > 0).ToList();
            int at = 0;
            try
            {
                dec.Header(lines[at++]);
                while (!dec.Finished)
                {
                    dec.Shape(lines[at++]);
                    while (dec.Got < dec.Expected) dec.Vertex(lines[at++], 0, dec.MaxDim == 3);
                    dec.EndShape();
                }
            }
            catch (Exception e) when (Bad(e))
            {
                Log($"run {name}: bad or missing DSA text at record {at}");
            }
            dec.Close();
        }

        // CRC-16, reflected CCITT polynomial, start 0xFFFF, complemented at the end.
        static ushort Crc(byte[] p, int n)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < n; i++)
            {
                crc ^= p[i];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0x8408) : (ushort)(crc >> 1);
            }
            return (ushort)~crc;
        }

        // A 'd' payload answers the last request; the reply is the next request, KS + sub + index.
        string Dnc(byte[] p)
        {
            if (!dncOn) { Log("d refused (DNC off)"); return null; }
            int len = p.Length >= 2 ? p[0] | p[1] << 8 : 0;
            if (len < 10 || len != p.Length || Crc(p, len - 2) != (p[len - 2] | p[len - 1] << 8))
            {
                Log("d CRC error");
                return null;
            }
            char key = (char)p[2], req = (char)p[3];
            int index = BitConverter.ToInt32(p, 4);
            string data = Latin1(p, 8, len - 10);
            if (key == 'A')
            {
                Log("DNC job aborted");
                var cut = job ?? new Decoder("DNC");
                job = null;
                cut.Close();
                return "KSE" + X8(cut.Done);
            }
            try
            {
                if (key == 'K' && req == 'H')
                {
                    job = new Decoder("DNC");
                    job.Header(data);
                    Log($"DNC job: {job.Total} shapes, max dim {job.MaxDim}");
                    return job.Total > 0 ? "KSS" + X8(0) : EndDncJob();
                }
                if (key == 'K' && req == 'S' && job != null)
                {
                    job.Shape(data);
                    jobShape = index;
                    return job.Expected > 0 ? "KSV" + X8(0) : EndDncShape();
                }
                if (key == 'K' && req == 'V' && job != null)
                {
                    for (int at = 0; at + 16 <= data.Length; at += 16) job.Vertex(data, at, true);
                    return job.Got < job.Expected ? "KSV" + X8(index + 1) : EndDncShape();
                }
            }
            catch (Exception e) when (Bad(e))
            {
                Log($"d bad data for request {req}");
                return null;
            }
            Log($"d refused (key {key} request {req})");
            return null;
        }

        string EndDncShape()
        {
            job.EndShape();
            return job.Finished ? EndDncJob() : "KSS" + X8(jobShape + 1);
        }

        string EndDncJob()
        {
            job.Close();
            int count = job.Done;
            job = null;
            return "KSE" + X8(count);
        }
    }

    // Decodes DSA shapes into printed lines; a file run and a DNC job both feed it.
    sealed class Decoder
    {
        readonly string name;
        public int MaxDim, Total, Done;              // from the file header; shapes complete so far
        public int Expected, Got;                    // vertices of the current shape: announced, arrived
        int flag, tool;
        long sx, sy, sz, ex, ey, ez, fx, fy, fz;

        public Decoder(string name) { this.name = name; }

        public bool Finished => Done >= Total;

        static int Hex32(string s, int at) => (int)uint.Parse(s.Substring(at, 8), NumberStyles.AllowHexSpecifier);
        static int Hex16(string s, int at) => (short)ushort.Parse(s.Substring(at, 4), NumberStyles.AllowHexSpecifier);

        public void Header(string h)
        {
            MaxDim = Hex16(h, 32);
            Total = Hex32(h, 40);
        }

        public void Shape(string h)
        {
            (sx, sy, Expected, flag, tool, sz) = (Hex32(h, 0), Hex32(h, 8), Hex32(h, 16), Hex16(h, 24), Hex16(h, 28), Hex32(h, 36));
            (ex, ey, ez, Got) = (sx, sy, sz, 0);
        }

        public void Vertex(string v, int at, bool hasZ)
        {
            ex += Hex16(v, at);
            ey += Hex16(v, at + 4);
            if (hasZ) ez += Hex16(v, at + 8);
            Got++;
        }

        public void EndShape()
        {
            Done++;
            Program.Log($"shape {Done} flag {flag} tool {tool} start ({sx},{sy},{sz}) end ({ex},{ey},{ez}) vertices {Got}");
            if (flag < 5000) (fx, fy, fz) = (ex, ey, ez);   // 5000 and up are M-codes
        }

        public void Close() => Program.Log($"{name}: {Done} shapes, final position ({fx},{fy},{fz})");
    }
}
