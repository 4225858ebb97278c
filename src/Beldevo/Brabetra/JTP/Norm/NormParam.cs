/*
 * Carries the settings a Norm step works with, and selects PDF input for that step.
 * WrapInputPDF.Wrap accepts a work item only when three things hold. Its origin is a PdlFile
 * document, and the ticket in the step's NormParam has no positive PC value. The file also either
 * ends in .pdf or has no extension and starts with a PDF header. When all hold, Wrap sets a
 * NormPDF as the item's input and enqueues it.
 */
using System;
using Beldevo.Brabetra;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.Divide;
using Beldevo.Utils;
using Beldevo.Workflow.Process.RIP.Ticket;
using System.IO;

namespace Beldevo.Brabetra.JTP.Norm
{
    /// <summary>
    /// Infomation which could be processed by Norm and the info result
    /// </summary>
    public class NormParam
    {

        public IOper Oper;
        public IChaosAdapter Adapter;
        public string Ticket;
        public NormMeter Meter;

        public event EventHandler<NormOPOver> OnOPOver;
        /// <summary>
        /// Raises OnOPOver with Oper as the sender and an argument holding the current OperNorm.
        /// </summary>
        public void FireOPOver()
        {
            NormOPOver op = new NormOPOver();
            op.OperNorm = OperNorm;
            OnOPOver.Invoke(Oper, op);
        }

        public IJTPEvent JTPEvent;
        public uint m_nDongleID;
        public int m_nVersion;
        public uint jtpID;
        public IOperNorm OperNorm;
    }

    [Serializable]
    class WrapInputPDF : IWrapInput
    {
        #region IWrapInput Members

        public bool Acceptable(Type inputType)
        {
            return false;
        }

        public bool Wrap(object input, IEnqueue call)
        {
            IWorkItem work = input as IWorkItem;
            if (work == null) return false;
            IDocItem doc = work.Origin as IDocItem;
            if (doc == null) return false;
            if (doc.ItemType != typeof(PdlFile)) return false;

            IExecItem

                exec = (IExecItem)work.FindAncestor();
            NormParam param = (NormParam)exec.Step.Parameter;


            INIFileAccessor accessor = new INIFileAccessor(param.Ticket);

            // A positive PC value in section 2 of the ticket makes this wrapper decline, and
            // int.Parse throws when that value is not an integer.
            if (int.Parse(accessor["2", "PC"]) > 0)
                return false;

            PdlFile pdl = doc.ItemData as PdlFile;

            // The extension test ignores case, so .PDF also matches.
            if (pdl.PathName.EndsWith(".pdf", true, null))
            {
                work.Input = new NormPDF(new ChaosBuilder(new UnitedDocBuilder(null)));
                call.Enqueue(work);
                return true;
            }
            else if (pdl.PathName.LastIndexOf('.') == -1)  //无后缀的线下文件，需要判断文件头，
            {
                if (IsPDF(pdl.PathName))
                {
                    work.Input = new NormPDF(new ChaosBuilder(new UnitedDocBuilder(null)));
                    call.Enqueue(work);
                    return true;
                }
            }
            return false;
        }

        unsafe static bool IsPDF(String strPath)
        {
            if (!System.IO.File.Exists(strPath))
            {
                return false;
            }
            using (System.IO.FileStream fs = System.IO.File.OpenRead(strPath))
            {
                // Up to 256 bytes are read and byte 256 is set to zero, so the sbyte* string below
                // always finds a terminator. The string stops at the first zero byte, so a zero
                // before the signature hides it.
                byte[] fileData = new byte[257];
                fs.Read(fileData, 0, 256);
                fileData[256] = 0;
                string header;
                fixed (byte* fPtr = fileData)
                {
                    header = new string((sbyte*)fPtr);
                }
                return header.Contains("%PDF-");

            }
        }



        #endregion
    }
}
