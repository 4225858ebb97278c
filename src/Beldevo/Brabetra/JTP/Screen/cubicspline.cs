/*
 * Fits a natural cubic spline through the control points. Recalc solves for the second derivatives
 * M with zero at both ends and, when inverse or all-anti mode is set, samples the curve at 256
 * inputs over 0..100. Map evaluates the spline piece that contains the input. RipTicket either
 * maps forward or inverts the sampled table. Recalc must run after Control and before Map or
 * RipTicket.
 */
using System;

namespace Beldevo.Brabetra.JTP.Screen
{
	public class CBSpline : CCurveBase
	{
		/// <summary>
		/// The second derivative at each control point, filled by Recalc.
		/// </summary>
		protected float[]	M;

		public CBSpline() : base()
		{
			m_nType			= (int)CCurveBase.CurveType.BSPLINE;
		}

		public override void Recalc()
		{
			int	nCx			= x.Count - 1;
			// These arrays are sized 40, which limits the sweep to at most 41 control points.
			float[]	a		= new float[40], 
					b		= new float[40];
			a[0]			= 0;//Ex
			b[0]			= 0;//Ma1
			for (int i = 1; i < nCx; i++)
			{
				float h1	= x[i] - x[i - 1];
				float h2	= x[i + 1] - x[i];
				float u		= 6 / (x[i + 1] - x[i - 1]);
				u			*= (y[i + 1] - y[i]) / h2 -	(y[i] - y[i - 1]) / h1;
				float h		= h1 / (x[i + 1] - x[i - 1]);
				// This is the forward sweep of the tridiagonal elimination: a holds the reduced
				// right-hand side and b holds the multiplier applied to the next M.
				a[i]		= (u - h * a[i - 1])/(2 + h * b[i - 1]);	//Ei
				b[i]		= (h - 1) / (2 + h * b[i - 1]);				//Ma0
			}
			M				= new float[nCx + 1];
			// Natural spline ends: the second derivative is zero at the first and last control
			// points.
			M[0]			= M[nCx] = 0;
			// Back substitution runs from the end toward the start.
			for (int i = nCx - 1;  i > 0;  i--)
			{
				M[i]		= a[i] + b[i] * M[i + 1];
			}
			//反用曲线
			if (m_bInverse || m_bAllAnti)
			{
				// Builds 256 evenly spaced inputs from 0 to 100; for example, k=51 gives 20.
				Intx		= new float[256];
				Inty		= new float[256];
				for (int k = 0;  k < 256;  k++)
				{
					Intx[k]	= (float)k / 255 * 100;
					Inty[k]	= Map(Intx[k]);
				}
			}

			m_bRecalc		= false;
		}

		public override float Map(float xa)
		{
			int i			= 0;
			int nCp			= x.Count;
			for (; i < nCp; ++i)
			{
				if (xa == x[i])
					return y[i];
				if (xa < x[i])
					break;
			}
			// Inputs below the first control point clamp to y[0], and inputs past the last point
			// clamp to the last y.
			if (i == 0) 
			{
				return (y[0]);
			} 
			else if (i == nCp) 
			{ 
				return y[y.Count - 1];
			}
			double	h2		= x[i] - x[i - 1];
			double	JL		= xa - x[i - 1];
			double	IL		= x[i] - xa;
			double	value;
			double	Ma1		= M[i - 1];
			double	Mai		= M[i];
			value			= Ma1 * IL * IL * IL + Mai * JL * JL * JL;
			value			= value / (6 * h2);
			value		   += (y[i] / h2 - h2 * Mai / 6) * JL;
			value		   += (y[i - 1] / h2 - h2 * Ma1 / 6) * IL;
			return (float)value;
		}

		public override float RipTicket(float xa)
		{
			double yb		= 0;

			// In all-anti mode the inverse flag's meaning swaps: set means map forward, and clear
			// means invert.
			if (m_bAllAnti)
			{
				if (m_bInverse)
					yb		= Map(xa);
				else if (Math.Abs(xa - 100) < 0.01)
					yb		= 100;
				else if (Math.Abs(xa) < 0.01) 
					yb		= 0;
				else 
				{
					bool bIn		= false;
					float fLastDis	= Math.Abs(Inty[0] - xa);
					int iLast		= 0;
					// For each pair of samples, the pair is ordered by output and x is
					// interpolated where xa falls in that output range; with Inty 40 and 44 at
					// Intx 39.2 and 39.6, xa=42 gives 39.4.
					for (int i = 0;  i < Intx.Length - 1;  i++) 
					{
						float xx1		= Intx[i];
						float xx2		= Intx[i + 1];
						float yy1		= Inty[i];
						float yy2		= Inty[i + 1];
						if (yy2 < yy1) 
						{
							xx1 = Intx[i + 1];
							xx2 = Intx[i];
							yy1 = Inty[i + 1];
							yy2	= Inty[i];
						}
						if (xa >= yy1 && xa <= yy2)
						{
							bIn = true;
							if (yy1 == yy2)
							{
								yb = xx1;
								break;
							}
							yb = xx1 + (xx2 - xx1) * (xa - yy1) / (yy2 - yy1);
							break;
						}
						float dis = Math.Abs(Inty[i+1] - xa);
						if (dis < fLastDis) 
						{
							fLastDis	= dis;
							iLast		= i + 1;
						}
					}
					// If no segment brackets xa, the sample whose output is nearest xa is used.
					if (!bIn) 
					{
						yb				= Intx[iLast];
					}
				}
				return (float)yb;
			}

			// Outside all-anti mode, a clear inverse flag maps forward; otherwise inputs within
			// 0.01 of 0 or 100 are pinned, and the rest are inverted as above.
			if (!m_bInverse)
				yb	= Map(xa);
			else if (Math.Abs(xa - 100) < 0.01) 
				yb	= 100;
			else if (Math.Abs(xa) < 0.01) 
				yb	= 0;
			else 
			{
				bool bIn		= false;
				float fLastDis	= Math.Abs(Inty[0] - xa);
				int iLast		= 0;
				for ( int i = 0;  i < Intx.Length - 1;  i++) 
				{
					float xx1	= Intx[i];
					float xx2	= Intx[i+1];
					float yy1	= Inty[i];
					float yy2	= Inty[i+1];
					if (yy2 < yy1) 
					{
						xx1		= Intx[i+1];
						xx2		= Intx[i];
						yy1		= Inty[i+1];
						yy2		= Inty[i];
					}
					if (xa >= yy1 && xa <= yy2) 
					{
						bIn		= true;
						if (yy1 == yy2) 
						{
							yb	= xx1;
							break;
						}
						yb		= xx1 + (xx2 - xx1) * (xa - yy1) / (yy2 - yy1);
						break;
					}
					float dis	= Math.Abs(Inty[i + 1] - xa);
					if (dis < fLastDis)
					{
						fLastDis	= dis;
						iLast		= i + 1;
					}
				}
				if(!bIn)
					yb				= Intx[iLast];
			}
			return (float)yb;
		}

	} // ~CBSpline
}
