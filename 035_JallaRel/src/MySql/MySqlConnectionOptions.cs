/*
 * Turns a connection string into a set of typed MySQL client settings that can later be edited one
 * by one. The constructor passes the string and the shared alias table from GetKeywordSynonyms to
 * the base class. It then calls base.a with each canonical keyword and a default, stores the
 * results in private fields and in two nested proxy and HTTP option objects, and checks ranges
 * last. SetOption later changes one setting by its display name, then calls the base member b or c
 * with that keyword. The copy constructor, Equals and GetConnectionString all work over the same
 * set of fields.
 */
using System;
using System.Collections;

namespace JallaRel.MySql
{
	// repersents the abstraction of a MySqlConnection string.

	// all the strings specified by user are treated as case-insenstive
	internal sealed class MySqlConnectionOptions : JallaRel.Common.ConnectionOptionsBase
	{
		#region Properties

		/// <summary>
		/// Pool settings from here to connectionLifetime are assigned only by the two constructors,
		/// and they are checked together at the end of the keyword constructor.
		/// </summary>
		bool pooling;
		public bool Pooling()
		{
			return pooling;
		}

		int minPoolSize;
		public int MinPoolSize()
		{
			return minPoolSize;
		}

		int maxPoolSize;
		public int MaxPoolSize()
		{
			return maxPoolSize;
		}

		int connectionLifetime;
		public int ConnectionLifetime()
		{
			return connectionLifetime;
		}

		string userId;
		public string UserId()
		{
			return userId;
		}

		/// <summary>
		/// Compared in Equals by exact text. When security info is hidden, GetConnectionString
		/// calls c with the "Password" keyword on a copy of this instance.
		/// </summary>
		string password;
		public string Password()
		{
			return password;
		}

		string host;
		public string Host()
		{
			return host;
		}

		string database;
		public string Database()
		{
			return database;
		}

		/// <summary>
		/// The constructor rejects only negative values. 3306 is both the constructor's default and
		/// the value at which SetOption calls c instead of b.
		/// </summary>
		int port;
		public int Port()
		{
			return port;
		}

		int connectionTimeout;
		public int ConnectionTimeout()
		{
			return connectionTimeout;
		}

		bool embedded;
		public bool Embedded()
		{
			return embedded;
		}

		bool direct;
		public bool Direct()
		{
			return direct;
		}

		bool compress;
		public bool Compress()
		{
			return compress;
		}

		bool unicode;
		public bool Unicode()
		{
			return unicode;
		}

		/// <summary>
		/// This is not read with base.a directly but through GetProtocolOption, because the stored
		/// value must be a MySqlProtocol rather than text.
		/// </summary>
		MySqlProtocol protocol;
		public MySqlProtocol Protocol()
		{
			return protocol;
		}

		/// <summary>
		/// Raw semicolon-separated text, kept as given; ServerParameterList splits it again on
		/// every call.
		/// </summary>
		string serverParameters;
		public string ServerParameters()
		{
			return serverParameters;
		}

		/// <summary>
		/// Splits on ';' and drops empty pieces. ArrayList.Remove deletes only the first match, so
		/// the loop repeats until a pass removes nothing. Example: "a=1;;b=2;" splits to "a=1", "",
		/// "b=2", "", and two removing passes leave "a=1" and "b=2". An empty string yields an
		/// empty array. Pieces are not trimmed, so a piece holding only a space survives.
		/// </summary>
		public string[] ServerParameterList()
		{
			ArrayList parts = new ArrayList(serverParameters.Split(new char[] { ';' }));

			int count;
			do
			{
				count = parts.Count;
				parts.Remove(String.Empty);
			} while (count != parts.Count);

			// ToArray with typeof(String) builds an array whose element type is string, so the as
			// cast gives a string[] rather than null.
			return parts.ToArray(typeof(String)) as String[];
		}

		/// <summary>
		/// Has no accessor. It is still read from the string, copied, compared in Equals and
		/// settable through SetOption.
		/// </summary>
		bool persistSecurityInfo;

