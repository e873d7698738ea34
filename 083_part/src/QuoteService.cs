/*
 * SOAP client that calls a remote GetQuotes operation, either blocking or as a Begin/End
 * asynchronous pair, and turns the reply into an array of symbol-and-price records. The base
 * protocol class does the transport and XML work, and each method here only casts the first result
 * element.
 */
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

[WebServiceBinding(Name="QuoteServiceSoap", Namespace="http://tempuri.org/")]
public class QuoteService : SoapHttpClientProtocol {
    public QuoteService() {
        this.Url = "http://localhost/dorbevel/4885/Application/Globalasax/Async/StockQuote/StockQuote.asmx";
    }
    
    [SoapDocumentMethodAttribute("http://tempuri.org/GetQuotes", Use=SoapBindingUse.Literal
        , ParameterStyle=SoapParameterStyle.Wrapped)]
    [return: XmlArrayItemAttribute("QuoteDetails", IsNullable=true)]
    public QuoteDetails[] GetQuotes() {
        // The operation takes no arguments, so an empty parameter array is sent.
        object[] results = this.Invoke("GetQuotes", new object[0]);
        return ((QuoteDetails[])(results[0]));
    }
    
    public System.IAsyncResult BeginGetQuotes(System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("GetQuotes", new object[0], callback, asyncState);
    }
    
    /// <summary>
    /// Pass the IAsyncResult returned by BeginGetQuotes, then the reply is cast as in GetQuotes.
    /// </summary>
    public QuoteDetails[] EndGetQuotes(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((QuoteDetails[])(results[0]));
    }
}

/// <summary>
/// Array entries of this type may be null, as the return attribute on GetQuotes allows.
/// </summary>
public class QuoteDetails {
    
    public string Symbol;
    
    public float Price;
}
