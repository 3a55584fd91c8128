/*
 * Checks that MachineInfo's defaults give a plausible feed rate and write back as fixed
 * hexadecimal count fields.
 */
using System.Linq;
using quadetix;
using Xunit;

namespace DNCInterface.Tests
{
    public class MachineInfoTests
    {
        [Fact]
        public void DefaultsGiveSaneUserUnitsThatWriteBackAsTheCounts()
        {
            MachineInfo info = new MachineInfo();
            Assert.InRange(info.dFeedRate, 150, 250);
            string[] arFields = info.GetStrMachineParam(info.dUnits).Split(' ');
            // The parameter string is space-separated, and these fields are compared as
            // eight-digit hexadecimal counts.
            Assert.Equal(new[] { "00322143", "00322143", "004EBD7B", "000254DC", "00012AEE", "0000FA00" }, arFields.Take(6));
            Assert.Equal(new[] { "00000022", "0000031D", "00000001" }, arFields.Skip(10).Take(3));
        }
    }
}
