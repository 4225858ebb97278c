using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace MivaTix.Print.Services.ZForm2ServiceReference
{
    /// <summary>
    /// SOAP proxy of the ZForm2 web service (web reference ZForm2ServiceReference)
    /// </summary>
    [WebServiceBinding(Name = "ZForm2ServiceSoap", Namespace = Ns)]
    [DesignerCategory("code")]
    public class ZForm2Service : SoapHttpClientProtocol
    {
        private const string Ns = "http://tempuri.org/";

        [SoapDocumentMethod(Ns + "LoginCheckMac", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void LoginCheckMac(RequestCommand request, out bool hasMac, out bool isLogin)
        {
            object[] results = Invoke("LoginCheckMac", new object[] { request });
            hasMac = (bool)results[0];
            isLogin = (bool)results[1];
        }

        [SoapDocumentMethod(Ns + "GetBill2", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string GetBill2(string docId, string compId, string userId, string dataType, string addPrint)
        {
            return (string)Invoke("GetBill2", new object[] { docId, compId, userId, dataType, addPrint })[0];
        }

        [SoapDocumentMethod(Ns + "UpdatePrintStatue", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void UpdatePrintStatue(string docType, int docId, bool printed, bool signed, bool stamped)
        {
            Invoke("UpdatePrintStatue", new object[] { docType, docId, printed, signed, stamped });
        }
    }

    /// <summary>
    /// A command sent to the ZForm2 service: its name and parameters
    /// </summary>
    [XmlType(Namespace = "http://tempuri.org/")]
    public class RequestCommand
    {
        public string commandName;

        public object[] parameters;
    }
}
