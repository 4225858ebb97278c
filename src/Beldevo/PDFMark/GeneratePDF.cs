/*
 * Builds a single-page PDF by turning drawing calls into PDF content-stream operators and handing
 * them to a page object, on top of the inherited raw object writer. SetFile must be called first:
 * it opens the file, writes the font and the "All" spot colour, and creates the page that later
 * calls append to. CloseFile must be called last: it writes the catalog, the pages tree and the
 * page, then the cross-reference trailer. Drawing calls (lines, rectangles, Bézier ellipses, text)
 * and state calls (pen width, colours, transforms) go straight into the page content in call
 * order. So colour and transform settings apply to whatever is drawn after them.
 */
using System;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq.Expressions;
using System.Globalization;


namespace Beldevo.PDFMark
{
    /// <summary>
    /// 管理文档级别的对象，生成PDF文件的主要类
    /// </summary>
    public class GenaratePDF : WritePDF, IGenerateAgent
    {
        #region 变量
        /// <summary>
        /// Created in SetFile; every drawing and colour method writes through it, so none of them
        /// can run before SetFile.
        /// </summary>
        CComPDFPage _page;
        //保存当前字体Obj编号
        private int _obj_font;
        /// <summary>
        /// Object number of the Pages node, set in CloseFile to one past the catalog.
        /// </summary>
        int _obj_pages;

        /// <summary>
        /// Font name handed to CPDFFont in SetFile; it stays null when the parameterless
        /// constructor is used.
        /// </summary>
        private string _fontname;
        public GenaratePDF()
        {
        }
        public GenaratePDF(string fontname)
        {
            _fontname = fontname;
        }
        #endregion

        #region Public Function


        /// <summary>
        /// 初始化PDF文件
        /// </summary>
        public void SetFile(string filename)
        {
            // Must run before the font is written, because it creates the stream, resets the
            // object table and writes the header.
            BeginFile(filename);
            CPDFFont Arial = new CPDFFont(_fontname);
            Arial.Init(this);
            //记录字体对象
            _obj_font = Arial.WriteFont();

            //页面属性对象
            _page = new CComPDFPage(this);

            //创建一个Spot
            AddSpotColor("All", 0, 0, 0, 1);
        }

        /// <summary>
        /// 完成编辑，关闭资源并保存PDF文档
        /// </summary>
        public void CloseFile()
        {


            //写常规11：   Catalog & Pages
            _Root = _xref.Count;//记录增长处，catalog为最大obj值作为Root:(/Root xx 0 R)
            // Example: with the offset table holding entry 0 and objects 1 to 5, Count is 6, so
            // the catalog is object 6, Pages is 7 and the single kid listed is 9.
            _obj_pages = _Root + 1;

            CCatlogAndPages root = new CCatlogAndPages(_Root, _obj_pages);
            root.Init(this);
            // The Pages node lists exactly one kid, numbered two past Pages; the page written
            // below receives the Pages number and the font object number.
            int[] kids = { _obj_pages + 2 };
            root.WriteCatlogAndPages(kids);

            //写页面
            _page.WritePage(_obj_pages, _obj_font);


            // Writes the xref table from every offset recorded so far and closes the stream, so no
            // drawing call can follow.
            EndFile();

        }



        public void SetMediaBox(float[] mbox)
        {
            _page.SetMediaBox(mbox);
        }
        /// <summary>
        /// 设置spot名称
        /// </summary>
        /// <param name="spotincom">spotname1;c;m;y;k#spotname2;c;m;y;k#</param>
        public void SetSep(string spotincom)
        {
            // Null or empty input adds no colours.
            if (!string.IsNullOrEmpty(spotincom))
            {
                String[] oneSpotArr = GlobalFunction.UnFormatMarkComponent(spotincom);
                foreach (string oneSpot in oneSpotArr)
                {
                    // Each part must split into a name followed by C, M, Y and K; fewer than five
                    // pieces throws IndexOutOfRangeException on the indexing below.
                    string[] spot = GlobalFunction.SplitOneComponent(oneSpot);
                    float c_f, m_f, y_f, k_f;
                    // A value that fails to parse leaves its component at 0; invariant culture
                    // makes "0.5" read the same under any locale.
                    float.TryParse(spot[1], NumberStyles.Any, CultureInfo.InvariantCulture, out c_f);
                    float.TryParse(spot[2], NumberStyles.Any, CultureInfo.InvariantCulture, out m_f);
                    float.TryParse(spot[3], NumberStyles.Any, CultureInfo.InvariantCulture, out y_f);
                    float.TryParse(spot[4], NumberStyles.Any, CultureInfo.InvariantCulture, out k_f);
                    // Each spot is written as its own object at once and registered with the page,
                    // so SetSep also needs SetFile to have run.
                    AddSpotColor(spot[0], c_f, m_f, y_f, k_f);
                }
            }
        }

