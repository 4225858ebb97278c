/*
 * Holds one named set of ink-saving settings: three ICC profile references, a main rendering
 * intent with optional CMYK and RGB overrides, ink limits and levels, and color-preservation
 * flags. CreateFromINI reads the set from fixed sections and keys of an INI accessor, turning text
 * into enums, booleans and integers. NeedReGenerateICC tells whether another set differs in
 * anything that shapes the generated profiles. createParamObj copies the settings into a
 * _t_InkSaverParameter, resolving the effective intents and placing every output under a temp
 * folder of the given plan directory. Fields are set only by the constructor.
 */
using System;
using Beldevo.Utils;
using Beldevo.Brabetra;
using Beldevo.Brabetra.JTP;
using Beldevo.MixCom;

namespace Beldevo.Brabetra.Util
{
    public class InkSaveParam
    {
        public const string PARAM_FILE_NAME = "params.ini";
        public const string CMYK_SRC_FILE_NAME = "cmyk_src";
        public const string RGB_SRC_FILE_NAME = "rgb_src";
        public const string DEST_SRC_FILE_NAME = "dest_src";
        /// <summary>
        /// The five names from here on are the ones createParamObj joins onto the plan's temp
        /// folder; they carry no extension, so the outputs are written under exactly these names.
        /// </summary>
        public const string CMYK_FILE_NAME = "cmyk";
        public const string RGB_FILE_NAME = "rgb";
        public const string DEST_FILE_NAME = "dest";
        public const string CMYK_CMYK_DEVICELINK_NAME = "cmykcmykdevicelink";
        public const string RGB_CMYK_DEVICELINK_NAME = "rgbcmykdevicelink";
        /// <summary>
        /// Built once when the type's static fields initialize, from the Server setting: a value S
        /// gives \\S\Elecroc\Resources\Profile\icc\inksave. If that lookup throws, the type fails
        /// to initialize and later uses of it throw TypeInitializationException.
        /// </summary>
        public static readonly string INK_SAVE_DIR = @"\\" + ServerConfig.Value<string>("Server") +
                                                      @"\Elecroc\Resources\Profile\icc\inksave";

        private string name;
        private IccFile cmykInputIccFile;
        private IccFile rgbInputIccFile;
        private IccFile destIccFile;
        /// <summary>
        /// The main intent applies to both device links; each enable flag below decides whether its
        /// paired intent replaces it for that source.
        /// </summary>
        private ColorIntent mainColorIntent;
        private bool enableCmykColorIntent;
        private ColorIntent cmykColorIntent;
        private bool enableRgbColorIntent;
        private ColorIntent rgbColorIntent;
        /// <summary>
        /// These six integers reach _t_InkSaverParameter unchanged; no range is checked anywhere in
        /// this class.
        /// </summary>
        private int totalInkLimit;
        private int blackInkLimit; //黑色总量
        private int blackInkStartPoint;
        private int nChromaZone;
        private int blackInkGenerationLevel;
        private int chromaReplaceLevel;
        private bool pureColorPrsv;
        private bool dualColorPrsv;
        private bool threeColorPrsv;
        private bool solidColorPrsv;
        private bool applyToSpot;
        private bool onlyArtLine;
        private bool rgbBlackControl; //原RGB黑版转为纯黑墨保留

        public ColorIntent MainColorIntent
        {
            get { return this.mainColorIntent; }
        }

        public bool EnableCmykColorIntent
        {
            get { return this.enableCmykColorIntent; }
        }

        public ColorIntent CmykColorIntent
        {
            get { return this.cmykColorIntent; }
        }

        public bool EnableRgbColorIntent
        {
            get { return this.enableRgbColorIntent; }
        }

        public ColorIntent RgbColorIntent
        {
            get { return this.rgbColorIntent; }
        }

        public bool PureColorPrsv
        {
            get { return this.pureColorPrsv; }
        }

        public bool DualColorPrsv
        {
            get { return this.dualColorPrsv; }
        }

        public bool ThreeColorPrsv
        {
            get { return this.threeColorPrsv; }
        }

