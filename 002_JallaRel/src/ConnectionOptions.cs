/*
 * Holds the host, port, user and password of an SSH connection and notifies registered listeners
 * whenever one of these values actually changes. Getters turn a null field into an empty string.
 * Setters compare against that normalized value and raise the change event with a display name
 * such as "SSH Host". HasValues compares every value against its default, and SshOptionsConverter
 * is attached as the type converter.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

#region ConnectionOptions

/// <summary>
/// Specifies the options of an SSH connection.
/// </summary>
[TypeConverter(typeof(SshOptionsConverter))]
public sealed class ConnectionOptions
{
	internal const int DefaultPort = 22;

	/// <summary>
	/// Starts at 22, which equals DefaultPort and is the port value HasValues treats as unset.
	/// </summary>
	private int _sshPort = 22;
	private string _sshHost;
	private string _sshUser;
	private string _sshPassword;
	private SshOptionsChangedHandler PropertyChangedEvent;

	#region Public Properties

	public string GetHost()
	{
		return _sshHost == null ? string.Empty : _sshHost;
	}

	public void SetHost(string value)
	{
		// Comparing through GetHost makes null and an empty string equal, so setting null on an
		// empty host changes nothing and raises no event.
		if (GetHost() != value)
		{
			_sshHost = value;
			OnPropertyChanged("SSH Host", value);
		}
	}

	public int GetPort()
	{
		return _sshPort;
	}

	public void SetPort(int value)
	{
		if (GetPort() != value)
		{
			_sshPort = value;
			OnPropertyChanged("SSH Port", value);
		}
	}

	public string GetUser()
	{
		return _sshUser == null ? string.Empty : _sshUser;
	}

	public void SetUser(string value)
	{
		if (GetUser() != value)
		{
			_sshUser = value;
			OnPropertyChanged("SSH User", value);
		}
	}

	public string GetPassword()
	{
		return _sshPassword == null ? string.Empty : _sshPassword;
	}

	public void SetPassword(string value)
	{
		if (GetPassword() != value)
		{
			_sshPassword = value;
			OnPropertyChanged("SSH Password", value);
		}
	}

	#endregion

	#region Overrides

	public override string ToString()
	{
		// Returns a fixed label, so the host, user and password never appear in the string.
		return "SshOptions";
	}

	#endregion

	#region Internal Functions

	internal bool HasValues()
	{
		// True when any value differs from its default; e.g. only the port set to 2222 gives true,
		// while empty strings and port 22 give false.
		return (GetHost() != string.Empty) || (GetUser() != string.Empty) || (GetPort() != 22) || (GetPassword() != string.Empty);
	}
	#endregion

	#region Protected Functions
	private void OnPropertyChanged(string property, object value)
	{
		if (PropertyChangedEvent != null)
			PropertyChangedEvent(property, value);
	}

	#endregion

	#region Internal Properties
	// adding PropertyChanged event handler
	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void AddChangeListener(SshOptionsChangedHandler hdlr)
	{
		// Synchronized locks on this instance, so concurrent add and remove calls don't interleave
		// on the delegate field.
		PropertyChangedEvent += hdlr;
	}
	// removing PropertyChanged event handler
	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void RemoveChangeListener(SshOptionsChangedHandler hdlr)
	{
		PropertyChangedEvent -= hdlr;
	}

	#endregion
}

#endregion
