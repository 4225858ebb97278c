/*
 * Splits a TIFF page that is larger than the printable media into tiles, and each tile becomes its
 * own divided work item. Divide turns away items that are not divided, are already tiles, carry no
 * TIFF, or may not be output without overlap. ComputePage turns the media size into pixels, picks
 * the tile count and spacing, and builds one OverlapIndex per tile. Before it returns the tile
 * list, it fires a PrintDividePageEvtArgs on the step dictionary.
 */
namespace Beldevo.Brabetra.JTP.Print.Print
{
	using System;
	using Beldevo.Workflow.Document;
	using Beldevo.Workflow.Process;
	using Beldevo.Color;
	using Beldevo.Workflow.Process.RIP.Ticket;
	using Beldevo.Brabetra.JTP.Print.Rip;
	using Beldevo.Brabetra.JTP.Print.Print;
	using System.Linq;

	[Serializable]
	public class DividePrintTIFOverlapAndExMedia : WrapDivideV
	{
		public override int Ordinal
		{
			get
			{
				return 66;
			}
		}

		protected override IDividedInput Divide(IWorkItem item)
		{
			IDividedWorkItem dividedItem = item as IDividedWorkItem;
			if (dividedItem == null)
				return null;

			// A tile made by this divider carries an OverlapIndex, so returning null here stops
			// that tile from being split again.
			if (dividedItem.DivideIndex is OverlapIndex)
				return null;

			ITiffPage tiff = item.DocItemData<ITiffPage>();
			if (tiff == null)
				return null;

			ContextDict dict = item.StepDict();
			OverlapParam ov = dict.Find<OverlapParam>();
			PrintDeviceParam pdp = dict.Find<PrintDeviceParam>();
			if (!ov.bEnable && pdp.DisableOutPaper)//拼版不可输出
				return null;

			return ComputePage(item, tiff, dict, ov.bEnable);
		}

