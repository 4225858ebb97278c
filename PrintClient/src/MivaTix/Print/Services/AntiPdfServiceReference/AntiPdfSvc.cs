using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;

namespace MivaTix.Print.Services.AntiPdfServiceReference
{
    /// <summary>
    /// SOAP proxy of the anti-counterfeit PDF service (web reference AntiPdfServiceReference):
    /// printer whitelist, e-stamps, print numbers and the per-print fee
    /// </summary>
    [WebServiceBinding(Name = "AntiPdfSvcSoap", Namespace = Ns)]
    [DesignerCategory("code")]
    public class AntiPdfSvc : SoapHttpClientProtocol
    {
        private const string Ns = "http://tempuri.org/";

        [SoapDocumentMethod(Ns + "PrinterCheckValue", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string PrinterCheckValue(string printerDriverName)
        {
            return (string)Invoke("PrinterCheckValue", new object[] { printerDriverName })[0];
        }

        [SoapDocumentMethod(Ns + "SetECOStamp", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void SetECOStamp(string ccpitCode, string compCode, int zfDocId, int eCOOwn, string printUser, string stamp)
        {
            Invoke("SetECOStamp", new object[] { ccpitCode, compCode, zfDocId, eCOOwn, printUser, stamp });
        }

        [SoapDocumentMethod(Ns + "SetCCOIC_Stamp", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void SetCCOIC_Stamp(string ccpitCode, string compCode, int zfDocId, int eCOOwn, string printUser, string stamp)
        {
            Invoke("SetCCOIC_Stamp", new object[] { ccpitCode, compCode, zfDocId, eCOOwn, printUser, stamp });
        }

        [SoapDocumentMethod(Ns + "GetPrintNo_FX", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string GetPrintNo_FX(string ccpitCode, string compCode, int zfDocId)
        {
            return (string)Invoke("GetPrintNo_FX", new object[] { ccpitCode, compCode, zfDocId })[0];
        }

        [SoapDocumentMethod(Ns + "GetPrintNo_FX_Preview", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string GetPrintNo_FX_Preview(string ccpitCode, string compCode, int zfDocId)
        {
            return (string)Invoke("GetPrintNo_FX_Preview", new object[] { ccpitCode, compCode, zfDocId })[0];
        }

        [SoapDocumentMethod(Ns + "CompletePrintFX", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string CompletePrintFX(string ccpitCode, string compCode, int zfDocId, string printUser, bool isReisRevoke, int perCount)
        {
            return (string)Invoke("CompletePrintFX", new object[] { ccpitCode, compCode, zfDocId, printUser, isReisRevoke, perCount })[0];
        }
    }
}
