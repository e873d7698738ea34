using System;
using System.Collections.Specialized;

namespace JallaRel.Bdp.Common
{
	/// <summary>
	/// A BDP connection string split in two: the host's properties (PropertyDictionary, such as
	/// HostName) and the driver's options (OptionsDictionary); a missing key reads as null.
	/// </summary>
	public abstract class MySqlConnectionStringBase
	{
		private readonly StringDictionary properties = new StringDictionary();
		private readonly StringDictionary options = new StringDictionary();

		protected StringDictionary PropertyDictionary
		{
			get { return properties; }
		}

		protected StringDictionary OptionsDictionary
		{
			get { return options; }
		}
	}
}
