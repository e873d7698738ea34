using System;
using System.Data;
using System.Diagnostics;
using System.Resources;

/// <summary>
/// Argument and state checks shared by the provider classes.
/// </summary>
internal sealed class ArgumentChecker
{
  private ArgumentChecker() { }

  public static void CheckNull(object value, string name)
  {
    if (value == null)
      throw new ArgumentNullException(name);
  }

  public static void NotNull(object value, string name)
  {
    CheckNull(value, name);
  }

  public static void CheckNotNull(object value, string name)
  {
    CheckNull(value, name);
  }

  public static void CheckNotNull(object value, string name, string messageKey)
  {
    if (value == null)
      throw new ArgumentNullException(name, ResourceText.GetString(messageKey));
  }

  public static void IsNotNull(object value)
  {
    if (value == null)
      throw new NullReferenceException();
  }

  public static void CheckConnection(MySqlConnection connection)
  {
    if (connection == null || connection.State != ConnectionState.Open)
      throw new InvalidOperationException(ResourceText.GetString("ConnMustOpen"));
  }

  public static bool IsEmpty(string value)
  {
    return value == null || value.Length == 0;
  }

  public static bool IsNullOrEmpty(string value)
  {
    return IsEmpty(value);
  }

  public static bool StringEmpty(string value)
  {
    return IsEmpty(value);
  }

  public static bool OleEquivalentIsNull(object value)
  {
    return value == null || value == DBNull.Value;
  }

  /// <summary>
  /// Reads the decimal number that starts at index and leaves index on the first character after
  /// it; "5.0.45" read from 0 gives 5 with index 1. No digits give 0.
  /// </summary>
  public static int GetNextNumber(string text, ref int index)
  {
    int result = 0;
    while (index < text.Length && char.IsDigit(text[index]))
    {
      result = result * 10 + (text[index] - '0');
      index++;
    }
    return result;
  }

  public static object GetTarget(WeakReference reference)
  {
    return reference == null ? null : reference.Target;
  }

  public static void SetTarget(ref WeakReference reference, object target)
  {
    if (target == null)
      reference = null;
    else if (reference == null)
      reference = new WeakReference(target);
    else
      reference.Target = target;
  }

  public static object GetWeakTarget(WeakReference reference)
  {
    return GetTarget(reference);
  }

  public static void SetWeakTarget(ref WeakReference reference, object target)
  {
    SetTarget(ref reference, target);
  }
}

/// <summary>
/// Message texts of the provider, looked up by key in the "JallaRel.MySql.Strings" resources.
/// The resources are not in the tree, so a missing text comes back as its key.
/// </summary>
internal sealed class ResourceText
{
  private static ResourceManager manager;

  private ResourceText() { }

  public static string GetString(string key)
  {
    try
    {
      if (manager == null)
        manager = new ResourceManager("JallaRel.MySql.Strings", typeof(ResourceText).Assembly);
      string text = manager.GetString(key);
      if (text != null)
        return text;
    }
    catch (MissingManifestResourceException)
    {
    }
    return key;
  }

  public static string GetString(string key, params object[] args)
  {
    return Format(key, args);
  }

  public static string GetText(string key)
  {
    return GetString(key);
  }

  public static string GetLocalizedMessage(string key)
  {
    return GetString(key);
  }

  public static string Format(string key, params object[] args)
  {
    return args == null || args.Length == 0 ? GetString(key) : string.Format(GetString(key), args);
  }
}

/// <summary>
/// The points of a command or connection call that the monitor traces.
/// </summary>
public enum CommandEvent
{
  ApiCall,
  ApiReturn,
  NotificationCommandExecute,
  NotificationCommandExecuted,
  Error
}

/// <summary>
/// State of a connection session while it runs statements.
/// </summary>
internal enum ConnectionStatus
{
  NoError,
  Open,
  Closed,
  Idle,
  Executing,
  Fetching,
  Cancelling,
  WillClosed
}

/// <summary>
/// State of a server-side statement.
/// </summary>
internal enum DownloadState
{
  Closed,
  Open
}

/// <summary>
/// A message the server sent with a result (a warning or a note).
/// </summary>
public class MySqlInfoMessageEventArgs : EventArgs
{
  public int Code;
  public string Message;

