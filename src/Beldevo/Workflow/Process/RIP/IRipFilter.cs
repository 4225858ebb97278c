using System;

using System.IO;

using Beldevo.Interop;
using Beldevo.RIP;
using Beldevo.Workflow.Resource.RIP;

namespace Beldevo.Workflow.Process.RIP
{
	/// <summary>
	/// RIP输出票据的参数
	/// </summary>
	namespace Ticket
	{
		public enum InkSaveKey
		{
			InkSave,
			PureColorPrsv, // 纯色墨照片存储
			DualColorPrsv, // 双色墨照片存储
			ThreeColorPrsv, // 三色墨照片存储
			SolidColorPrsv, // 实地色照片存储
			ApplyToSpot, // 存储选择的专版色的照片
			OnlyArtLine, // 是否存储所有艺术线的信息保存到客户端照片信息文件中
			RgbBlackControl, // 使用RGB黑色控制墨量的存储
		}

		/// <summary>
		/// RIP色彩模式
		/// </summary>
		public enum RipColorMode
		{
			DeviceGray = 0,
			DeviceRGB,
			DeviceCMYK,
			DeviceN,
			// 027 的名称: 灰度、RGB 即设备的; 按设备(UseDevice)即 CMYK; Lab 与分色(Sperator)的值未见于代码
			Gray = DeviceGray,
			RGB = DeviceRGB,
			UseDevice = DeviceCMYK,
			Lab = DeviceN + 1,
			Sperator,
		}

		/// <summary>
		/// RIP最终传递信息所需字典项关键字。
		/// </summary>
		public enum RipDictKey
		{
			Device = 0,
			HWResolution = 1,
			BitsPerPixel = 2,
			ProcessColorModel,
			PageSize = 4,
			SeparationOrder = 5,
			SpotSeparation = 6,// 专版色
			SpotSeparationControlTable = 7,

			Calibration = 8,
			Sheet = 9,
			SheetBox = 10,
			FileCount = 11,
			bTransparencyJob = 12,
			FileInfo = 13,

			FileName = 14,
			PageCount = 15,

			CTM = 16,// 辅助参数
			ClipBox = 17,
			PageNumber = 18,

			Rip = 19,
			Rotation = 20,
			Scale = 21,
			Screen = 22,
			Type = 23,
			Frequency = 24,
			Angle = 25,
			HalftoneLevels = 26,
			FmAmType = 27,
			FMCellSize = 28,
			Special = 29,
			Separation = 30,
			Beldevo = 31,
			Trap = 32,
			CMM = 33,
			ICC = 34,
			CaliWhite = 35,
			Cyan = 36,
			Magenta = 37,
			Yellow = 38,
			Black = 39,
			Red = 40,
			Green = 41,
			Blue = 42,
			Gray = 43,
			Orange,//橙色版
			// 以下各项的值未见于代码, 按声明次序
			DeviceCurves,
			RenderObject,
			ColorantNames,
			PageColors,
			Raster,
			InkLimit,
			DotShape,
			Host,
			Colorant,
			// 027(打样、打印)的项: 与上面的项并用者取其值(设备的 PostScript 字典 rip_postscript 即 Device,
			// 其色彩类型、位深、分色名即 ProcessColorModel、BitsPerPixel、SeparationOrder; 打印的设备字典的
			// BmpRes、BitFrameBuffer、ColorMode、InktableColorants 同之, 打样的 BitDepth 即 BitsPerPixel), 其余的值
			// 未见于代码(分色名中的各色 rip_cyan 等另取值: 色名以 ToString 得之, 不可与 Cyan 等同值)
			rip_postscript = Device,
			rip_colortype = ProcessColorModel,
			rip_depth = BitsPerPixel,
			rip_sepnames = SeparationOrder,
			BmpRes = HWResolution,
			BitFrameBuffer = BitsPerPixel,
			BitDepth = BitsPerPixel,
			ColorMode = ProcessColorModel,
			InktableColorants = SeparationOrder,
			BmpSize = Colorant + 1,
			Curves,
			ExtensionScale,
			InkAutoLayout,
			InputDeviceMedia,
			InputDeviceScale,
			InputDict,
			InputMeasureMedia,
			Media,
			PageBBox,
			PageDits,
			ParamDict,
			RIPCPUNum,
			ScaleDict,
			ScreenAngles,
			ScreenDict,
			ScreenFrequency,
			Size,
			SizeDict,
			doc_bbox,
			doc_info,
			doc_offset,
			rip_cyan,
			rip_magenta,
			rip_yellow,
			rip_black,
		}

		public static class RipStrKey
		{
			/// <summary>
			/// Others spots name in job
			/// </summary>
			public const string OtherSpotsInJob = "(OtherSpotsInJob)";
		}
	}
}
