/*
 * Builds a gamma-style curve from the middle control point alone. Recalc derives gamma so that
 * 100·(1−(1−x/100)^gamma) passes through (x[1], y[1]), and it fills a 256-sample table when
 * inversion is needed. RipTicket maps forward or inverts through the table, with all-anti mode
 * swapping the meaning of the inverse flag.
 */
using System;

namespace Beldevo.Brabetra.JTP.Screen
{
	public class CGamma : CCurveBase
	{
		protected float gamma;
		protected float a;

		public CGamma() : base()
		{
			m_nType			= (int)CCurveBase.CurveType.GAMMA;
		}

		public override void Recalc()
		{
			a				= 1;
			// For example, x[1]=50 and y[1]=75 give gamma = ln(0.25)/ln(0.5) = 2.
			gamma			= (float)( Math.Log( 1 - y[1] / 100.0 ) / Math.Log( 1 - x[1] / 100.0 ) );//gamma feature from ever known
			//反用曲线
			if (m_bInverse || m_bAllAnti)
			{
				Intx		= new float[256];
				Inty		= new float[256];
				for (int k = 0;  k < 256;  k++)
				{
					Intx[k]	= (float)k / 255 * 100;
					Inty[k]	= Map(Intx[k]);
				}
			}
		}

		public override float Map(float xa)
		{
			// With gamma 2, Map(50) = 100·(1−0.5²) = 75; for positive gamma, inputs 0 and 100 map
			// to 0 and 100.
			float value		= (float)( 1 - Math.Exp( gamma * Math.Log( 1 - xa / 100 ) ) );
			return 100 * value;
		}

		public override float RipTicket(float xa)
		{
			double yb		= 0;

			// In all-anti mode, a set inverse flag means map forward; otherwise the table is
			// inverted.
			if (m_bAllAnti)
			{
				if (m_bInverse)
					yb			= Map(xa);
				else if (Math.Abs(xa - 100) < 0.01)
					yb			= 100;
				else if (Math.Abs(xa) < 0.01)
					yb			= 0;
				else 
				{
					bool bIn	= false;
					float fLastDis=Math.Abs(Inty[0] - xa);
					int iLast	= 0;
					// Each sample pair is ordered by output, and x is interpolated where xa falls
					// between the two outputs; a flat pair returns its first x.
					for (int i = 0;  i < Intx.Length - 1;  i++) 
					{
						float xx1 = Intx[i];
						float xx2 = Intx[i+1];
						float yy1 = Inty[i];
						float yy2 = Inty[i+1];
						if (yy2 < yy1) 
						{
							xx1 = Intx[i+1];
							xx2 = Intx[i];
							yy1 = Inty[i+1];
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
					// If no segment brackets xa, the input of the sample whose output is nearest
					// xa is used.
					if (!bIn) 
					{
						yb = Intx[iLast];
					}
				}
			}
			else
			{
				// Outside all-anti mode, a clear inverse flag means map forward, and inputs within
				// 0.01 of 0 or 100 are pinned before the table is inverted.
				if (!m_bInverse)
					yb = Map(xa);
				else if (Math.Abs(xa - 100) < 0.01) 
					yb = 100;
				else if (Math.Abs(xa) < 0.01) 
					yb = 0;
				else 
				{
					bool bIn = false;
					float fLastDis=Math.Abs(Inty[0] - xa);
					int iLast=0;
					for (int i = 0;  i < Intx.Length - 1;  i++) 
					{
						float xx1 = Intx[i];
						float xx2 = Intx[i+1];
						float yy1 = Inty[i];
						float yy2 = Inty[i+1];
						if (yy2 < yy1) 
						{
							xx1 = Intx[i+1];
							xx2 = Intx[i];
							yy1 = Inty[i+1];
							yy2 = Inty[i];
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
							fLastDis = dis;
							iLast = i + 1;
						}
					}
					if (!bIn) 
					{	
						yb = Intx[iLast];
					}
				}	
			}
			return (float)yb;
		}
	}
}
