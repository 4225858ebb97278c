/*
 * Chains up to four calibration curves (intended, tone, linear and dot gain) and pushes input
 * values through them. setCurve picks a slot by type 0 to 3, builds or reuses the curve object for
 * it, and loads the points; Recalc must follow before RipTicket. RipTicket applies the used curves
 * in one order, or in reverse when all-anti is set, then forces the output to be monotonic in the
 * direction of its first change.
 */
using System.Collections.Generic;


namespace Beldevo.Brabetra.JTP.Screen
{
	public class DoCalibration
	{
		protected CCurveBase Intented;
		protected CCurveBase Tone;
		protected CCurveBase Linear;
		protected CCurveBase Dotgain;
		protected bool bAllAnti;
		/// <summary>
		/// Only stored and returned here; no curve reads it.
		/// </summary>
		protected string ctrlPoints;
		
		public void SetCtrlPoints(string points)
		{
			ctrlPoints	= points;
		}

		public string GetCtrlPoints()
		{
			return ctrlPoints;
		}
		
		private bool setIntented(int size,float[] xvalue,float[] yvalue)
		{
			bool bRet	= false;
			if (Intented != null)
			{
				// A curve is dropped when the point count changes, so a new kind can be chosen: 2
				// points give a line, 3 give a gamma, and more give a spline. A size of 0 or 1
				// leaves the slot null and returns false.
				if (Intented.GetCount() != size)
					Intented = null;
			}
			if (Intented == null)
			{
				if (size == 2)
					Intented = new CMulLine();
				else if (size == 3)
				 	Intented = new CGamma();
				else if (size > 3)
					Intented = new CBSpline();
			}
			if (Intented != null)
			{
				// The intended curve is set to map forward each time its points are loaded.
				Intented.SetInverse(false);
				bRet = Intented.Control(xvalue,yvalue);
				Intented.SetUsed(true);
			}
			return bRet;
		}

		private bool setTone(int size,float[] xvalue,float[] yvalue)
		{
			if (Tone != null)
			{
				if (Tone.GetCount() != size)
					Tone = null;
			}
			if (Tone == null)
			{
				// Tone and linear curves are piecewise linear whatever the point count.
				Tone	= new CMulLine();
				Tone.SetInverse(false);
			}
			Tone.SetUsed(true);
			return Tone.Control(xvalue,yvalue);
		}

		private bool setLinear(int size,float[] xvalue,float[] yvalue)
		{
			if (Linear != null)
			{
				if (Linear.GetCount() != size)
					Linear = null;
			}
			if (Linear == null)
			{
				Linear		= new CMulLine();
				Linear.SetInverse(false);
			}
			Linear.SetUsed(true);
			return Linear.Control(xvalue,yvalue);
		}

		private bool setDotGain(int size,float[] xvalue,float[] yvalue)
		{
			bool bRet		= false;
			if(Dotgain != null)
			{
				if(Dotgain.GetCount() != size)
					Dotgain = null;
			}		
			if(Dotgain == null)
			{
				if(size == 2)
					Dotgain = new CMulLine();
				else if(size== 3)
					Dotgain = new CGamma();
				else if(size > 3)
					Dotgain = new CBSpline();
				// The dot gain curve is created inverted, so outside all-anti mode its RipTicket
				// solves for the input that gives the requested output.
				if(Dotgain != null)
					Dotgain.SetInverse(true);
			}
			if(Dotgain != null)
			{
				Dotgain.SetUsed(true);
				bRet	= Dotgain.Control(xvalue,yvalue);
			}
			return bRet;
		}

		public bool setCurve(int type, int size, float[] xvalue, float[] yvalue, bool direct)
		{
			bool bRet;
			switch(type)
			{
				case 0: bRet = setIntented(size,xvalue,yvalue);
						break;
				case 1: bRet = setTone(size,xvalue,yvalue);
						break;
				case 2: bRet = setLinear(size,xvalue,yvalue);
						// direct true means a forward mapping; this runs after setLinear, which
						// leaves Linear non-null.
						Linear.SetInverse(!direct);
						break;
				case 3:	bRet = setDotGain(size,xvalue,yvalue);
						break;
				// An unknown type returns false and leaves every curve untouched.
				default : 
						bRet = false;
						break;
			}
			return bRet;
		}

