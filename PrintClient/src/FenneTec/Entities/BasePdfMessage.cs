/*
 * Shared base holding the Keyword, Version and FilePath string fields, which BgAttach, BgOriginal
 * and QrCode inherit unchanged.
 */
using System.Xml.Serialization;

namespace FenneTec.Entities
{
    public class BasePdfMessage
    {
        /// <summary>
        /// 该次请求的关键信息，如果请求方源数据中有关键字，在parsepdf中原样返回
        /// </summary>
        public string Keyword;
        /// <summary>
        /// 版本信息,
        /// </summary>
        public string Version;
        public string FilePath;
    }
}
