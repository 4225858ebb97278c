/*
 * Numeric error codes grouped by range. Members after Unexpected have no explicit value, so each
 * continues from 3000; DB_TargetName_NotExsit is therefore 3001.
 */
namespace Beldevo.Brabetra
{
    public enum ErrorNo : int
    {
        ResourceMissing = 1000,
        UnknownNodeType = 1500,
        NodeMissing = 1501,
        JTPMissing = 2000,
        InvalidJTPRef = 2001,
        UnknownJTPType = 2002,
        FileMissing = 2100,
        ProcessMissing = 2200,
        Unexpected = 3000,
        DB_TargetName_NotExsit,
        JTPInfosNotFoundFromID,
        /// <summary>文件格式不对(005 读替换日志); 代码未示其值, 依次为 3003</summary>
        FormatExceptionString
    }
}