        public bool SolidColorPrsv
        {
            get { return this.solidColorPrsv; }
        }

        public bool ApplyToSpot
        {
            get { return this.applyToSpot; }
        }

        public bool OnlyArtLine
        {
            get { return this.onlyArtLine; }
        }

        public bool RgbBlackControl
        {
            get { return this.rgbBlackControl; }
        }

        /// <summary>
        /// Stores every argument as given, without validation; null profiles are accepted here and
        /// handled by NeedReGenerateICC, but createParamObj needs all three set.
        /// </summary>
        public InkSaveParam(string name, IccFile cmykInputIccFile, IccFile rgbInputIccFile, IccFile destIccFile,
            ColorIntent mainColorIntent, bool enableCmykColorIntent, ColorIntent cmykColorIntent,
            bool enableRgbColorIntent, ColorIntent rgbColorIntent, int totalInkLimit, int blackInkLimit,
            int blackInkStartPoint, int nChromaZone, int blackInkGenerationLevel, int chromaReplaceLevel,
            bool pureColorPrsv, bool dualColorPrsv, bool threeColorPrsv, bool solidColorPrsv, bool applyToSpot,
            bool onlyArtLine, bool rgbBlackControl)
        {
            this.name = name;
            this.cmykInputIccFile = cmykInputIccFile;
            this.rgbInputIccFile = rgbInputIccFile;
            this.destIccFile = destIccFile;
            this.mainColorIntent = mainColorIntent;
            this.enableCmykColorIntent = enableCmykColorIntent;
            this.cmykColorIntent = cmykColorIntent;
            this.enableRgbColorIntent = enableRgbColorIntent;
            this.rgbColorIntent = rgbColorIntent;
            this.totalInkLimit = totalInkLimit;
            this.blackInkLimit = blackInkLimit;
            this.blackInkStartPoint = blackInkStartPoint;
            this.nChromaZone = nChromaZone;
            this.blackInkGenerationLevel = blackInkGenerationLevel;
            this.chromaReplaceLevel = chromaReplaceLevel;
            this.pureColorPrsv = pureColorPrsv;
            this.dualColorPrsv = dualColorPrsv;
            this.threeColorPrsv = threeColorPrsv;
            this.solidColorPrsv = solidColorPrsv;
            this.applyToSpot = applyToSpot;
            this.onlyArtLine = onlyArtLine;
            this.rgbBlackControl = rgbBlackControl;
        }

        /// <summary>
        /// Returns true at the first differing setting, so the order of checks changes nothing but
        /// speed. Compared are all six integers, the four preservation flags, the intents and the
        /// three profiles. other must be non-null, because its fields are read directly.
        /// </summary>
        public bool NeedReGenerateICC(InkSaveParam other)
        {
            if (this.pureColorPrsv != other.pureColorPrsv)
                return true;
            if (this.dualColorPrsv != other.dualColorPrsv)
                return true;
            if (this.threeColorPrsv != other.threeColorPrsv)
                return true;
            if (this.solidColorPrsv != other.solidColorPrsv)
                return true;
            if (this.totalInkLimit != other.totalInkLimit)
                return true;
            if (this.nChromaZone != other.nChromaZone)
                return true;
            if (this.blackInkGenerationLevel != other.blackInkGenerationLevel)
                return true;
            if (this.blackInkLimit != other.blackInkLimit)
                return true;
            if (this.blackInkStartPoint != other.blackInkStartPoint)
                return true;
            if (this.chromaReplaceLevel != other.chromaReplaceLevel)
                return true;

            if (this.mainColorIntent != other.mainColorIntent)
                return true;
            // An override intent counts only when both sides enable it. Example: both have
            // enableCmykColorIntent false, this holds Perceptual and other Absolute as CMYK
            // intent; neither clause is true, so no regeneration is caused here, matching
            // createParamObj, which then ignores that intent.
            if (this.enableCmykColorIntent != other.enableCmykColorIntent ||
                (this.enableCmykColorIntent && other.enableCmykColorIntent &&
                 this.cmykColorIntent != other.cmykColorIntent))
                return true;
            if (this.enableRgbColorIntent != other.enableRgbColorIntent ||
                (this.enableRgbColorIntent && other.enableRgbColorIntent &&
                 this.rgbColorIntent != other.rgbColorIntent))
                return true;

            // Null-aware comparison: both null counts as equal, and this side null with other's
            // set counts as a change. When this side is set, IccFile.Equals decides, including the
            // case where other's is null.
            if (this.cmykInputIccFile == null)
            {
                if (other.cmykInputIccFile != null)
                    return true;
            }
            else
            {
                if (!this.cmykInputIccFile.Equals(other.cmykInputIccFile))
                    return true;
            }

            // The same null-aware rule applies to the RGB input and destination profiles.
            if (this.rgbInputIccFile == null)
            {
                if (other.rgbInputIccFile != null)
                    return true;
            }
            else
            {
                if (!this.rgbInputIccFile.Equals(other.rgbInputIccFile))
                    return true;
            }

            if (this.destIccFile == null)
            {
                if (other.destIccFile != null)
                    return true;
            }
            else
            {
                if (!this.destIccFile.Equals(other.destIccFile))
                    return true;
            }

            return false;
        }