		bool clientInteractive;
		public bool ClientInteractive()
		{
			return clientInteractive;
		}

		string sshHost;
		public string SshHost()
		{
			return sshHost;
		}

		int sshPort;
		public int SshPort()
		{
			return sshPort;
		}

		string sshUser;
		public string SshUser()
		{
			return sshUser;
		}

		string sshPassword;
		public string SshPassword()
		{
			return sshPassword;
		}

		/// <summary>
		/// The four SSL values are plain strings with an empty default. SetOption treats null and
		/// "" alike for them.
		/// </summary>
		string sslCipherList;
		public string SslCipherList()
		{
			return sslCipherList;
		}

		string sslCaCert;
		public string SslCaCert()
		{
			return sslCaCert;
		}

		string sslCert;
		public string SslCert()
		{
			return sslCert;
		}

		string sslKey;
		public string SslKey()
		{
			return sslKey;
		}

		/// <summary>
		/// The proxy and HTTP accessors below read the nested option objects rather than fields of
		/// their own. Those objects are filled by the constructors and SetOption.
		/// </summary>
		public string ProxyHost()
		{
			return proxyOptions.Host;
		}

		public int ProxyPort()
		{
			return proxyOptions.Port;
		}

		public string ProxyUser()
		{
			return proxyOptions.User;
		}

		public string ProxyPassword()
		{
			return proxyOptions.Password;
		}

		public string HttpHost()
		{
			return httpOptions.Host;
		}

		public int HttpPort()
		{
			return httpOptions.Port;
		}

		public bool StrictContentLength()
		{
			return httpOptions.StrictContentLength;
		}

		public int ContentLength()
		{
			return httpOptions.ContentLength;
		}

		public int KeepAlive()
		{
			return httpOptions.KeepAlive;
		}

		public int MaxConnectionAge()
		{
			return httpOptions.MaxConnectionAge;
		}

		/// <summary>
		/// Matches the case label SetOption uses, while the constructor passes the lowercase
		/// spelling "server parameters" to base.a.
		/// </summary>
		public const string ServerParametersKeyword = "Server Parameters";

		/// <summary>
		/// Readonly references, each created once per instance. The constructors and SetOption
		/// change their members, and the copy constructor copies member values into this instance's
		/// own objects instead of sharing the source's.
		/// </summary>
		readonly private JallaRel.Common.ProxyOptions proxyOptions = new JallaRel.Common.ProxyOptions();
		
		readonly private JallaRel.Common.HttpOptions httpOptions = new JallaRel.Common.HttpOptions();
		
		#endregion

		#region Constructor

