/*
 * Declares handler delegates for connection, alerter, failover, info-message, loader, queue and
 * row-update events, each in the (object sender, args) shape with its own event-args type.
 */
namespace JallaRel.Oracle
{
    public delegate void OracleConnectionErrorEventHandler(object sender, OracleConnectionErrorEventArgs e);

    public delegate void OracleAlerterAlertEventHandler(object sender, OracleAlerterAlertEventArgs e);

    public delegate void OracleAlerterErrorEventHandler(object sender, OracleAlerterErrorEventArgs e);

    public delegate void OracleAlerterFinishEventHandler(object sender, OracleAlerterFinishEventArgs e);

    public delegate void OracleFailoverEventHandler(object sender, OracleFailoverEventsArgs e);

    public delegate void OracleInfoMessageEventHandler(object sender, OracleInfoMessageEventArgs e);

    public delegate void OracleLoaderErrorEventHandler(object sender, OracleLoaderErrorEventArgs e);

    public delegate void OracleQueueMessageEventHandler(object sender, OracleQueueMessageEventArgs e);

    /// <summary>
    /// Updated and Updating are distinct delegate types, so a handler for one cannot be attached
    /// where the other is expected.
    /// </summary>
    public delegate void OracleRowUpdatedEventHandler(object sender, OracleRowUpdatedEventArgs e);

    public delegate void OracleRowUpdatingEventHandler(object sender, OracleRowUpdatingEventArgs e);

}
