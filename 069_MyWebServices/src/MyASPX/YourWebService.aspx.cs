/*
 * Client-side SOAP proxy for a remote AccessDataSet operation: it sends one SQL string and
 * receives a DataSet back. The constructor sets the endpoint, which configuration can override.
 * Each call goes through the inherited Invoke machinery, either synchronously or as a Begin/End
 * pair that must be called in that order with the same IAsyncResult.
 */
namespace MyWebServices.MyASPX {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    using System.Data;

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="YourWebServiceSoap", Namespace="http://tempuri.org/")]
    public class YourWebService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        public YourWebService() {
            // This default endpoint stays in force whenever the appSettings entry is absent.
            this.Url = "http://localhost/yourwebservices/YourWebService.asmx";
            // The appSettings key "YourWebService.Url" (web.config) points the proxy at another host.
            string url = System.Configuration.ConfigurationManager.AppSettings["YourWebService.Url"];
            if (url != null) this.Url = url;
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/AccessDataSet", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Data.DataSet AccessDataSet(string strSQL) {
            // Invoke serializes the argument array into a wrapped, literal SOAP request;
            // results[0] is the single return value, cast back to a DataSet.
            object[] results = this.Invoke("AccessDataSet", new object[] {
                        strSQL});
            return                                ((System.Data.DataSet)(results[0]));
        }
        
        public System.IAsyncResult BeginAccessDataSet(string strSQL, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("AccessDataSet", new object[] {
                        strSQL}, callback, asyncState);
        }
        
        public System.Data.DataSet EndAccessDataSet(System.IAsyncResult asyncResult) {
            // EndInvoke waits for the call started by BeginAccessDataSet to complete and throws
            // any fault that call raised.
            object[] results = this.EndInvoke(asyncResult);
            return                                ((System.Data.DataSet)(results[0]));
        }
    }
}
