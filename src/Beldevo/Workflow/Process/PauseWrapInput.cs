/*
 * Enqueues a work item whose origin is a document adapter, and gives it the document's name when
 * it has no caption.
 */
using System;
using Beldevo.Ghost;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;

namespace Beldevo.Workflow.Process
{
    /// <summary>
    /// Input wrapper for pause function
    /// </summary>
    [Serializable]
    class PauseWrapInput : IWrapInput
    {

        #region IWrapInput 成员
        public bool Acceptable(Type inputType)
        {
            // Always declines by input type.
            return false;
        }

        public bool Wrap(object input, IEnqueue call)
        {
            var work = (IWorkItem)input;
            // Both casts throw InvalidCastException when the input or its origin has another type.
            var doc = (IDocAdapter)work.Origin;
            if (work.Caption == null) work.Caption = doc.DocumentName;
            call.Enqueue(work);
            return true;
        }
        #endregion

    }
}
