using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;

namespace MivaTix.Print.Services.net.veldafen.fxeco.qa_ws
{
    /// <summary>
    /// SOAP proxy of the anti-counterfeit PDF service (web reference net.veldafen.fxeco.qa_ws):
    /// the print authorisation that hands out the encrypted component list of a bill
    /// </summary>
    [WebServiceBinding(Name = "AntiPdfSvcSoap", Namespace = Ns)]
    [DesignerCategory("code")]
    public class AntiPdfSvc : SoapHttpClientProtocol
    {
        private const string Ns = "http://tempuri.org/";

        [SoapDocumentMethod(Ns + "DoAnti", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string DoAnti(string ccpitCode, string compCode, int zformId, int eCOOwn, string printUser, string printerModel)
        {
            return (string)Invoke("DoAnti", new object[] { ccpitCode, compCode, zformId, eCOOwn, printUser, printerModel })[0];
        }

        [SoapDocumentMethod(Ns + "DoAntiCopy", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string DoAntiCopy(string ccpitCode, string compCode, int zformId, int eCOOwn, string printUser, string printerModel)
        {
            return (string)Invoke("DoAntiCopy", new object[] { ccpitCode, compCode, zformId, eCOOwn, printUser, printerModel })[0];
        }

        [SoapDocumentMethod(Ns + "DoAntiNoCopy", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string DoAntiNoCopy(string ccpitCode, string compCode, int zformId, int eCOOwn, string printUser, string printerModel)
        {
            return (string)Invoke("DoAntiNoCopy", new object[] { ccpitCode, compCode, zformId, eCOOwn, printUser, printerModel })[0];
        }
    }
}