		IDividedInput ComputePage(IWorkItem item, ITiffPage tiff
			, ContextDict dict, bool overlapEnble)
		{
			const int s_RoundingFactor = 32;
			const int s_WidthLimit = 50000;
			const int s_HeightLimit = 50000;
			// Half a millimetre in points (0.5 / 25.4 * 72, about 1.417). It is taken off the
			// media and gap sizes before they are turned into pixels.
			const float ack = (float)(0.5f / 25.4 * 72);

			IDividedWorkItem dividedItem = item as IDividedWorkItem;
			PrintDeviceParam pdp = dict.Find<PrintDeviceParam>();
			OverlapParam ov = dict.Find<OverlapParam>();
			OperItem opItem = dict.Find<OperItem>();
            PrintLimitSize size_limit = dict.Find<PrintLimitSize>();
			float xResolution = tiff.ResX;
			float yResolution = tiff.ResY;
			float[] media = pdp.PrintAreaMM; //机器最大输出纸张尺寸(mm)	
			float[] rm = new float[4]{0,0,
				media[0].MM2Point(),
				media[1].MM2Point()};
            // The operation's size limit is applied first. The lines below then cap the result at
            // the machine's print area.
            rm = size_limit.LevelSize(rm,size_limit.LimitSize(opItem.Oper, rm));
			//纸张大小不能大于机器设置值
			rm[2] = rm[2] > media[0].MM2Point() ? media[0].MM2Point() : rm[2];
			rm[3] = rm[3] > media[1].MM2Point() ? media[1].MM2Point() : rm[3];

			int mediaX = (rm[2] - ack).Point2Pixel(xResolution);
			int mediaY = (rm[3] - ack).Point2Pixel(yResolution);
			//切换尺寸对齐
			mediaX = (mediaX + s_RoundingFactor - 1) & (~(s_RoundingFactor - 1));
			mediaY = (mediaY + s_RoundingFactor - 1) & (~(s_RoundingFactor - 1));

			int gapX = (ov.Gap[0] - ack).Point2Pixel(xResolution);
			int gapY = (ov.Gap[1] - ack).Point2Pixel(yResolution);
			gapX = (gapX + s_RoundingFactor - 1) & (~(s_RoundingFactor - 1));
			gapY = (gapY + s_RoundingFactor - 1) & (~(s_RoundingFactor - 1));

			int nHorNum = 1;
			int nVerNum = 1;
			bool autoSplite = ov.bAutoSplit;
			// With overlap off, the gap is zero and auto split is turned off, so tiles sit edge to
			// edge.
			if (!overlapEnble)
			{
				gapX = 0;
				gapY = 0;
				autoSplite = false;
			}
			if (autoSplite)
			{
				/*自动拆分,拆分的起点对齐最左上角,先在水平方向上拆,然后再拆垂直方向,*/
				nHorNum = (tiff.Width + mediaX - 1) / mediaX;
				if (nHorNum > 1)
				{
					/*nHorNum>1时间隙才有意义*/
					gapX = (mediaX * nHorNum - tiff.Width) / (nHorNum - 1);
					// If the overlap per join is more than the 50000 limit, one more tile is added
					// and the gap is worked out again.
					if (gapX > s_WidthLimit)
					{
						/*对于gapX过大的情况,说明nHorNum增加1更合适*/
						nHorNum = nHorNum + 1;
						gapX = (mediaX * nHorNum - tiff.Width) / (nHorNum - 1);
					}
				}
				else gapX = 0;

				nVerNum = (tiff.Height + mediaY - 1) / mediaY;
				if (nVerNum > 1)
				{
					gapY = (mediaY * nVerNum - tiff.Height) / (nVerNum - 1);
					if (gapY > s_HeightLimit)
					{
						/*对于gapY过大的情况,说明nVerNum增加1更合适*/
						nVerNum = nVerNum + 1;
						gapY = (mediaY * nVerNum - tiff.Height) / (nVerNum - 1);
					}
				}
				else gapY = 0;
			}
			else
			{
				int stepX = mediaX - gapX;
				int stepY = mediaY - gapY;
				// Tile count for a fixed step. With width 2500, mediaX 1024 and gapX 64, the step
				// is 960, and (2436 + 959) / 960 = 3.
				nHorNum = (tiff.Width - gapX + (stepX - 1)) / stepX;
				nVerNum = (tiff.Height - gapY + (stepY - 1)) / stepY;
			}
			/*不需要拼版*/
			if (nHorNum < 2 && nVerNum < 2)
				return null;

			// With overlap off, only one work item is made, the top-left tile, even when the
			// counts are above one.
			int workRange = 1;
			if (overlapEnble)
				workRange = nHorNum * nVerNum;

			DividedWorkV[] work = Enumerable.Range(0, workRange).Select(inx =>
			{
				// Tiles are numbered row by row. With 3 columns, index 4 is row 1, column 1.
				int vIndex = inx / nHorNum;
				int hIndex = inx % nHorNum;

				int stepX = mediaX - gapX;
				int stepY = mediaY - gapY;

				OverlapIndex index = new OverlapIndex();
				index.OverlapNo = inx;
				index.TotalOverlapCount = workRange;
				index.PosX = hIndex * stepX;
				index.PosY = vIndex * stepY;

				// Tiles on the right and bottom edges are cut to what is left of the page. Every
				// other tile gets the full media size.
				index.Width = tiff.Width - index.PosX;
				if (index.Width > mediaX)
					index.Width = mediaX;
				index.Height = tiff.Height - index.PosY;
				if (index.Height > mediaY)
					index.Height = mediaY;

				return DividedWorkV.Activate(item, index, item.Origin);
			}).ToArray();

			/*中可以得到当前的页号,拼版总页数.需要的参数要使用交换格式进行*/
			PrintDividePageEvtArgs arg
				= new PrintDividePageEvtArgs(PrintDividePageEvtArgs.ArgType.OVERLAP,
					(int)dividedItem.FindAncestor(typeof(int)).DivideIndex, work.Count());
			// The event carries the integer index of the nearest ancestor divided by int, and the
			// number of tiles made.
			item.StepDict().Fire(item, arg);

			/*分解页面*/
			return new DividedInputListV(item, work);
		}
	}
}