		/// <summary>
		/// Builds the alias table on the first call and returns the cached one afterwards. Each key
		/// is an accepted spelling and each value the canonical keyword the constructor reads. For
		/// example, "uid" and "user" both map to "user id", "data source" and "server" map to
		/// "host", and canonical names map to themselves. Hashtable.Add throws ArgumentException on
		/// a repeated key, so each spelling may appear only once.
		/// </summary>
		internal static Hashtable GetKeywordSynonyms()
		{
			Hashtable synonyms = keywordSynonyms;
			if (synonyms != null)
				return synonyms;

			synonyms = JallaRel.Common.Utils.CreateHashtable(true);
			keywordSynonyms = synonyms;
			synonyms.Add("pooling", "pooling");
			synonyms.Add("min pool size", "min pool size");
			synonyms.Add("max pool size", "max pool size");
			synonyms.Add("connection lifetime", "connection lifetime");
			synonyms.Add("user id", "user id");
			synonyms.Add("user", "user id");
			synonyms.Add("uid", "user id");
			synonyms.Add("password", "password");
			synonyms.Add("pwd", "password");
			synonyms.Add("host", "host");
			synonyms.Add("data source", "host");
			synonyms.Add("server", "host");
			synonyms.Add("database", "database");
			synonyms.Add("port", "port");
			synonyms.Add("connection timeout", "connection timeout");
			synonyms.Add("connect timeout", "connection timeout");
			synonyms.Add("embedded", "embedded");
			synonyms.Add("direct", "direct");
			synonyms.Add("compress", "compress");
			synonyms.Add("unicode", "unicode");
			synonyms.Add("protocol", "protocol");
			synonyms.Add("persist security info", "persist security info");
			synonyms.Add("client interactive", "client interactive");
			synonyms.Add("server parameters", "server parameters");
			synonyms.Add("ssh host", "ssh host");
			synonyms.Add("ssh port", "ssh port");
			synonyms.Add("ssh user", "ssh user");
			synonyms.Add("ssh password", "ssh password");
			synonyms.Add("ssl cipher list", "ssl cipher list");
			// Three spellings lead to the one cipher keyword the constructor reads.
			synonyms.Add("ssl ciphers", "ssl cipher list");
			synonyms.Add("ssl cipher", "ssl cipher list");
			synonyms.Add("ssl ca cert", "ssl ca cert");
			synonyms.Add("ssl cert", "ssl cert");
			synonyms.Add("ssl key", "ssl key");
			synonyms.Add("proxy host", "proxy host");
			synonyms.Add("proxy port", "proxy port");
			synonyms.Add("proxy user", "proxy user");
			synonyms.Add("proxy password", "proxy password");
			synonyms.Add("http host", "http host");
			synonyms.Add("http port", "http port");
			synonyms.Add("http content length", "http content length");
			synonyms.Add("http strict content length", "http strict content length");
			synonyms.Add("http max connection age", "http max connection age");
			synonyms.Add("http keep alive", "http keep alive");
			return synonyms;
		}

