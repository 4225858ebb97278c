/*
 * Static helpers for mark data. They merge bounding boxes, turn text into a PDF name body,
 * recognise the four process separations, and pack or unpack mark components with the GlobalData
 * separators.
 */
using System;
using System.Text;
using System.Linq;

namespace Beldevo.PDFMark
{
    public static class GlobalFunction
    {
        public static void ComBineBox(float[] boxSrc, float[] boxDes)
        {
            // Grows boxDes to enclose boxSrc, both given as left, lower, right, upper. Merging src
            // [0, 0, 100, 50] into des [10, -5, 80, 60] leaves des [0, -5, 100, 60].
            boxDes[0] = boxSrc[0] < boxDes[0] ? boxSrc[0] : boxDes[0];
            boxDes[1] = boxSrc[1] < boxDes[1] ? boxSrc[1] : boxDes[1];
            boxDes[2] = boxSrc[2] > boxDes[2] ? boxSrc[2] : boxDes[2];
            boxDes[3] = boxSrc[3] > boxDes[3] ? boxSrc[3] : boxDes[3];
        }

        public static string MakePDFNameObjectValid(string name)
        {
            // A literal # is escaped first so it cannot be confused with the #XX escapes added
            // below.
            name = name.Replace("#", "#23");


            // Bytes from the system default encoding outside 0x21 to 0x7E become #XX in hex, and
            // the replacements below then escape the delimiters. For example, A B( becomes A#20B(
            // and then A#20B#28.
            var enuNew = from o in Encoding.Default.GetBytes(name)
                         select (0x21 <= o && o <= 0x7E) ? new string((char)o, 1) : string.Format("#{0:X2}", o);
            name = string.Concat(enuNew.ToArray());


            name = name.Replace("\x0A", "#0A");
            name = name.Replace("\x0D", "#0D");
            name = name.Replace("\x09", "#09");
            name = name.Replace("\x0C", "#0C");
            name = name.Replace("\x20", "#20");
            name = name.Replace("\x28", "#28");
            name = name.Replace("\x29", "#29");
            name = name.Replace("\x3C", "#3C");
            name = name.Replace("\x3E", "#3E");
            name = name.Replace("\x5B", "#5B");
            name = name.Replace("\x5D", "#5D");
            name = name.Replace("\x7B", "#7B");
            name = name.Replace("\x7D", "#7D");
            name = name.Replace("\x2f", "#2f");
            name = name.Replace("\x25", "#25");
            return name;
        }

        public static bool IsCMYKSep(string sep)
        {
            // Matching is exact and case-sensitive, so cyan or C is not treated as a process
            // separation.
            if (sep == "Cyan"
                    || sep == "Magenta"
                    || sep == "Yellow"
                    || sep == "Black")
                return true;
            return false;
        }

        public static string FormatMarkComponent(string[] component)
        {
            return string.Join(GlobalData.ComponentSeparator, component);
        }
        public static string[] UnFormatMarkComponent(string components)
        {
            // Empty entries are removed, so an empty string or doubled separators produce no blank
            // components.
            return components.Split(new string[] { GlobalData.ComponentSeparator }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// splite a single component
        /// </summary>
        /// <param name="component"></param>
        /// <returns></returns>
        public static string[] SplitOneComponent(string component)
        {
            return component.Split(new string[] { GlobalData.SeparatorInComponent }, StringSplitOptions.RemoveEmptyEntries);
        }

    }
}
