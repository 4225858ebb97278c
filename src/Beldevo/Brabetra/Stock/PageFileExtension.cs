/*
 * Reads page data from an opened PDF and stores it as PDF page resources, optionally linking each
 * result to a workflow node. ConvertInfo sets the current page and gathers the size, crop box,
 * separations and spot colours into a PagePDFInfo. WritePDFPage loads or creates the page resource
 * named from the path and page number, then sets that info. CreatePageFile and WriteResultPage
 * wrap this in a node output lock and a committed snapshot transaction, and close the PDF in a
 * finally block.
 */
using System;
using System.Collections.Generic;
using Beldevo.Brabetra;
using Beldevo.Brabetra.Process;

namespace Beldevo.Brabetra.Stock
{
    public static class PageFileExtension
    {
        /// <summary>
        /// 生成PDF单页信息
        /// </summary>
        /// <param name="result"></param>
        /// <param name="nodeID"></param>
        /// <param name="colorMode"></param>
        /// <returns></returns>
        public static int CreatePageFile(string result, int nodeID, int colorMode)
        {
            PageInfoClass pi = new PageInfoClass();
            pi.OpenPDF(result);
            try
            {
                // The PDF is read before the node lock is taken, so only the database write runs
                // while the lock is held.
                PagePDFInfo info = ConvertInfo(pi, 1, colorMode);
                using (NodeLocker.LockResOut(nodeID))
                {
                    return DBTrans.Snapshot().AutoCommit(db =>
                    {
                        PageFile pf = db.WritePDFPage(ResType.PDF, result, 1, info);
                        pf.Label = new PagePDFLabel()
                        {
                            Title = System.IO.Path.GetFileName(result),
                            OrgPageNo = 1
                        };
                        // A node ID of zero stores the page without attaching it to any node.
                        if (nodeID != 0)
                        {
                            INode node = db.LoadNode(nodeID);
                            node.UpdateOutput(pf);
                        }
                        db.SubmitChanges();
                        return pf.ID;
                    });
                }
            }
            finally
            {
                pi.ClosePDF();
            }
        }

        /// <summary>
        /// 获取Spot版信息
        /// </summary>
        /// <param name="page"></param>
        /// <returns></returns>
        public static Dictionary<string, float[]> ConvertSpots(PageInfoClass page)
        {
            int count = page.GetPageSpotCount();
            Dictionary<string, float[]> r = new Dictionary<string, float[]>(count);
            for (int i = 0; i < count; i++)
            {
                string sn= ""; float c= 0F, m= 0F, y= 0F, k= 0F;
                page.GetPageSpotInfo(i, out sn, out c, out m, out y, out k);
                // Indexing instead of Add means a repeated spot name keeps the values from its
                // last index rather than throwing.
                r[sn] = new float[] { c, m, y, k };
            }
            return r;
        }

        /// <summary>
        /// 把PageInfo转换成与数据库对应的PagePDFInfo
        /// </summary>
        /// <returns></returns>
        public static PagePDFInfo ConvertInfo(PageInfoClass pageInfo, int pageNo,int colorMode)
        {
            // This call must come first, because every later getter reads from the current page
            // set here.
            pageInfo.SetCurPage(pageNo);
            string[] sepName;
            // Only pre-separated pages have separation names. The colorant order is split on '|',
            // so Cyan|Magenta gives two entries. Other pages get an empty array, not null.
            if (pageInfo.GetPageIsPreSep())
                sepName = pageInfo.GetPageColorantOrder().Split('|');
            else
                sepName = new string[] { };

            float cropBoxLeft=0, cropBoxBottom=0, cropBoxRight=0, cropBoxTop=0;
            // Fills the crop box so that BBox below is stored in left, bottom, right, top order.
            pageInfo.GetPageCropBBox(out cropBoxLeft, out cropBoxBottom, out cropBoxRight, out cropBoxTop);

            return new PagePDFInfo
            {
                FileSize = pageInfo.GetPageSizeInBytes(),
                BBox = new float[] { cropBoxLeft, cropBoxBottom, cropBoxRight, cropBoxTop },
                SepColor = sepName,
                Spots = ConvertSpots(pageInfo),
                ColorMode = colorMode
            };
        }