        /// <summary>
        /// 写入文字
        /// </summary>
        /// <param name="str">ClipRc内文字</param>
        /// <param name="ClipRc">位置，正大于0，零点左下角，字体框左下点为原点</param>
        /// <returns></returns>
        public bool DrawTxt(RectangleF ClipRc, float fUnit, string str)
        {
            
            // Builds one text object (BT … ET) that selects font resource /F1 at size fUnit.
            StringBuilder strBuilder = new StringBuilder();
            strBuilder.AppendLine("BT");
            string line = string.Format(CultureInfo.InvariantCulture, "/F1 {0:f2} Tf", fUnit);
            
            
            strBuilder.AppendLine(line);
            // Tm with an identity scale places the text origin at ClipRc.X, ClipRc.Y.
            line = string.Format(CultureInfo.InvariantCulture, "1 0 0 1 {0:f2} {1:f2} Tm", ClipRc.X, ClipRc.Y);
            strBuilder.AppendLine(line);
            // Backslashes are escaped before parentheses so that the backslashes added for
            // parentheses are not doubled; for example a(b)\ becomes a\(b\)\\ inside the literal.
            // Null becomes an empty string.
            line = string.Format("({0}) Tj", (str ?? string.Empty).Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)"));
            strBuilder.AppendLine(line);
            strBuilder.AppendLine("ET");
            _page.WriteContent(strBuilder.ToString());

            return true;
        }
        /// <summary>
        /// 画矩形边框
        /// </summary>
        public bool DrawRc(PointF pLB, float fWidth, float fHeight)
        {
            StringBuilder strBuilder = new StringBuilder();
            
            // re appends a rectangle path from its lower-left corner; S then strokes it with the
            // current pen width and stroke colour.
            string line = string.Format(CultureInfo.InvariantCulture,"{0:f2} {1:f2} {2:f2} {3:f2} re",
                    pLB.X,pLB.Y,fWidth,fHeight);
            
            
            strBuilder.AppendLine(line);

            strBuilder.AppendLine("S");
            _page.WriteContent(strBuilder.ToString());
            return true;
        }


        /// <summary>
        /// 填充矩形
        /// </summary>
        public bool FillRc(PointF pLB, float fWidth, float fHeight)
        {
            StringBuilder strBuilder = new StringBuilder();
            string line = string.Format(CultureInfo.InvariantCulture, "{0:f2} {1:f2} {2:f2} {3:f2} re",
                    pLB.X, pLB.Y, fWidth, fHeight);
            strBuilder.AppendLine(line);

            // f fills the path with the non-stroking (brush) colour under the nonzero winding
            // rule.
            strBuilder.AppendLine("f");
            _page.WriteContent(strBuilder.ToString());

            return true;
        }


        /// <summary>
        /// 画椭圆边框，从水平方向的点开始画
        /// </summary>
        public bool DrawCircle(RectangleF bRc)
        {
            // A width or height within 0.001 of zero draws nothing and returns false; negative
            // sizes beyond that range are accepted.
            if (bRc.Height < 0.001f && bRc.Height > -0.001f || bRc.Width < 0.001f && bRc.Width > -0.001f)
            {
                return false;
            }
            
            float left = bRc.X;
            float bottom = bRc.Y;
            float right = bRc.X + bRc.Width;
            float top = bRc.Y + bRc.Height;
            // Control-point offsets scale with half the width and half the height respectively;
            // for a 10 by 4 box, curveToTang ≈ 2.24 and curveToTang2 ≈ 0.90.
            float curveToTang = (float)(bRc.Width * 0.44771525037 / 2);
            float curveToTang2 = (float)(bRc.Height*0.44771525037 / 2);
            StringBuilder strBuilder = new StringBuilder();
            // The path starts at the right middle and passes the bottom, left and top middles in
            // four cubic curves, each with control points set inward from the box corner it
            // rounds; left + bRc.Width equals right.
            string line = string.Format(CultureInfo.InvariantCulture,"{0:f2} {1:f2} m", right, (top + bottom) / 2);
            strBuilder.AppendLine(line);

            line = string.Format(CultureInfo.InvariantCulture, "{0:f2} {1:f2} {2:f2} {3:f2} {4:f2} {5:f2} c",
                left + bRc.Width, bottom + curveToTang2, left + bRc.Width - curveToTang, bottom,
                (left + right) / 2, bottom);
            strBuilder.AppendLine(line);

            line = string.Format(CultureInfo.InvariantCulture, "{0:f2} {1:f2} {2:f2} {3:f2} {4:f2} {5:f2} c",
                    left + curveToTang, bottom, left, bottom + curveToTang2,
                    left, (top + bottom) / 2);
            strBuilder.AppendLine(line);

            line = string.Format(CultureInfo.InvariantCulture,"{0:f2} {1:f2} {2:f2} {3:f2} {4:f2} {5:f2} c",
                left, top - curveToTang2, left + curveToTang, top,
                    (left + right) / 2, top);
            strBuilder.AppendLine(line);

            line = string.Format(CultureInfo.InvariantCulture,"{0:f2} {1:f2} {2:f2} {3:f2} {4:f2} {5:f2} c",
                right - curveToTang, top, right, top - curveToTang2,
                    right, (top + bottom) / 2);
            strBuilder.AppendLine(line);

            // h closes the subpath and S strokes it without filling.
            strBuilder.AppendLine("h S");
            _page.WriteContent(strBuilder.ToString());
            return true;
        }



