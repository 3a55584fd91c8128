// Stand-in for the router table's motion controller (AMC): options, the main loop and logging.
using System;
using System.Globalization;

namespace AMCController
{
    static class Program
    {
        const string Usage = "usage: mono AMCController.exe [--id HEX] [--os TEXT] [--name NAME] [--mem N] [--mute]";

        // Every line is flushed at once, since tests read the output live.
        public static void Log(string line)
        {
            Console.Out.WriteLine(line);
            Console.Out.Flush();
        }

        static int Main(string[] args)
        {
            var amc = new Controller();
            bool mute = false;
            try
            {
                for (int i = 0; i < args.Length; i++)
                {
                    string Next() => i + 1 < args.Length ? args[++i] : throw new ArgumentException("missing value for " + args[i]);
                    switch (args[i])
                    {
                        case "--id": amc.FlashId = uint.Parse(Next(), NumberStyles.AllowHexSpecifier); break;
                        case "--os": amc.OsVersion = Next().PadRight(4).Substring(0, 4); break;
                        case "--name": amc.Name = Next(); break;
                        case "--mem": amc.Capacity = long.Parse(Next(), CultureInfo.InvariantCulture); break;
                        case "--mute": mute = true; break;
                        default: throw new ArgumentException("unknown option " + args[i]);
                    }
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("AMCController: " + e.Message);
                Console.Error.WriteLine(Usage);
                return 2;
            }

            var pty = new Pty();
            Log("PTY " + pty.SlavePath);
            while (true)
            {
                Frame frame = Framing.Read(pty);
                if (mute)
                {
                    // A line with no controller on it: frames go nowhere.
                    Log(frame.Cmd + " frame not answered (mute)");
                    continue;
                }
                if (!frame.ChecksumOk)
                {
                    Log("checksum error");
                    Framing.Write(pty, 'N', "");
                    continue;
                }
                string reply = amc.Handle(frame.Cmd, frame.Payload);
                Framing.Write(pty, reply == null ? 'N' : 'A', reply ?? "");
                amc.RunPending();
            }
        }
    }
}