  /// <summary>The message as the tools show it.</summary>
  public string GetMessage()
  {
    return Message;
  }
}

/// <summary>
/// Base of the SQL monitor: while one monitor is active, the provider's calls are traced to it;
/// the trace goes to System.Diagnostics.Trace and to the Trace event.
/// </summary>
public abstract class MonitorBase : System.ComponentModel.Component
{
  public event EventHandler<MonitorEventArgs> Traced;

  public bool IsActive
  {
    get { return IsCurrentInstance(); }
    set { SetActive(value); }
  }

  public abstract bool IsCurrentInstance();

  public abstract void SetActive(bool active);

  protected abstract string GetProductName();

  private static void Write(MonitorBase monitor, CommandEvent commandEvent, string text)
  {
    if (monitor == null)
      return;
    MonitorEventArgs args = new MonitorEventArgs(commandEvent, text);
    Trace.WriteLine(monitor.GetProductName() + ": " + commandEvent + " " + text);
    if (monitor.Traced != null)
      monitor.Traced(monitor, args);
  }

  internal static void TraceMessage(MonitorBase monitor, CommandEvent commandEvent, ConnectionDriver driver, string message)
  {
    Write(monitor, commandEvent, message);
  }

  internal static void TraceEvent(MonitorBase monitor, CommandEvent commandEvent, ConnectionDriver driver)
  {
    Write(monitor, commandEvent, driver == null ? "" : driver.ServerInfo);
  }

  internal static void TraceConnection(MonitorBase monitor, CommandEvent commandEvent, MySqlConnection connection, string message)
  {
    Write(monitor, commandEvent, message);
  }

  internal static void TraceConnectionEvent(MonitorBase monitor, CommandEvent commandEvent, MySqlConnection connection)
  {
    Write(monitor, commandEvent, connection == null ? "" : connection.Host);
  }

  internal static void TraceCommand(MonitorBase monitor, CommandEvent commandEvent, IDbCommand command, string text, int value)
  {
    Write(monitor, commandEvent, text + " (" + value + ")");
  }

  internal static void TraceCommandText(MonitorBase monitor, CommandEvent commandEvent, IDbCommand command, string text)
  {
    Write(monitor, commandEvent, text);
  }

  internal static void TraceException(MonitorBase monitor, Exception exception, ConnectionDriver driver)
  {
    Write(monitor, CommandEvent.Error, exception.Message);
  }

  internal static void TraceConnectionState(MonitorBase monitor, CommandEvent commandEvent, MySqlConnection connection)
  {
    Write(monitor, commandEvent, connection == null ? "" : connection.State.ToString());
  }

  internal static void TraceConnectionInfo(MonitorBase monitor, CommandEvent commandEvent, MySqlConnection connection)
  {
    Write(monitor, commandEvent, connection == null ? "" : connection.ConnectionString);
  }
}

/// <summary>
/// One traced call.
/// </summary>
public class MonitorEventArgs : EventArgs
{
  public readonly CommandEvent Event;
  public readonly string Text;

  public MonitorEventArgs(CommandEvent commandEvent, string text)
  {
    Event = commandEvent;
    Text = text;
  }
}

public partial class CommandLogger
{
  internal static void Execute(CommandEvent commandEvent, IDbCommand command, bool allTracing)
  {
    TraceCommandText(commandEvent, command, command.CommandText);
  }

  internal static void Execute(CommandEvent commandEvent, IDbCommand command, bool allTracing, int recordsAffected)
  {
    TraceCommand(commandEvent, command, command.CommandText, recordsAffected);
  }

  internal static void Exception(Exception exception, ConnectionDriver driver)
  {
    TraceException(exception, driver);
  }

  internal static void TraceCommit(CommandEvent commandEvent, MySqlConnection connection)
  {
    TraceConnection(commandEvent, connection, "COMMIT");
  }

  internal static void TraceRollback(CommandEvent commandEvent, MySqlConnection connection)
  {
    TraceConnection(commandEvent, connection, "ROLLBACK");
  }

  internal static void TraceError(Exception exception, ConnectionDriver driver)
  {
    TraceException(exception, driver);
  }
}
