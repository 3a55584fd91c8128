using System;
using System.Collections;
using System.IO;

namespace synetec
{
	/// <summary>
	/// Reads an NC file, one line at a time, into CPlotMoveTo3D moves (arMoves), with the modal
	/// state of G-code. Letters read: G0 G1 G2 G3 (rapid, line, clockwise and counter-clockwise
	/// arc), G17 G18 G19 (arc plane), G90 G91 (absolute, incremental), G92 (set zero here); X Y Z
	/// (end point); I J K (arc centre from the start) or R (arc radius); F (speed); S (RPM); T
	/// (tool); M (M-code) with D (device address), P (register address) and Q (register value).
	/// Any other letter, and text in parentheses or after ';', is passed over.
	/// </summary>
	public class CNC
	{
		public ArrayList arMoves = new ArrayList();
		private int m_nMotion;
		private int m_nIncremental;
		private double m_lfNormalX;
		private double m_lfNormalY;
		private double m_lfNormalZ;
		private short m_nsTool;
		private short m_nsToolType;
		private short m_nsRPM;
		private double m_lfSpeed;

		public void ReadNCFile(string strFilename)
		{
			arMoves.Clear();
			m_nMotion = (int)path_status.PATH_MOVE;
			m_nIncremental = 0;
			SetNormal(0, 0, 1);
			m_nsTool = 0;
			m_nsToolType = 0;
			m_nsRPM = 0;
			m_lfSpeed = 0;
			string[] arLines = File.ReadAllLines(strFilename);
			for (int nLine = 0; nLine < arLines.Length; nLine++)
			{
				ParseLine(arLines[nLine], nLine);
			}
		}

		/// <summary>
		/// A letter starts a code; what follows up to the next letter is its value text.
		/// </summary>
		public ArrayList SplitLine(string strLine)
		{
			ArrayList arCodes = new ArrayList();
			CNCCode code = null;
			bool bComment = false;
			for (int i = 0; i < strLine.Length && strLine[i] != ';'; i++)
			{
				char ch = strLine[i];
				if (ch == '(')
					bComment = true;
				else if (ch == ')')
					bComment = false;
				else if (bComment || Char.IsWhiteSpace(ch))
					continue;
				else if (Char.IsLetter(ch))
				{
					code = new CNCCode();
					code.m_cCode = Char.ToUpperInvariant(ch);
					code.m_nStartChar = (UInt32)i;
					code.m_nEndChar = (UInt32)i;
					arCodes.Add(code);
				}
				else if (code != null)
				{
					code.m_strCodeVal += ch;
					code.m_nEndChar = (UInt32)i;
				}
			}
			return arCodes;
		}

		private void ParseLine(string strLine, int nLine)
		{
			CPlotMoveTo3D move = new CPlotMoveTo3D();
			bool bAxis = false, bMCode = false, bSetZero = false;
			foreach (CNCCode code in SplitLine(strLine))
			{
				switch (code.m_cCode)
				{
					case 'G':
						int nG = code.ToInt32(nLine, "G");
						if (nG >= 0 && nG <= 3) m_nMotion = nG;
						else if (nG == 17) SetNormal(0, 0, 1);
						else if (nG == 18) SetNormal(0, 1, 0);
						else if (nG == 19) SetNormal(1, 0, 0);
						else if (nG == 90) m_nIncremental = 0;
						else if (nG == 91) m_nIncremental = 256;
						else if (nG == 92) bSetZero = true;
						break;
					case 'X': move.m_lfX = code.ToDouble(nLine, 1.0, "X"); move.m_nFlags |= 1; bAxis = true; break;
					case 'Y': move.m_lfY = code.ToDouble(nLine, 1.0, "Y"); move.m_nFlags |= 2; bAxis = true; break;
					case 'Z': move.m_lfZ = code.ToDouble(nLine, 1.0, "Z"); move.m_nFlags |= 4; bAxis = true; break;
					case 'I': move.m_lfCenterX = code.ToDouble(nLine, 1.0, "I"); move.m_nFlags |= 8 | 64; break;
					case 'J': move.m_lfCenterY = code.ToDouble(nLine, 1.0, "J"); move.m_nFlags |= 16 | 64; break;
					case 'K': move.m_lfCenterZ = code.ToDouble(nLine, 1.0, "K"); move.m_nFlags |= 32 | 64; break;
					// R has no scale of its own in CNCCode.ToDouble: it takes X's.
					case 'R': move.m_lfRadius = code.ToDouble(nLine, 25400, "R"); break;
					case 'F': m_lfSpeed = code.ToDouble(nLine, 1.0, "F"); break;
					case 'S': m_nsRPM = (short)code.ToInt32(nLine, "S"); break;
					case 'T':
						m_nsTool = (short)code.ToPRITATRATool(nLine);
						m_nsToolType = (short)code.ToPRITATRAToolType(nLine);
						break;
					case 'M': move.m_nMCodeType = code.ToInt32(nLine, "M"); bMCode = true; break;
					case 'D': move.m_byteDeviceAddress = (byte)code.ToUInt32(nLine, "D"); break;
					case 'P': move.m_uRegisterAddress = (ushort)code.ToUInt32(nLine, "P"); break;
					case 'Q': move.m_uRegisterValue = (ushort)code.ToUInt32(nLine, "Q"); break;
				}
			}
			move.m_nLine = nLine;
			move.m_nsTool = m_nsTool;
			move.m_nsToolType = m_nsToolType;
			move.m_nsRPM = m_nsRPM;
			move.m_lfSpeed = m_lfSpeed;
			move.m_lfVSpeed = m_lfSpeed;
			move.m_lfNormalX = m_lfNormalX;
			move.m_lfNormalY = m_lfNormalY;
			move.m_lfNormalZ = m_lfNormalZ;
			if (bMCode)
			{
				CPlotMoveTo3D mcode = new CPlotMoveTo3D(move);
				mcode.m_nType = (int)path_status.PATH_MCODE;
				arMoves.Add(mcode);
			}
			if (bSetZero)
			{
				move.m_nType = (int)path_status.PATH_SETZERO;
				arMoves.Add(move);
			}
			else if (bAxis)
			{
				move.m_nType = m_nMotion;
				move.m_nFlags |= m_nIncremental;
				arMoves.Add(move);
			}
		}

		private void SetNormal(double lfX, double lfY, double lfZ)
		{
			m_lfNormalX = lfX;
			m_lfNormalY = lfY;
			m_lfNormalZ = lfZ;
		}
	}
}
