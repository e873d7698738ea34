using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Data;
using System.Collections;
using System.Reflection;
using System.Security.Permissions;
using System.Globalization;
using JallaRel.Common;

namespace JallaRel.PostgreSql
{
	/// <summary>
	/// Provides a simple way to create and manage the contents of connection strings used 
	/// by the <see cref="PgSqlConnection"/> class.
	/// </summary>
	public class PgSqlConnectionStringBuilder : DbConnectionStringBuilder
	{
		/// <summary>
		/// The order of these values must match the order of the keywords array, because Clear,
		/// Values and Remove cast between array positions and enum values.
		/// </summary>
		private enum KeywordIndex
		{
			UserId2,
			Password2,
			Host2,
			Port2,
			Database2,
			Unicode2,
			Charset2,
			Protocol2,
			ConnectionTimeout2,
			Pooling2,
			MinPoolSize2,
			MaxPoolSize2,
			ConnectionLifetime2,
			PersistSecurityInfo2,
			Schema2
		}

		private bool pooling;
		private int minPoolSize;
		private int maxPoolSize;
		private int connectionLifetime;
		private string userId;
		private string password;
		private string host;
		private string database;
		private string charset;
		private int port;
		private int connectionTimeout;
		private bool unicode;
		private ProtocolVersion protocol;
		private string schema;
		private bool persistSecurityInfo;
		
		/*---------------------------------------------------------------------
		-- methods
		-----------------------------------------------------------------------*/

