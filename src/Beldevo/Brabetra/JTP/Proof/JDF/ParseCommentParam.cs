/*
 * Builds a CommentParam from a proof JDF XML document. It takes the comment flags and attached
 * info from the first Proof2_Comment element and the tone curve and color correction names from
 * the first Proof2_ColorSetting element. Both elements must exist; a missing one yields null and
 * the attribute read throws. Comment printing is also switched off by the root's IsProofing
 * attribute.
 */
using Beldevo.Brabetra.JTP.Proof.Print;
using System.Xml;
using Beldevo.Brabetra.JTP.Screen;

namespace Beldevo.Brabetra.JTP.Proof.JDF
{
    public static class ParseCommentParam
    {
        public static CommentParam GetCommentParam(XmlDocument doc)
        {
            // The fields are assigned without construction, so CommentParam is a value type and
            // every field must be set below before it can be returned.
            CommentParam param;

            XmlElement rootElement = doc.DocumentElement;
            XmlElement commentNode = rootElement.SelectSingleNode(".//Proof2_Comment") as XmlElement;
            param.strPrintAttachedInfo = commentNode.GetAttribute("FZ_PrintAttachedInfo");
            param.bPrintColorSolution = ParseBool(commentNode.GetAttribute("FZ_PrintColorSolution"));
            param.bPrintJobName = ParseBool(commentNode.GetAttribute("FZ_PrintJobName"));
            param.bPrintStartTime = ParseBool(commentNode.GetAttribute("FZ_PrintStartTime"));
            param.bPrintTuneCurve = ParseBool(commentNode.GetAttribute("FZ_PrintTuneCurve"));
            //针对拼大版出血拉框那里该参数为1，表明不是打印合格证的
            bool bIsProofing = (rootElement.GetAttribute("IsProofing") != null) ? rootElement.JDFBool("IsProofing") : false;  //如果IsProofing属性没有配置，那么默认就表示用户做的就是合格证。
            // When IsProofing is true, FZ_PrintComment is ignored and comment printing is off.
            param.bPrintComment = bIsProofing ? false : ParseBool(commentNode.GetAttribute("FZ_PrintComment"));

            XmlElement colorNode = rootElement.SelectSingleNode(".//Proof2_ColorSetting") as XmlElement;
            param.strColorToneCurve = colorNode.GetAttribute("FZ_ColorToneCurve");
            param.strColorCorrection = colorNode.GetAttribute("FZ_ColorCorrection");
            return param;
        }

        /// <summary>
        /// Case-insensitive match on "true"; every other value, including an empty or null string,
        /// gives false.
        /// </summary>
        public static bool ParseBool(string strBool)
        {
            if(string.Compare(strBool, "true",true) == 0)
                return true;
            else
                return false;
        }

    }
}
