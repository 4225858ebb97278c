/*
 * Holds the Priority ordering constants and a generic parameter model for a processing step.
 * BaseParam stores the operation, source, divided index and timeout, and reads the node, JTP ID
 * and job name from Oper. Subclasses supply ParseParam, Dest and the name properties. BasePDFParam
 * resolves the source and destination names from PDFFile.
 */
using Beldevo.Workflow.Document;
using Beldevo.Brabetra.JTP.SimpleJTP.JDF;

namespace Beldevo.Brabetra.JTP.SimpleJTP
{
    /// <summary><para>[en]Collection of Filter order</para>
    /// <para>[zh-cn]Filter队列排序集合</para></summary>
    public class Priority
    {
        /// <summary>
        /// Three values: JDF -10, DivRunlist 0, Process 20.
        /// </summary>
        public const int JDF = -10;
        public const int DivRunlist = 0;
        public const int Process = 20;
    }


    public interface IParam<T>
    {
        OperItem Oper { get; set; }
        T Source { get; set; }
        int DividedIndex { get; set; }

        float TimeOut { get; set; }

        string NodeID { get; }

        uint JtpID { get; }

        string JobName { get; }

        T Destination { get; }

        string SourcePathName { get; }

        string SourceFileName { get; }

        string DestPathName { get; }

        string DestFileName { get; }

        void ParseParam();

        T Dest();
    }

    public abstract class BaseParam<T> : IParam<T>
    {
        private OperItem _oper;
        private T _src;
        private T _dst;
        private int _divIdx;
        private float _timeOut;
        
        public OperItem Oper
        {
            get { return _oper; }
            set { _oper = value; }
        }

        public T Source
        {
            get { return _src; }
            set { _src = value; }
        }

        public int DividedIndex
        {
            get { return _divIdx; }
            set { _divIdx = value; }
        }

        public float TimeOut
        {
            get { return _timeOut; }
            set { _timeOut = value; }
        }

        public string NodeID
        {
            get
            {
                // NodeID, JtpID and JobName all read through Oper with no check, so Oper must be
                // set before any of them is read.
                return Oper.NodeID.ToString();
            }
        }

        public uint JtpID
        {
            get { return Oper.JtpID; }
        }

        public string JobName
        {
            get { return Oper.JobName; }
        }


        public T Destination
        {
            get
            {
                // On the first read, Destination calls Dest and caches the result. A null result
                // is not kept, so Dest runs again on the next read.
                if (_dst == null)
                    _dst = Dest();

                return _dst;
            }
        }


        abstract public T Dest();

        public abstract void ParseParam();

        public abstract string SourcePathName { get; }

        public abstract string SourceFileName { get; }

        public abstract string DestPathName { get; }

        public abstract string DestFileName { get; }

        protected BaseParam() { }
    }

    public abstract class BasePDFParam : BaseParam<PDFFile>, IPDFParam
    {
        public override string SourcePathName
        {
            // Source must be set before either source name is read.
            get { return Source.PathName; }
        }

        public override string SourceFileName
        {
            get { return Source.FileName; }
        }

        public override string DestPathName
        {
            // Reading a destination name goes through Destination, so the first read is what
            // triggers Dest.
            get { return Destination.PathName; }
        }

        public override string DestFileName
        {
            get { return Destination.FileName; }
        }

        protected BasePDFParam() { }
    }
}
