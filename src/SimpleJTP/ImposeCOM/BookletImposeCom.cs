/*
 * Wraps a booklet imposition engine in a COM-visible dual-interface class, passing each call
 * through to one BookletImpose instance and returning its result unchanged.
 */
using System.Runtime.InteropServices;
using System.Resources;

namespace SimpleJTP.ImposeCOM
{
    [GuidAttribute("BF72426F-44F7-4BCA-9FC9-61962BC31CCC")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [AutomationProxy(true)]
    public class BookletImposeCom : IBookletImpose
    {
        /// <summary>
        /// Set only by Initial, which replaces any earlier instance; until then it is null, so
        /// calling Process first throws a NullReferenceException.
        /// </summary>
        private Beldevo.Brabetra.JTP.SimpleJTP.Impose.BookletImpose impose;
        #region IBookletImpose 成员

        public bool Initial(string machineName)
        {
            impose = new Beldevo.Brabetra.JTP.SimpleJTP.Impose.BookletImpose();
            return impose.Initial(machineName);
        }

        public int Process(string jdfPath, string jobPath, string templatePath, int jobID, int nodeID, int nodeRowID, float paperWidth, float paperHeight)
        {

            return impose.Run(jdfPath, jobPath, templatePath, jobID, nodeID, nodeRowID, paperWidth, paperHeight);
        }

        #endregion
    }
}