        /// <summary>
        /// PDF页面资源
        /// </summary>
        public class SpotRec
        {
            /// <summary>
            /// Holds one spot name with its C, M, Y and K values, the same data that ConvertSpots
            /// stores as a name-keyed four-element array.
            /// </summary>
            public string name;
            public float c;
            public float m;
            public float y;
            public float k;
        }

        public static PageFile WritePDFPage(this DBContext db, byte resType, string pathName, int pageNo, PagePDFInfo info)
        {
            // The resource is keyed by type and by a name built from the path and page number, and
            // SetInfo replaces its info on each call.
            PageFile page = db.LoadOrCreate<PageFile>(resType, PageFile.BuildName(pathName, pageNo));

            page.SetInfo(info);
            return page;
        }

        /// <summary>
        /// 用PDF信息来创建PDF页面资源
        /// </summary>
        /// <param name="db"></param>
        /// <param name="resType"></param>
        /// <param name="pathName"></param>
        /// <param name="pageNo"></param>
        /// <param name="pageInfo"></param>
        /// <param name="colorMode"></param>
        /// <returns></returns>
        public static PageFile WritePDFPage(this DBContext db, byte resType, string pathName, int pageNo, PageInfoClass pageInfo, int colorMode)
        {
            PagePDFInfo info = ConvertInfo(pageInfo, pageNo,colorMode);
            return db.WritePDFPage(resType, pathName, pageNo, info);
        }

        /// <summary>
        /// 在已经存在页面的情况下用PDF信息来创建PDF页面资源
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="result"></param>
        /// <param name="nodeID"></param>
        /// <returns></returns>
        public static int WriteResultPage(this PageFile obj, string result, int nodeID)
        {
            PageInfoClass pi = new PageInfoClass();
            // The source stamp is taken once, before the new PDF is read, and that same value is
            // recorded both on the dependency and on the node's input mark.
            DateTime srcStamp = obj.Stamp();
            pi.OpenPDF(result);
            try
            {
                int pageNo = obj.PageNo;
                // The colour mode of 0 passed here is overwritten two lines below with the source
                // page's value.
                PagePDFInfo info = ConvertInfo(pi, pageNo,0);
                info.PDFVersion = obj.CopyInfo().PDFVersion;//这两个属性未处理，保持原来信息输出
                info.ColorMode = obj.CopyInfo().ColorMode;
                using (NodeLocker.LockResOut(nodeID))
                {
                    return DBTrans.Snapshot().AutoCommit(db =>
                    {
                        // The new page keeps the source page number and label, and it is written
                        // under the result path with type PDF whatever the source type was.
                        PageFile pf = db.WritePDFPage(ResType.PDF, result, pageNo, info);
                        pf.Label = obj.Label;
                        pf.AddDependOn(obj.ID, srcStamp);
                        // A zero node ID skips both the output update and the input mark.
                        if (nodeID != 0)
                        {
                            INode node = db.LoadNode(nodeID);
                            node.UpdateOutput(pf);
                            node.MarkResIn(obj.ID, srcStamp);
                        }

                        db.SubmitChanges();
                        return pf.ID;
                    });
                }
            }
            finally
            {
                pi.ClosePDF();
            }
        }

        public static string Thumbnail(this PageFile page)
        {
            // PathName must contain a dot; otherwise LastIndexOf returns -1 and Substring throws.
            string name = page.PathName.Substring(0, page.PathName.LastIndexOf('.'));
            switch (page.ResType)
            {
                case ResType.PDF:
                case ResType.Temp:
                    return name + "_Pre.jpg";
                case ResType.Proof:
                    // The page number is padded to four digits, so job.pdf page 7 gives
                    // job_p0007_Pre.jpg.
                    return String.Format("{0}_p{1:D4}_Pre.jpg", name, page.PageNo);
            }
            // Any other resource type has no thumbnail name and yields an empty string.
            return String.Empty;
        }


    }
}
