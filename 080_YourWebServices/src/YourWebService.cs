/*
 * Exposes a web method that runs a SQL query text it receives against a local SQL Server database
 * and returns the rows as a DataSet. The web method only delegates to the public helper.
 */
namespace YourWebServices;

using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;

[WebService(Namespace = "http://tempuri.org/")]
public class YourWebService : WebService
{
    private IContainer components;

    public YourWebService()
    {
        InitializeComponent();
    }

    [DebuggerStepThrough]
    private void InitializeComponent()
    {
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components is not null)
            components.Dispose();
        base.Dispose(disposing);
    }

    [WebMethod]
    public System.Data.DataSet AccessDataSet(string strSQL)
    {
        return getAccessDataSet(strSQL);
    }

    public System.Data.DataSet getAccessDataSet(string strSQL)
    {
        System.Data.DataSet result = null;
        var ds = new System.Data.DataSet();
        try
        {
            string conn = "server=localhost;database=Northwind;UID=sa;PWD=<password>;Connect Timeout=30";
            var connection = new System.Data.SqlClient.SqlConnection(conn);
            var da = new System.Data.SqlClient.SqlDataAdapter(strSQL, connection);
            // Fill opens and closes the connection itself, and names the resulting table after the
            // query text.
            da.Fill(ds, strSQL);
        }
        catch (Exception _ex)
        {
            // Any failure returns null instead of a partly filled DataSet.
            return result;
        }

        result = ds;
        return result;
    }
}
