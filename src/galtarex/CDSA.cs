using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using garnobex;
using synetec;

namespace galtarex
{
	/// <summary>
	/// The shapes of one job, converted from an NC file by ConvertToDSA. Coordinates become counts
	/// through the controller's calibration.
	/// </summary>
	public class CDSA
	{
		public short nsMaxDim;
		public ArrayList arShapes;
		private CNC m_CNC;
		private CDSAShape m_Shape;
		private CPlotLineTo3D m_Current;
		private CPlotLineTo3D m_Previous;

		public CDSA(CNC cnc)
		{
			m_CNC = cnc;
			nsMaxDim = 3;
			arShapes = new ArrayList();
		}

		/// <summary>
		/// Lines and arcs add vertices to the shape being cut; a tool change ends it. A rapid move,
		/// an M-code or a set-zero ends it too and is a shape with no vertices of its own.
		/// </summary>
		public void ConvertToDSA(string strFilename, Rs232_AMC AMC, CCentAccel CentAccel, ProgressBar progressBar, StatusBar statusBar)
		{
			m_CNC.ReadNCFile(strFilename);
			m_Current = new CPlotLineTo3D();
			m_Previous = m_Current;
			m_Shape = null;
			foreach (CPlotMoveTo3D move in m_CNC.arMoves)
			{
				if (move.m_nType >= (int)path_status.PATH_LINE && move.m_nType <= (int)path_status.PATH_CCW_ARC)
				{
					if (m_Shape != null && m_Shape.nsToolNum != move.m_nsTool)
						EndShape(AMC);
					if (m_Shape == null)
					{
						CPlotLineTo3D start = new CPlotLineTo3D(m_Current);
						move.CopyToolingInfo(start);
						m_Shape = NewShape(start, AMC);
					}
					ArrayList arLines = new ArrayList();
					if (move.m_nType != (int)path_status.PATH_LINE)
						move.ArcMoveToLines3D(new CPlotLineTo3D(m_Current), arLines, AMC, CentAccel);
					CPlotLineTo3D end = new CPlotLineTo3D(m_Current);
					move.LinearMoveToLine3D(end);
					arLines.Add(end);
					foreach (CPlotLineTo3D line in arLines)
					{
						m_Shape.AddVertex(line, m_Current, AMC);
						m_Previous = m_Current;
						m_Current = line;
					}
				}
				else
				{
					EndShape(AMC);
					CPlotLineTo3D line = new CPlotLineTo3D(m_Current);
					if (move.m_nType == (int)path_status.PATH_MOVE)
						move.LinearMoveToLine3D(line);
					else if (move.m_nType == (int)path_status.PATH_MCODE)
						move.MCodeToLine(line);
					else
					{
						line.m_nType = move.m_nType;
						line.m_lfX = line.m_lfY = line.m_lfZ = 0;
					}
					m_Shape = NewShape(line, AMC);
					m_Previous = m_Current;
					m_Current = line;
					EndShape(AMC);
				}
			}
			EndShape(AMC);
		}

		private static CDSAShape NewShape(CPlotLineTo3D start, Rs232_AMC AMC)
		{
			CDSAShape shape = new CDSAShape();
			shape.InitializeShapeHdr(start, AMC);
			shape.InitializeShapeHdr2(start, AMC);
			return shape;
		}

		private void EndShape(Rs232_AMC AMC)
		{
			if (m_Shape != null)
			{
				m_Shape.FinalizeShapeHdr(m_Current, m_Previous, AMC);
				m_Shape.SplitVertexCountOverMax(arShapes);
				m_Shape = null;
			}
		}
	}

	/// <summary>
	/// Writes a CDSA as DSA text to a temporary file: the file header, then for each shape its
	/// header (with Value2 in 3-D) and its vertices, one record a line.
	/// </summary>
	public class CDSAFile
	{
		public CDSAFileHdr dsaFileHdr = new CDSAFileHdr();
		private string m_strTempFilename = Path.Combine(Path.GetTempPath(), "DNCInterface.dsa");

		public string GetTempFilename()
		{
			return m_strTempFilename;
		}

		public void WriteFile(CDSA dsa, ProgressBar progressBar, StatusBar statusBar)
		{
			SetHeader(dsa);
			using (StreamWriter output = new StreamWriter(m_strTempFilename, false))
			{
				output.WriteLine(dsaFileHdr.Value);
				foreach (CDSAShape shape in dsa.arShapes)
				{
					output.WriteLine(dsa.nsMaxDim == 3 ? shape.dsaShapeHdr.Value + shape.dsaShapeHdr.Value2 : shape.dsaShapeHdr.Value);
					foreach (CDSAVertex vertex in shape.arVertices)
						output.WriteLine(dsa.nsMaxDim == 3 ? vertex.Value : vertex.Value2D);
				}
			}
		}

		/// <summary>
		/// The XY bounding box in counts of the shapes that are not M-codes (their header fields
		/// hold other data), the tool bits used and the shape count.
		/// </summary>
		private void SetHeader(CDSA dsa)
		{
			dsaFileHdr = new CDSAFileHdr();
			bool bEmpty = true;
			void Include(int nX, int nY)
			{
				dsaFileHdr.nXMBL = bEmpty ? nX : Math.Min(dsaFileHdr.nXMBL, nX);
				dsaFileHdr.nYMBL = bEmpty ? nY : Math.Min(dsaFileHdr.nYMBL, nY);
				dsaFileHdr.nXMTR = bEmpty ? nX : Math.Max(dsaFileHdr.nXMTR, nX);
				dsaFileHdr.nYMTR = bEmpty ? nY : Math.Max(dsaFileHdr.nYMTR, nY);
				bEmpty = false;
			}
			foreach (CDSAShape shape in dsa.arShapes)
			{
				if (shape.nsShapeFlag >= 5000)
					continue;
				int nX = shape.nXStart, nY = shape.nYStart;
				Include(nX, nY);
				foreach (CDSAVertex vertex in shape.arVertices)
				{
					nX += vertex.nX;
					nY += vertex.nY;
					Include(nX, nY);
				}
				dsaFileHdr.nsToolFlag |= shape.nsToolNum;
			}
			dsaFileHdr.nsMaxDim = dsa.nsMaxDim;
			dsaFileHdr.nsDim = dsa.nsMaxDim;
			dsaFileHdr.nNumShapes = dsa.arShapes.Count;
		}
	}
}
