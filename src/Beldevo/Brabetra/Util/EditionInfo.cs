/*
 * Fixes the product edition at compile time and derives flags from its suffix; with
 * CURRENT_EDITION set to "4.6_en", IsEnglishEdition is true and IsNewsEdition is false.
 */
using System;

namespace Beldevo.Brabetra.Util
{
	/// <summary>
	/// EditionInfo 的摘要说明。
	/// </summary>
	public class EditionInfo
    {
        public const string NEWS41_EDITION = "4.1_news";
        public const string COM41_EDITION = "4.1_com";
        public const string EN41_EDITION = "4.1_en";
        public const string COM45_EDITION = "4.5_com";
        public const string COM46_EN = "4.6_en";

        private const string CURRENT_EDITION = COM46_EN;

        public static string CurrentEdition
        {
            get
            { return CURRENT_EDITION; }
        }

        /// <summary>
        /// 当前版本是否为报业版本
        /// </summary>
        public static bool IsNewsEdition
        {
            get
            {
                return  CURRENT_EDITION.EndsWith("_news");
            }
        }

        public static bool IsEnglishEdition
        {
            get
            {
                return CURRENT_EDITION.EndsWith("_en");
            }
        }

        /// <summary>
        /// Private so the class only serves its constants and static properties.
        /// </summary>
        private EditionInfo()
        {
        }
	}
}
