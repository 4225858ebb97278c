/*
 * Holds the description of one watermark image: its size and position on the page, the
 * image-library ID and temporary file path used to find it, a name, a guid string, a save order
 * and a page-split flag. Every property is a plain get/set over its own private field with no
 * checks. A new instance therefore starts with zero sizes and offsets, null strings and false.
 */
using System;

namespace Beldevo.Brabetra.Client.Handler
{
    class MarkObjInfo
    {
        //水印宽高
        private float fWidth;
        private float fHeight;
        public float Width
        {
            get { return fWidth; }
            set { fWidth = value; }
        }
        public float Height
        {
            get { return fHeight; }
            set { fHeight = value; }
        }


        //水印在页面上的物理坐标
        private float fXOffset;
        private float fYOffset;
        public float XOffset
        {
            get { return fXOffset; }
            set { fXOffset = value; }
        }
        public float YOffset
        {
            get { return fYOffset; }
            set { fYOffset = value; }
        }


        //图片库中图片ID(为了获取图片路径用)
        private int iResID;
        public int ResID
        {
            get { return iResID; }
            set { iResID = value; }
        }


        //图片临时保存到磁盘上的路径
        private string sImgPath;
        public string ImagePath
        {
            get { return sImgPath; }
            set { sImgPath = value; }
        }


        //根据图片得到的文件名
        private string sName;
        public string PathName
        {
            get { return sName; }
            set { sName = value; }
        }
        private string sguid;
        /// <summary>
        /// Inside this class the simple name Guid binds to this string property, so code added here
        /// must write System.Guid in full to reach the struct.
        /// </summary>
        public string Guid
        {
            get { return sguid; }
            set { sguid = value; }
        }

        //图片保存序号
        private int iOrd;
        public int Ord
        {
            get { return iOrd; }
            set { iOrd = value; }
        }

        //水印所属页面是否已拆分
        private bool bIsSeparation;
        public bool IsSeparation
        {
            get { return bIsSeparation; }
            set { bIsSeparation = value; }
        }
    }
}
