namespace Beldevo.Brabetra
{
    /// <summary>
    /// 加密狗(DongleInfoCom)的公共常量
    /// </summary>
    public static class DongleCommonEnum
    {
        /// <summary>加密狗操作的结果码</summary>
        public enum DongleErrorCode
        {
            DE_SUCCESS = 0,
        }
    }
}
