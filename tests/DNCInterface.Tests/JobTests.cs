/*
 * Tests the DNC interface end to end against Controller instances opened on numbered ports. Most
 * tests create the controller with `using`, drive it through AXYZDNCInterface or Rs232_AMC, and
 * then check either the parameters or files read back, or the lines the controller prints. The
 * "shape" lines a controller prints for a run end in a "NAME: " line. The Shapes helper cuts that
 * block out of the output so that whole runs can be compared.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using garnobex;
using TABLEPERSONALITY;
using Xunit;

namespace DNCInterface.Tests
{
    /// <summary>
    /// One test a job, started the way the host starts it, against the controller stand-in.
    /// </summary>
    public class JobTests
    {
        // A closed 2-inch square, a rapid move and a full circle of radius 1 inch (25400 = 1 inch).
        internal const string Part = "G90 G17\nT1 S12000 F50\nG0 X0 Y0\nG1 X50800 Y0\nG1 X50800 Y50800\nG1 X0 Y50800\nG1 X0 Y0\nG0 X101600 Y25400\nG2 X101600 Y25400 I25400 J0\n";

        static string NCFile(string strText)
        {
            // The path is fixed, so each call overwrites the previous temp file.
            string strPath = Path.Combine(Path.GetTempPath(), "DNCInterface.Tests.nc");
            File.WriteAllText(strPath, strText);
            return strPath;
        }

        static StringCollection Lines(string strText)
        {
            StringCollection arLines = new StringCollection();
            // Trimming the final newline first keeps Split from adding an empty last line, so Part
            // yields nine lines.
            arLines.AddRange(strText.TrimEnd('\n').Split('\n'));
            return arLines;
        }

        static string[] Shapes(string[] arLines, string strEnd)
        {
            // If no line starts with strEnd, nEnd is -1 and the result is empty.
            int nEnd = Array.FindIndex(arLines, l => l.StartsWith(strEnd));
            // This keeps the end line and walks back over the "shape " lines just before it. For
            // example, ["x","shape 1","shape 2","P: "] gives ["shape 1","shape 2","P: "], so the
            // length is the shape count plus one.
            return arLines.Take(nEnd + 1).Reverse().TakeWhile(l => l.StartsWith("shape ") || l.StartsWith(strEnd)).Reverse().ToArray();
        }

        [Fact]
        public void PersonalityReadAndWrittenReadsBackTheSame()
        {
            string strCopy = Path.Combine(Path.GetTempPath(), "DNCInterface.Tests.xml");
            AXYZDNCInterface dnc = new AXYZDNCInterface();
            // The personality is loaded and saved through the interface, and then the saved copy
            // is read by a separate TablePersonality and compared field by field with the sample.
            dnc.ReadXML("TABLEPERSONALITY/Personality.xml");
            dnc.WriteXML(strCopy);
            TablePersonality sample = new TablePersonality(), copy = new TablePersonality();
            sample.ReadXML("TABLEPERSONALITY/Personality.xml");
            copy.ReadXML(strCopy);

            Assert.Equal(sample.PortSetting.BaudRate, copy.PortSetting.BaudRate);
            Assert.Equal(sample.Personality.AMCPortSetting.Port, copy.Personality.AMCPortSetting.Port);
            Assert.Equal("ROUTER1", copy.Personality.MachineName);
            Assert.Equal(sample.Personality.MaximumSpeedFeedRate, copy.Personality.MaximumSpeedFeedRate);
            Assert.Equal(sample.Personality.MultiTool, copy.Personality.MultiTool);
            // Requiring at least two tools and positions makes the array comparisons cover more
            // than a single entry.
            Assert.True(sample.Personality.arTPTools.Length >= 2);
            Assert.Equal(sample.Personality.arTPTools, copy.Personality.arTPTools);
            Assert.True(sample.Personality.arTPPositions.Length >= 2);
            Assert.Equal(sample.Personality.arTPPositions, copy.Personality.arTPPositions);
            // A missing file is only reported on the console.
            copy.ReadXML("no-such-personality.xml");
        }

        [Fact]
        public void PortIsStoredOnlyWhenTheControllerAnswers()
        {
            // The controller on port 2 is muted, so it never answers.
            using (new Controller(1))
            using (new Controller(2, "--mute"))
            {
                AXYZDNCInterface dnc = new AXYZDNCInterface();
                dnc.SetStrPortNumber("1");
                // The muted port is not stored, and a fresh interface still reports port 1, so the
                // stored port outlives the instance.
                dnc.SetStrPortNumber("2");
                Assert.Equal(1, new AXYZDNCInterface().GetPortNumber());
                Assert.Throws<FormatException>(() => dnc.SetStrPortNumber("x"));
            }
        }

        [Fact]
        public void ConnectReportsTheMachineOrWhyNot()
        {
            using (new Controller(1, "--name TESTBED --id BEEF"))
            using (new Controller(2, "--mute"))
            {
                // DNC_COM3 is set to a path that does not exist, which makes the port 3 attempt
                // fail differently from the muted port.
                Environment.SetEnvironmentVariable("DNC_COM3", "/no/such/device");
                AXYZDNCInterface dnc = new AXYZDNCInterface();
                Assert.Equal("Machine[TESTBED]  ID[BEEF]", dnc.StrConnectMachine("1"));
                // A muted controller gives an empty string, while a port that cannot be opened
                // gives null.
                Assert.Equal("", dnc.StrConnectMachine("2"));
                Assert.Null(dnc.StrConnectMachine("3"));
            }
        }

        [Fact]
        public void ParametersWrittenReadBack()
        {
            using (new Controller())
            {
                Rs232_AMC amc = new Rs232_AMC();
                amc.ReadMachineParam(1);
                // The controller's default X calibration count is converted with the same
                // 25.4/65536 scaling and compared to nine decimal places.
                Assert.Equal(25.4 * 0x322143 / 65536, amc.dXCalib, 9);
                amc.MachineName = "ROUTER2";
                amc.dFeedRate = 150;
                amc.SetToolDescription("Quarter bit", 3);
                amc.UpdateOSFlash(1, amc.dUnits);

                Rs232_AMC again = new Rs232_AMC();
                again.ReadMachineParam(1);
                Assert.Equal("ROUTER2", again.MachineName);
                // The feed rate only comes back within a small band of the 150 written, because it
                // is stored as controller counts.
                Assert.InRange(again.dFeedRate, 148, 152);
                // The tool description comes back padded with spaces to fifteen characters.
                Assert.Equal("Quarter bit    ", again.GetToolDescription(3));
                Assert.Equal(amc.nXCalib, again.nXCalib);
                Assert.Equal(amc.nZSize, again.nZSize);
                Assert.Equal(amc.nTravelRate, again.nTravelRate);

                // A negative calibration reverses the axis; speeds keep their size.
                again.dXCalib = -again.dXCalib;
                // The parameters are written back with the calibration sign flipped and then
                // re-read.
                again.UpdateOSFlash(1, again.dUnits);
                Rs232_AMC reversed = new Rs232_AMC();
                reversed.ReadMachineParam(1);
                Assert.Equal(-amc.nXCalib, reversed.nXCalib);
                Assert.InRange(reversed.dFeedRate, 148, 152);
            }
        }

        [Fact]
        public void SentFileIsStoredAndRunsAsTheNCFileSays()
        {
            using (Controller controller = new Controller())
            {
                AXYZDNCInterface dnc = new AXYZDNCInterface();
                dnc.SetPortNumber(1);
                dnc.SendTheFile(NCFile(Part), "part1");
                // Sending the same name twice leaves one file, and the memory check below counts
                // its size only once.
                dnc.SendTheFile(NCFile(Part), "part1");

                Rs232_AMC amc = new Rs232_AMC();
                amc.OpenAMC(1);
                Assert.True(amc.IsFileExist("PART1"));
                // Memory available drops by half the file size from the 1000000 that the test
                // expects after the delete.
                Assert.Equal(1000000 - amc.PRITATRAParam.fileinfo.nFileSize / 2, amc.GetAMCMemAvailable());
                Assert.Equal(1, amc.nBlockNumber);
                amc.RunAMCFile("PART1");
                // WaitFor blocks until the controller prints "PART1: ". The square becomes shape 2
                // with four vertices, and the circle starts at shape 4.
                string[] arShapes = Shapes(controller.WaitFor("PART1: "), "PART1: ");
                Assert.Equal(new[]
                {
                    "shape 1 flag 0 tool 1 start (0,0,0) end (0,0,0) vertices 0",
                    "shape 2 flag 1 tool 1 start (0,0,0) end (0,0,0) vertices 4",
                    "shape 3 flag 0 tool 1 start (5093,1273,0) end (5093,1273,0) vertices 0",
                }, arShapes.Take(3));
                Assert.StartsWith("shape 4 flag 1 tool 1 start (5093,1273,0)", arShapes[3]);
                // Four shapes plus the end line give five.
                Assert.Equal(5, arShapes.Length);
                amc.DeleteAMCFile("PART1");
                Assert.False(amc.IsFileExist("PART1"));
                Assert.Equal(1000000, amc.GetAMCMemAvailable());
                amc.Close();

                // A bad X value on the second line of the file must be rejected before it is sent,
                // and the message names that line.
                Exception e = Assert.ThrowsAny<Exception>(() => dnc.SendTheFile(NCFile("G1 X0\nG1 Xabc\n"), "BAD"));
                Assert.StartsWith("Error Found at Line Number 2.\r\nInvalid X Value", e.Message);
            }
        }

        [Fact]
        public void CollectedLinesRunByThemselves()
        {
            using (Controller controller = new Controller())
            {
                AXYZDNCInterface dnc = new AXYZDNCInterface();
                // The G-code lines are collected first and then cut as one job named "Cut2", which
                // the controller lists in upper case.
                dnc.InitWriteGCode();
                foreach (string strLine in Lines(Part))
                    dnc.WriteGCode(strLine);
                dnc.CutGCode("Cut2", 1);

                Assert.Contains("O %CUT2", controller.Lines);
                Assert.Equal(5, Shapes(controller.WaitFor("CUT2: "), "CUT2: ").Length);
                unsafe
                {
                    // GetFilename returns a char pointer, so an unsafe block is needed to build
                    // the string.
                    Assert.Equal("CUT2", new string(dnc.GetFilename()));
                }
            }
        }

        [Fact]
        public void DNCCutCutsTheSameShapesAsTheFile()
        {
            // The circle's radius of 4 inches gives it more than one block of 80 vertices.
            string strPart = Part.Replace("I25400", "I101600");
            using (Controller controller = new Controller())
            {
                AXYZDNCInterface dnc = new AXYZDNCInterface();
                // The same part is run once as a stored file and once as a DNC stream, and their
                // shape lines are then compared.
                dnc.AutoStartCut("FILE", Lines(strPart), 1);
                dnc.AutoStartDNCCut("DNC", Lines(strPart), 1);

                string[] arLines = controller.WaitFor("u DNC off");
                string[] arFile = Shapes(arLines, "FILE: "), arDNC = Shapes(arLines, "DNC: ");
                // arDNC[3] is the circle, and its last field is the vertex count.
                Assert.True(int.Parse(arDNC[3].Split(' ').Last()) > 80);
                // Apart from the job name, the DNC run must produce exactly the same shapes as the
                // file run.
                Assert.Equal(arFile.Select(l => l.Replace("FILE", "DNC")), arDNC);
            }
        }

        [Fact]
        public void AbortEndsALongDNCJobEarly()
        {
            // Three thousand rapid moves make the stream long enough for the abort to land in the
            // middle of it.
            string strPart = string.Concat(Enumerable.Range(1, 3000).Select(i => "G0 X" + i * 100 + "\n"));
            using (Controller controller = new Controller())
            {
                AXYZDNCInterface dnc = new AXYZDNCInterface();
                // The abort runs on another thread because AutoStartDNCCut blocks until the job
                // ends. It waits for DNC mode to switch on so the abort hits an active
                // transmission.
                new Thread(() => { controller.WaitFor("U DNC on"); dnc.AbortTransmission(); }).Start();
                dnc.AutoStartDNCCut("LONG", Lines(strPart), 1);

                string[] arLines = controller.WaitFor("u DNC off");
                Assert.Contains("DNC job aborted", arLines);
                // Fewer than 3000 shape lines show that the job stopped before all the moves were
                // cut.
                Assert.True(arLines.Count(l => l.StartsWith("shape ")) < 3000);
            }
        }

        [Fact]
        public void TypedBlockIsCutOnThePortLastSet()
        {
            using (new Controller(2, "--mute"))
            using (Controller controller = new Controller(1))
            {
                AXYZDNCInterface dnc = new AXYZDNCInterface();
                dnc.SetPortNumber(1);
                // A return of 1 means the block was cut on port 1. The controller reports 25400 as
                // 1273 in its own coordinates.
                Assert.Equal(1, dnc.DNC_SendCode("G1 X25400 Y0 F50"));
                Assert.Contains("shape 1 flag 0 tool 0 start (0,0,0) end (1273,0,0) vertices 1", controller.WaitFor("DNC: "));
                Exception e = Assert.ThrowsAny<Exception>(() => dnc.DNC_SendCode("G1 Xabc"));
                Assert.StartsWith("Error Found at Line Number 1.\r\nInvalid X Value", e.Message);

                dnc.SetPortNumber(2);
                // After switching to the muted port, the same block returns 0.
                Assert.Equal(0, dnc.DNC_SendCode("G1 X25400 Y0 F50"));
            }
        }

        [Fact]
        public void DNCModeSwitchesOnAndOff()
        {
            using (Controller controller = new Controller())
            {
                AXYZDNCInterface dnc = new AXYZDNCInterface();
                dnc.SetPortNumber(1);
                dnc.SetDNCOn();
                dnc.SetDNCOff();
                // Only the lines mentioning DNC mode are kept, and they must be exactly "on"
                // followed by "off".
                Assert.Equal(new[] { "U DNC on", "u DNC off" }, controller.WaitFor("u DNC off").Where(l => l.Contains("DNC o")));
            }
        }

        [Fact]
        public void DownloadedOSIsReportedAndTheParametersSurvive()
        {
            string strImage = Path.Combine(Path.GetTempPath(), "DNCInterface.Tests.os");
            // The image's first line is the version that OSVersion reports after the download.
            File.WriteAllText(strImage, "9.95\nOS image\n");
            using (new Controller(1, "--name KEEPME"))
            {
                Rs232_AMC amc = new Rs232_AMC();
                // A missing image file is rejected with FileNotFoundException.
                Assert.Throws<FileNotFoundException>(() => amc.DownloadAMCOS(1, amc.dUnits, Path.Combine(Path.GetTempPath(), "no-such-image")));
                amc.DownloadAMCOS(1, amc.dUnits, strImage);

                Rs232_AMC again = new Rs232_AMC();
                // A fresh connection shows that the machine name set on the controller survives
                // the download.
                Assert.Equal("Machine[KEEPME]  ID[1A2B]", again.TryConnectMachine(1, null, null));
                Assert.Equal("9.95", again.OSVersion);
            }
        }
    }
}
