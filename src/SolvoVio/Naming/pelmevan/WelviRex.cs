/*
 * Splits a name into layout fields stored in dict: it drops the last four characters, reads
 * fixed-width fields backwards from the end, and keeps the remaining prefix as the newspaper.
 */
using System;
using System.Runtime.InteropServices;

namespace SolvoVio.Naming.pelmevan
{
    [Guid("74C60F15-684C-44a9-AD02-BB090D17B7E5")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    /// <summary>
    /// 标题 : 版面,命名规则解析
    /// 创建时间: 2009-03-22
    /// </summary>
    public class WelviRex : NamingRuleBase
    {
        public override void Parse(string data)
        {
            // Null input, or input of four characters or fewer, leaves dict untouched.
            if (data!=null&&(data.Length > 4))
            {
                string header = data.Substring(0, data.Length - 4);
                int index = header.Length ;
                // At least twelve header characters keep the newspaper prefix non-empty; shorter
                // headers are ignored.
                if (index > 11)
                {
                    
                    // For a 14-character header: Page is 12–13, Section 11, Day 9–10, Month 7–8,
                    // Year 3–6, Newspaper 0–2.
                    dict["Page"] = header.Substring(index - 2, 2);
                    dict["Section"] = header.Substring(index - 3, 1);
                    dict["Day"] = header.Substring(index - 5, 2);
                    dict["Month"] = header.Substring(index -7, 2);
                    dict["Year"] = header.Substring(index - 11, 4);
                    dict["Newspaper"] = header.Substring(0, index - 11);
                }
            }
        }
    }
}
