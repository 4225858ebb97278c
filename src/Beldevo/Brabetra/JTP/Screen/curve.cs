/*
 * Abstract base for the calibration curves. It holds the control-point lists, the mode flags and
 * the 256-point sample tables used for inversion, and subclasses supply Recalc, Map and RipTicket.
 * Control replaces the points without recalculating.
 */
using System.Collections.Generic;

namespace Beldevo.Brabetra.JTP.Screen
{
	public abstract class CCurveBase
	{
		public enum CurveType
		{
			LINE = 0,
			BSPLINE,
			GAMMA
		};

		/// <summary>
		/// 24 fixed input positions running from 0 to 100.
		/// </summary>
		public static readonly float[] CtlX = new float[] {
			0, 1, 3, 5, 10, 15, 20, 25, 30, 35,
			40, 45, 50, 55, 60, 65, 70, 75, 80, 85,
			90, 95, 98, 100 }; //X: input value 

		protected int		m_nCount;
		protected List<float>	x;
		protected List<float>	y;
		protected int		m_nType;
		protected bool		m_bDirect;
		protected bool		m_bInverse;
		protected bool		m_bRecalc;
		protected bool		m_bUsed;
		protected bool		m_bAllAnti;
		protected float[]	Intx;
		protected float[]	Inty;

		public CCurveBase()
		{
			x			= new List<float>( 25 );
			y			= new List<float>( 25 );
			m_nType		= (int)CCurveBase.CurveType.LINE;
			m_bRecalc	= true;
		}

		public bool Control(float[] xvalue, float[] yvalue)
		{
			// The count comes from xvalue alone; yvalue is copied as given.
			m_nCount	= xvalue.Length;
			x.Clear();
			y.Clear();
			x.AddRange( xvalue );
			y.AddRange( yvalue );
			return true;
		}

		public void SetDirect(bool direct)
		{
			m_bDirect	= direct;
		}

		public void SetInverse(bool inverse)
		{
			m_bInverse	= inverse;
		}

		public int GetCount()
		{
			return m_nCount;
		}

		public void SetUsed(bool bUsed)
		{
			m_bUsed		= bUsed;
		}

		public bool GetUsed()
		{
			return m_bUsed;
		}

		public void SetAnti(bool bAnti)
		{
			m_bAllAnti	= bAnti;
		}

		public abstract void  Recalc();
		public abstract float Map(float x);
		public abstract float RipTicket(float xa);
	}
}
