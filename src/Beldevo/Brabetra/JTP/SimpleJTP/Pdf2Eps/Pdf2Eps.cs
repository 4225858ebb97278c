/*
 * Holds three parts of the PDF-to-EPS processor. PIProcInitial is a plugin that, when the host
 * starts, chains a filter that stores a new PDFProc in the context under ISimpleProc, so the
 * simple host runs PDFProc for each item. Resource is a strongly typed accessor for this
 * assembly's localized strings. Pdf2EpsJTP activates the processing slave, installs the failsafe,
 * entry, divided-PDF, initial, message, work-item and parameter plugins, and adds the input
 * wrapper filters. It then runs each operation with the localized running, name and
 * parameter-error messages.
 */
using System;
using System.Text;
using Beldevo.Workflow.Process;
using Beldevo.Brabetra;
using Beldevo.Brabetra.JTP.SimpleJTP.Pdf2Eps;

namespace Beldevo.Brabetra.JTP.SimpleJTP.Pdf2Eps
{
    [Serializable]
    public class PIProcInitial : IPlugin, IPluginInit
    {
        public void Initiate(IProcessHost host)
        {
            host.Starting += new EventHandler((o, a) =>
            {
                FilterChain.Chain(host.Filters(), new InitialFilter());
            });
        }

        public void Shutdown(IProcessHost host)
        {
        }

        public void Install(IPlugSite site)
        {
            site.RegisterActSink(this);
        }

        public void Uninstall(IPlugSite site)
        {
        }

        class InitialFilter : InitFilter
        {
            public override void Init(IWorkItem item, ContextDict ctx)
            {
                // Keyed by the ISimpleProc type, so this is the processor the host later resolves
                // for the item.
                ctx[typeof(ISimpleProc)] = new PDFProc();
                base.Init(item, ctx);
            }
        }
    }
}

namespace Beldevo.Brabetra.JTP.SimpleJTP.Pdf2Eps
{
    using System.Resources;

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resource
    {
        /// <summary>
        /// Created on the first read of ResourceManager and cached for every later lookup.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// While this is null, GetString uses the current UI culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resource()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    // The base name must match the embedded resource's full name, or lookups fail
                    // at run time.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Beldevo.Brabetra.JTP.SimpleJTP.Pdf2Eps.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        /// Each string property looks up the key of the same name in the current Culture; GetString
        /// returns null when the key is absent.
        /// </summary>
        internal static string IDS_CONVERT_SUCCESS
        {
            get
            {
                return ResourceManager.GetString("IDS_CONVERT_SUCCESS", resourceCulture);
            }
        }

        internal static string IDS_ERROR
        {
            get
            {
                return ResourceManager.GetString("IDS_ERROR", resourceCulture);
            }
        }

        internal static string IDS_FAIL
        {
            get
            {
                return ResourceManager.GetString("IDS_FAIL", resourceCulture);
            }
        }

        internal static string IDS_NOPATH
        {
            get
            {
                return ResourceManager.GetString("IDS_NOPATH", resourceCulture);
            }
        }

        internal static string IDS_SUCCESS
        {
            get
            {
                return ResourceManager.GetString("IDS_SUCCESS", resourceCulture);
            }
        }

        internal static string JPG_NoExist
        {
            get
            {
                return ResourceManager.GetString("JPG_NoExist", resourceCulture);
            }
        }

        internal static string PageNo_Error
        {
            get
            {
                return ResourceManager.GetString("PageNo_Error", resourceCulture);
            }
        }

        internal static string Param_Error
        {
            get
            {
                return ResourceManager.GetString("Param_Error", resourceCulture);
            }
        }

        internal static string PepError
        {
            get
            {
                return ResourceManager.GetString("PepError", resourceCulture);
            }
        }

        internal static string ProcessorName
        {
            get
            {
                return ResourceManager.GetString("ProcessorName", resourceCulture);
            }
        }

        internal static string Running_On
        {
            get
            {
                return ResourceManager.GetString("Running_On", resourceCulture);
            }
        }

        internal static string SepPDF
        {
            get
            {
                return ResourceManager.GetString("SepPDF", resourceCulture);
            }
        }
    }
}

namespace Beldevo.Brabetra.JTP.SimpleJTP.Pdf2Eps
{
    /// <summary>
    /// 封装入口类实现细节
    /// </summary>
    class Pdf2EpsJTP : SimpleJTP
    {
        protected override void Init()
        {
            // The slave must be activated before anything is installed on it.
            this.Slave = ProcessingExAct.Activate();
            Processing.ResourceBasedV(Slave);

            Slave.Install(new FailSafe());
            Slave.Install(new ProcessingEntry());

            // PIProcParam's filter casts every work item to IDividedWorkItem, so it relies on
            // items from this divided-PDF plugin.
            Slave.Install(new Beldevo.Brabetra.JTP.SimpleJTP.JDF.PIDividedPDFFile());

            Slave.Install(new PIProcInitial());
            Slave.Install(new PIMsgReporter());
            Slave.Install(new PISimpleprocMsg());
            Slave.Install(new PIWorkItem());
            Slave.Install(new PIProcParam());

            // Both wrappers are attached for the IWrapInputV input type, one to consume items and
            // one to track progress.
            FilterChain.InstallFilter<IWrapInputV, WrapConsumer>(Slave);
            FilterChain.InstallFilter<IWrapInputV, WrapProgress>(Slave);
        }

        protected override void RunOP(IOper iOper)
        {
            // The base run receives the localized running message, processor name and
            // parameter-error text.
            base.RunOP(iOper, Resource.Running_On, Resource.ProcessorName, Resource.Param_Error);
        }
    }
}
