using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;

namespace MivaTix.Print.Services.net.zform.eco.ws
{
    /// <summary>
    /// SOAP proxy of the anti-counterfeit PDF service (web reference net.zform.eco.ws): print settings per chamber
    /// </summary>
    [WebServiceBinding(Name = "AntiPdfSvcSoap", Namespace = Ns)]
    [DesignerCategory("code")]
    public class AntiPdfSvc : SoapHttpClientProtocol
    {
        private const string Ns = "http://tempuri.org/";

        [SoapDocumentMethod(Ns + "getGdiSettings1", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public int getGdiSettings1(string ccpitCode)
        {
            return (int)Invoke("getGdiSettings1", new object[] { ccpitCode })[0];
        }
    }
}
