/*
 * Wraps a preflight report file as a stock resource. Its check result lives in the row's Status
 * column, its path lives in the resource name, and its version follows the file's last-write time.
 * The PDF the report belongs to is found among its dependencies.
 */
using System;
using System.Linq;
using System.IO;
using Beldevo.Brabetra.DB;

namespace Beldevo.Brabetra.Stock
{
    /// <summary>
    /// 适配于PDF/Ticket视图的预飞报告
    /// </summary>
    public class PreflightReport : ConcreteRes<ResDetail>, IResource
    {
        /// <summary>
        /// 检查是否正常
        /// </summary>
        /// <remarks>
        /// 此状态存储在<see cref="Resource.Status"/>栏目
        /// </remarks>
        [Flags]
        public enum Result
        {
            /// <summary>
            /// 表示正常
            /// </summary>
            Normal = 0,
            /// <summary>
            /// 表示有警告, 反正还是能输出
            /// </summary>
            Warning = 1,
            /// <summary>
            /// 错的另外判断
            /// </summary>
            Error = 2,
            /// <summary>预飞通过, 同 Normal</summary>
            Passed = Normal,
            /// <summary>预飞未通过, 同 Error</summary>
            Failed = Error,
            /// <summary>
            /// Aliases share values, so Warn equals Warning and Successed equals Normal. Because
            /// this is a Flags enum, Warning and Error can combine to 3.
            /// </summary>
            Warn = Warning,
            Successed = Normal
        }

        public PreflightReport(Beldevo.Brabetra.DB.Resource res)
            : base(res)
        { }

        public PreflightReport()
        {
            // A new report is versioned at its creation time until PathName is set.
            Version = DateTime.Now;
        }

        public Result PreflyReport
        {
            get
            {
                // A Status value outside the named members still casts without error and yields an
                // unnamed Result.
                return (PreflightReport.Result)DBRow.Status;
            }
            set
            {
                DBRow.Status = (int)value;
            }
        }

        public string PathName
        {
            get
            {
                return base.Name;
            }
            set
            {
                // Setting the path re-stamps Version from the new file's last-write time.
                base.Name = value;
                Version = LastUpdate;
            }
        }

        public string FileName
        {
            get
            {
                return Path.GetFileName(PathName);
            }
        }

        public string ReportNaviPDF
        {
            get
            {
                // Appends to the full path including its extension, so report.xml gives
                // report.xml.pdf.
                return PathName + ".pdf";
            }
        }

        #region Implementation of RelatedResourceExtension -- PreflightReport
        /// <summary>
        /// 遍历依赖资源, 找到PDF的
        /// </summary>
        protected DB.Resource ResPDF()
        {
            // Single throws unless exactly one dependency matches either type value.
            return ResDependOn(DBRow).Where(o => o.Type == 4 || o.Type == ResType.PDF).Single();
        }

        /// <summary>
        /// 找到拥有者--PDF的
        /// </summary>
        private IResource OwnerPDF { get { return ResPDF().WrapRes(); } }
        #endregion

        #region IResource 成员
        public System.DateTime LastUpdate
        {
            get
            {
                return FileLastWrite(PathName);
            }
        }

        public override ResDetail CopyInfo()
        {
            return null;
        }

        public override void SetInfo(ResDetail info)
        {
        }

        #endregion
    }
}