		/// <summary>
		/// The alias table reaches the base constructor before any field is read, and every keyword
		/// passed to base.a below is a value in that table. All fields are assigned first. The
		/// checks at the end then throw ArgumentException for the first rule broken.
		/// </summary>
		public MySqlConnectionOptions(string connectionString)
			: base(connectionString, GetKeywordSynonyms(), false)
		{
			// copy from user's connection string and be sure property is set.

			// conection pool
			pooling = base.a("pooling", true); // defaults True
			// Min and max are compared with each other only after both are read, at the end of the
			// constructor.
			minPoolSize = base.a("min pool size", 0); // defaults 0
			maxPoolSize = base.a("max pool size", 100); // defaults 100
			connectionLifetime = base.a("connection lifetime", 0); // defaults 0

			// server and authentication
			userId = base.a("user id", String.Empty); // defaults String.Empty
			password = base.a("password", String.Empty); // defaults String.Empty
			host = base.a("host", String.Empty); // defaults ""
			database = base.a("database", String.Empty); // defaults ""
			// The literal defaults here and below (3306, 15, 22, 3128, 8888, 300, 65536, 1, true,
			// false) are the same values SetOption compares against when it chooses c over b. A
			// change to one must be mirrored in the other.
			port = base.a("port", 3306); // defaults 3306
			connectionTimeout = base.a("connection timeout", 15); // default 15
			embedded = base.a("embedded", false); // defaults false
			direct = base.a("direct", true); // defaults true
			compress = base.a("compress", false); // defaults false
			unicode = base.a("unicode", false); // defaults false
			// The default enters GetProtocolOption as an enum value and is turned into its name
			// text there.
			protocol = this.GetProtocolOption("protocol", MySqlProtocol.Tcp); // defaults Tcp

			// security and encryption options
			persistSecurityInfo = base.a("persist security info", false);

			// specialty options
			clientInteractive = base.a("client interactive", false);
			serverParameters = base.a( "server parameters", "" );

			sshHost = base.a("ssh host", "");
			sshPort = base.a("ssh port", 22);
			sshUser = base.a("ssh user", "");
			sshPassword = base.a("ssh password", "");

			sslCipherList = base.a("ssl cipher list", "");
			sslCaCert = base.a("ssl ca cert", "");
			sslCert = base.a("ssl cert", "");
			sslKey = base.a("ssl key", "");

			// Proxy and HTTP settings go into the nested objects rather than into fields of this
			// class.
			proxyOptions.Host = base.a("proxy host", "");
			proxyOptions.Port = base.a("proxy port", 3128);
			proxyOptions.User = base.a("proxy user", "");
			proxyOptions.Password = base.a("proxy password", "");

			httpOptions.Host = base.a("http host", "");
			httpOptions.Port = base.a("http port", 8888);
			httpOptions.MaxConnectionAge = base.a("http max connection age", 300);
			httpOptions.StrictContentLength = base.a("http strict content length", true);
			httpOptions.ContentLength = base.a("http content length", 65536);
			httpOptions.KeepAlive = base.a("http keep alive", 1);

			// The checks run in this order, so the first failure decides the message. Min pool
			// size -1 with max 100 fails the min check. Min 0 with max 0 fails the max check
			// before the pair check is reached. Min 5 with max 3 passes both single checks and
			// fails the pair check.
			if (connectionTimeout < 0)
				throw new ArgumentException(JallaRel.Common.ErrorMessages.a("InvalidConnectionOptionValue", "connection timeout"));
			if (connectionLifetime < 0)
				throw new ArgumentException(JallaRel.Common.ErrorMessages.a("InvalidConnectionOptionValue", "connection lifetime"));
			if (maxPoolSize < 1)
				throw new ArgumentException(JallaRel.Common.ErrorMessages.a("InvalidConnectionOptionValue", "max pool size"));
			if (minPoolSize < 0)
				throw new ArgumentException(JallaRel.Common.ErrorMessages.a("InvalidConnectionOptionValue", "min pool size"));
			if (maxPoolSize < minPoolSize)
				throw new ArgumentException(JallaRel.Common.ErrorMessages.a("InvalidMinMaxPoolSizeValues"));
			if (port < 0)
				throw new ArgumentException(JallaRel.Common.ErrorMessages.a("InvalidConnectionOptionValue", "port"));
			if (proxyOptions.Port < 0)
				throw new ArgumentException(JallaRel.Common.ErrorMessages.a("InvalidConnectionOptionValue", "proxy port"));
			if (httpOptions.Port < 0)
				throw new ArgumentException(JallaRel.Common.ErrorMessages.a("InvalidConnectionOptionValue", "http port"));
			if (httpOptions.MaxConnectionAge < 0)
				throw new ArgumentException(JallaRel.Common.ErrorMessages.a("InvalidConnectionOptionValue", "http max connection age"));
			if (httpOptions.ContentLength < 0)
				throw new ArgumentException(JallaRel.Common.ErrorMessages.a("InvalidConnectionOptionValue", "http content length"));
		}

		/// <summary>
		/// Copies the source's fields and nested option values one at a time after base(source)
		/// runs. A new setting has to be added here, in Equals and in the keyword constructor to
		/// keep them in step.
		/// </summary>
		public MySqlConnectionOptions(MySqlConnectionOptions source) : base(source)
		{
			pooling = source.pooling;
			minPoolSize = source.minPoolSize;
			maxPoolSize = source.maxPoolSize;
			connectionLifetime = source.connectionLifetime;
			userId = source.userId;
			password = source.password;
			host = source.host;
			database = source.database;
			port = source.port;
			connectionTimeout = source.connectionTimeout;
			embedded = source.embedded;
			direct = source.direct;
			compress = source.compress;
			unicode = source.unicode;
			protocol = source.protocol;
			persistSecurityInfo = source.persistSecurityInfo;
			clientInteractive = source.clientInteractive;
			serverParameters = source.serverParameters;

			sshHost = source.sshHost;
			sshPort = source.sshPort;
			sshUser = source.sshUser;
			sshPassword = source.sshPassword;

			sslCipherList = source.sslCipherList;
			sslCaCert = source.sslCaCert;
			sslCert = source.sslCert;
			sslKey = source.sslKey;

			// Values go into this instance's own nested objects, so a later SetOption on either
			// instance leaves the other's proxy and HTTP values unchanged.
			proxyOptions.Host = source.proxyOptions.Host;
			proxyOptions.Port = source.proxyOptions.Port;
			proxyOptions.User = source.proxyOptions.User;
			proxyOptions.Password = source.proxyOptions.Password;

			httpOptions.ContentLength = source.httpOptions.ContentLength;
			httpOptions.Host = source.httpOptions.Host;
			httpOptions.MaxConnectionAge = source.httpOptions.MaxConnectionAge;
			httpOptions.Port = source.httpOptions.Port;
			httpOptions.StrictContentLength = source.httpOptions.StrictContentLength;
		}

