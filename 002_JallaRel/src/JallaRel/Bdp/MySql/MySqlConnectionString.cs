/*
 * Exposes MySQL connection settings as typed properties stored as strings in two dictionaries from
 * the base class: HostName goes into PropertyDictionary and every other setting into
 * OptionsDictionary under a fixed key. When a lookup yields null, each getter except HostName's
 * returns the default that matches its DefaultValue attribute. Otherwise the getter parses the
 * stored string with bool.Parse or int.Parse, so text that is not a valid literal throws
 * FormatException. Setters store value.ToString(), which those parsers read back unchanged. SSH
 * settings use keys prefixed SSHOptions_ and SSL settings use keys prefixed SslOptions_.
 */
using JallaRel.Bdp.Common;
using System.ComponentModel;

namespace JallaRel.Bdp.MySql
{
	public class MySqlConnectionString : MySqlConnectionStringBase
	{
		[CategoryAttribute("Connection")]
		public string HostName
		{
			get
			{
				// Unlike the other properties, this getter has no fallback and returns whatever
				// the lookup yields.
				return PropertyDictionary["HostName"];
			}
			set
			{
				PropertyDictionary["HostName"] = value;
			}
		}

		[DefaultValue(false)]
		public bool Unicode
		{
			get
			{
				string @as = OptionsDictionary["Unicode"];
				if (@as == null)
				{
					return false;
				}
				// bool.Parse ignores case, so both the stored "True"/"False" from the setter and
				// hand-written "true" parse.
				return bool.Parse(OptionsDictionary["Unicode"]);
			}
			set
			{
				OptionsDictionary["Unicode"] = value.ToString();
			}
		}

		[DefaultValue(3306)]
		[CategoryAttribute("Connection")]
		public int Port
		{
			get
			{
				string @as = OptionsDictionary["Port"];
				if (@as == null)
				{
					// Without a Port entry the getter returns 3306, the value also given in its
					// DefaultValue attribute.
					return 3306;
				}
				return int.Parse(OptionsDictionary["Port"]);
			}
			set
			{
				OptionsDictionary["Port"] = value.ToString();
			}
		}

		[DefaultValue(0)]
		public int ConnectionTimeout
		{
			get
			{
				string @as = OptionsDictionary["ConnectionTimeout"];
				if (@as == null)
				{
					// A missing entry reads as 0.
					return 0;
				}
				return int.Parse(OptionsDictionary["ConnectionTimeout"]);
			}
			set
			{
				OptionsDictionary["ConnectionTimeout"] = value.ToString();
			}
		}

		[CategoryAttribute("Connection")]
		[DefaultValue(false)]
		public bool Embedded
		{
			get
			{
				string @as = OptionsDictionary["Embedded"];
				if (@as == null)
				{
					return false;
				}
				return bool.Parse(OptionsDictionary["Embedded"]);
			}
			set
			{
				OptionsDictionary["Embedded"] = value.ToString();
			}
		}

		[CategoryAttribute("Connection")]
		[DefaultValue(true)]
		public bool Direct
		{
			get
			{
				string @as = OptionsDictionary["Direct"];
				if (@as == null)
				{
					// Direct is the only flag here whose missing entry reads as true.
					return true;
				}
				return bool.Parse(OptionsDictionary["Direct"]);
			}
			set
			{
				OptionsDictionary["Direct"] = value.ToString();
			}
		}

		[DefaultValue(false)]
		[CategoryAttribute("Connection")]
		public bool Compress
		{
			get
			{
				string @as = OptionsDictionary["Compress"];
				if (@as == null)
				{
					return false;
				}
				return bool.Parse(OptionsDictionary["Compress"]);
			}
			set
			{
				OptionsDictionary["Compress"] = value.ToString();
			}
		}

		[DefaultValue("")]
		[CategoryAttribute("SSH options")]
		public string SSHHost
		{
			get
			{
				string @as = OptionsDictionary["SSHOptions_Host"];
				if (@as == null)
				{
					// Missing SSH and SSL string settings read as an empty string rather than
					// null.
					return "";
				}
				return OptionsDictionary["SSHOptions_Host"];
			}
			set
			{
				OptionsDictionary["SSHOptions_Host"] = value;
			}
		}

		[DefaultValue("")]
		[CategoryAttribute("SSH options")]
		public string SSHPassword
		{
			get
			{
				string @as = OptionsDictionary["SSHOptions_Password"];
				if (@as == null)
				{
					return "";
				}
				return OptionsDictionary["SSHOptions_Password"];
			}
			set
			{
				OptionsDictionary["SSHOptions_Password"] = value;
			}
		}

		[CategoryAttribute("SSH options")]
		[DefaultValue("")]
		public string SSHUser
		{
			get
			{
				string @as = OptionsDictionary["SSHOptions_User"];
				if (@as == null)
				{
					return "";
				}
				return OptionsDictionary["SSHOptions_User"];
			}
			set
			{
				OptionsDictionary["SSHOptions_User"] = value;
			}
		}

		[DefaultValue(22)]
		[CategoryAttribute("SSH options")]
		public int SSHPort
		{
			get
			{
				string @as = OptionsDictionary["SSHOptions_Port"];
				if (@as == null)
				{
					// A missing SSH port reads as 22; a stored value must parse as an int.
					return 22;
				}
				return int.Parse(OptionsDictionary["SSHOptions_Port"]);
			}
			set
			{
				OptionsDictionary["SSHOptions_Port"] = value.ToString();
			}
		}

		[CategoryAttribute("SSL options")]
		[DefaultValue("")]
		public string SSLCACert
		{
			get
			{
				// SSL keys use the prefix SslOptions_, with that exact casing, unlike the
				// SSHOptions_ keys.
				string @as = OptionsDictionary["SslOptions_CACert"];
				if (@as == null)
				{
					return "";
				}
				return OptionsDictionary["SslOptions_CACert"];
			}
			set
			{
				OptionsDictionary["SslOptions_CACert"] = value;
			}
		}

		[DefaultValue("")]
		[CategoryAttribute("SSL options")]
		public string SSLCert
		{
			get
			{
				string @as = OptionsDictionary["SslOptions_Cert"];
				if (@as == null)
				{
					return "";
				}
				return OptionsDictionary["SslOptions_Cert"];
			}
			set
			{
				OptionsDictionary["SslOptions_Cert"] = value;
			}
		}

		[DefaultValue("")]
		[CategoryAttribute("SSL options")]
		public string SSLCipherList
		{
			get
			{
				string @as = OptionsDictionary["SslOptions_CipherList"];
				if (@as == null)
				{
					return "";
				}
				return OptionsDictionary["SslOptions_CipherList"];
			}
			set
			{
				OptionsDictionary["SslOptions_CipherList"] = value;
			}
		}

		[DefaultValue("")]
		[CategoryAttribute("SSL options")]
		public string SSLKey
		{
			get
			{
				string @as = OptionsDictionary["SslOptions_Key"];
				if (@as == null)
				{
					return "";
				}
				return OptionsDictionary["SslOptions_Key"];
			}
			set
			{
				OptionsDictionary["SslOptions_Key"] = value;
			}
		}
	}
}
