/*
 * Public entry point for producing a marks PDF. CMarkGen feeds the mark description string to
 * CMarkGenImp for parsing, then has it run CMarkProcess. CMarkGenImp returns the four page extents
 * through the caller's array. IGenerateAgent is the drawing interface that CMarkProcess stores its
 * agent in and passes to each mark.
 */
using System.Drawing.Drawing2D;

namespace Beldevo.PDFMark
{
    public enum FontType
    {
        FontSimSun, FontSimHei, FontBig5, FontBatang, FontCourier
    }
    public class CMarkGenImp:IMarkGen
    {
        protected CParseMarkInfo _markinfo;
        public CMarkGenImp()
        {
            _markinfo = new CParseMarkInfo();
        }

        //自动解析信息流中的标记信息，并将信息保存到标记结构中
        public void AddMarkInfo(string info)
        {
            _markinfo.Parse(info);
        }

        /// <summary>
        /// MarkExtend must have at least four elements. It is filled as left, bottom, right, top,
        /// the same order in which CMarkProcess widens the media box.
        /// </summary>
        public bool GenerateMark(string MarkFileName, ref float[] MarkExtend)
        {
            // With standard and additional marks both disabled, no file is written, all extents
            // are 0 and the method returns false.
            if (!_markinfo.EnableStandard && !_markinfo.EnableAddtional)
            {
                MarkExtend[0] = 0;
                MarkExtend[1] = 0;
                MarkExtend[2] = 0;
                MarkExtend[3] = 0;
                return false;
            }
            
            CMarkProcess m = new CMarkProcess();

            // Initialize must come before GeneratePDFFile, which reads the media box, file name
            // and font size that Initialize stores.
            m.Initialize(_markinfo);

            m.GeneratePDFFile(MarkFileName); // 处理元数据流，并将标记流写到标记文件中

            // The extents are read only after GeneratePDFFile, because that is when GetMarkSize
            // sets them.
            MarkExtend[0] = m.LeftExtend;
            MarkExtend[1] = m.BottomExtend;
            MarkExtend[2] = m.RightExtend;
            MarkExtend[3] = m.TopExtend;
            return true;
        }


    }
    /// <summary>
    /// Drawing operations shared by the composite and separation agents. Rectangles are given by
    /// their lower-left point, width and height.
    /// </summary>
    public interface IGenerateAgent
    {
        //为了保证标记层在最上面，所以任何文字必须放在该函数中
        bool DrawTxt(System.Drawing.RectangleF ClipRc, float fUnit, string str);
        bool DrawRc(System.Drawing.PointF pLB, float fWidth, float fHeight);//左下角
        bool FillRc(System.Drawing.PointF pLB, float fWidth, float fHeight);//左下角
        bool DrawCircle(System.Drawing.RectangleF bRc);
        bool FillCircle(System.Drawing.PointF CenterPt, float fRad);
        bool DrawLine(System.Drawing.PointF p1, System.Drawing.PointF p2);

        void SetPenWidth(float fWidth);

        void SetPenColor(float all);
        void SetPenCMYK(float C,float M,float Y,float K);
        void SetBrushColor(float all);
        void SetBrushCMYK(float C, float M, float Y, float K);

        void SetTransForm(ref System.Drawing.Drawing2D.Matrix mx);
        void SaveTransForm();
        void RestoreTransForm();

        void AddSpotColor(string spot,float C,float M,float Y,float K);
        void SetPenSpot(string name);
        void SetBrushSpot(string name);

        void SetMediaBox(float[] b);
        void SetSep(string sep);
        void SetFile(string filename);
        void CloseFile();
    }
    public class CMarkGen //描述所有关于Mark的接口
    {
        CMarkGenImp _GenMark;
        public CMarkGen()
        {
            _GenMark = new CMarkGenImp();
        }
        /// <summary>
        /// Parses StandardAndAdditionalInfo into the held mark info and then generates the file. It
        /// returns GenerateMark's result, which is false when no marks are enabled.
        /// </summary>
        public bool GenarateMarkPDF(string MarkPDFFileFullPath, string StandardAndAdditionalInfo, ref float[] MarkExtend)
        {
            _GenMark.AddMarkInfo(StandardAndAdditionalInfo);
            return _GenMark.GenerateMark(MarkPDFFileFullPath, ref MarkExtend);   
        }
    }
}
