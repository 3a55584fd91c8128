/*
 * Checks the NC-to-DSA conversion end to end: the NC text is written to a temp file,
 * CDSA.ConvertToDSA converts it, and the test inspects the resulting shapes and vertices. Each
 * test feeds a short program and asserts shape flags, tool numbers, vertex counts, start
 * positions, feed rates and M-code fields. Together they cover arc direction and size, what ends a
 * shape, shapes without vertices, and splitting at the vertex limit.
 */
using System.IO;
using System.Linq;
using galtarex;
using garnobex;
using synetec;
using Xunit;

namespace DNCInterface.Tests
{
    /// <summary>
    /// The NC-to-DSA rules, at the controller's default calibration (1273 counts an inch).
    /// </summary>
    public class ConversionTests
    {
        /// <summary>
        /// Every call overwrites the same temp file; the tests run one at a time, so calls do not
        /// clash.
        /// </summary>
        static CDSAShape[] Convert(string strNC, CCentAccel centAccel = null)
        {
            string strPath = Path.Combine(Path.GetTempPath(), "DNCInterface.Tests.nc");
            File.WriteAllText(strPath, strNC);
            CDSA dsa = new CDSA(new CNC());
            dsa.ConvertToDSA(strPath, new Rs232_AMC(), centAccel ?? new CCentAccel("DNCInterface.Tests"), null, null);
            return dsa.arShapes.Cast<CDSAShape>().ToArray();
        }

        static CDSAVertex First(CDSAShape shape)
        {
            return (CDSAVertex)shape.arVertices[0];
        }

        [Fact]
        public void ArcsTurnTheWayTheyAreToldAndSlowDownByRadius()
        {
            CDSAShape clockwise = Convert("F50\nG2 X25400 Y25400 I25400\n").Single();
            CDSAShape counterClockwise = Convert("F50\nG3 X25400 Y-25400 I25400\n").Single();
            Assert.True(clockwise.arVertices.Count > 10);
            // The arc starts at the origin with its centre one inch along X, so the start is the
            // circle's leftmost point: clockwise heads up (positive Y) and counter-clockwise heads
            // down.
            Assert.True(First(clockwise).nY > 0);
            Assert.True(First(counterClockwise).nY < 0);
            // An R arc back to its start is a full circle of that radius.
            int nY = 0;
            // Summing the relative steps gives absolute Y offsets, so max minus min is the
            // circle's height: a 1-inch radius is 2 inches, or 2546 counts, and the range allows
            // for rounding.
            int[] arY = Convert("F50\nG2 X0 Y0 R25400\n").Single().arVertices.Cast<CDSAVertex>().Select(v => nY += v.nY).ToArray();
            Assert.InRange(arY.Max() - arY.Min(), 2544, 2548);
            Assert.Equal(591, First(clockwise).nsFeedRate);

            CCentAccel centAccel = new CCentAccel("DNCInterface.Tests");
            centAccel.ApplyFlag = true;
            centAccel.MaxRadius = 2;
            centAccel.MaxFeedRate = 100;
            // The same arc as above gets a feed of 250 here instead of 591 once ApplyFlag,
            // MaxRadius and MaxFeedRate are set.
            CDSAShape slowed = Convert("F50\nG2 X25400 Y25400 I25400\n", centAccel).Single();
            Assert.Equal(250, First(slowed).nsFeedRate);
            Assert.Equal(250, ((CDSAVertex)slowed.arVertices[slowed.arVertices.Count - 1]).nsFeedRate);
        }

        [Fact]
        public void ShapesCloseStayOpenAndEndOnARapidOrAToolChange()
        {
            // Trace: the triangle returns to 0,0 and is the one closed shape (flag 1, 3 vertices).
            // The G0 makes a shape of its own with no vertices, and G1 X25400 opens the next one.
            // T2 and T101 each start another shape, at 1273 and 2546 counts (one and two inches).
            CDSAShape[] arShapes = Convert("N10 T1 F50 (triangle)\nG1 X25400\nG1 Y25400\nG1 X0 Y0\nG0 X0 Y0\nG1 X25400\nT2 F500\nG1 X50800\nT101\nG1 X0\n");
            Assert.Equal(new short[] { 1, 0, 0, 0, 2 }, arShapes.Select(s => s.nsShapeFlag));
            Assert.Equal(new short[] { 1, 1, 1, 2, 0 }, arShapes.Select(s => s.nsToolNum));
            Assert.Equal(new[] { 3, 0, 1, 1, 1 }, arShapes.Select(s => s.nVtxCnt));
            Assert.Equal(new[] { 0, 0, 0, 1273, 2546 }, arShapes.Select(s => s.nXStart));
            // The feed is scaled to the machine's, 1000 being the whole of it.
            Assert.Equal(591, arShapes[0].nsFeedRate);
            Assert.Equal(1000, arShapes[3].nsFeedRate);
        }

        [Fact]
        public void MCodesAndSetZeroAreShapesWithNoVertices()
        {
            // Each M-code's flag is 5000 plus its M number (M50 gives 5050, M8 gives 5008), G92
            // gives flag 6, and only the G1 carries a vertex.
            CDSAShape[] arShapes = Convert("M50 D3 P7 Q5\nM8 Q5\nG1 X25400\nG92\n");
            Assert.Equal(new short[] { 5050, 5008, 0, 6 }, arShapes.Select(s => s.nsShapeFlag));
            Assert.Equal(new[] { 0, 0, 1, 0 }, arShapes.Select(s => s.nVtxCnt));
            Assert.Equal(3, arShapes[0].DeviceAddress);
            Assert.Equal(7, arShapes[0].RegisterAddress);
            Assert.Equal(11, arShapes[0].RegisterValue);
            Assert.Equal(5, arShapes[1].RegisterValue);
        }

        [Fact]
        public void AShapeOverTheVertexLimitIsSplit()
        {
            // The move is about 838,583 inches, a little over a billion counts, too long for one
            // shape of at most 32767 vertices.
            CDSAShape[] arShapes = Convert("F50\nG1 X21300000000\n");
            Assert.Equal(2, arShapes.Length);
            Assert.Equal(32767, arShapes[0].nVtxCnt);
            Assert.True(arShapes[1].nVtxCnt > 0);
            // The second shape starts where the first shape's X steps add up to, so the split
            // leaves no gap.
            Assert.Equal(arShapes[0].arVertices.Cast<CDSAVertex>().Sum(v => v.nX), arShapes[1].nXStart);
        }
    }
}
