/*
 * Builds a piecewise-linear curve through the control points. Recalc stores a slope a and
 * intercept b for each adjacent pair, and Map finds the segment containing the input and evaluates
 * it. RipTicket either maps forward or inverts directly on the control points, without a sampled
 * table. Recalc must run after Control and before Map.
 */
using System;
using System.Collections.Generic;

namespace Beldevo.Brabetra.JTP.Screen
{
	
//===================================================================
//CMulLine curving
//===================================================================
	public class CMulLine : CCurveBase
	{
		protected List<float> a;
		protected List<float> b;

		//constructor
		public CMulLine() : base()
		{
			m_nType		= (int)CCurveBase.CurveType.LINE;
		}

		//为未来的曲线化描述做准备,根据不同的关键点算出相应的系数
		public override void Recalc()
		{
			int nCp		= x.Count;
			a			= new List<float>( nCp - 1 );
			b			= new List<float>( nCp - 1 );
			for (int i = 0;  i < nCp - 1;  ++i)
			{
				// For points (20,30) and (40,70), a=2 and b=-10, so Map(30)=50.
				a.Add( (y[i + 1] - y[i]) / (x[i + 1] - x[i]) );
				b.Add( y[i] - a[i] * x[i] );
			}
		}

		public override float Map(float xa)
		{
			float yb	= 0;
			int nCp		= x.Count;
			// An input below x[0] returns y[0], and an input that falls in no segment returns the
			// last y. A boundary value uses the lower segment, which gives the same value.
			for (int i = 0;  i < nCp;  ++i)
			{
				if (i == nCp - 1)
				{
					yb	= y[i];
				}
				else
				{
					if (xa < x[0])
					{
						yb	= y[0];
						break;
					}
					if (xa >= x[i] && xa <= x[i + 1])
					{
						yb	= a[i] * xa + b[i];
						break;
					}
				}
			}
			return yb;
		}

		public override float RipTicket(float xa)
		{
			float yb;
			// In all-anti mode, a set inverse flag means map forward.
			if (m_bAllAnti)
			{
				yb		= 0;
				if (m_bInverse) 
					yb	= Map(xa);
				else if (Math.Abs(xa - 100) < 0.01) 
					yb	= 100;
				else if (Math.Abs(xa) < 0.01) 
					yb	= 0;
				else 
				{
					bool	bIn			= false;
					int		nCp			= x.Count;
					float	fLastDis	= Math.Abs(y[0] - xa);
					int		iLast		= 0;
					// Inverts on the control points themselves: with points (20,30) and (40,70),
					// xa=50 gives 20+20·(20/40)=30.
					for (int i = 0;  i < nCp - 1;  i++)
					{
						float xx1		= x[i];
						float xx2		= x[i + 1];
						float yy1		= y[i];
						float yy2		= y[i + 1];
						if (yy2 < yy1) 
						{
							xx1 = x[i + 1];
							xx2 = x[i];
							yy1 = y[i + 1];
							yy2 = y[i];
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
						float dis = Math.Abs(y[i + 1] - xa);
						if (dis < fLastDis) 
						{
							fLastDis = dis;
							iLast = i + 1;
						}
					}
					// If no segment brackets xa, the x of the control point whose y is nearest xa
					// is returned.
					if (!bIn) 
					{
						yb = x[iLast];
					}
				}
				return (float)yb;
			}
			else
			{
				yb		= 0;
				// Outside all-anti mode, a clear inverse flag means map forward; otherwise inputs
				// within 0.01 of 0 or 100 are pinned and the rest are inverted over the segments.
				if (!m_bInverse) 
					yb	= Map(xa);
				else if (Math.Abs(xa - 100) < 0.01) 
					yb	= 100;
				else if (Math.Abs(xa) < 0.01) 
					yb	= 0;
				else 
				{
					bool bIn		= false;
					int iSize		= x.Count;
					float fLastDis	= Math.Abs(y[0] - xa);
					int iLast		= 0;
					for (int i = 0; i < iSize - 1; i++)
					{
						float xx1	= x[i];
						float xx2	= x[i + 1];
						float yy1	= y[i];
						float yy2	= y[i + 1];
						if (yy2 < yy1) 
						{
							xx1 = x[i + 1];
							xx2 = x[i];
							yy1 = y[i + 1];
							yy2 = y[i];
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
						float dis = Math.Abs(y[i + 1] - xa);
						if (dis < fLastDis) 
						{
							fLastDis = dis;
							iLast = i + 1;
						}
					}
					if (!bIn)
						yb = x[iLast];
				}
				return (float)yb;
			}
		}
	} // ~CMulLine
}
