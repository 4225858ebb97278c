using System.Collections.Generic;

namespace Beldevo.Brabetra.JTP.SimpleJTP.PDFModify
{
    /// <summary>
    /// 修边/出血的简单过程基类: 执行参数 param 是本 JTP 的 PDFParam; 一页的计算结果(预览图的内容框、
    /// 页面大小、四边的白边与出血, 单位点)及各页预览图的裁切
    /// </summary>
    public abstract class SimpleProc : global::Beldevo.Brabetra.JTP.SimpleJTP.SimpleProc
    {
        protected new PDFParam param;

        /// <summary>文件的页数</summary>
        protected int m_nTotalPages;
        /// <summary>各页预览图的裁切</summary>
        protected Dictionary<int, JPGMargin> JPGMarginMap;
        /// <summary>各页都有预览图</summary>
        protected bool m_bPreJpgExist;
        /// <summary>预览图(页面)的宽高与其内容框的上下左右</summary>
        protected float m_Width, m_Height, m_Top, m_Bottom, m_Left, m_Right;
        /// <summary>页面的宽高</summary>
        protected float m_PDFWidth, m_PDFHeight;
        /// <summary>四边的白边</summary>
        protected float m_UpWhite, m_DownWhite, m_LeftWhite, m_RightWhite;
        /// <summary>四边的出血</summary>
        protected float m_UpBleed, m_DownBleed, m_LeftBleed, m_RightBleed;

        protected SimpleProc(SimpleHost hold, ref SimpleProcItem item)
            : base(hold, ref item)
        {
        }

        public abstract int Process();

        public void ReportMsg(string msg)
        {
            ReportMsg(msg, MessageType.Normal);
        }
    }

    /// <summary>一页预览图的裁切: 其对页面的比例, 四边裁去(负为加出血)的点数</summary>
    public class JPGMargin
    {
        public float Scale;
        public float JpgLeftMargin, JpgBottomMargin, JpgRightMargin, JpgTopMargin;
    }
}