		/// <summary>
		/// The default becomes its enum name, e.g. MySqlProtocol.Tcp gives "Tcp", so it can be
		/// passed where base.a takes text. The text that comes back goes through
		/// Utils.ToLowerInvariant and then MySqlConnectionStringBuilder.a, whose result is
		/// returned.
		/// </summary>
		private MySqlProtocol GetProtocolOption(string keyword, MySqlProtocol defaultValue)
		{
			string str = JallaRel.Common.Utils.ToLowerInvariant(base.a(keyword, defaultValue.ToString()));
			return MySqlConnectionStringBuilder.a(str);
		}

		#endregion

		#region Methods

		/// <summary>
		/// Returns false for null or any other type, then compares field by field and stops at the
		/// first difference. Strings use C#'s string ==, which compares contents ordinally, so "db"
		/// and "DB" differ for database. Host alone goes through Utils.Compare with true as its
		/// third argument.
		/// </summary>
		public override bool Equals(object obj)
		{
			MySqlConnectionOptions other = obj as MySqlConnectionOptions;
			if (other == null)
				return false;

			if (pooling != other.pooling) return false;
			if (minPoolSize != other.minPoolSize) return false;
			if (maxPoolSize != other.maxPoolSize) return false;
			if (connectionLifetime != other.connectionLifetime) return false;
			if (userId != other.userId) return false;
			if (password != other.password) return false;
			if (!JallaRel.Common.Utils.Compare(host, other.host, true)) return false;
			if (database != other.database) return false;
			if (port != other.port) return false;
			if (connectionTimeout != other.connectionTimeout) return false;
			if (embedded != other.embedded) return false;
			if (direct != other.direct) return false;
			if (compress != other.compress) return false;
			if (unicode != other.unicode) return false;
			if (protocol != other.protocol) return false;
			if (persistSecurityInfo != other.persistSecurityInfo) return false;
			if (clientInteractive != other.clientInteractive) return false;
			if (serverParameters != other.serverParameters) return false;

			if (sshHost != other.sshHost) return false;
			if (sshPort != other.sshPort) return false;
			if (sshUser != other.sshUser) return false;
			if (sshPassword != other.sshPassword) return false;

			if (sslCipherList != other.sslCipherList) return false;
			if (sslCaCert != other.sslCaCert) return false;
			if (sslCert != other.sslCert) return false;
			if (sslKey != other.sslKey) return false;

			if (proxyOptions.Host != other.proxyOptions.Host) return false;
			if (proxyOptions.Port != other.proxyOptions.Port) return false;
			if (proxyOptions.User != other.proxyOptions.User) return false;
			if (proxyOptions.Password != other.proxyOptions.Password) return false;

			if (httpOptions.ContentLength != other.httpOptions.ContentLength) return false;
			if (httpOptions.Host != other.httpOptions.Host) return false;
			if (httpOptions.MaxConnectionAge != other.httpOptions.MaxConnectionAge) return false;
			if (httpOptions.Port != other.httpOptions.Port) return false;
			if (httpOptions.StrictContentLength != other.httpOptions.StrictContentLength) return false;

			return true;
		}

