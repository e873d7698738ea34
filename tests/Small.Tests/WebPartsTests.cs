using System;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using MyWebServices.MyASPX;
using Xunit;

namespace Small.Tests
{
    /// <summary>The web parts served by WebHost; no SQL Server is at hand, so the database jobs take their error paths.</summary>
    [Collection("web")]
    public class WebPartsTests
    {
        [Fact]
        public void ExamplesLoginPageIsServed()
        {
            var (status, body) = WebServer.Send("/examples/WebForm1.aspx");
            Assert.Equal(200, status);
            Assert.Contains("name=\"txtUser\"", body);
            Assert.Contains("type=\"password\" name=\"txtPWD\"", body);
        }

        [Fact]
        public void MyServiceGetResultsIsFalseWithoutDatabase()
        {
            var (status, body) = WebServer.Soap("/mywebservice/MyService.asmx", "getResults", "<Username>bob</Username>");
            Assert.Equal(200, status);
            Assert.Contains("<getResultsResult>false</getResultsResult>", body);
        }

        [Fact]
        public void WebAppUserListStopsAtTheDatabase()
        {
            var (status, body) = WebServer.Send("/webapp/webform1.aspx");
            Assert.Equal(500, status);
            Assert.Contains("SqlException", body);
            Assert.Contains("WebApp.MyWebForm.Page_Load", body);
        }

        [Fact]
        public void MyWebServiceJoinsAndCalculates()
        {
            Assert.Contains("<AandBResult>a b</AandBResult>",
                WebServer.Soap("/mywebservices/MyWebService.asmx", "AandB", "<strA>a</strA><strB>b</strB>").Body);
            Assert.Contains("<ToanResult>24</ToanResult>",
                WebServer.Soap("/mywebservices/MyWebService.asmx", "Toan", "<A>6</A><B>4</B><Oper>*</Oper>").Body);
        }

        [Fact]
        public void MyWebServiceDividesForAnUnknownOperator()
        {
            Assert.Contains("<ToanResult>1.5</ToanResult>",
                WebServer.Soap("/mywebservices/MyWebService.asmx", "Toan", "<A>6</A><B>4</B><Oper>?</Oper>").Body);
        }

        [Fact]
        public void SqlServerWebServiceGetResultIsFalseWithoutDatabase()
        {
            var (status, body) = WebServer.Soap("/mywebservices/MySQLServerWebService.asmx", "getResult", "<Username>bob</Username>");
            Assert.Equal(200, status);
            Assert.Contains("<getResultResult>false</getResultResult>", body);
        }

        [Fact]
        public void DataSetWebServiceReturnsNoDataSetWithoutDatabase()
        {
            var (status, body) = WebServer.Soap("/mywebservices/MyDataSetWebService.asmx", "getDataSet", "<strSQL>select 1</strSQL>");
            Assert.Equal(200, status);
            Assert.Contains("<getDataSetResponse xmlns=\"http://tempuri.org/\" />", body);
        }

        /// <summary>069's client proxy, pointed by 069's web.config setting, calls 080's service; 080 finds no
        /// SQL Server and answers with no data set, which comes back through SOAP as null.</summary>
        [Fact]
        public void YourWebServiceAnswersThe069Proxy()
        {
            var config = XDocument.Load(Path.Combine(WebServer.Root, "069_MyWebServices", "web.config"));
            var proxy = new YourWebService();
            foreach (var add in config.Descendants("add"))
                if ((string)add.Attribute("key") == "YourWebService.Url")
                    proxy.Url = (string)add.Attribute("value");
            Assert.StartsWith("http://127.0.0.1:" + WebServer.Port + "/yourwebservices/", proxy.Url);
            Assert.Null(proxy.AccessDataSet("select 1"));
        }

        [Fact]
        public void MyApplicationShowsTheCurrentTime()
        {
            var (status, body) = WebServer.Send("/part073/Default.aspx");
            Assert.Equal(200, status);
            Assert.Matches(@"Current time: \w{3}, \d{2} \w{3} \d{4} \d{2}:\d{2}:\d{2} GMT", body);
        }

        [Fact]
        public void UserMapPathWritesThePathAroundTheTilde()
        {
            var (status, body) = WebServer.Send("/part079/Default.aspx/docs/~bob");
            Assert.Equal(200, status);
            Assert.StartsWith("/part079/Default.aspx/docs : ~bob", body);
        }

        [Fact]
        public void RatingMeterShowsTheAverage()
        {
            var (status, body) = WebServer.Send("/brivavan/Default.aspx");
            Assert.Equal(200, status);
            Assert.Contains("<img src='images/reddot.gif' width=10 height=5 border='0' /><img src='images/whitedot.gif' width=10", body);
            Assert.Contains("Adventure Works Rating 14 out of a possible 20", body);
            Assert.Equal(200, WebServer.Send("/brivavan/images/reddot.gif").Status);
            Assert.Equal(200, WebServer.Send("/brivavan/images/whitedot.gif").Status);
        }

        [Fact]
        public void ViewSourceTogglesTheColouredSource()
        {
            var (_, page) = WebServer.Send("/dorbevel/Default.aspx");
            Assert.Contains(">View Source</a>", page);
            Assert.DoesNotContain("<pre>", page);
            string form = "__EVENTTARGET=" + WebUtility.UrlEncode(Regex.Match(page, "__doPostBack\\(&#39;(.*?)&#39;").Groups[1].Value)
                + "&__EVENTARGUMENT=&__VIEWSTATE=" + WebUtility.UrlEncode(Hidden(page, "__VIEWSTATE"))
                + "&__EVENTVALIDATION=" + WebUtility.UrlEncode(Hidden(page, "__EVENTVALIDATION"));
            var (status, shown) = WebServer.Send("/dorbevel/Default.aspx", "POST", form);
            Assert.Equal(200, status);
            Assert.Contains(">Hide Source</a>", shown);
            Assert.Contains("<font color='maroon'><font color='blue'>&lt</font>html</font><font color='blue'>&gt</font>", shown);
        }

        private static string Hidden(string page, string name)
        {
            return Regex.Match(page, "name=\"" + name + "\" id=\"" + name + "\" value=\"(.*?)\"").Groups[1].Value;
        }
    }
}
