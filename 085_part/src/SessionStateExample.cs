/*
 * Client proxy for a SOAP web service with two operations that store and read a string value by
 * key. Each operation has a blocking call through Invoke and a Begin/End pair through BeginInvoke
 * and EndInvoke, which share the IAsyncResult that Begin returns. All requests go to the address
 * set in the constructor.
 */
using System.Xml.Serialization;
using System;
using System.Web.Services.Protocols;
using System.Web.Services.Description;

[System.Web.Services.WebServiceBindingAttribute(Name="SessionStateExampleSoap", Namespace="http://tempuri.org/")]
public class SessionStateExample : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
    public SessionStateExample() {
        // Callers can assign Url after construction to reach another server.
        this.Url = "http://localhost/dorbevel/4885/WebServices/Consume/SessionState/Server/SessionState_vb.asmx";
        
    }
    /// <summary>
    /// Literal use with Wrapped style sends key and item as child elements of one element named
    /// after the operation.
    /// </summary>
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/SetSession", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public object SetSession(string key, string item) {
        object[] results = this.Invoke("SetSession", new object[] {
            key,
            item});
        // The first element of the reply is returned unconverted.
        return ((object)(results[0]));
    }
    
    public System.IAsyncResult BeginSetSession(string key, string item, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("SetSession", new object[] {
            key,
            item}, callback, asyncState);
    }
    
    /// <summary>
    /// EndInvoke blocks until the reply arrives.
    /// </summary>
    public object EndSetSession(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((object)(results[0]));
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetSession", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public string GetSession(string key) {
        object[] results = this.Invoke("GetSession", new object[] {
            key});
        // A null reply yields null, but a non-string value throws InvalidCastException.
        return ((string)(results[0]));
    }
    
    public System.IAsyncResult BeginGetSession(string key, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("GetSession", new object[] {
            key}, callback, asyncState);
    }
    
    public string EndGetSession(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((string)(results[0]));
    }
}