        /// <summary>
        /// 填充圆
        /// </summary>
        public bool FillCircle(PointF CenterPt, float fRad)
        {
            // Uses the same four-curve construction as DrawCircle on the square around CenterPt,
            // with offsets taken from the full radius; e.g. centre (50,50) and radius 10 give left
            // 40, right 60 and offsets ≈ 4.48. Zero or negative radii are not rejected.
            float left = CenterPt.X - fRad;
            float bottom = CenterPt.Y - fRad;
            float right = CenterPt.X + fRad;
            float top = CenterPt.Y + fRad;
            float curveToTang =(float)(fRad*0.44771525037);
            float curveToTang2 = (float)(fRad * 0.44771525037);
            StringBuilder strBuilder = new StringBuilder();
            string line = string.Format(CultureInfo.InvariantCulture,"{0:f2} {1:f2} m", right, (top+bottom)/2);
            strBuilder.AppendLine(line);

            line = string.Format(CultureInfo.InvariantCulture,"{0:f2} {1:f2} {2:f2} {3:f2} {4:f2} {5:f2} c",
                right, bottom + curveToTang2, right - curveToTang, bottom,
                (left+right)/2, bottom);
            strBuilder.AppendLine(line);

            line = string.Format(CultureInfo.InvariantCulture,"{0:f2} {1:f2} {2:f2} {3:f2} {4:f2} {5:f2} c",
                    left+ curveToTang, bottom, left, bottom + curveToTang2,
                    left, (top+bottom)/2);
            strBuilder.AppendLine(line);

            line = string.Format(CultureInfo.InvariantCulture,"{0:f2} {1:f2} {2:f2} {3:f2} {4:f2} {5:f2} c",
                left, top-curveToTang2, left + curveToTang, top,
                    (left + right) / 2, top);
            strBuilder.AppendLine(line);

            line = string.Format(CultureInfo.InvariantCulture,"{0:f2} {1:f2} {2:f2} {3:f2} {4:f2} {5:f2} c",
                right - curveToTang, top, right,top- curveToTang2,
                    right, (top + bottom) / 2);
            strBuilder.AppendLine(line);

            // f fills the closed outline with the brush colour; no stroke is drawn.
            strBuilder.AppendLine("f");
            _page.WriteContent(strBuilder.ToString());
            return true;
        }

        /// <summary>
        /// 画直线
        /// </summary>
        public bool DrawLine(PointF p1, PointF p2)
        {
            StringBuilder strBuilder = new StringBuilder();
            // n ends any pending path without painting it, so the line starts a fresh path.
            strBuilder.AppendLine("n");
            string line = string.Format(CultureInfo.InvariantCulture,"{0:f2} {1:f2} m", p1.X, p1.Y);
            strBuilder.AppendLine(line);

            line = string.Format(CultureInfo.InvariantCulture,"{0:f2} {1:f2} l", p2.X, p2.Y);
            strBuilder.AppendLine(line);

            strBuilder.AppendLine("S");
            _page.WriteContent(strBuilder.ToString());
            return true;
        }


        /// <summary>
        /// 全局设置线条宽度
        /// </summary>
        /// <param name="fWidth"></param>
        public void SetPenWidth(float fWidth)
        {
            // Negative widths are ignored; zero is written as given.
            if (fWidth < 0) return;
            string line = string.Format(CultureInfo.InvariantCulture, "{0:f2} w\r\n", fWidth);
            _page.WriteContent(line);
        }



        /// <summary>
        /// 设置灰度线条颜色
        /// </summary>
        /// <param name="all">灰度0~1</param>
        public void SetPenColor(float all)
        {
            if (all > 1 || all < 0) return;
            // Uppercase CS/SC set the stroking colour space and value; /CS2 takes one component,
            // written with three decimals.
            string line = string.Format(CultureInfo.InvariantCulture, "/CS2 CS {0:f3} SC\r\n", all);
            _page.WriteContent(line);

        }



