/*
 * Hands packets to the Hub router and errors and flushes to its sink; set Hub before any call.
 */
using System;
using Borland.Data.Common;

internal class LogForwarder : ILogTarget 
{
    internal LogRouter Hub;

    public void Post(Packet APacket)
    {
        Hub.Dispatch(APacket);
    }

    public void ReportError(Exception E, string Msg) 
    {
        Hub.GetSink().WriteError(E, Msg);
    }

    public void Flush()
    {
        Hub.GetSink().Flush();
    }
}