        public IccFile CMYKInputIccFile
        {
            get
            {
                return this.cmykInputIccFile;
            }
        }

        public IccFile RGBInputIccFile
        {
            get
            {
                return this.rgbInputIccFile;
            }
        }

        public IccFile DestIccFile
        {
            get
            {
                return this.destIccFile;
            }
        }

        /// <summary>
        /// Matches exact, case-sensitive names; any other text, including null, "perceptual" or a
        /// misspelling, falls through to Absolute, so this never throws.
        /// </summary>
        public static ColorIntent ParseColorIntent(string colorIntentName)
        {
            if (colorIntentName == "Perceptual")
                return ColorIntent.Perceptual;
            else if (colorIntentName == "Saturation")
                return ColorIntent.Saturation;
            else if (colorIntentName == "Relative")
                return ColorIntent.Relative;
            else
                return ColorIntent.Absolute;
        }

        /// <summary>
        /// Inverse of ParseColorIntent for the four defined values, so names round-trip. Saturation
        /// and any undefined cast such as (ColorIntent)7 both yield "Saturation".
        /// </summary>
        public static string GetColorIntentName(ColorIntent colorIntent)
        {
            if (colorIntent == ColorIntent.Perceptual)
                return "Perceptual";
            else if (colorIntent == ColorIntent.Absolute)
                return "Absolute";
            else if (colorIntent == ColorIntent.Relative)
                return "Relative";
            else
                return "Saturation";
        }

        /// <summary>
        /// Reads four sections: ICCProfile, ColorIntent, InkSaveParams and ColorOptions. Arguments
        /// are evaluated left to right, so the first bad value stops construction. bool.Parse
        /// accepts True or false in any case and throws FormatException on other text or
        /// ArgumentNullException on null; int.Parse throws FormatException or OverflowException.
        /// Intent keys never throw, since unknown text becomes Absolute.
        /// </summary>
        public static InkSaveParam CreateFromINI(string name, INIFileAccessor ini)
        {
            return new InkSaveParam(name,
                IccFile.decode(ini.GetValue("ICCProfile", "CMYKInputICC")),
                IccFile.decode(ini.GetValue("ICCProfile", "RGBInputICC")),
                IccFile.decode(ini.GetValue("ICCProfile", "DestICC")),
                InkSaveParam.ParseColorIntent(ini.GetValue("ColorIntent", "Main")),
                bool.Parse(ini.GetValue("ColorIntent", "EnableCMYK")),
                InkSaveParam.ParseColorIntent(ini.GetValue("ColorIntent", "CMYK")),
                bool.Parse(ini.GetValue("ColorIntent", "EnableRGB")),
                InkSaveParam.ParseColorIntent(ini.GetValue("ColorIntent", "RGB")),
                int.Parse(ini.GetValue("InkSaveParams", "TotalInkLimit")),
                int.Parse(ini.GetValue("InkSaveParams", "BlackInkLimit")),
                int.Parse(ini.GetValue("InkSaveParams", "BlackInkStartPoint")),
                int.Parse(ini.GetValue("InkSaveParams", "nChromaZone")),
                int.Parse(ini.GetValue("InkSaveParams", "BlackInkGenerationLevel")),
                int.Parse(ini.GetValue("InkSaveParams", "ChromaReplaceLevel")),
                bool.Parse(ini.GetValue("ColorOptions", "PureColorPreserve")),
                bool.Parse(ini.GetValue("ColorOptions", "DualColorPreserve")),
                bool.Parse(ini.GetValue("ColorOptions", "ThreeColorPreserve")),
                bool.Parse(ini.GetValue("ColorOptions", "SolidColorPreserve")),
                bool.Parse(ini.GetValue("ColorOptions", "ApplyToSpot")),
                bool.Parse(ini.GetValue("ColorOptions", "OnlyArtLine")),
                bool.Parse(ini.GetValue("ColorOptions", "RGBBlackControl")));
        }

