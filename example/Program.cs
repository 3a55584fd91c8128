using System;
using System.Collections.Specialized;
using System.IO;
using System.Threading;
using DNCInterface;
using garnobex;

// The host's part: creates AXYZDNCInterface (and Rs232_AMC for the calls only it offers) and runs
// one job per command line.
static class Program
{
    const string Usage = @"usage: Example <job> [args]
  personality IN.xml OUT.xml       read a table personality and write it again";

    static unsafe int Main(string[] args)
    {
        if (args.Length == 0)
        {
            Console.WriteLine(Usage);
            return 2;
        }
        AXYZDNCInterface dnc = new AXYZDNCInterface();
        Rs232_AMC amc = new Rs232_AMC();
        int Port(int i) => Convert.ToInt32(args[i]);
        switch (args[0])
        {
            case "personality":
                dnc.ReadXML(args[1]);
                dnc.WriteXML(args[2]);
                break;
            default:
                Console.WriteLine(Usage);
                return 2;
        }
        return 0;
    }
}
