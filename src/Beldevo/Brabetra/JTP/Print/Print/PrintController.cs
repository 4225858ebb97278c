/*
 * Tracks which faces of a divided print job have been ripped, have failed or have no output, and
 * uses this to decide whether a work item opens or closes the whole print run. SetFaceCount must
 * be called first, because it creates the index lists and resets the counters. RIPReady,
 * SetFailedFace and SetFaceNoOutput then update that state under a lock on the controller. Copy,
 * split-page and spot counts are stored on each face, and ParseWorkItem recovers an item's face,
 * copy, page and spot indices by walking its parent chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Beldevo.Brabetra.JTP.Print.Print
{
    #region 类名：PrintFaceEvtArgs
    /// <summary>
    /// 打印事件接口实现类
    /// </summary>
    public class PrintFaceEvtArgs : EventArgs
    {
        /// <summary>
        /// 返回Face打印数据
        /// </summary>
        public FacePrintInfo[] Faces { get; private set; }

        /// <summary>
        /// PrintFaceEvtArgs构造函数
        /// </summary>
        /// <param name="faces"></param>
        public PrintFaceEvtArgs(FacePrintInfo[] faces)
        {
            this.Faces = faces;
        }
    }
    #endregion
    #region 类名：PrintFaceReadyEvtArgs
    /// <summary>
    /// Carries the single face index given to the constructor.
    /// </summary>
    public class PrintFaceReadyEvtArgs : EventArgs
    {
        public int Inx { get; private set; }

        public PrintFaceReadyEvtArgs(int inx)
        {
            this.Inx = inx;
        }
    }
    #endregion
    #region 类名：PrintFaceFailedEvtArgs
    public class PrintFaceFailedEvtArgs : EventArgs
    {
        public int Inx { get; private set; }

        public PrintFaceFailedEvtArgs(int inx)
        {
            this.Inx = inx;
        }
    }
    #endregion
    #region 类名：PrintFaceNoOutputEvtArgs
    public class PrintFaceNoOutputEvtArgs : EventArgs
    {
        public PrintFaceNoOutputEvtArgs()
        { }
    }
    #endregion
    #region 类名：PrintDividePageEvtArgs
    /// <summary>
    /// 打印页数改变事件实现类
    /// </summary>
    public class PrintDividePageEvtArgs : EventArgs
    {
        /// <summary>
        /// 类型定义
        /// </summary>
        public enum ArgType { COPY, OVERLAP, SPOT };

        /// <summary>
        /// 调用类型
        /// </summary>
        public ArgType Types { get; private set; }

        /// <summary>
        /// Face索引
        /// </summary>
        public int Num { get; private set; }

        /// <summary>
        /// 分切插页数
        /// </summary>
        public int Page { get; private set; }

        /// <summary>
        /// PrintDividePageEvtArgs构造函数，设置调用类型，调用次数
        /// </summary>
        /// <param name="type"></param>
        /// <param name="num"></param>
        public PrintDividePageEvtArgs(ArgType type, int num)
        {
            // This constructor leaves Page at 0.
            Types = type;
            Page = 0;
            Num = num;
        }

        /// <summary>
        /// PrintDividePageEvtArgs构造函数，设置调用类型，Face索引，分切插页数
        /// </summary>
        /// <param name="type">调用类型</param>
        /// <param name="page">分切插页数</param>
        /// <param name="num">Face索引</param>
        public PrintDividePageEvtArgs(ArgType type, int page, int num)
        {
            Types = type;
            Page = page;
            Num = num;
        }
    }
    #endregion

    #region 类名：PrintPageController
    /// <summary>
    /// 打印流程控制器
    /// </summary>
    public class PrintPageController
    {
        /// <summary>
        /// Face打印信息
        /// </summary>
        private FacePrintInfo[] Faces;

        /// <summary>
        /// Face成功索引列表
        /// </summary>
        private List<int> SuccessFaceInxList;

        /// <summary>
        /// readyFace索引列表
        /// </summary>
        private List<int> ReadyFaceInxList;

        /// <summary>
        /// 是否灰度打印
        /// </summary>
        private bool IsGray = false;

        /// <summary>
        /// 连续页个数
        /// </summary>
        private int AllCount = 0;

        /// <summary>
        /// 是否已经打印结束
        /// </summary>
        private bool IsPrintEnd = false;

        /// <summary>
        /// 设置是否灰度打印
        /// </summary>
        /// <param name="isGray"></param>
        public void SetIsGray(bool isGray)
        {
            IsGray = isGray;
        }

        /// <summary>
        /// 初始化数据，得到所有打印数据信息Faces
        /// </summary>
        /// <param name="faces"></param>
        public void SetFaceCount(FacePrintInfo[] faces)
        {
            // Both lists are recreated and AllCount is reset to the face count, so calling this
            // again discards any earlier progress.
            Faces = faces;
            SuccessFaceInxList = new List<int>();
            ReadyFaceInxList = new List<int>();

            AllCount = faces.Count();
            IsPrintEnd = false;
        }

        /// <summary>
        /// 设置失败的Face信息
        /// </summary>
        /// <param name="inx"></param>
        public void SetFailedFace(int inx)
        {
            // A failed face leaves the success list but stays in the ready list, so it still
            // counts in the AllCount comparison in IsPrintPageEnd.
            lock (this)
            {
                if (SuccessFaceInxList.Contains(inx))
                {
                    SuccessFaceInxList.Remove(inx);
                }
            }
        }

        /// <summary>
        /// 设置无需输出的Face信息
        /// </summary>
        public void SetFaceNoOutput()
        {
            // Lowering AllCount lets the end test in IsPrintPageEnd pass once every face that does
            // produce output is ready.
            lock (this)
            {
                AllCount--;
            }
        }

        /// <summary>
        /// 设置已经准备好的Face信息
        /// </summary>
        /// <param name="inx"></param>
        public void RIPReady(int inx)
        {
            lock (this)
            {
                // Indices are accepted only in increasing order. An index not greater than the
                // last one recorded, including a repeat, is ignored; for example, after 0 and 2, a
                // call with 1 adds nothing.
                if (ReadyFaceInxList.Count == 0)
                {
                    ReadyFaceInxList.Add(inx);
                    SuccessFaceInxList.Add(inx);
                }
                else
                {
                    if (inx > ReadyFaceInxList.Last())
                    {
                        ReadyFaceInxList.Add(inx);
                        SuccessFaceInxList.Add(inx);
                    }
                }
            }
        }

        /// <summary>
        /// 设置全部页拷贝数
        /// </summary>
        /// <param name="num"></param>
        public void SetFacesCopyCount(int num)
        {
            lock (this)
            {
                // Sets CopyNum on every face and stores the projected sequence back as a new
                // array.
                Faces = Faces.Select(o =>
                {
                    o.CopyNum = num;
                    return o;
                }).ToArray();
            }
        }

        /// <summary>
        /// 设置单个Face分版页数
        /// </summary>
        /// <param name="inx"></param>
        /// <param name="num"></param>
        public void SetFaceDivideCount(int inx, int num)
        {
            lock (this)
            {
                // Here inx is a position in the success list, not a face index. With successes {
                // 0, 2 }, inx 1 updates Faces[2]; a position past the end of the list throws.
                int index = SuccessFaceInxList[inx];
                Faces[index].DivPageNum = num;
            }
        }

        /// <summary>
        /// 设置分色页数
        /// </summary>
        /// <param name="inx"></param>
        /// <param name="num"></param>
        public void SetFaceSpotCount(int inx, int num)
        {
            lock (this)
            {
                int index = SuccessFaceInxList[inx];
                Faces[index].DivSpotNum = num;
            }
        }

        /// <summary>
        /// 返回对应页的总分版页数
        /// </summary>
        /// <param name="inx"></param>
        /// <returns></returns>
        public int GetDividePageCount(int inx)
        {
            // Unlike the setters, inx here indexes Faces directly. The total is the product of the
            // three counts; for example, 2 spots × 3 pages × 2 copies = 12.
            return Faces[inx].DivSpotNum * Faces[inx].DivPageNum * Faces[inx].CopyNum;
        }

        /// <summary>
        /// 得到顶层分版起始页标签
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool IsPrintPageStart(Workflow.Process.IDividedWorkItem item)
        {
            int faceIndex = 0;
            int ScreenIndex = 0;
            int spotIndex = 0;
            int overlapIndex = 0;
            ParseWorkItem(item, ref faceIndex, ref ScreenIndex, ref spotIndex, ref overlapIndex);
            // Only an item whose face, copy, page and spot indices are all zero, or absent from
            // its chain, starts the run.
            if (faceIndex == 0 && ScreenIndex == 0 && spotIndex == 0 && overlapIndex == 0)
                return true;
            return false;
        }

        /// <summary>
        /// 返回是否打印结束
        /// </summary>
        /// <returns>是否打印结束</returns>
        public bool IsFinish()
        {
            return IsPrintEnd;
        }

        /// <summary>
        /// 得到顶层分版结束页标签
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool IsPrintPageEnd(Workflow.Process.IDividedWorkItem item)
        {
            // The end test applies only once as many faces are ready as are expected to output.
            // The item's face index is then mapped through the success list. The item must be on
            // the last successful face, with its copy, page and spot indices each at their count
            // minus one; a match latches IsPrintEnd.
            if (ReadyFaceInxList.Count == AllCount)
            {
                int faceIndex = 0;
                int ScreenIndex = 0;
                int spotIndex = 0;
                int overlapIndex = 0;
                ParseWorkItem(item, ref faceIndex, ref ScreenIndex, ref overlapIndex, ref spotIndex);

                faceIndex = SuccessFaceInxList[faceIndex];
                if (faceIndex == SuccessFaceInxList.Last() && ScreenIndex == Faces[faceIndex].CopyNum - 1 && overlapIndex == Faces[faceIndex].DivPageNum - 1 && spotIndex == Faces[faceIndex].DivSpotNum - 1)
                {
                    IsPrintEnd = true;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 判断工作项对应的Face是否为分色页且灰度打印
        /// </summary>
        /// <param name="item">需要继续打印的工作项</param>
        public bool IsNeedChangeScreen(Workflow.Process.IDividedWorkItem item, bool isPrint)
        {
            int faceIndex = 0;
            int ScreenIndex = 0;
            int spotIndex = 0;
            int overlapIndex = 0;
            ParseWorkItem(item, ref faceIndex, ref ScreenIndex, ref spotIndex, ref overlapIndex);
            try
            {
                // When isPrint is set, the face index is treated as a position in the success
                // list. Any exception, such as an out-of-range index, yields false.
                if (isPrint)
                    faceIndex = this.SuccessFaceInxList[faceIndex];
                return (Faces[faceIndex].IsSep && IsGray);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 通过工作项得到分版索引
        /// </summary>
        /// <param name="item">工作项</param>
        /// <param name="faceInx">Face索引</param>
        /// <param name="copyInx">拷贝索引</param>
        /// <param name="divPageInx">插页页索引</param>
        /// <param name="divSpotInx">网点索引</param>
        public static void ParseWorkItem(Workflow.Process.IDividedWorkItem item, ref int faceInx, ref int copyInx, ref int divPageInx, ref int divSpotInx)
        {
            // Walks from the item up through its parents and fills the matching output for each
            // DivideIndex type it meets. Outputs with no matching ancestor keep the caller's
            // values, and when a type repeats, the value nearest the root remains. The walk stops
            // at the first parent that is not an IDividedWorkItem.
            while (true)
            {
                if (item == null)
                    return;

                if (item.DivideIndex is OverlapIndex)//插页
                {
                    divPageInx = ((OverlapIndex)item.DivideIndex).OverlapNo;
                }
                else if (item.DivideIndex is SpotIndex)//网点
                {
                    divSpotInx = ((SpotIndex)item.DivideIndex).SpotNo;
                }
                else if (item.DivideIndex is Beldevo.Brabetra.JTP.Proof.Print.CopyIndex)//拷贝
                {
                    copyInx = ((Beldevo.Brabetra.JTP.Proof.Print.CopyIndex)item.DivideIndex).CopyNo;
                }
                else if (item.DivideIndex is int)//face
                {
                    faceInx = (int)item.DivideIndex;
                }
                item = item.Parent as Workflow.Process.IDividedWorkItem;
            }
        }
    }
    #endregion

}