        /// <summary>
        /// Builds the parameter object for profile generation from this set. Outputs are planDir
        /// plus \temp\ plus a name, so planDir D:\Plan gives D:\Plan\temp\cmyk. The temp folder is
        /// not created here, and a trailing separator on planDir is doubled.
        /// </summary>
        public _t_InkSaverParameter createParamObj(string planDir)
        {
            _t_InkSaverParameter param = new _t_InkSaverParameter();

            param.nTotalInkLimit = this.totalInkLimit;
            param.nBlackInkLimit = this.blackInkLimit;
            param.nBlackInkStartPoint = this.blackInkStartPoint;
            param.nChromaZone = this.nChromaZone;
            param.nBlackInkGenerationLevel = this.blackInkGenerationLevel;
            param.nChromaReplaceLevel = this.chromaReplaceLevel;

            // Both links start at the main intent, and each is replaced only when its override is
            // enabled. Values go over as the enum's integers: main Relative (1) with CMYK override
            // Saturation (2) and the RGB override off gives CMYK link 2 and RGB link 1.
            param.nRGBCMYKLinkRenderIntentType = (int) this.mainColorIntent;
            param.nCMYKCMYKLinkRenderIntentType = (int) this.mainColorIntent;
            if (this.enableCmykColorIntent)
            {
                param.nCMYKCMYKLinkRenderIntentType = (int) this.cmykColorIntent;
            }

            if (this.enableRgbColorIntent)
            {
                param.nRGBCMYKLinkRenderIntentType = (int) this.rgbColorIntent;
            }

            // The structure holds flags as integers: 1 for true, 0 for false.
            param.nCMYKOneColorHold = this.PureColorPrsv ? 1 : 0;
            param.nCMYKTwoColorHold = this.DualColorPrsv ? 1 : 0;
            param.nCMYKThreeColorHold = this.ThreeColorPrsv ? 1 : 0;
            param.nCMYKSolidDensityHold = this.SolidColorPrsv ? 1 : 0;
            param.nRGBBlackColorHold = this.RgbBlackControl ? 1 : 0;

            // Reads SrcPath of each profile, so all three must be non-null, or a
            // NullReferenceException is thrown before the output paths are set.
            param.bstrInputCMYKProfileName = this.CMYKInputIccFile.SrcPath;
            param.bstrInputRGBProfileName = this.RGBInputIccFile.SrcPath;
            param.bstrInputDesProfileName = this.DestIccFile.SrcPath;

            param.bstrOutputCMYKProfileName = planDir + "\\temp\\" + CMYK_FILE_NAME;
            param.bstrOutputRGBProfileName = planDir + "\\temp\\" + RGB_FILE_NAME;
            param.bstrOutputDesProfileName = planDir + "\\temp\\" + DEST_FILE_NAME;
            param.bstrOutputCMYKCMYKLinkName = planDir + "\\temp\\" + CMYK_CMYK_DEVICELINK_NAME;
            param.bstrOutputRGBCMYKLinkName = planDir + "\\temp\\" + RGB_CMYK_DEVICELINK_NAME;
            return param;
        }
    }
}
