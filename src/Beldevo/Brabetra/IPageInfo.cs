/*
 * Declares contracts for configuration, a dongle rights check, page info and page encryption, plus
 * the display-name kinds for dot files. IPageInfo is the contract PageInfoClass implements: open a
 * PDF, choose a page, then query its size, boxes, separations and spot colours.
 */
using System.Collections.Generic;

namespace Beldevo.Brabetra
{
    public interface IConfigSet
    {
        bool HasName(string name);
        /// <summary>
        /// The typed getters take the name together with a default value.
        /// </summary>
        int GetInt32(string name, int defval);
        string GetString(string name, string defval);
    }
    public interface IDongleService
    {
        int CheckSysRight(byte byteType, byte byteJTPCount, out byte byteLevel);
    }
    public interface IPageInfo
    {
        void OpenPDF(string lpszPDFPath);
        void ClosePDF();

        int GetPageSizeInBytes();

        int GetPageCount();

        /// <summary>
        /// Selects the page that the per-page getters read.
        /// </summary>
        void SetCurPage(int nPageNo);

        void GetPageCropBBox(out float x0, out float y0, out float x1, out float y1);

        void GetPageMediaSize(out float fMediaWidth, out float fMediaHeight);

        bool GetPageIsPreSep();

        string GetPageColorantOrder();

        int GetPageSpotCount();

        /// <summary>
        /// Colour components are reported as floats; PageInfoClass scales them to the range 0 to 1.
        /// </summary>
        void GetPageSpotInfo(int nIndex, out string bstrSpotName, out float fC, out float fM, out float fY, out float fK);

        IEnumerable<string> SepColors();

        Dictionary<string, byte[]> SpotColors();
    }

    public interface IPageEncryptInfo
    {
        void CheckPermission(out int bPermission);

        void encrypt_ELECROC(out int bEncryptElecroc);

        void IsEncrypt(out int bIsEncrypt);

        void NeedPassword(out int bNeedPassword);

        void RegElecroc_RC4();

        void RegStdDecrypter(string OwnerPwd, string UserPwd);
    }

    public enum DisplayNameType
    {
        WithoutPageNum,
        WithPageNum,
        /// <summary>
        /// These are aliases: DisplayNameTypeRegular equals WithoutPageNum (0) and
        /// DisplayNameTypePageNumber equals WithPageNum (1), so either name compares equal.
        /// </summary>
        DisplayNameTypeRegular = WithoutPageNum,
        DisplayNameTypePageNumber = WithPageNum,
    }

    /// <summary>
    /// A display name together with its kind and a page number.
    /// </summary>
    public struct DotDisplayName
    {
        public DisplayNameType nDisplayNameType;
        public string strDisplayName;
        public int nPageNo;
    }
}
