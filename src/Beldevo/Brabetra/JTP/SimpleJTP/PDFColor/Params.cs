/*
 * Data holders for PDF color settings: PDFColorParams groups colour-space conversion (per-model
 * input settings split into image and graphic parts, plus output settings), rich-black,
 * colour-mapping and spot-colour parameters, with many switches held as strings. SeparationNames
 * turns a separation-order code into plate names, and SpotOutTypeExt converts between integers,
 * strings and SpotOutType.
 */
using System;
using System.Linq;
using Beldevo.PDFColor;
using Beldevo.Brabetra.JTP.SimpleJTP.PDFTools;

namespace Beldevo.Brabetra.JTP.SimpleJTP.PDFColor
{
    

	internal class ObjectColorInfo
	{
		public bool Enabled { get; set; }
		public string ProfileType { get; set; }
		public string Profile { get; set; }
		public string RenderIntent { get; set; }
	}

	internal class ColorInfo
	{
        public ObjectColorInfo ImageColorInfo { get; set; }
        public ObjectColorInfo GraphColorInfo { get; set; }
	}

	internal class PCInputParams
	{
        public string ImgGrfSame { get; set; }
        public string MainRI { get; set; }
        public string RegardGrayAsCMYK { get; set; }
        public ColorInfo RGBColorInfo { get; set; }
        public ColorInfo CMYKColorInfo { get; set; }
        public ColorInfo GrayColorInfo { get; set; }
        public ColorInfo LABColorInfo { get; set; }
	}
	
	internal class PCOutputParams
	{
		public bool OutputProfileEnabled { get; set; }
        public string SeparationOrder { get; set; }
		public string ProcessColorModel { get; set; }
		public string OutputProfile { get; set; }
        public string UseEmbeddedProfile { get; set; }
		public bool PreserveOutputIntent { get; set; }

		public string[] SeparationNames
		{
			get
			{
                // A "custom" order in any letter case yields null instead of names;
                // SeparationOrder must be set before this is read.
                if (SeparationOrder.ToLower().Equals("custom"))
                    return null;

				// Each lower-case character maps to one plate in order, and unknown characters,
				// upper-case letters included, are dropped: "cmyk" gives Cyan, Magenta, Yellow,
				// Black, while "cmXk" gives Cyan, Magenta, Black.
				return SeparationOrder.ToCharArray().Select(o =>
					{
						switch (o)
						{
							case 'c': return "Cyan";
							case 'g': return "Green";
							case 'b': return "Blue";
							case 'm': return "Magenta";
							case 'y': return "Yellow";
							case 'k': return "Black";
							case 'o': return "Orange";
							default: return "";
						}
					}).Where(o => o.Length > 0).ToArray();
			}
		}
	}

    //颜色空间转换参数
    internal class ColorSpaceConversionParams
    {
        public string OverrideNonCMYKEmbeddedProfile { get; set; }
        public string OverrideCMYKEmbeddedProfile { get; set; }

        public PCInputParams InputParams { get; set; }
        public PCOutputParams OutputParams { get; set; }

        public string CompoundK100ToPureK100 { get; set; }
        public string OverprintDeal { get; set; }
        public string TransparancyDeal { get; set; }
        
	}

    //密致黑
    internal class PCPreserveBlackParams
    {
		public string ImgRGB { get; set; }
        public string GrfRGB { get; set; }
        public string ImgCMYK { get; set; }
        public string GrfCMYK { get; set; }
    }

    //颜色映射
    internal class PCColorPair
    {
        public string FromModel { get; set; }
        public string FromVal { get; set; }
        public string ToModel { get; set; }
        public string ToVal { get; set; }
    }

    internal class PCColorMapParams
    {
        public string ImgEnabled { get; set; }
        public string GrfEnabled { get; set; }
        public int ColorPairsCount { get; set; }

        public string RGBTolerance { get; set; }

        public string CMYKTolerance { get; set; }

        public string GrayTolerance { get; set; }

        public string LabTolerance { get; set; }

        public PCColorPair[] ColorPairs { get; set; }

    }
    //专色转换方式
    
	public static class SpotOutTypeExt
	{
		/// <summary>
		/// Maps 1 to REPLACE, 2 to IGNORE and 3 to OUTPUT; 0 and every other value, negatives
		/// included, become PRINTCOLOR.
		/// </summary>
		public static SpotOutType Parse(this int nType)
		{
			switch (nType)
			{
				case 1:
					return SpotOutType.REPLACE;
				case 2:
					return SpotOutType.IGNORE;
				case 3:
					return SpotOutType.OUTPUT;
				case 0:
				default:
					return SpotOutType.PRINTCOLOR;
			}
		}

		public static SpotOutType Parse(this string strType)
		{
			// TryParse leaves nType at 0 for null or non-numeric text, so such input ends up as
			// PRINTCOLOR.
			int nType = 0;
			int.TryParse(strType, out nType);
			return nType.Parse();
		}

		/// <summary>
		/// Ticket values use a different numbering from Parse: here OUTPUT is 1 and REPLACE is 2,
		/// while Parse reads 1 as REPLACE and 3 as OUTPUT, so the two encodings are not
		/// interchangeable.
		/// </summary>
		public static int CovertToTicketValue(this SpotOutType sType)
		{
			switch (sType)
			{
				case SpotOutType.PRINTCOLOR:
					return 0;
				case SpotOutType.OUTPUT:
					return 1;
				case SpotOutType.REPLACE:
					return 2;
				case SpotOutType.IGNORE:
					return 3;
				default:
					return 0;
			}
		}
	}

    internal class PCSpotColorParams
    {
        public int SpotSeparation;
        public SoptColorParam[] Params;
    }

    internal class PDFColorParams
    {
        public ColorSpaceConversionParams CSConversionParams { get; set; }
        public PCPreserveBlackParams PreserveBlackParams { get; set; }
        public PCColorMapParams ColorMapParams { get; set; }
        public PCSpotColorParams SpotColorParams { get; set; }

    }
   
}
