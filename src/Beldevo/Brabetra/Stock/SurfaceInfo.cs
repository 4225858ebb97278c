/*
 * Describes an imposition surface. SurfaceInfo is the serialized detail of placed objects,
 * bounding box and extension values. SurfaceID identifies one side of one sheet of a signature
 * within a node and composer, and packs signature, sheet and side into one integer used for
 * hashing and ordering. SurfaceGroupBySig compares IDs at signature level, so all sheets and sides
 * of one signature fall into one group.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Beldevo.Brabetra.Stock
{
    [DataContract]
    public class SurfaceInfo : ResDetail
    {

        [DataMember]
        public PlaceObj[] Objs { get; set; }

        /// <summary>
        /// 印单编号
        /// </summary>
        [DataMember]
        public int SigNo { get; set; }

        /// <summary>
        /// 印面编号
        /// </summary>
        [DataMember]
        public int SheetNo { get; set; }

        [DataMember]
        public string DisplayName { get; set; }

        [DataMember]
        public bool IsBack { get; set; }


        /// <summary>
        /// This is not a data member, so it is derived from IsBack and never serialized.
        /// </summary>
        public string Side
        {
            get { return IsBack ? "Back" : "Front"; }
        }
        /// <summary>
        /// 拼版边框
        /// </summary>
        [DataMember]
        public string BBox { get; set; }

        /// <summary>
        /// 样张线使能
        /// </summary>
        [DataMember]
        public bool EnableProofLine { get; set; }

        [DataMember]
        public bool EnableRename { get; set; }

        private Dictionary<string, object> _extInfos;
        /// <summary>
        /// 拼版的扩展信息
        /// </summary>
        [DataMember]
        public Dictionary<string, object> ExtInfos
        {
            // Created on first read because the data contract serializer does not run
            // constructors. A missing or null value yields a fresh empty dictionary, so readers
            // never get null.
            get
            {
                if (_extInfos == null)
                {
                    _extInfos = new Dictionary<string, object>();
                }
                return _extInfos;
            }
            set
            {
                _extInfos = value;
            }
        }
    }

    /// <summary>
    /// 印面ID
    /// </summary>
    public class SurfaceID : IComparable<SurfaceID>
    {
        /// <summary>
        /// 印单ID
        /// </summary>
        public int NodeID { get; set; }

        /// <summary>
        /// 印象任务ID
        /// </summary>
        public int JobNodeID { get; set; }

        /// <summary>
        /// 印单编号
        /// </summary>
        public int SigNo { get; set; }

        /// <summary>
        /// 印面编号
        /// </summary>
        public int SheetNo { get; set; }

        /// <summary>
        /// 是否反面
        /// </summary>
        public bool IsBack { get; set; }

        /// <summary>
        /// Composer名称, 发布
        /// </summary>
        public string ComposerName { get; set; }

        public string Side
        {
            get { return IsBack ? "Back" : "Front"; }
        }

        public int CalcID()
        {
            // Packs the signature into bits 20 and up, the sheet into bits 1 to 19 and the side
            // into bit 0. For example, signature 2, sheet 3, back gives 2097152 + 6 + 1 = 2097159.
            // Values stay distinct only while SheetNo is below 2^19.
            int iback = Convert.ToInt32(IsBack);
            return (SigNo << 20) + (SheetNo << 1) + iback;
        }

        public override int GetHashCode()
        {
            return NodeID ^ CalcID();
        }

        #region IComparable<SurfaceID> 成员

        public int CompareTo(SurfaceID other)
        {
            // Orders by node first, then by the packed signature, sheet and side, then by composer
            // name; JobNodeID takes no part. A null ComposerName here throws once the first two
            // keys tie.
            int dif = NodeID - other.NodeID;
            if (dif == 0)
                dif = CalcID() - other.CalcID();
            if (dif == 0)
                dif = ComposerName.CompareTo(other.ComposerName);
            return dif;
        }

        #endregion

        /// <summary>
        /// 构建文件名
        /// </summary>
        /// <returns></returns>
        public string BuildName()
        {
            return Surface.BuildName(ComposerName, NodeID, JobNodeID, SigNo, SheetNo, IsBack);
        }

        /// <summary>
        /// 构建预览图名
        /// </summary>
        /// <returns></returns>
        public string PrevImgName()
        {
            // A null ComposerName throws here. An empty one drops the name segment, so job 12,
            // signature 1, sheet 2, front gives 12_Signature1_Sheet2_Front_Pre.jpg.
            if (ComposerName.Length > 0)
                return String.Format("{0}_Signature{1}_Sheet{2}_{3}_{4}_Pre.jpg", JobNodeID, SigNo, SheetNo, Side, ComposerName);
            else
                return String.Format("{0}_Signature{1}_Sheet{2}_{3}_Pre.jpg", JobNodeID, SigNo, SheetNo, Side);
        }
    }

    /// <summary>
    /// 按Job分组
    /// </summary>
    public class SurfaceGroupBySig : System.Collections.Generic.EqualityComparer<SurfaceID>
    {
        public override bool Equals(SurfaceID x, SurfaceID y)
        {
            // SheetNo and IsBack are ignored, so every sheet and side of one signature compares
            // equal.
            return x.ComposerName == y.ComposerName && x.NodeID == y.NodeID && x.JobNodeID == y.JobNodeID && x.SigNo == y.SigNo;
        }

        public override int GetHashCode(SurfaceID obj)
        {
            // Hashes only fields that Equals compares, so equal IDs share a hash; ComposerName
            // must not be null.
            return obj.NodeID ^ obj.SigNo ^ obj.ComposerName.GetHashCode();
        }

        public static readonly SurfaceGroupBySig Value = new SurfaceGroupBySig();
    }
}