        /// <summary>
        /// 设置CMYK线条颜色
        /// </summary>
        public void SetPenCMYK(float C, float M, float Y, float K)
        {
            // Any component outside 0..1 drops the whole call and leaves the previous stroke
            // colour; /CS1 takes four components.
            if (C > 1 || C < 0 || M > 1 || M < 0 || Y > 1 || Y < 0 || K > 1 || K < 0) return;
            string line = string.Format(CultureInfo.InvariantCulture, "/CS1 CS {0:f3} {1:f3} {2:f3} {3:f3} SC\r\n", C, M, Y, K);
            _page.WriteContent(line);
        }



        /// <summary>
        /// 设置灰色刷子颜色
        /// </summary>
        /// <param name="all">灰度0~1</param>
        public void SetBrushColor(float all)
        {
            if (all > 1 || all < 0) return;
            // Lowercase cs/sc set the non-stroking colour used by fills and text.
            string line = string.Format(CultureInfo.InvariantCulture, "/CS2 cs {0:f3} sc\r\n", all );
            _page.WriteContent(line);
        }


        /// <summary>
        /// 设置CMYK刷子颜色
        /// </summary>
        public void SetBrushCMYK(float C, float M, float Y, float K)
        {
            if (C > 1d || C < 0d || M > 1d || M < 0d || Y > 1d || Y < 0d || K > 1d || K < 0d) return;

            string line = string.Format(CultureInfo.InvariantCulture, "/CS1 cs {0:f3} {1:f3} {2:f3} {3:f3} sc\r\n", C, M, Y, K);
            _page.WriteContent(line);
        }


        /// <summary>
        /// 设置绘图仿射变换坐标系
        /// [1 0 0 -1 0 0] 是转换到右上角为原点、Y轴向下坐标系 (1 0 0 -1 -xPix/2 -yPix/2) 转换到PDF左上角坐标系，
        /// 坐标系定义矩阵[x',y',1]' = [a,b,0;c,d,0;xPix/2*ScaleToPDF,yPix/2*ScaleToPDF,1]*[x,y,1]'
        /// ='[a*x+b*y+xPix/2*ScaleToPDF,c*x+d*y+yPix/2*ScaleToPDF]'
        /// 
        /// 自定义坐标系也可以，最后绘制控制好即可，但不管什么操作坐标的最后值不能超过有效坐标范围，越界后图像无效
        /// </summary>
        public void SetTransForm(ref Matrix mx)
        {
            // Matrix.Elements yields m11, m12, m21, m22, dx, dy, which map in order to cm's a b c
            // d e f. cm concatenates with the current matrix instead of replacing it, and each
            // value is rounded to two decimals.
            float[] element = mx.Elements;
            string line = string.Format(CultureInfo.InvariantCulture,"{0:f2} {1:f2} {2:f2} {3:f2} {4:f2} {5:f2} cm\r\n",
                element[0], element[1], element[2], element[3], element[4], element[5]);
            _page.WriteContent(line);
        }
        public void SaveTransForm()
        {
            // q pushes the graphics state, including transform, colours and line width; each call
            // needs a matching RestoreTransForm.
            _page.WriteContent("q\r\n");
        }
        public void RestoreTransForm()
        {
            _page.WriteContent("Q\r\n");
        }

        /// <summary>
        /// 构造PDF文档中的资源：spot颜色
        /// </summary>
        public void AddSpotColor(string spot, float C, float M, float Y, float K)
        {
            // The spot is written as a PDF object immediately, so it can only be added while the
            // file is open; the page keeps its object number under the spot name.
            CPDFSpot colorSep = new CPDFSpot(spot, C, M, Y, K);
            colorSep.Init(this);
            int obj = colorSep.WriteSpot();
            _page.AddSpotColor(spot, obj);
        }
        public void SetBrushSpot(string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                string line;
                // An index of 0 selects /CS0 at tint 0.0; any other index selects /CS{index} at
                // full tint, e.g. index 3 gives "/CS3 cs 1.0 sc".
                int index = _page.GetSpotIndex(name);
                if (index == 0)
                    line = string.Format("/CS0 cs 0.0 sc\r\n");//0.0代表白色，1.0代表spot百分比100%
                else
                    line = string.Format("/CS{0} cs 1.0 sc\r\n", index);
                _page.WriteContent(line);
            }
        }
        public void SetPenSpot(string name)
        {
            // Same selection as SetBrushSpot, but the uppercase operators set the stroke colour; a
            // null or empty name writes nothing.
            if (!string.IsNullOrEmpty(name))
            {
                string line;
                int index = _page.GetSpotIndex(name);
                if (index == 0)
                    line = string.Format("/CS0 CS 0.0 SC\r\n");//0.0代表白色，1.0代表spot百分比100%
                else
                    line = string.Format("/CS{0} CS 1.0 SC\r\n", index);
                _page.WriteContent(line);
            }
        }
        #endregion




    }
}
