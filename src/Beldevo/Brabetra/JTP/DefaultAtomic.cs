/*
 * Wires up how JTP objects are produced. One extension registers a per-type-ID JTPHub source in
 * the shared factory under IKeyedPackager<int, JTPHub>. That source resolves each key through
 * whatever ConfigJTP the factory holds at lookup time. The other extension adds a creation filter
 * to the JTP set up by AtomicJTP.BuildJTP with 0. The filter lets the rest of the Create chain
 * answer first, then falls back to a built-in table that maps an integer type to a class name,
 * which is instantiated by reflection from this assembly.
 */
using Beldevo.Brabetra;
using Beldevo.Collections;
using System.Linq;

namespace Beldevo.Brabetra.JTP
{
    /// <summary>
    ///  默认轮子环境
    /// </summary>
    [ElecrocExtensionAttribute]
    class DefaultAtomic
    {
        /// <summary>
        /// Registers the hub configuration and a keyed hub source. ConfigJTP must stay registered,
        /// because every hub lookup fetches it from the factory again.
        /// </summary>
        static void ExtMain(IKeyedFactory<System.Type, object> hub)
        {
            //注册配置环境
            hub.Register<AtomicJTP.ConfigJTP>(new AtomicJTP.ConfigJTP((int jtpType) =>
            {
                // The type ID is ignored here, so under this default config every type ID receives
                // a plain new JTPHub.
                return new JTPHub();
            }));
            var nextHubs = new KeyedDelegate<int, JTPHub>
            {
                Next = null,
                FindCall = (hub2, typeID) => (hub3) => {
                    var jtpConfig = hub.Find<AtomicJTP.ConfigJTP>();
                    return jtpConfig(typeID);
                },
                KeysCall = () =>
                {
                    // Enumerable.Range(0, 256) yields keys 0 through 255, so the advertised key
                    // set stops at 255.
                    return Enumerable.Range(0, 256);
                }
            };
            //Jtp环境
            var jtpHubs = new KeyedPackager<int, JTPHub>(
                new KeyedFactoryChain<int, JTPHub>
                {
                    Next = nextHubs
                }
            ).KeyedSingleton();
            // Other extensions resolve per-type hubs through this interface key, so they depend on
            // this registration having run.
            hub.Register<IKeyedPackager<int, JTPHub>>(jtpHubs);
        }
    }

    /// <summary>
    ///  JTP的创建
    /// </summary>
    [ElecrocExtensionAttribute]
    class CreateJTP
    {
        /// <summary>
        /// Adds a Create filter at position 0; the typeID handed to the callback is what
        /// Create(int) later switches on.
        /// </summary>
        static void ExtMain(IKeyedFactory<System.Type, object> hub)
        {
            //添加Jtp对象
            AtomicJTP.BuildJTP(hub, 0, (jtp, typeID) => {
                // The filter receives the next handler and decides whether to pass on its result
                // or supply a default.
                jtp.Services.Wrap<AtomicJTP.Create>(0, (hub2, next) =>
                {
                    //如果next已经创建了，就产生组件，否则创建组件
                    var createCmp = next.Invoke(hub2);    //运行下一个过滤器项目
                    if (createCmp != null)
                    {
                        //下一个过滤器也创建了组件
                        return createCmp;
                    }
                    // Create(typeID) runs only when the returned delegate is invoked, so an
                    // unlisted type ID throws at that moment rather than while the filter runs.
                    var dflCreate = new AtomicJTP.Create(() => Create(typeID));
                    return dflCreate;
                });
            });
        }

        /// <summary>
        /// Instantiates the class named by type from the assembly that holds CreateJTP; any
        /// exception raised on the way is caught and null is returned.
        /// </summary>
        static object Create(string asm, string type)
        {
            object o = null;
            try
            {
                var nmsp = typeof(CreateJTP).Assembly;     //JTP 都在本程序集, 名称为 Beldevo.Brabetra.JTP.*
                // Rewrites the namespace prefix so the table's names match this assembly; for
                // example, "Beldevo.Elecroc.JTP.Norm.NormJTP" becomes
                // "Beldevo.Brabetra.JTP.Norm.NormJTP". Assembly.CreateInstance returns null when
                // no such type exists.
                o = nmsp.CreateInstance(type.Replace("Beldevo.Elecroc.", "Beldevo.Brabetra."));
            }
            catch (System.Exception e)
            {
                string strCrtExp = e.Message;
            }
            return o;
        }