		/// <summary>
		/// Changes one setting by its display name, e.g. "User Id" or "Http Port". A switch on a
		/// string matches exactly and case-sensitively, so "user id", or any keyword without a case
		/// here such as the pool settings, reaches default and throws NotSupportedException. Each
		/// case casts value to the field's type, so a wrong type throws InvalidCastException, and
		/// an int case needs a boxed int, not a long. After storing the value, the method calls c
		/// when it equals the constructor's default and b with its text otherwise.
		/// </summary>
		internal void SetOption(string keyword, object value)
		{
			switch (keyword)
			{
				default:
					{
						throw new NotSupportedException(JallaRel.Common.ErrorMessages.a("KeywordNotSupported", keyword));
					}
				case "User Id":
					userId = (string)value;
					// For strings, both null and "" lead to c, and the field keeps whichever was
					// given.
					if ((userId != null) && (userId != ""))
						b(keyword, userId); 
					else 
						this.c(keyword);
					return;
				case "Password":
					password = (string)value;
					if ((password != null) && (password != ""))
						b(keyword, password); 
					else 
						this.c(keyword);
					return;
				case "Host":
					host = (string)value;
					if ((host != null) && (host != ""))
						b(keyword, host); 
					else 
						this.c(keyword);
					return;
				// Example: 3306 calls c("Port"), while 3307 calls b("Port", "3307").
				case "Port":
					port = (int)value;
					if (port == 3306)
						this.c(keyword);
					else
						b(keyword, port.ToString());
					return;
				case "Database":
					database = (string)value;
					if ((database != null) && (database != ""))
						b(keyword, database); 
					else 
						this.c(keyword);
					return;
				// Direct defaults to true, so the test is inverted here. True calls c, and false
				// calls b with bool.ToString(), which gives "False".
				case "Direct":
					direct = (bool)value;
					if (direct)
						this.c(keyword);
					else
						b(keyword, direct.ToString());
					// This break and the earlier return statements end the method the same way,
					// since nothing follows the switch.
					break;
				case "Embedded":
					embedded = (bool)value;
					if (!embedded)
						this.c(keyword);
					else
						b(keyword, embedded.ToString());
					break;
				case "Unicode":
					unicode = (bool)value;
					if (!unicode)
						this.c(keyword);
					else
						b(keyword, unicode.ToString());
					break;
				case "Compress":
					compress = (bool)value;
					if (!compress) 
						this.c(keyword); 
					else 
						b(keyword, compress.ToString());
					break;
				// Tcp is the default. Any other member is passed to b by its enum name.
				case "Protocol":
					protocol = (MySqlProtocol)value;
					if (protocol == MySqlProtocol.Tcp)
						this.c(keyword);
					else
						b(keyword, protocol.ToString());
					break;
				case "Persist Security Info":
					persistSecurityInfo = (bool)value;
					if (!persistSecurityInfo) 
						this.c(keyword); 
					else 
						b(keyword, persistSecurityInfo.ToString());
					break;
				case "Client Interactive":
					clientInteractive = (bool)value;
					if (!clientInteractive) 
						this.c(keyword); 
					else 
						b(keyword, clientInteractive.ToString());
					break;
				case "Connection Timeout":
					connectionTimeout = (int)value;
					if (connectionTimeout == 15) 
						this.c(keyword); 
					else 
						b(keyword, connectionTimeout.ToString());
					break;
				case "Server Parameters":
					serverParameters = (string)value;
					if ((serverParameters != null) && (serverParameters != ""))
						b(keyword, serverParameters); 
					else 
						this.c(keyword);
					break;

				case "SSH Host":
					sshHost = (string)value;
					if ((sshHost != null) && (sshHost != ""))
						b(keyword, sshHost.ToString());
					else
						this.c(keyword);
					break;
				case "SSH Port":
					sshPort = (int)value;
					if (sshPort == 22)
						this.c(keyword);
					else
						b(keyword, sshPort.ToString());
					break;
				case "SSH User":
					sshUser = (string)value;
					if ((sshUser != null) && (sshUser != ""))
						b(keyword, sshUser.ToString());
					else
						this.c(keyword);
					break;
				case "SSH Password":
					sshPassword = (string)value;
					if ((sshPassword != null) && (sshPassword != ""))
						b(keyword, sshPassword.ToString());
					else
						this.c(keyword);
					break;

				case "SSL Cipher List":
					sslCipherList = (string)value;
					if ((sslCipherList != null) && (sslCipherList != ""))
						b(keyword, sslCipherList.ToString());
					else
						this.c(keyword);
					break;
				case "SSL CA Cert":
					sslCaCert = (string)value;
					if ((sslCaCert != null) && (sslCaCert != ""))
						b(keyword, sslCaCert.ToString());
					else
						this.c(keyword);
					break;
				case "SSL Cert":
					sslCert = (string)value;
					if ((sslCert != null) && (sslCert != ""))
						b(keyword, sslCert.ToString());
					else
						this.c(keyword);
					break;
				case "SSL Key":
					sslKey = (string)value;
					if ((sslKey != null) && (sslKey != ""))
						b(keyword, sslKey.ToString());
					else
						this.c(keyword);
					break;


				case "Proxy Host":
					proxyOptions.Host = (string)value;
					if ((proxyOptions.Host != null) && (proxyOptions.Host != ""))
						b(keyword, proxyOptions.Host);
					else
						this.c(keyword);
					break;
				case "Proxy Port":
					proxyOptions.Port = (int)value;
					if (proxyOptions.Port == 3128)
						this.c(keyword);
					else
						b(keyword, proxyOptions.Port.ToString());
					break;
				case "Proxy User":
					proxyOptions.User = (string)value;
					if ((proxyOptions.User != null) && (proxyOptions.User != ""))
						b(keyword, proxyOptions.User);
					else
						this.c(keyword);
					break;
				case "Proxy Password":
					proxyOptions.Password = (string)value;
					if ((proxyOptions.Password != null) && (proxyOptions.Password != ""))
						b(keyword, proxyOptions.Password);
					else
						this.c(keyword);
					break;

				case "Http Host":
					httpOptions.Host = (string)value;
					if ((httpOptions.Host != null) && (httpOptions.Host != ""))
						b(keyword, httpOptions.Host);
					else
						this.c(keyword);
					break;
				case "Http Port":
					httpOptions.Port = (int)value;
					if (httpOptions.Port == 8888)
						this.c(keyword);
					else
						b(keyword, httpOptions.Port.ToString());
					break;
				case "Http Max Connection Age":
					httpOptions.MaxConnectionAge = (int)value;
					if (httpOptions.MaxConnectionAge == 300)
						this.c(keyword);
					else
						b(keyword, httpOptions.MaxConnectionAge.ToString());
					break;
				// Defaults to true, so the test is inverted as for Direct: only false reaches b.
				case "Http Strict Content Length":
					httpOptions.StrictContentLength = (bool)value;
					if (httpOptions.StrictContentLength)
						this.c(keyword);
					else
						b(keyword, httpOptions.StrictContentLength.ToString());
					break;
				case "Http Content Length":
					httpOptions.ContentLength = (int)value;
					if (httpOptions.ContentLength == 65536)
						this.c(keyword);
					else
						b(keyword, httpOptions.ContentLength.ToString());
					break;
				// The default 1 matches the constructor's fallback for "http keep alive".
				case "Http Keep Alive":
					httpOptions.KeepAlive = (int)value;
					if (httpOptions.KeepAlive == 1)
						this.c(keyword);
					else
						b(keyword, httpOptions.KeepAlive.ToString());
					break;
			}
		}

		/// <summary>
		/// Alias cache shared by all instances. It is null until GetKeywordSynonyms first runs.
		/// </summary>
		private static Hashtable keywordSynonyms;

		/// <summary>
		/// Returns base.ap() unchanged when hiding is not asked for or when an() is true. Otherwise
		/// it calls c with the SSH, proxy and main password keywords on a copy made by the copy
		/// constructor, so those calls act on the copy and not on this instance.
		/// </summary>
		public override string GetConnectionString(bool hideSecurityInfo)
		{
			if (!hideSecurityInfo || this.an())
				return base.ap();

			MySqlConnectionOptions copy = new MySqlConnectionOptions(this);
			copy.c("ssh password");
			copy.c("proxy password");

			// The result of the last c call on the copy is returned.
			return copy.c("Password");
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		#endregion
	}
}
