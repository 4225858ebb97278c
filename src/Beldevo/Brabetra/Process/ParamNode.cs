/*
 * Reads the DoubleBurnParams settings for a node from XML. The constructor finds the
 * DoubleBurnParams element under ResourcePool and keeps its FlowRule and ManualRule children. Each
 * property reads one attribute from them when it is called, so nothing is cached.
 */
using System.Xml;


namespace Beldevo.Brabetra.Process
{
    internal class DBParam
    {
        protected XmlElement _flowNode, _manualNode;

        internal DBParam(XmlElement root)
        {
            // If this path is absent, SelectSingleNode returns null and the following line throws
            // NullReferenceException.
            var proc = root.SelectSingleNode("ResourcePool/DoubleBurnParams");
            _flowNode = (XmlElement)proc.SelectSingleNode("FlowRule");
            _manualNode = (XmlElement)proc.SelectSingleNode("ManualRule");
        }


        internal enum ManualMode
        {
            MergeInPairs,
            MergeFirstWithOthers,
            MergeALL,
            UseAutoRule
        }

        internal enum PostfixStatus
        {
            Reserve,
            Remove,
            Append,
        }

        internal string ContentPostfix
        {
            get { return _flowNode.GetAttribute("ContentMark"); }
        }
        internal string AdPostfix
        {
            get
            {
                return _flowNode.GetAttribute("AdMark");
            }
        }
        internal bool S2M_MergeAllPages
        {
            // Any value other than exactly FIRST_PAGE counts as merging all pages, including a
            // missing attribute, for which GetAttribute gives an empty string.
            get { return _flowNode.GetAttribute("SMRule") != "FIRST_PAGE"; }
        }
        internal bool M2M_MergeMatchedPages
        {
            get { return _flowNode.GetAttribute("MMRule") != "FIRST_PAGE"; }
        }

        internal bool PassNotMatchedFiles
        {
            // The value is matched against true without regard to case, and a missing attribute
            // yields false.
            get { return string.Compare(_flowNode.GetAttribute("bNofixedPassNext"), "true", true) == 0; }
        }

        internal ManualMode ManualProcessMode
        {
            get
            {
                // Values are matched case-sensitively, and an unknown or missing value throws
                // NotSupportedException instead of falling back to a default.
                switch (_manualNode.GetAttribute("ManualSubmitMode"))
                {
                    case "DefaultManualSubmit":
                        return ManualMode.MergeInPairs;
                    case "FirstCombinateOthers":
                        return ManualMode.MergeFirstWithOthers;
                    case "CombinateAll":
                        return ManualMode.MergeALL;
                    case "UseAutoRule":
                        return ManualMode.UseAutoRule;
                }
                throw new System.NotSupportedException();
            }
        }

        internal PostfixStatus PostfixMode
        {
            get
            {
                // The attribute carries the numeric codes 0, 1 and 2, and any other value throws.
                switch (_flowNode.GetAttribute("OutputReserverPostfix"))
                {
                    case "0":
                        return PostfixStatus.Reserve;
                    case "1":
                        return PostfixStatus.Remove;
                    case "2":
                        return PostfixStatus.Append;
                }
                throw new System.NotSupportedException();
            }
        }

        internal string PostfixApended
        {
            get
            {
                // PostfixMode is read first, so an unrecognized code throws here as well; for
                // Reserve and Remove the result is empty.
                if (PostfixMode == PostfixStatus.Append)
                {
                    return _flowNode.GetAttribute("strFixedAddPostfix");
                }

                return string.Empty;
            }
        }
    }
}