        /// <summary>
        /// Maps a JTP type ID to a class name. A listed ID whose class cannot be created gives
        /// null, while an ID that is not listed throws.
        /// </summary>
        static object Create(int jtpType)
        {
            switch (jtpType)
            {
                case 100:
                    {
                        return Create("NormJTP", "Beldevo.Elecroc.JTP.Norm.NormJTP");
                    }
                case (int)JtpType.TRAP:
                    {
                        return Create("SimpleJTP.Trap", "Beldevo.Elecroc.JTP.SimpleJTP.Trap.TrapJTP");
                    }
                case (int)JtpType.PREFLIGHT:
                    {
                        return Create("SimpleJTP.Preflight", "Beldevo.Elecroc.JTP.SimpleJTP.Preflight.PreflightJTP");
                    }
                case (int)JtpType.PDFEXPORT:
                    {
                        return Create("SimpleJTP.PDFExport", "Beldevo.Elecroc.JTP.SimpleJTP.PDFExport.PDFExportJTP");
                    }
                case (int)JtpType.DOTEXPORT:
                    {
                        return Create("SimpleJTP.DotExport", "Beldevo.Elecroc.JTP.SimpleJTP.DotExport.DotExportJTP");
                    }
                case (int)JtpType.PDFTOOLS:
                    {
                        return Create("SimpleJTP.PDFTools", "Beldevo.Elecroc.JTP.SimpleJTP.PDFTools.PDFToolsJTP");

                    }
                case (int)JtpType.MergePDF:
                    {
                        return Create("SimpleJTP.MergePdf", "Beldevo.Elecroc.JTP.SimpleJTP.MergePDF.MergePdfJTP");
                        
                    }
                case (int)JtpType.PDF2EPS:
                    {
                        return Create("SimpleJTP.Pdf2Eps", "Beldevo.Elecroc.JTP.SimpleJTP.Pdf2Eps.Pdf2EpsJTP");

                    }
                case (int)JtpType.DOUBLEBURN:
                    {
                        return Create("SimpleJTP.DoubleBurn", "Beldevo.Elecroc.JTP.SimpleJTP.DoubleBurn.DoubleBurnJTP");

                    }
                // Some cases use bare numbers instead of JtpType members; each must still differ
                // from every JtpType value used in another case, or the switch will not compile.
                case 163:
                    {
                        return Create("PepScreenJTP", "Beldevo.Elecroc.JTP.Screen.PepScreenJTP");
                    }
                case 162:
                    {
                        return Create("ScreenJTP", "Beldevo.Elecroc.JTP.Screen.ScreenJTP");
                    }
                case (int) JtpType.VERIFYGEN:
                {
                    return Create("DotVerify", "Beldevo.Elecroc.JTP.DotVerify.VerifyGenJTP");     //dot分离判断生成的文件  
                }
                case (int) JtpType.DOTVERIFY:
                {
                    return Create("DotVerify", "Beldevo.Elecroc.JTP.DotVerify.DotVerifyJTP");     //dot分离判断
                }
                case (int)JtpType.GENCIP:
                {
                    return Create("SimpleJTP.GenCIPJTP", "Beldevo.Elecroc.JTP.SimpleJTP.GenCIP.GenCIPJTP");    //Dot分离CIP数据生成
                }
                case (int)JtpType.GENINK:
                {
                    return Create("SimpleJTP.GenCIPJTP", "Beldevo.Elecroc.JTP.SimpleJTP.GenCIP.GenInkJTP");    //Dot分离Ink数据生成
                }
                case (int)JtpType.PDFDECRYPT:
                    {
                        return Create("SimpleJTP.Decrypter", "Beldevo.Elecroc.JTP.SimpleJTP.Decrypter.PDFDecryptJTP");
                    }
                case (int)JtpType.PDFMODIFY:
                    {
                        return Create("SimpleJTP.PDFModify", "Beldevo.Elecroc.JTP.SimpleJTP.PDFModify.PDFModifyJTP");
                    }
                case (int)JtpType.PDFCOLOR:
                    {
                        return Create("SimpleJTP.PDFColorJTP", "Beldevo.Elecroc.JTP.SimpleJTP.PDFColor.PDFColorJTP");
                    }
                case (int)JtpType.PDFINK:
                    {
                        return Create("SimpleJTP.PDFInkJTP", "Beldevo.Elecroc.JTP.SimpleJTP.PDFInk.PDFInkJTP");
                    }
                case (int)JtpType.PDFXMLIJP:
                    {
                        return Create("ProofIJP", "Beldevo.Elecroc.JTP.Proof.RIPProof");   //RIP芯片
                    }
                case (int)JtpType.PDFXMLIJP_RDT:
                    {
                        return Create("ProofIJP", "Beldevo.Elecroc.JTP.Proof.RDTProof");   //RDT后台
                    }
                case (int)JtpType.IMPOSE:
                    {
                        return Create("SimpleJTP.Impose", "Beldevo.Elecroc.JTP.SimpleJTP.Impose.ImposeJTP");
                    }
                case (int)JtpType.SAVEINK:
                {
                    return Create("SimpleJTP.InkSaveReport", "Beldevo.Elecroc.JTP.SimpleJTP.InkSaveReport.InkSaveJTP");
                }
                case (int)JtpType.LOW_RESOLUTION_PDF:
                {
                    return Create("SimpleJTP.LowResolutionPDF", "Beldevo.Elecroc.JTP.SimpleJTP.PDFImageManage.PDFImageManageJTP");
                }
                case 241:
                    {
                        return Create("ProofIJP", "Beldevo.Elecroc.JTP.Print.GrayPrint");
                    }
                case 242:
                    {
                        return Create("ProofIJP", "Beldevo.Elecroc.JTP.Print.ColorPrint");
                    }
                default:
                    {
                        // Unlisted IDs raise a COMException, which reaches whoever invokes the
                        // Create delegate built in ExtMain.
                        throw new System.Runtime.InteropServices.COMException();
                    }
            }
        }
    }
}
