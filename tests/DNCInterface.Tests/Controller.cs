using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DNCInterface.Tests
{
    /// <summary>
    /// Starts the controller stand-in, points COMn at its pseudo-terminal and collects what it
    /// prints.
    /// </summary>
    sealed class Controller : IDisposable
    {
        readonly Process m_Process;
        readonly List<string> m_Lines = new List<string>();

        public Controller(int nPort = 1, string strOptions = "")
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "AMCController.exe " + strOptions)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
            };
            m_Process = Process.Start(info);
            new Thread(() =>
            {
                string strLine;
                // ReadLine gives null once the child's stdout closes, which ends this thread.
                while ((strLine = m_Process.StandardOutput.ReadLine()) != null)
                    lock (m_Lines) m_Lines.Add(strLine);
            }) { IsBackground = true }.Start();
            string strPty = WaitFor("PTY ").Single(l => l.StartsWith("PTY ")).Substring(4);
            Environment.SetEnvironmentVariable("DNC_COM" + nPort, strPty);
        }

        public string[] Lines
        {
            // A copy is returned so callers can enumerate it while the reader thread keeps adding
            // lines.
            get { lock (m_Lines) return m_Lines.ToArray(); }
        }

        /// <summary>
        /// The lines printed so far, once one of them contains strText.
        /// </summary>
        public string[] WaitFor(string strText)
        {
            // 200 polls 50 ms apart give the controller about ten seconds.
            for (int i = 0; i < 200; i++)
            {
                string[] arLines = Lines;
                // A match may be anywhere in a line, and every line seen so far is returned,
                // including lines printed before the call.
                if (arLines.Any(l => l.Contains(strText)))
                    return arLines;
                Thread.Sleep(50);
            }
            throw new TimeoutException("the controller never printed " + strText + ":\n" + string.Join("\n", Lines));
        }

        public void Dispose()
        {
            m_Process.Kill();
            m_Process.WaitForExit();
        }
    }
}
