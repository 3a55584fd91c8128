/*
 * Reads the job name from args[0], runs the matching calls on one AXYZDNCInterface or one
 * Rs232_AMC, and returns 0, or 2 when the job is missing or unknown. The position of the port
 * argument depends on the job: it follows the job's other arguments. No call is wrapped in a try
 * block, so an exception from parsing or from the port ends the program.
 */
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
  personality IN.xml OUT.xml       read a table personality and write it again
  setport N | getport              choose and remember the serial port
  connect N                        connect and report the machine
  params N                         read the controller's parameters
  setparams N NAME FEED TOOLDESC   change name, feed rate and tool 1's description, write them
  exists|delete|run NAME N         files on the controller
  mem N                            free memory on the controller
  send FILE.nc NAME N              convert an NC file and send it
  cut FILE.nc NAME N               collect the file's lines and cut them as a self-starting file
  dnc FILE.nc NAME N [ABORT_MS]    cut the file's lines in DNC mode, aborting after ABORT_MS
  dncmode N                        turn DNC on, then off
  mdi ""G-CODE"" N                   cut one typed block in DNC mode
  os IMAGE N                       download a controller OS image";

    static unsafe int Main(string[] args)
    {
        if (args.Length == 0)
        {
            Console.WriteLine(Usage);
            // Exit code 2 is also what the default case returns.
            return 2;
        }
        AXYZDNCInterface dnc = new AXYZDNCInterface();
        Rs232_AMC amc = new Rs232_AMC();
        // Parses args[i] in the current culture. A missing argument throws
        // IndexOutOfRangeException and text that is not a number throws FormatException. The dnc
        // job also uses it for ABORT_MS.
        int Port(int i) => Convert.ToInt32(args[i]);
        switch (args[0])
        {
            case "personality":
                dnc.ReadXML(args[1]);
                dnc.WriteXML(args[2]);
                break;
            case "setport":
                dnc.SetStrPortNumber(args[1]);
                Console.WriteLine("port {0}", dnc.GetPortNumber());
                break;
            case "getport":
                Console.WriteLine("port {0}", dnc.GetPortNumber());
                break;
            case "connect":
                string strFeedback = dnc.StrConnectMachine(args[1]);
                // Prints a null reply as (null) and any other reply in quotes, so an empty reply
                // still shows as "".
                Console.WriteLine(strFeedback == null ? "(null)" : "\"" + strFeedback + "\"");
                break;
            case "params":
                amc.ReadMachineParam(Port(1));
                // Index 0 is the tool the usage text calls tool 1.
                Console.WriteLine("name {0} OS {1} feed {2:0.00} travel {3:0.00} tool 1 \"{4}\"", amc.MachineName, amc.OSVersion, amc.dFeedRate, amc.dTravelRate, amc.GetToolDescription(0));
                break;
            case "setparams":
                // The parameters are read first so that UpdateOSFlash writes back the unchanged
                // fields along with the three that were edited.
                amc.ReadMachineParam(Port(1));
                amc.MachineName = args[2];
                // Uses the invariant culture, so "12.5" parses as 12.5 under any locale.
                amc.dFeedRate = Convert.ToDouble(args[3], System.Globalization.CultureInfo.InvariantCulture);
                amc.SetToolDescription(args[4], 0);
                amc.UpdateOSFlash(Port(1), amc.dUnits);
                break;
            case "exists":
            case "delete":
            case "run":
            case "mem":
                // mem takes the port as args[1]. The other jobs take NAME first, so their port is
                // args[2]: for example, "exists PART 3" uses port 3.
                amc.OpenAMC(Port(args[0] == "mem" ? 1 : 2));
                if (args[0] == "exists") Console.WriteLine(amc.IsFileExist(args[1]));
                if (args[0] == "delete") amc.DeleteAMCFile(args[1]);
                if (args[0] == "run") amc.RunAMCFile(args[1]);
                if (args[0] == "mem") Console.WriteLine("{0} bytes free", amc.GetAMCMemAvailable());
                amc.Close();
                break;
            case "send":
                dnc.SetPortNumber(Port(3));
                dnc.SendTheFile(args[1], args[2]);
                break;
            case "cut":
                dnc.InitWriteGCode();
                foreach (string strLine in File.ReadAllLines(args[1]))
                    dnc.WriteGCode(strLine);
                // Only this call sends the collected lines, on the port in args[3].
                dnc.CutGCode(args[2], Port(3));
                Console.WriteLine("cut {0}", new string(dnc.GetFilename()));
                break;
            case "dnc":
                StringCollection arGCode = new StringCollection();
                arGCode.AddRange(File.ReadAllLines(args[1]));
                if (args.Length > 4)
                    new Thread(() => { Thread.Sleep(Port(4)); dnc.AbortTransmission(); }).Start();
                dnc.AutoStartDNCCut(args[2], arGCode, Port(3));
                break;
            case "dncmode":
                dnc.SetPortNumber(Port(1));
                // DNC goes off straight after it goes on, with nothing sent between.
                dnc.SetDNCOn();
                dnc.SetDNCOff();
                break;
            case "mdi":
                // DNC_SendCode uses the port last set, so SetPortNumber must come first.
                dnc.SetPortNumber(Port(2));
                Console.WriteLine("{0} shapes", dnc.DNC_SendCode(args[1]));
                break;
            case "os":
                amc.DownloadAMCOS(Port(2), amc.dUnits, args[1]);
                break;
            default:
                Console.WriteLine(Usage);
                return 2;
        }
        return 0;
    }
}