		static PgSqlConnectionStringBuilder()
		{
			// These are the names under which values are stored in the base dictionary. Each
			// entry's position must equal the matching KeywordIndex value.
			keywords = new string[] {
				"User Id",
				"Password",
				"Host",
				"Port",
				"Database",
				"Unicode",
				"Character Set",
				"Protocol",
				"Connection Timeout",
				"Pooling",
				"Min Pool Size",
				"Max Pool Size",
				"Connection Lifetime",
				"Persist Security Info",
				"Schema"
			};

			// This maps every accepted keyword, including synonyms, to its index. Lookups ignore
			// case ordinally, independent of culture, so "SERVER" and "server" both resolve to Host2.
			// Adding a key that differs from an existing one only by case makes Add throw when the
			// type is first used.
			Hashtable indexes = new Hashtable(StringComparer.OrdinalIgnoreCase);
			indexes.Add("User Id", KeywordIndex.UserId2);
			indexes.Add("Password", KeywordIndex.Password2);
			indexes.Add("Host", KeywordIndex.Host2);
			indexes.Add("Database", KeywordIndex.Database2);
			indexes.Add("Port", KeywordIndex.Port2);
			indexes.Add("Connection Timeout", KeywordIndex.ConnectionTimeout2);
			indexes.Add("Character Set", KeywordIndex.Charset2);
			indexes.Add("Unicode", KeywordIndex.Unicode2);
			indexes.Add("Protocol", KeywordIndex.Protocol2);
			indexes.Add("Pooling", KeywordIndex.Pooling2);
			indexes.Add("Min Pool Size", KeywordIndex.MinPoolSize2);
			indexes.Add("Max Pool Size", KeywordIndex.MaxPoolSize2);
			indexes.Add("Connection Lifetime", KeywordIndex.ConnectionLifetime2);
			// Synonyms resolve to the same index as their canonical keyword. Values are always
			// stored under the canonical name from the keywords array.
			indexes.Add("user", KeywordIndex.UserId2);
			indexes.Add("uid", KeywordIndex.UserId2);
			indexes.Add("pwd", KeywordIndex.Password2);
			indexes.Add("data source", KeywordIndex.Host2);
			indexes.Add("server", KeywordIndex.Host2);
			indexes.Add("connect timeout", KeywordIndex.ConnectionTimeout2);
			indexes.Add("charset", KeywordIndex.Charset2);
			indexes.Add("Schema", KeywordIndex.Schema2);
			indexes.Add("initial schema", KeywordIndex.Schema2);
			indexes.Add("Persist Security Info", KeywordIndex.PersistSecurityInfo2);
			keywordIndexes = indexes;
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="PgSqlConnectionStringBuilder"/> class.
        /// </summary>
		public PgSqlConnectionStringBuilder() : this(null)
		{}

        /// <summary>
        /// Initializes a new instance of the <see cref="PgSqlConnectionStringBuilder"/> class.
        /// </summary>
        /// <param name="connectionString">A string containing information for connecting to a PostgreSQL server.</param>
		public PgSqlConnectionStringBuilder(string connectionString)
		{
			// Defaults are set before any connection string is parsed, so keys that the string
			// leaves out keep these values. Reset must stay in step with these values.
			pooling = true;
			minPoolSize= 0;
			this.maxPoolSize = 100;
			connectionLifetime = 0;
			userId = "";
			password = "";
			host = "";
			database = "";
			this.port = 5432;
			connectionTimeout = 15;
			charset = "";
			unicode = false;
			protocol = ProtocolVersion.Undefined;
			schema = String.Empty;
			persistSecurityInfo = false;

			// A null or empty string leaves all defaults in place without touching the base
			// dictionary.
			if (connectionString != null && connectionString != "") {
				ConnectionString = connectionString;
			}
		}

        /// <summary>
        /// Clears the contents of the <see cref="PgSqlConnectionStringBuilder"/>.
        /// </summary>
		public override void Clear()
		{
			base.Clear();
			// base.Clear only empties the stored pairs. Each field is reset here as well, so the
			// typed properties match the now-empty string.
			for (int i = 0; i < PgSqlConnectionStringBuilder.keywords.Length; i++) {
				Reset((KeywordIndex) i);
			}
		}

        /// <summary>
        /// Clear the properties descriptors.
        /// </summary>
        internal new void ClearPropertyDescriptors()
        {
            base.ClearPropertyDescriptors();
        }

        /// <summary>
        /// Returns a value indicating whether the specified key exists in this PgSqlConnectionStringBuilder instance.
        /// </summary>
        /// <param name="keyword">The key to check.</param>
        /// <returns>True if the PgSqlConnectionStringBuilder contains an entry with the specified key; otherwise false</returns>
		public override bool ContainsKey(string keyword)
		{
			// This is true for any recognised keyword or synonym, even when the value was never
			// set.
			Utils.CheckArgumentNull(keyword, "keyword");
			return keywordIndexes.ContainsKey(keyword);
		}

        /// <summary>
        /// Indicates whether the specified DbConnectionStringBuilder instance is equivalent to this instance 
        /// of DbConnectionStringBuilder using the specified security-sensitive keywords.
        /// </summary>
        /// <param name="connectionStringBuilder">A DbConnectionStringBuilder used to compare connections.</param>
        /// <param name="loginOnly">A value indicating whether to compare only login information or all security specific information.</param>
        /// <returns>true if all non-security-sensitive connection-string key-value pairs match; otherwise false.</returns>
		public override bool EquivalentTo(DbConnectionStringBuilder connectionStringBuilder, bool loginOnly)
		{
            // An exact type match is required, so a derived builder never compares equal.
            if (connectionStringBuilder.GetType() != typeof(PgSqlConnectionStringBuilder))
            {
                return false;
            }

			PgSqlConnectionStringBuilder str = (PgSqlConnectionStringBuilder) connectionStringBuilder;
			if (loginOnly) {
				// For a login-only comparison, the password is compared exactly, while user, host
				// and database use the case-insensitive comparison of Utils.Compare. Port must
				// match.
				return ((Password == str.Password) && Utils.Compare(UserId, str.UserId, true) && Utils.Compare(Host, str.Host, true) 
					&& (Port == str.Port) && Utils.Compare(Database, str.Database, true));
			}

			// Otherwise the stored key/value pairs are compared by the base class.
			return base.EquivalentTo(connectionStringBuilder);
		}

		private object GetValue(PgSqlConnectionStringBuilder.KeywordIndex index)
		{
			switch (index) {
				case KeywordIndex.UserId2:
					return UserId;
				case KeywordIndex.Password2:
					return Password;
				case KeywordIndex.Host2:
					return Host;
				case KeywordIndex.Database2:
					return Database;
				case KeywordIndex.Port2:
					return Port;
				case KeywordIndex.ConnectionTimeout2:
					return ConnectionTimeout;
				case KeywordIndex.Charset2:
					return Charset;
				case KeywordIndex.Unicode2:
					return Unicode;
				case KeywordIndex.Protocol2:
					return Protocol;
				case KeywordIndex.Pooling2:
					return Pooling;
				case KeywordIndex.MinPoolSize2:
					return MinPoolSize;
				case KeywordIndex.MaxPoolSize2:
					return MaxPoolSize;
				case KeywordIndex.ConnectionLifetime2:
					return ConnectionLifetime;
				case KeywordIndex.Schema2:
					// This reads the field directly. Like the other branches, it returns the
					// default when the key is unset.
					return schema;
				case KeywordIndex.PersistSecurityInfo2:
					return PersistSecurityInfo;
			}
			// This is reached only for an index with no case above.
			throw new NotSupportedException(ErrorMessages.GetString("KeywordNotSupported", new object[] { PgSqlConnectionStringBuilder.keywords[(int) index] }));
		}

		private Attribute[] ToAttributeArray(AttributeCollection attributes)
		{
			Attribute[] attributeArray = new Attribute[attributes.Count];
			attributes.CopyTo(attributeArray, 0);
			return attributeArray;
		}

		private PgSqlConnectionStringBuilder.KeywordIndex GetIndex(string keyword)
		{
			Utils.CheckArgumentNull(keyword, "keyword");
			object index = null;
			// A synonym resolves to its canonical index. An unknown keyword throws instead of
			// returning false.
			if (Utils.TryGetValue(PgSqlConnectionStringBuilder.keywordIndexes, keyword, ref index)) {
				return (PgSqlConnectionStringBuilder.KeywordIndex) index;
			}
			throw new NotSupportedException(ErrorMessages.GetString("KeywordNotSupported", new object[] { keyword }));
		}

		/// <summary>
		/// Retrieves the property descriptors of this object's security related properties.
		/// </summary>
		/// <param name="propertyDescriptors">The hashtable to which the property descriptors must be added.</param>
		protected override void GetProperties(Hashtable propertyDescriptors)
		{
			// Only the Password, User Id and Integrated Security descriptors are replaced with
			// SecurityPropertyDescriptors that carry a security flag. All other properties are left for the base
			// class to add.
			foreach (PropertyDescriptor descriptor in TypeDescriptor.GetProperties(this, true)) {
				bool isIntegratedSecurity = false;
				bool isReadOnly = false;
				string displayName = descriptor.DisplayName;
				
				if (displayName == "Integrated Security") {
					isIntegratedSecurity = true;
					isReadOnly = descriptor.IsReadOnly;
				} else if ((displayName == "Password") || (displayName == "User Id")) {
					// Password and User Id stay editable.
					isReadOnly = false;
				} else {
					continue;
				}
				Attribute[] attributeArray = this.ToAttributeArray(descriptor.Attributes);
				SecurityPropertyDescriptor item = new SecurityPropertyDescriptor(descriptor.Name, descriptor.ComponentType, descriptor.PropertyType, 
								isReadOnly, attributeArray);
				item.SetIntegratedSecurity(isIntegratedSecurity);
				propertyDescriptors[displayName] = item;
			}
			base.GetProperties(propertyDescriptors);
		}

        /// <summary>
        /// Removes the entry with the specified key from the PgSqlConnectionStringBuilder instance.
        /// </summary>
        /// <param name="keyword">The key of the key/value pair to be removed from the connection string in this PgSqlConnectionStringBuilder.</param>
        /// <returns>True if the key existed within the connection string and was removed; otherwise false.</returns>
		public override bool Remove(string keyword)
		{
			Utils.CheckArgumentNull(keyword, "keyword");
			object index = null;
			if (Utils.TryGetValue(PgSqlConnectionStringBuilder.keywordIndexes, keyword, ref index)) {
				// The stored pair is removed under its canonical name, whichever synonym was
				// passed in. The field then goes back to its default.
				base.Remove(keywords[(int) index]);
				Reset((KeywordIndex) index);
				return true;
			}
			// An unknown keyword returns false and does not throw.
			return false;
		}
		
		private void Reset(PgSqlConnectionStringBuilder.KeywordIndex index)
		{
			// Each default here must equal the one set in the constructor. Otherwise Remove and
			// Clear would leave different values than a fresh builder.
			switch (index) {
				case KeywordIndex.Pooling2:
					pooling = true;
					return;
				case KeywordIndex.MinPoolSize2:
					minPoolSize = 0;
					return;
				case KeywordIndex.MaxPoolSize2:
					this.maxPoolSize = 100;
					return;
				case KeywordIndex.ConnectionLifetime2:
					connectionLifetime = 0;
					return;
				case KeywordIndex.UserId2:
					userId = "";
					return;
				case KeywordIndex.Password2:
					this.password = "";
					return;
				case KeywordIndex.Host2:
					host = "";
					return;
				case KeywordIndex.Database2:
					database = "";
					return;
				case KeywordIndex.Port2:
					this.port = 5432;
					return;
				case KeywordIndex.ConnectionTimeout2:
					connectionTimeout = 15;
					return;
				case KeywordIndex.Charset2:
					charset = "";
					return;
				case KeywordIndex.Unicode2:
					this.unicode = false;
					return;
				case KeywordIndex.Protocol2:
					protocol = ProtocolVersion.Undefined;
					return;
				case KeywordIndex.PersistSecurityInfo2:
					persistSecurityInfo = false;
					return;
				case KeywordIndex.Schema2:
					schema = "";
					return;
			}
			throw new NotSupportedException(ErrorMessages.GetString("KeywordNotSupported", new object[] { keywords[(int) index] }));
		}

		private void SetValue(string keyword, bool value)
		{
			// With a null provider, booleans are stored as "True" or "False".
			base[keyword] = value.ToString((IFormatProvider) null);
		}

		private void SetValue(string keyword, int value)
		{
			base[keyword] = value.ToString((IFormatProvider) null);
		}

		private void SetValue(string keyword, string value)
		{
			// A null string throws here, before the caller's field assignment runs, so the field
			// and the stored pair never disagree.
			Utils.CheckArgumentNull(value, keyword);
			base[keyword] = value;
		}

        /// <summary>
        /// Indicates whether the specified key exists in this PgSqlConnectionStringBuilder instance.
        /// </summary>
        /// <param name="keyword">The key to locate in the PgSqlConnectionStringBuilder.</param>
        /// <returns>True if the PgSqlConnectionStringBuilder contains an entry with the specified key; otherwise false.</returns>
		public override bool ShouldSerialize(string keyword)
		{
			Utils.CheckArgumentNull(keyword, "keyword");
			object index = null;
			// The keyword must be recognised and also present in the base dictionary under its
			// canonical name.
			return (Utils.TryGetValue(PgSqlConnectionStringBuilder.keywordIndexes, keyword, ref index) && base.ShouldSerialize(keywords[(int) index]));
		}

        /// <summary>
        /// Retrieves a value corresponding to the supplied key from this PgSqlConnectionStringBuilder.
        /// </summary>
        /// <param name="keyword">The key of the item to retrieve.</param>
        /// <param name="value">The value corresponding to the key.</param>
        /// <returns>True if keyword was found within the connection string, otherwise false.</returns>
		public override bool TryGetValue(string keyword, out object value)
		{
			object index = null;
			// A recognised keyword always yields a value, which is the default when unset. Unknown
			// keywords give null and false, without throwing.
			if (Utils.TryGetValue(keywordIndexes, keyword, ref index)) {
				value = GetValue((KeywordIndex) index);
				return true;
			}
			value = null;
			return false;
		}

        /// <summary>
        /// Gets an <see cref="ICollection"/> that contains the keys in the <see cref="PgSqlConnectionStringBuilder"/>.
        /// </summary>
		public override ICollection Keys
		{
			get {
				// This returns only the canonical keywords, never the synonyms.
				return PgSqlConnectionStringBuilder.keywords;
			}
		}

        /// <summary>
        /// Gets an <see cref="ICollection"/> that contains the values in the <see cref="PgSqlConnectionStringBuilder"/>.
        /// </summary>
		public override ICollection Values
		{
			get {
				object[] objArray = new object[PgSqlConnectionStringBuilder.keywords.Length];
				// Positions line up with Keys because index i is cast straight to KeywordIndex.
				for (int i = 0; i < objArray.Length; i++) {
					objArray[i] = this.GetValue((PgSqlConnectionStringBuilder.KeywordIndex) i);
				}
				return objArray;
			}
		}


		internal static ProtocolVersion ParseProtocolVersion(object value)
		{
			// An enum value passes through unchanged. Any other value is converted to a string and
			// matched ignoring case. For example, "VER30" and "3" both give Ver30, while "" gives
			// Undefined.
			if (value is ProtocolVersion) {
				return (ProtocolVersion) value;
			}
			switch (SecureValue.ToText(value).ToLower(CultureInfo.CurrentCulture)) {
				case "":
				case "undefined":
					return ProtocolVersion.Undefined;

				case "2":
				case "ver20":
					return ProtocolVersion.Ver20;

				case "3":
				case "ver30":
					return ProtocolVersion.Ver30;
			}
			throw new ArgumentException(ErrorMessages.GetString("InvalidProtocol"));
		}

		internal static string FormatProtocolVersion(ProtocolVersion value)
		{
			// These outputs are accepted back by ParseProtocolVersion, so a stored value survives
			// a round trip. For example, Ver20 becomes "2" and then Ver20 again.
			switch (value) {
				case ProtocolVersion.Undefined:
					return "";

				case ProtocolVersion.Ver20:
					return "2";

				case ProtocolVersion.Ver30:
					return "3";
			}
			throw new ArgumentException(ErrorMessages.GetString("InvalidProtocolValue"));
		}

        /// <summary>
        /// Gets or sets the value associated with the specified key.
        /// </summary>
		public override object this[string keyword]
		{
			get {
				PgSqlConnectionStringBuilder.KeywordIndex index = this.GetIndex(keyword);
				return this.GetValue(index);
			}
			set {
				// Assigning null removes the key and restores that property's default.
				if (value == null) {
					Remove(keyword);
				} else {
					// Each branch goes through the typed property, so the field and the stored
					// string are updated together.
					switch (this.GetIndex(keyword)) {
						case KeywordIndex.Pooling2:
							Pooling = SecureValue.ToBoolean(value);
							return;
						case KeywordIndex.MinPoolSize2:
							MinPoolSize = SecureValue.ToInt32(value);
							return;

						case KeywordIndex.MaxPoolSize2:
							MaxPoolSize = SecureValue.ToInt32(value);
							return;

						case KeywordIndex.ConnectionLifetime2:
							ConnectionLifetime = SecureValue.ToInt32(value);
							return;

						case KeywordIndex.UserId2:
							UserId = SecureValue.ToText(value);
							return;

						case KeywordIndex.Password2:
							Password = SecureValue.ToText(value);
							return;

						case KeywordIndex.Host2:
							Host = SecureValue.ToText(value);
							return;

						case KeywordIndex.Database2:
							Database = SecureValue.ToText(value);
							return;

						case KeywordIndex.Port2:
							Port = SecureValue.ToInt32(value);
							return;

						case KeywordIndex.ConnectionTimeout2:
							ConnectionTimeout = SecureValue.ToInt32(value);
							return;

						case KeywordIndex.Charset2:
							Charset = SecureValue.ToText(value);
							return;

						case KeywordIndex.Unicode2:
							Unicode = SecureValue.ToBoolean(value);
							return;

						case KeywordIndex.Protocol2:
							Protocol = PgSqlConnectionStringBuilder.ParseProtocolVersion(value);
							return;

						case KeywordIndex.Schema2:
							Schema = SecureValue.ToText(value);
							return;

						case KeywordIndex.PersistSecurityInfo2:
							PersistSecurityInfo = SecureValue.ToBoolean(value);
							return;
					}
					throw new NotSupportedException(ErrorMessages.GetString("KeywordNotSupported", new object[] { keyword }));
				}
			}
		}

        /// <summary>
        /// Gets a value indicating whether the <see cref="PgSqlConnectionStringBuilder"/> has a fixed size.
        /// </summary>
        [Browsable(false)]
		public override bool IsFixedSize
		{
			get {
				// The set of keywords is fixed. Only their values change.
				return true;
			}
		}

        /// <summary>
        /// Gets or sets if the connection must use pooling.
        /// </summary>
		[Category("Pooling"), RefreshProperties(RefreshProperties.All), DisplayName("Pooling"), ResourceDescription("DbConnectionString_Pooling")]
		public bool Pooling
		{
			get {
				return pooling;
			}
			set {
				// The stored string is written first, so a failure leaves the field unchanged. The
				// other property setters follow the same order.
				this.SetValue("Pooling", value);
				pooling = value;
			}
		}

        /// <summary>
        /// Gets or sets the minimum connection pool size.
        /// </summary>
		[Category("Pooling"), DisplayName("Min Pool Size"), RefreshProperties(RefreshProperties.All), ResourceDescription("DbConnectionString_MinPoolSize")]
		public int MinPoolSize
		{
			get {
				return minPoolSize;
			}
			set {
				this.SetValue("Min Pool Size", value);
				minPoolSize = value;
			}
		}

        /// <summary>
        /// Gets or sets the maximum connection pool size.
        /// </summary>
		[Category("Pooling"), DisplayName("Max Pool Size"), RefreshProperties(RefreshProperties.All), ResourceDescription("DbConnectionString_MaxPoolSize")]
		public int MaxPoolSize
		{
			get {
				return this.maxPoolSize;
			}
			set {
				this.SetValue("Max Pool Size", value);
				this.maxPoolSize = value;
			}
		}

        /// <summary>
        /// Gets or sets the connection lifetime (in seconds) after which the connection is closed.
        /// </summary>
		[Category("Pooling"), RefreshProperties(RefreshProperties.All), DisplayName("Connection Lifetime"), ResourceDescription("DbConnectionString_ConnectionLifetime")]
		public int ConnectionLifetime
		{
			get {
				return this.connectionLifetime;
			}
			set {
				this.SetValue("Connection Lifetime", value);
				this.connectionLifetime = value;
			}
		}

        /// <summary>
        /// Gets or sets the User ID to be used when connecting to the server.
        /// </summary>
		[Category("Security"), RefreshProperties(RefreshProperties.All), DisplayName("User Id"), ResourceDescription("DbConnectionString_UserId")]
		public string UserId
		{
			get {
				return this.userId;
			}
			set {
				this.SetValue("User Id", value);
				this.userId = value;
			}
		}

        /// <summary>
        /// Gets or sets the password for the account to connect with.
        /// </summary>
		[Category("Security"), RefreshProperties(RefreshProperties.All), PasswordPropertyText(true), ResourceDescription("DbConnectionString_Password"), DisplayName("Password")]
		public string Password
		{
			get {
				return this.password;
			}
			set {
				this.SetValue("Password", value);
				this.password = value;
			}
		}

        /// <summary>
        /// Gets or sets the database server host.
        /// </summary>
		[Category("Source"), DisplayName("Host"), ResourceDescription("DbConnectionString_Host"), RefreshProperties(RefreshProperties.All), Editor("JallaRel.PostgreSql.Design.PgSqlConnectionHostEditor, JallaRel.PostgreSql.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		public string Host
		{
			get {
				return this.host;
			}
			set {
				this.SetValue("Host", value);
				this.host = value;
			}
		}

        /// <summary>
        /// Gets or sets the database name to be used in the database server.
        /// </summary>
		[Category("Source"), RefreshProperties(RefreshProperties.All), ResourceDescription("DbConnectionString_Database"), DisplayName("Database"), Editor("JallaRel.PostgreSql.Design.PgSqlConnectionStringBuilderDatabaseEditor, JallaRel.PostgreSql.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		public string Database
		{
			get {
				return this.database;
			}
			set {
				this.SetValue("Database", value);
				this.database = value;
			}
		}

        /// <summary>
        /// Gets or sets the database server port to connect.
        /// </summary>
		[DefaultValue(5432), DisplayName("Port"), Category("Source"), RefreshProperties(RefreshProperties.All), ResourceDescription("DbConnectionString_Port")]
		public int Port
		{
			get {
				return this.port;
			}
			set {
				this.SetValue("Port", value);
				this.port = value;
			}
		}

        /// <summary>
        /// Gets or sets the connection timeout.
        /// </summary>
		[DisplayName("Connection Timeout"), ResourceDescription("DbConnectionString_ConnectionTimeout"), RefreshProperties(RefreshProperties.All), Category("Initialization")]
		public int ConnectionTimeout
		{
			get {
				return this.connectionTimeout;
			}
			set {
				this.SetValue("Connection Timeout", value);
				this.connectionTimeout = value;
			}
		}

        /// <summary>
        /// Gets or sets the character set to use in the connection.
        /// </summary>
		[Category("Initialization"), RefreshProperties(RefreshProperties.All), ResourceDescription("DbConnectionString_CharSet"), DisplayName("Character Set"), Editor("JallaRel.PostgreSql.Design.PgSqlConnectionStringBuilderCharSetEditor, JallaRel.PostgreSql.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		public string Charset
		{
			get {
				return this.charset;
			}
			set {
				this.SetValue("Character Set", value);
				this.charset = value;
			}
		}

        /// <summary>
        /// Gets or sets the protocol version to use when connecting with the server.
        /// </summary>
		[Category("Initialization"), RefreshProperties(RefreshProperties.All), DisplayName("Protocol"), ResourceDescription("DbConnectionString_Protocol")]
		public ProtocolVersion Protocol
		{
			get {
				return protocol;
			}
			set {
				// The enum is stored as "", "2" or "3". An undefined enum value throws before the
				// field changes.
				this.SetValue("Protocol", PgSqlConnectionStringBuilder.FormatProtocolVersion(value));
				protocol = value;
			}
		}

        /// <summary>
        /// Gets or sets a value indicating if string values must be handled as Unicode.
        /// </summary>
		[Category("Initialization"), RefreshProperties(RefreshProperties.All), DisplayName("Unicode"), ResourceDescription("DbConnectionString_Unicode")]
		public bool Unicode
		{
			get {
				return this.unicode;
			}
			set {
				this.SetValue("Unicode", value);
				this.unicode = value;
			}
		}


		/// <summary>
		/// Gets or sets the default database schema used when connecting to the server database.
		/// </summary>
		[Category("Source"), RefreshProperties(RefreshProperties.All), DisplayName("Schema"), ResourceDescription("DbConnectionString_InitialSchema"), Editor("JallaRel.PostgreSql.Design.PgSqlConnectionStringBuilderInitialSchemaEditor, JallaRel.PostgreSql.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		public string Schema
		{
			get {
				return schema;
			}
			set {
				this.SetValue("Schema", value);
				schema = value;
			}
		}

        /// <summary>
        /// Gets or sets if password information must be persisted within the connection string.
        /// </summary>
		[Category("Security"), RefreshProperties(RefreshProperties.All), DisplayName("Persist Security Info"), ResourceDescription("DbConnectionString_PersistSecurityInfo")]
		public bool PersistSecurityInfo
		{
			get {
				return this.persistSecurityInfo;
			}
			set {
				this.SetValue("Persist Security Info", value);
				this.persistSecurityInfo = value;
			}
		}

		private static readonly string[] keywords;
		private static readonly Hashtable keywordIndexes;

		internal sealed class PgSqlConnectionStringBuilderConverter : ExpandableObjectConverter
		{
			// Methods
			public PgSqlConnectionStringBuilderConverter()
			{}

			public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
			{
				// Designer serialization needs InstanceDescriptor support to emit constructor
				// code.
				if (typeof(InstanceDescriptor) == destinationType) {
					return true;
				}
				return base.CanConvertTo(context, destinationType);
			}

			public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
			{
				if (destinationType == null) {
					throw new ArgumentNullException("destinationType");
				}
				if (typeof(InstanceDescriptor) == destinationType) {
					PgSqlConnectionStringBuilder builder = value as PgSqlConnectionStringBuilder;
					if (builder != null) {
						return this.CreateInstanceDescriptor(builder);
					}
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}

			private InstanceDescriptor CreateInstanceDescriptor(PgSqlConnectionStringBuilder builder) 
			{
				// The builder is rebuilt only from its ConnectionString through the string
				// constructor. Anything not held in the connection string is not carried over.
				Type[] types = new Type[] { typeof(string) };
				object[] objArray = new object[] { builder.ConnectionString };
				ConstructorInfo constructorInfo = typeof(PgSqlConnectionStringBuilder).GetConstructor(types);
				return new InstanceDescriptor(constructorInfo, objArray);
			}
		}
	}


}