		public void Recalc()
		{
			if(Intented != null)
				Intented.Recalc();
			if(Tone != null)
				Tone.Recalc();
			if(Linear != null)
				Linear.Recalc();
			if(Dotgain != null)
				Dotgain.Recalc();
		}

		public void RipTicket(float[] input, out List<float> output)
		{
			int iTicket			= 0;
			output				= new List<float>( input.Length );
			for (int i = 0; i < input.Length; i++) 
			{
				float dRealInput= input[i];
				// The normal order is intended, tone, dot gain, linear; all-anti runs the reverse
				// chain. Curves that are null or not marked used are skipped.
				if (!bAllAnti) 
				{ 
					if (Intented != null && Intented.GetUsed())
						dRealInput = Intented.RipTicket(dRealInput);
					if (Tone != null && Tone.GetUsed())
						dRealInput = Tone.RipTicket(dRealInput);
					if (Dotgain != null && Dotgain.GetUsed())
						dRealInput = Dotgain.RipTicket(dRealInput);
					if (Linear != null && Linear.GetUsed())
						dRealInput = Linear.RipTicket(dRealInput);
				} 
				else 
				{
					if (Linear != null && Linear.GetUsed())
						dRealInput = Linear.RipTicket(dRealInput);
					if (Dotgain != null && Dotgain.GetUsed())
						dRealInput = Dotgain.RipTicket(dRealInput);
					if (Tone != null && Tone.GetUsed())
						dRealInput = Tone.RipTicket(dRealInput);
					if (Intented != null && Intented.GetUsed())
						dRealInput = Intented.RipTicket(dRealInput);
				}
				output.Add( dRealInput );
				iTicket++;
			}

			//确定曲线单调性
			bool bAsc	= true;
			// The first pair of unequal outputs decides the direction; if all outputs are equal,
			// the direction stays ascending.
			iTicket		= 0;
			for(; iTicket<input.Length - 1; iTicket++)
			{
				if(output[iTicket] != output[iTicket+1])
				{
					if(output[iTicket] > output[iTicket+1])
					{
						bAsc	= false;
						break;
					}
					else
						break;
				}
			}

			//确保单调
			iTicket		= 0;
			// Each value is clamped so it never moves against that direction: ascending
			// [10,30,25,40] becomes [10,30,30,40].
			for(; iTicket<input.Length-1; iTicket++)
			{
				if(bAsc)
				{
					if(output[iTicket + 1] < output[iTicket])
						output[iTicket + 1]	= output[iTicket];
				}
				else
				{
					if(output[iTicket + 1] > output[iTicket])
						output[iTicket + 1]	= output[iTicket];
				}
			}
		}

		//====================================================
		//CACP way calibration useage
		//====================================================
		private void SetUsed(bool bUsed)
		{
			// Sets the used flag on every curve slot that is filled.
			if(Intented!=null)	Intented.SetUsed(bUsed);
			if(Tone!=null)		Tone.SetUsed(bUsed);
			if(Linear!=null)	Linear.SetUsed(bUsed);
			if(Dotgain!=null)	Dotgain.SetUsed(bUsed);
		}
		
		private void SetAnti(int type,bool bAnti, bool direct)
		{
			// bAllAnti sets the chain order, while the curve's own flag sets how that curve
			// inverts; the chosen slot is expected to be filled.
			bAllAnti	= bAnti;
			switch(type)
			{
				case 0: Intented.SetAnti(bAnti);
						break;
				case 1:	Tone.SetAnti(bAnti);
						break;
				case 2:	Linear.SetAnti(bAnti);
						break;
				case 3:	Dotgain.SetAnti(bAnti);
						break;
				default: 
						break;
			}
		}

	}
}
