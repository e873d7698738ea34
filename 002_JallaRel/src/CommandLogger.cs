/*
 * Keeps one process-wide active logger in a static weak reference and passes it, together with the
 * driver's trace calls, to the MonitorBase helpers. SetActive makes an instance current or clears
 * it. Every Trace method looks up the current logger at the moment it is called, so activating or
 * deactivating a logger takes effect from the next traced event.
 */
using System;
using System.ComponentModel;

[Designer("JallaRel.Common.Design.DbMonitorDesigner, JallaRel.MySql.Design")]
public partial class CommandLogger : MonitorBase
{
    /// <summary>
    /// Shared by all instances and reached only through GetCurrent and SetCurrent. Because the
    /// reference is weak, it does not by itself keep the logger alive.
    /// </summary>
    private static WeakReference currentReference;

    internal static CommandLogger GetCurrent()
    {
        return (CommandLogger)ArgumentChecker.GetTarget(currentReference);
    }

    internal static void SetCurrent(CommandLogger logger)
    {
        ArgumentChecker.SetTarget(ref currentReference, logger);
    }

    public override bool IsCurrentInstance()
    {
        return GetCurrent() == this;
    }

    public override void SetActive(bool active)
    {
        CommandLogger current = GetCurrent();
        bool isCurrent = (current == this);
        // Acts only when the requested state differs from the present one. Activating this
        // instance replaces any other current logger, and deactivating the current one sets it to
        // null. Deactivating an instance that is not current leaves the current logger untouched.
        if (isCurrent != active)
            SetCurrent(active ? this : null);
    }

    protected override string GetProductName()
    {
        return "MySQLDirect .NET";
    }

    internal static void TraceMessage(CommandEvent commandEvent, ConnectionDriver driver, string message)
    {
        // Each static Trace method passes whichever logger is current at call time as the target
        // of the matching MonitorBase helper.
        MonitorBase.TraceMessage(GetCurrent(), commandEvent, driver, message);
    }

    internal static void TraceEvent(CommandEvent commandEvent, ConnectionDriver driver)
    {
        MonitorBase.TraceEvent(GetCurrent(), commandEvent, driver);
    }

    internal static void TraceConnection(CommandEvent commandEvent, MySqlConnection connection, string message)
    {
        MonitorBase.TraceConnection(GetCurrent(), commandEvent, connection, message);
    }

    internal static void TraceConnectionEvent(CommandEvent commandEvent, MySqlConnection connection)
    {
        MonitorBase.TraceConnectionEvent(GetCurrent(), commandEvent, connection);
    }

    internal static void TraceCommand(CommandEvent commandEvent, System.Data.IDbCommand command, string text, int value)
    {
        MonitorBase.TraceCommand(GetCurrent(), commandEvent, command, text, value);
    }

    internal static void TraceCommandText(CommandEvent commandEvent, System.Data.IDbCommand command, string text)
    {
        MonitorBase.TraceCommandText(GetCurrent(), commandEvent, command, text);
    }

    internal static void TraceException(Exception exception, ConnectionDriver driver)
    {
        MonitorBase.TraceException(GetCurrent(), exception, driver);
    }

    internal static void TraceConnectionState(CommandEvent commandEvent, MySqlConnection connection)
    {
        MonitorBase.TraceConnectionState(GetCurrent(), commandEvent, connection);
    }

    internal static void TraceConnectionInfo(CommandEvent commandEvent, MySqlConnection connection)
    {
        MonitorBase.TraceConnectionInfo(GetCurrent(), commandEvent, connection);
    }
}
