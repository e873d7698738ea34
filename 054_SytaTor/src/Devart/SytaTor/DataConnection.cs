/*
 * Represents one saved database connection as an explorer tree node, and persists it to the
 * registry. Each connection keeps its own settings: provider Guid, name, full and password-free
 * connection strings, and schema display flags. It creates the provider's connection support
 * object lazily and replays the provider options held in a hashtable onto it. State changes from
 * that support object update the tree node, write to the output pane and raise StateChanged.
 * Passwords are stored in the registry apart from the connection string. They are encrypted with
 * ProtectedData for the current user, and DES decryption is tried when that fails.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using Devart.SytaTor.Utils;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.Data;
using SchemaType = JallaRel.DbTools.SchemaType;
using OperationAbortedException = JallaRel.DbTools.OperationAbortedException;

namespace Devart.SytaTor
{
    /// <summary>
    /// Represents connection to a database.
    /// </summary>
    public sealed class DataConnection : IDataConnection, IDisposable, ISummaryObject
    {
        #region Fields

        /// <summary>
        /// Owning connection service. Name uniqueness checks enumerate it, it saves all
        /// connections, it removes this one on delete, and it is the fallback parent hierarchy.
        /// </summary>
        private IDataConnectionService opService;
        /// <summary>
        /// Provider-specific registry values kept until the support object exists; after that the
        /// serializer reads from and writes to the support object instead.
        /// </summary>
        private Hashtable options = null;
        private IDataConnectionSupport connectionSupport = null;
        // Provider's GUID
        private Guid provider;
        /// <summary>
        /// Explicit parent set through ParentHierarchy; when null, the owning service is used.
        /// </summary>
        private IHierarchy parentHierarchy = null;
        /// <summary>
        /// Same as connectionString but with the password keys (and Pooling when the IDE type is
        /// "STUDIO") removed; this form is shown, and stored when the password is not saved.
        /// </summary>
        private string displayConnectionString;
        /// <summary>
        /// Full connection string, which may include the password.
        /// </summary>
        private string connectionString;
        private string name = String.Empty;
        /// <summary>
        /// Last object built by GetBrowseObject; OnDelete clears it.
        /// </summary>
        private IComponent browseComponent = null;
        /// <summary>
        /// When false the support object is told to prompt for the password, and only the
        /// password-free string is handed to it or written to the registry.
        /// </summary>
        private bool savePassword = true;
        /// <summary>
        /// Once false, the ConnectionSupport getter throws instead of retrying creation, and the
        /// node is drawn as an uncollapsible leaf.
        /// </summary>
        private bool isValid = true;
        private bool isExpanded = false;
        private bool showAllObjects = false;
        private bool groupObjects = true;
        private bool suppressConnectForm = false;
        /// <summary>
        /// Backing delegate for StateChanged; OnStateChange invokes it after its own handling.
        /// </summary>
        private EventHandler stateChangeEvent;
        // Set by the shell's connection service (054) while it refreshes a connection: its state changes are then not
        // announced. It stands here, beside the connection, since the Visual Studio package's service (028) holds the
        // connections too.
        internal static bool FBlackNotifications;
        #endregion
        
        #region Encription strings

        /// <summary>
        /// DES key and IV used only by DecryptLegacy.
        /// </summary>
        static byte[] key = {0x01, 0x23, 0x45, 0x67, 0x89, 0xAB, 0xCD, 0xEF};
        static byte[] vector = {0x12, 0x34, 0x56, 0x78, 0x90, 0xAB, 0xCD, 0xEF};

        #endregion
        
        /// <summary>
        /// Owner window for the commit and delete prompts: the control hosted by the explorer's
        /// tool window.
        /// </summary>
        internal static IWin32Window DbExplorerWindow
        {
            get
            {
                return ((IToolWindow)ServiceManager.Explorer.Window).HostedControl;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataConnection"/> class with a specifuied service and registry key.
        /// </summary>
        /// <param name="service">The connection service.</param>
        /// <param name="connectionKey">The registry key.</param>
        public DataConnection(IDataConnectionService service, RegistryKey connectionKey)
        {
            // The support object is not created here; the ConnectionSupport getter creates it on
            // first use from the values LoadOptions read.
            opService = service;

            // With a null key the provider Guid stays empty and the name stays blank.
            if (connectionKey != null)
                LoadOptions(connectionKey);
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="DataConnection"/> class with a specifuied service and connsction support.
        /// </summary>
        /// <param name="service">The connection service.</param>
        /// <param name="support">The connection support.</param>
        public DataConnection(IDataConnectionService service, IDataConnectionSupport support)
        {
            opService = service;
            // The support object already exists, so name, provider and connection strings are all
            // taken from it.
            AssignConnectionSupport(support);
            isValid = true;
        }


        /// <summary>
        /// Gets the server version.
        /// </summary>
        /// <value>The server version.</value>
        [ReadOnly(true)]
        public string ServerVersion
        {
            get
            {
                // Reading this never forces the support object to be created.
                if (connectionSupport == null)
                    return string.Empty;
                return connectionSupport.ServerVersion;
            }
        }

        #region OperationAbortedException Property
        
        /// <summary>
        /// Set only when creating the support object failed with OperationAbortedException; nothing
        /// here resets it to false.
        /// </summary>
        bool couldNotBeOpened;

        /// <summary>
        /// Indicates if IDataConnection connection support could not be created
        /// because of user cancelation e.g.
        /// </summary>
        internal bool CouldNotBeOpened
        {
            get { return couldNotBeOpened; }
        }
        #endregion

        
        /// <summary>
        /// Assigns the connection support.
        /// </summary>
        /// <param name="connectionSupport">The connection support.</param>
        public void AssignConnectionSupport(IDataConnectionSupport connectionSupport)
        {
            // Unhooks the old support object first, so OnStateChange is not wired to two objects
            // at once.
            if (this.connectionSupport != null)
                this.connectionSupport.StateChange -= OnStateChange;
            this.connectionSupport = connectionSupport;
            this.connectionSupport.DataConnection = (IDataConnection)this;
            // The support object's prompting follows the current SavePassword setting.
            this.connectionSupport.PromptForPassword = !savePassword;
            // The name comes from the provider's default and is made unique among the service's
            // connections.
            this.name = MiscUtils.MakeUniqueName((IDataConnection)this, this.connectionSupport.GetDefaultName());
            this.connectionSupport.StateChange += OnStateChange;

            provider = this.connectionSupport.Provider;
            connectionString = this.connectionSupport.ConnectionString;
            displayConnectionString = StripConnectionString(connectionString);

            // failSafe is true here, so a provider that cannot show only the current schema forces
            // ShowAllObjects on.
            SetSchemaTypeIfNeeded(true);
        }


        #region ISummaryObject Members
        [Browsable(false)]
        string ISummaryObject.Caption
        {

            get { return this.Name; }
        }

        [Browsable(false)]
        string ISummaryObject.Description
        {
            get { return this.DisplayConnectionString; }
        }

        [Browsable(false)]
        SummaryType ISummaryObject.SummaryType
        {
            get { return SummaryType.ChildObject; }
        }

        SummaryColumn[] ISummaryObject.GetSummarySchema()
        {
            // With all schemas shown, the support object itself supplies the summary; otherwise
            // the object for the current database does. The ConnectionSupport access can create
            // the support object and throw.
            ISummaryObject summaryObject = showAllObjects ?
                this.ConnectionSupport as ISummaryObject
               : this.ConnectionSupport.FindDatabase(this.ConnectionSupport.Database, null) as ISummaryObject;
            if (summaryObject != null)
                return summaryObject.GetSummarySchema();
            else
                return null;
        }

        object ISummaryObject.GetSummaryInfo(string objectType, IDbCommandExtension command,IAsyncOperation asyncOperation)
        {
            // Checking IsOpen first means a closed connection returns null without creating the
            // support object.
            if (IsOpen)
            {
                ISummaryObject summaryObject = showAllObjects ?
                    this.ConnectionSupport as ISummaryObject
                    : this.ConnectionSupport.FindDatabase(this.ConnectionSupport.Database, null) as ISummaryObject;
                if (summaryObject != null)
                    return summaryObject.GetSummaryInfo(objectType, command, asyncOperation);
            }
            return null;
        }
        
        #endregion

        
        #region private stuff

        /// <summary>
        /// Removes the password from a connection string.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <returns>String without passwords.</returns>
        private static string StripConnectionString(string connectionString)
        {
            // Passwords are removed under both the "Password" and "Pwd" keys.
            string[] removeValues;

            // The shell gives its IDE type by its shell service, the Visual Studio package (028) in its globals.
            string ideType = ServiceManager.Shell != null ? ServiceManager.Shell.IdeType : (string)ServiceManager.Globals[ConfigRes.IdeType];
            // Only the "STUDIO" IDE type also drops the Pooling key.
            if (ideType == "STUDIO")
                removeValues = new string[3] { "Password", "Pwd", "Pooling" };
            else
                removeValues = new string[2] { "Password", "Pwd" };

            return DbConnectionString.RemoveKeyValuePairs(connectionString, removeValues);
        }

        /// <summary>
        /// Checks if the connection name is unique.
        /// </summary>
        /// <param name="name">The connection name to check.</param>
        /// <returns>
        /// 	<c>true</c> if name is unique; otherwise, <c>false</c>.
        /// </returns>
        private bool IsUniqueName(string name)
        {
            // Comparison ignores case and skips this connection, so renaming "Local" to "LOCAL" is
            // allowed but a second "local" is not.
            string testName = name.ToLower();
            foreach (IDataConnection conn in opService)
            {
                if ((conn != this) && (testName == conn.Name.ToLower()))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Sets the name.
        /// </summary>
        /// <param name="value">The connection name value.</param>
        /// <param name="throwException">if set to <c>true</c> [throw exception].</param>
        /// <exception cref="DbToolsException">
        /// When <b>connectionName</b> is not unique.
        /// </exception>
        private void SetName(string value, bool throwException)
        {
            // Nothing happens when the value is unchanged, so no refresh is sent either.
            if (this.name != value)
            {
                if (value == null)
                    this.name = String.Empty;

                // On a clash the old name is kept. Callers passing throwException get an exception
                // and no node refresh; other callers get an error box and then the refresh.
                if (IsUniqueName(value))
                    this.name = value;
                else
                {
                    string errorMessage = string.Format(SR.ConnectionNameExists, value);
                    if (throwException)
                        throw new DbToolsException(errorMessage);
                    ServiceManager.Messages.ShowError(null, errorMessage);
                }
                FireIsValidChanged();
            }
        }

        /// <summary>
        /// Obtains the options.
        /// </summary>
        /// <param name="nodeKey">The registry key.</param>
        private void ObtainOptions(RegistryKey nodeKey)
        {
            // Copies every registry value except those LoadOptions reads itself into the options
            // table; a duplicate key in the table would make Hashtable.Add throw.
            string[] valueNames = nodeKey.GetValueNames();

            foreach (string valueName in valueNames)
                if (Array.IndexOf(skipObtainingOptions, valueName) < 0)
                    options.Add(valueName, nodeKey.GetValue(valueName));
        }

        /// <summary>
        /// Returns options to a specified registry path.
        /// </summary>
        /// <param name="nodeKey">The registry key.</param>
        private void ReturnOptions(RegistryKey nodeKey)
        {
            // Writes the held provider options back unchanged, used when no support object was
            // created to serialize them.
            foreach (object key in options.Keys)
                nodeKey.SetValue(key.ToString(), options[key]);
        }

        /// <summary>
        /// changes the password in the connection string
        /// </summary>
        /// <param name="connectionString">The initial connection string</param>
        /// <param name="newPassword">The new password value</param>
        /// <param name="originalPassword">The initial password value</param>
        /// <returns>The resulting connection string</returns>
        private string ExtractPassword(string connectionString, string newPassword, out string originalPassword)
        {
            // Swaps the password value for newPassword and returns the old one. "Password" is
            // looked up before "Pwd" and only the first match is changed.
            DbConnectionString dbConnectionString = new DbConnectionString(connectionString, null);
            string[] pwdNames = new string[] { "Password", "Pwd" };
            for (int i = 0; i < pwdNames.Length; i++)
            {
                if (dbConnectionString.ContainsKey(pwdNames[i]))
                {
                    originalPassword = dbConnectionString[pwdNames[i]];
                    dbConnectionString[pwdNames[i]] = newPassword;
                    // Example: "Data Source=x;Pwd=abc" with newPassword "1" gives originalPassword
                    // "abc" and a string whose Pwd value is "1".
                    return dbConnectionString.ToString();
                }
            }
            // With no password key the string comes back unchanged and originalPassword is empty.
            originalPassword = "";
            return connectionString;
        }


        private void OnStateChange(object sender, EventArgs ea)
        {
            // While the flag is set, no node update, no output and no StateChanged event happen.
            if (FBlackNotifications)
                return;

            if (ParentHierarchy != null)
                ParentHierarchy.UpdateNodeStatus((INode)this);
            if (IsOpen)
            {
                // When the password is not saved, opening the connection makes the service save
                // all connections.
                if (!savePassword)
                    opService.SaveConnections();

                ServiceManager.Output.OutputString("General", String.Format(SR.Connected, Name), false);
            }
            else
            {
                ServiceManager.Output.OutputString("General", String.Format(SR.Disconnected, Name), false);
            }

            // Listeners are notified last, after the tree node and output pane have been updated.
            if (stateChangeEvent != null)
                stateChangeEvent(this, EventArgs.Empty);
        }

        private void DoIsValidChanged()
        {
            if (ParentHierarchy != null)
            {
                // An invalid connection cannot have children, so its node is collapsed before its
                // status is redrawn.
                if (!IsValid)
                    ServiceManager.Explorer.HierarchyWindow.CollapseNode((INode)this);
                ParentHierarchy.UpdateNodeStatus((INode)this);
            }
        }

        private void FireIsValidChanged()
        {
            // Node updates must run on the UI thread. Invoke blocks the calling thread until the
            // update is done.
            if (ServiceManager.MarshalingControl.InvokeRequired)
                ServiceManager.MarshalingControl.Invoke(new MethodInvoker(DoIsValidChanged));
            else
                DoIsValidChanged();
        }
       
        #endregion

        #region Public members

        /// <summary>
        /// Gets or sets a value indicating whether to save the password.
        /// </summary>
        /// <value><c>true</c> if password should be saved; otherwise, <c>false</c>.</value>
        [Browsable(true), ReadOnly(true)]
        public bool SavePassword
        {
            get
            {
                return savePassword;
            }
            set
            {
                // The value is also pushed to an existing support object; otherwise it is applied
                // when that object is created.
                if (savePassword != value)
                {
                    savePassword = value;
                    if (connectionSupport != null)
                        connectionSupport.PromptForPassword = !value;
                }
            }
        }

        /// <summary>
        /// Gets the provider.
        /// </summary>
        /// <value>The provider.</value>
        [Browsable(false)]
        public Guid Provider
        {
            get
            {
                return provider;
            }
        }

        /// <summary>
        /// Gets or sets the name of the connection.
        /// </summary>
        /// <value>The name of the connection.</value>
        /// <exception cref="DbToolsException">
        /// When name is not unique.
        /// </exception>
        [Browsable(false)]
        public string Name
        {
            get { return name; }
            set { SetName(value, false); }
        }

        /// <summary>
        /// Gets or sets the display connection string.
        /// </summary>
        /// <value>The display connection string.</value>
        [ReadOnly(true)]
        [DisplayName("Connection String")]
        public string DisplayConnectionString
        {
            get { return displayConnectionString; }
            set
            {
                // The new value becomes the full string, and the password-free display form is
                // derived from it.
                connectionString = value;
                displayConnectionString = StripConnectionString(connectionString);

                // This must be checked before the support object gets the new string, because the
                // default name it compares against can depend on that string.
                bool nameAutoGenerated = ConnectionSupport.IsNameAutoGenerated(name);
                ConnectionSupport.ConnectionString = value;
                // Only names that were generated automatically follow the new connection string;
                // names set by the user are kept.
                if (nameAutoGenerated)
                    name = MiscUtils.MakeUniqueName((IDataConnection)this, ConnectionSupport.GetDefaultName());
            }
        }

        /// <summary>
        /// Gets the connection support.
        /// </summary>
        /// <value>The connection support.</value>
        [Browsable(false)]
        public IDataConnectionSupport ConnectionSupport
        {
            get
            {
                // Lazy creation. The first access builds the support object from the provider's
                // factory, the options read from the registry and the saved flags.
                if (connectionSupport == null)
                {
                    
                    if (isValid)
                    {
                        try
                        {
                            connectionSupport = ServiceManager.Providers[provider].CreateObject("DataConnectionSupport") as IDataConnectionSupport;
                            connectionSupport.DataConnection = (IDataConnection)this;
                            // The password is passed on only when it is saved; otherwise the
                            // stripped string is used and the support object prompts.
                            connectionSupport.ConnectionString = savePassword ? connectionString : displayConnectionString;
                            connectionSupport.PromptForPassword = !savePassword;
                            connectionSupport.StateChange += OnStateChange;
                            // Replays the provider options gathered by ObtainOptions onto the new
                            // object.
                            ObjectSerializer.LoadObject(new HashTableStorage(options), connectionSupport);
                            SetSchemaTypeIfNeeded(true);

                            IsValid = true;
                        }
                        catch (Exception ex)
                        {
                            // A user cancel leaves the connection valid and only sets
                            // CouldNotBeOpened; any other failure marks it invalid. Both rethrow.
                            if (ex is OperationAbortedException)
                            {
                                couldNotBeOpened = true;
                            }
                            else
                                IsValid = false;
                            throw;
                        }
                    }
                    else
                        throw new DbToolsException(string.Format("Failed to load database provider for {0}.", ServiceManager.Providers[Provider].DisplayName));
                }

                return connectionSupport;
            }
        }


        /// <summary>
        /// Gets a value indicating whether the IDataConnection connection support has been created.
        /// </summary>
        [Browsable(false)]
        public bool IsConnectionSupportCreated
        {
            get
            {
                // Lets callers test for the support object without triggering its creation through
                // the ConnectionSupport getter.
                return (connectionSupport != null);
            }
        }


        [Browsable(false)]
        public bool InTransaction
        {
            get
            {
                // A connection whose support object was never created has no transaction.
                if (connectionSupport == null)
                    return false;
                return connectionSupport.InTransaction;
            }
        }


        /// <summary>
        /// Gets a value indicating if connection is open.
        /// </summary>
        /// <value><c>true</c> if connection is open; otherwise, <c>false</c>.</value>
        [DisplayName("Open")]
        public bool IsOpen
        {
            get
            {
                // False until the support object exists, so checking this never creates it.
                if (connectionSupport == null)
                    return false;
                return connectionSupport.IsOpen;
            }
        }

        /// <summary>
        /// Gets a value indicating if connection is valid.
        /// </summary>
        /// <value><c>true</c> if connection is valid; otherwise, <c>false</c>.</value>
        [Browsable(false)]
        public bool IsValid
        {
            get
            {
                return isValid;
            }
            set
            {
                // Redraws the node only when the value actually changes.
                if (isValid != value)
                {
                    isValid = value;
                    FireIsValidChanged();
                }
            }
        }

        ///<summary>
        /// Gets or sets possibility to show objects from all schemas in database.
        /// Note that this property takes no effect for databases with no<br/>
        /// support for schemas, e.g. MySQL.
        ///</summary>
        [Browsable(false)]
        public bool ShowAllObjects
        {
            get { return showAllObjects; }
            set
            {
                if (showAllObjects != value)
                {
                    showAllObjects = value;
                    // Before the support object exists, the flag is only stored; creation applies
                    // it later through SetSchemaTypeIfNeeded.
                    if (connectionSupport != null)
                        SetSchemaTypeIfNeeded(false);
                    FireIsValidChanged();
                }
            }
        }

        ///<summary>
        /// Gets or sets possibility to group objects by their schemas in database.
        /// Note that this property takes no effect for databases with no<br/>
        /// support for schemas, e.g. MySQL.
        ///</summary>
        [Browsable(false)]
        public bool GroupObjects
        {
            get { return groupObjects; }
            set
            {
                if (groupObjects != value)
                {
                    groupObjects = value;
                    // Same pattern as ShowAllObjects: the schema type is recomputed only if the
                    // support object already exists.
                    if (connectionSupport != null)
                        SetSchemaTypeIfNeeded(false);
                    FireIsValidChanged();
                }
            }
        }

        /// <summary>
        /// Derives the support object's schema type from the two flags. This needs the support
        /// object to exist, and GetProperty must return a boxed bool.
        /// </summary>
        private void SetSchemaTypeIfNeeded(bool failSafe)
        {
            SchemaType schemaType = SchemaType.Default;            
            // Example: failSafe true, ShowAllObjects false and CanShowCurrentSchema false turn
            // ShowAllObjects on. With GroupObjects true the result is MultipleFolders. The field
            // is written directly, so no refresh is fired.
            if (failSafe && !showAllObjects && !(bool)connectionSupport.GetProperty("CanShowCurrentSchema"))
                showAllObjects = true;
            if (showAllObjects)
                schemaType = groupObjects ? SchemaType.MultipleFolders : SchemaType.MultipleLeaves;            
            connectionSupport.SchemaType = schemaType;        
        }

        #region Scrambling stuff
        
        private byte[] Encrypt(string plainText)
        {
            // UTF-16 bytes protected with the current Windows user's key; only that user can
            // unprotect them.
            byte[] pt = Encoding.Unicode.GetBytes(plainText);
            return ProtectedData.Protect(pt, null, DataProtectionScope.CurrentUser);
        }

        private string Decrypt(byte[] cipherText)
        {
            try
            {
                // Data ProtectedData cannot unprotect for this user is passed to DecryptLegacy
                // instead.
                byte[] pt = ProtectedData.Unprotect(cipherText, null, DataProtectionScope.CurrentUser);
                return Encoding.Unicode.GetString(pt);
            }
            catch (CryptographicException)
            {
                return DecryptLegacy(cipherText);
            }
        }

        private string DecryptLegacy(byte[] cipherText)
        {
            try
            {
                // DES decryption with the static key and vector; any failure yields an empty
                // string, which LoadOptions treats as no password.
                DES des = new DESCryptoServiceProvider();
                
                ICryptoTransform ct = des.CreateDecryptor(key, vector);

                byte[] pt = ct.TransformFinalBlock(cipherText, 0, cipherText.Length);

                return Encoding.Unicode.GetString(pt);
            }
            catch (Exception)
            {
                return "";
            }            
        }
        
        #endregion


        /// <summary>
        /// Opens connection.
        /// </summary>
        public void Open()
        {
            // Goes through the property, so opening may first create the support object and throw
            // its creation errors.
            ConnectionSupport.Open();
        }


        /// <summary>
        /// Closes connection.
        /// </summary>
        public void Close()
        {
            if (IsOpen)
            {
                // An open transaction is resolved before closing: the user's yes commits it and no
                // rolls it back.
                if (connectionSupport.InTransaction)
                { 
                    if (ServiceManager.Messages.AskQuestion(DbExplorerWindow, string.Format(StringsRes.DataConnectionSupport_CommitOnClose, Name)))
                        connectionSupport.Commit(); 
                    else
                        connectionSupport.Rollback();
                }
                connectionSupport.Close();
            }
        }

        #region Options

        /// <summary>
        /// Loads the connection options from the specified registry key.
        /// </summary>
        /// <param name="nodeKey">Connection registry key.</param>
        public void LoadOptions(RegistryKey nodeKey)
        {
            // A missing "Database" value gives an empty string, and the Guid constructor throws
            // FormatException on it.
            string database = (string)nodeKey.GetValue("Database", "");
            provider = new Guid(database);
            // Goes through the Name setter, so a duplicate shows an error and the previous name is
            // kept.
            Name = (string)nodeKey.GetValue("Name", "");
            connectionString = (string)nodeKey.GetValue("ConnectionString", "");

            object v = nodeKey.GetValue("Password");

            // With no stored password, the saved flag comes from "SavePassword", and the string is
            // used as stored.
            if (v == null)
            {
                savePassword = Convert.ToBoolean(nodeKey.GetValue("SavePassword", "False"));
            }
            else 
            {
                savePassword = true;
                string pwd = "";
                // The stored value is bytes from Encrypt in SaveOptions; other value types leave
                // pwd empty.
                if (v is Array)
                    pwd = Decrypt((byte[])v);
                // A decrypted password replaces the value stored in the string; an empty one
                // strips the password keys entirely.
                if (pwd != "")
                    connectionString = ExtractPassword(connectionString, pwd, out pwd);
                else
                    connectionString = StripConnectionString(connectionString);
            }

            displayConnectionString = StripConnectionString(connectionString);
            // Setting these through their properties fires node refreshes; while no support object
            // exists, the schema type is not touched.
            ShowAllObjects = Convert.ToBoolean(nodeKey.GetValue("ShowAllObjects", false));
            GroupObjects = Convert.ToBoolean(nodeKey.GetValue("GroupObjects", true));
            if (connectionSupport != null)
            {
                // An existing support object reads its options straight from the key. Otherwise
                // they are held in the options table until the support object is created.
                ObjectSerializer.LoadObject(new RegistryStorage(nodeKey), connectionSupport);
                connectionSupport.ConnectionString = savePassword ? connectionString : displayConnectionString;
            }
            else
            {
                options = new Hashtable();
                ObtainOptions(nodeKey);
            }
        }


        /// <summary>
        /// Saves the options to the specified registry key
        /// </summary>
        /// <param name="nodeKey">Connection registry key.</param>
        public void SaveOptions(RegistryKey nodeKey)
        {
            // The Guid is stored as a string, which LoadOptions parses back with new Guid.
            nodeKey.SetValue("Database", Provider);
            nodeKey.SetValue("Name", this.Name);

            if (savePassword)
            {
                // The live support object's string is preferred, since its connection string can
                // change after loading.
                string cs = connectionString;
                if (connectionSupport != null)
                    cs = connectionSupport.ConnectionString;
                string pwd;
                // The string is stored with its password replaced by "1", and the real password
                // goes encrypted under "Password". With no password key, an encrypted empty string
                // is stored.
                cs = ExtractPassword(cs, "1", out pwd);
                nodeKey.SetValue("ConnectionString", cs);
                nodeKey.SetValue("Password", Encrypt(pwd));
            }
            else
                nodeKey.SetValue("ConnectionString", DisplayConnectionString);

            // Booleans are stored as "True"/"False" text, which Convert.ToBoolean reads back in
            // LoadOptions.
            nodeKey.SetValue("ShowAllObjects", ShowAllObjects.ToString());
            nodeKey.SetValue("GroupObjects", GroupObjects.ToString());

            if (connectionSupport != null)
                ObjectSerializer.SaveObject(new RegistryStorage(nodeKey), connectionSupport);
            else
                ReturnOptions(nodeKey);
        }
        #endregion

        /// <summary>
        /// Occurs when State changed.
        /// </summary>
        public event EventHandler StateChanged
        {
            add
            {
                // Subscriptions are serialized on this instance; OnStateChange reads the delegate
                // without taking the lock.
                lock (this)
                {
                    stateChangeEvent += value;
                }
            }
            remove
            {
                lock (this)
                {
                    stateChangeEvent -= value;
                }
            }
        }
        #endregion

        #region IDataConnection members
        /// <summary>
        /// Gets index of the icon which represents the DataConnection.
        /// </summary>
        /// <value>The index of the icon which represents the DataConnection.</value>
        [Browsable(false)]
        public int IconIndex
        {
            get
            {
                // Invalid is checked before open, so a failed connection always gets 213, an open
                // one 211, and otherwise 212.
                if (!IsValid)
                    return 213;
                if (IsOpen)
                    return 211;
                return 212;
            }
        }
        /// <summary>
        /// Gets the text displayed on the current node.
        /// </summary>
        /// <value>The text.</value>
        [Browsable(false)]
        public string Text
        {
            get
            {
                // The provider name is added only when more than one provider is registered, e.g.
                // "Local (ProviderName)".
                if (ServiceManager.Providers.Count > 1)
                {
                    string providerName = ServiceManager.Providers[provider].DisplayName;
                    if(providerName == string.Empty)
                        providerName = SR.UnknownProviderName;

                    return string.Format("{0} ({1})", Name, providerName);
                }
                else 
                    return Name;
            }
        }


        /// <summary>
        /// Gets the hierarchy tooltip.
        /// </summary>
        /// <value>The hierarchy tooltip.</value>
        [Browsable(false)]
        public string ToolTip
        {
            get
            {
                return Text;
            }
        }


        /// <summary>
        /// Gets a value indicating whether node can be edited.
        /// </summary>
        /// <value><c>true</c> if node can be edited; otherwise, <c>false</c>.</value>
        [Browsable(false)]
        public bool CanEditText
        {
            get
            {
                // Renaming is offered only for a valid connection.
                return IsValid;
            }
        }


        /// <summary>
        /// Gets a value indicating whether node can be deleted.
        /// </summary>
        /// <value><c>true</c> if node can be deleted; otherwise, <c>false</c>.</value>
        [Browsable(false)]
        public bool CanDeleteNode
        {
            get
            {
                return true;
            }
        }


        /// <summary>
        /// Gets a value indicating whether node is always leaf node.
        /// </summary>
        /// <value><c>true</c> if node cannot has child nodes; otherwise, <c>false</c>.</value>
        [Browsable(false)]
        public bool IsAlwaysLeaf
        {
            get
            {
                // An invalid connection is shown as a leaf, so it cannot be expanded to reach its
                // failing support object.
                return !IsValid;
            }
        }

        /// <summary>
        /// A connection adds no menu items of its own: its context menu is a command bar of the
        /// shell.
        /// </summary>
        void INode.GetContextMenuItems(IList items)
        {
        }

        /// <summary>
        /// Gets or sets a value indicating if node is expanded.
        /// </summary>
        /// <value><c>true</c> if node is expanded; otherwise, <c>false</c>.</value>
        [Browsable(false)]
        public bool IsExpanded
        {
            get { return isExpanded; }
            set { isExpanded = value; }
        }

        /// <summary>
        /// Gets or sets the text for node editing.
        /// </summary>
        /// <value>The edit text.</value>
        [Browsable(false)]
        public string EditText
        {
            get
            {
                return Name;
            }

            set
            {
                string message = string.Empty;
                if (value != Name)
                    message = string.Format(SR.ConnectionModifiedRename, Name, value);
                SetName(value, true);
                opService.SaveConnections();
                if (message != string.Empty)
                    ServiceManager.Output.OutputString("General", message, false);
            }
        }


        /// <summary>
        /// Gets or sets the parent hierarchy.
        /// </summary>
        /// <value>The parent hierarchy.</value>
        [Browsable(false)]
        public IHierarchy ParentHierarchy
        {
            get
            {
                // A connection stands in the hierarchy of the connection service that holds it.
                return parentHierarchy ?? opService;
            }

            set
            {
                parentHierarchy = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether node has nested hierarchy.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if node has nested hierarchy; otherwise, <c>false</c>.
        /// </value>
        [Browsable(false)]
        public bool HasNestedHierarchy
        {
            get
            {
                return true;
            }
        }


        [Browsable(false)]
        public bool HasReferences
        {
            get
            { return false; }
        }


        /// <summary>
        /// Gets the overlay index.
        /// </summary>
        /// <value>The overlay index.</value>
        [Browsable(false)]
        public int OverlayIndex
        {
            get
            {
                return -1;
            }
        }


        /// <summary>
        /// Gets the node object.
        /// </summary>
        /// <value>The node object.</value>
        [Browsable(false)]
        public object NodeObject
        {
            get
            {
                return this;
            }
        }


        /// <summary>
        /// Gets or sets the parent node.
        /// </summary>
        /// <value>The parent node.</value>
        [Browsable(false)]
        public INode ParentNode
        {
            get
            {
                // A connection is always a top-level node; the setter ignores its value.
                return null;
            }
            set {}
        }

        /// <summary>
        /// Gets or sets a value indicating whether suppress connect form.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if suppress connect form; otherwise, <c>false</c>.
        /// </value>
        [Browsable(false)]
        public bool SuppressConnectForm
        {
            get { return suppressConnectForm; }
            set { suppressConnectForm = value; }
        }


        /// <summary>
        /// Gets the nested hierarchy.
        /// </summary>
        /// <returns></returns>
        public IHierarchy GetNestedHierarchy()
        {
            // Goes through the ConnectionSupport property, so expanding the node can create the
            // support object and throw its errors.
            return ConnectionSupport.Hierarchy;
        }
        /// <summary>
        /// Occurs before deleting node.
        /// </summary>
        /// <returns>true if deleting was approved, otherwise false</returns>
        public bool ConfirmDeleteNode()
        {
            string message = SR.DataConnection_ConfirmRemove;

            ArrayList connectDocuments = new ArrayList();
            // Finds open documents bound to this connection's support object; the comparison
            // creates that object if needed.
            foreach (IDocument doc in ServiceManager.Documents)
            {
                IConnectable conn = doc as IConnectable;
                if (conn != null)
                    if (conn.ConnectionSupport == this.ConnectionSupport)
                        connectDocuments.Add(doc);
            }

            // The extra note is added only when documents will be closed.
            if (connectDocuments.Count > 0)
                message += SR.DataConnection_ConfirmRemoveNote;

            bool result = false;
            // Short-circuits: if the user declines, no documents are closed. The connection is
            // released only if every bound document closed, with dirty ones saved.
            if (ServiceManager.Messages.AskQuestionFormatted(DbExplorerWindow, message, name) && ServiceManager.Documents.CloseDocuments(connectDocuments, JallaRel.DbTools.SaveOptions.SaveIfDirty))
            {
                DataConnectionHelper.ReleaseConnection((IDataConnection)this, true);
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Invokes the 'Properties' action.
        /// </summary>
        /// <returns>The browse object.</returns>
        public object GetBrowseObject()
        {
            // Rebuilt on every call. A closed connection uses itself as the main object, with the
            // support object (possibly null) as the second argument.
            browseComponent = null;
            if (!IsOpen)
                browseComponent = BrowseComponentBuilder.GetBrowseComponent(" ", this, Name, this.connectionSupport, false);
            else
            {
                // For an open connection, the indent length is the provider's index plus four: a
                // provider at index 2 gets six spaces. With no matching provider, null is
                // returned.
                for (int i = 0; i < ServiceManager.Providers.Count; i++)
                {
                    if (ServiceManager.Providers[i].Guid == connectionSupport.Provider)
                    {
                        string indent = "".PadRight(i + 4, ' ');
                        browseComponent = BrowseComponentBuilder.GetBrowseComponent(indent, connectionSupport, Name, this, false);
                        break;
                    }
                }
            }
            if (browseComponent != null)
                browseComponent.GetType().GetProperty("Connection String").SetValue(browseComponent, DisplayConnectionString, null);
            return browseComponent;
        }


        /// <summary>
        /// Invokes the 'Delete' action.
        /// </summary>
        public void OnDelete()
        {
            // Close may prompt to commit or roll back before the connection is removed from its
            // service.
            Close();
            browseComponent = null;
            opService.RemoveConnection(this);
        }


        /// <summary>
        /// Invokes the double click action.
        /// </summary>
        /// <returns>true if double click action is done otherwise false.</returns>
        public bool OnDoubleClick()
        {
            // Returns false, so no double-click action is performed.
            return false;
        }
        #endregion

        #region IHierarchyDropSource members

        /// <summary>
        /// Gets a value indicating whether this <see cref="DataConnection"/> has data object.
        /// </summary>
        /// <value><c>true</c> if has data object; otherwise, <c>false</c>.</value>
        [Browsable(false)]
        public bool HasDataObject
        {
            get
            {
                return true;
            }
        }


        /// <summary>
        /// Creates the data object.
        /// </summary>
        /// <returns></returns>
        public IDataObject CreateDataObject()
        {
            IDataObject dataObject = null;
            // The provider's data object is asked for only on a valid connection. Any failure,
            // including creation of the support object, is swallowed and the default object is
            // used.
            if (IsValid)
            {
                try
                {
                    dataObject = ((IHierarchyDropSource)this.ConnectionSupport).CreateDataObject();
                }
                catch (Exception)
                {
                }
            }
            // Either way, the data object carries this connection under "CF_META_DATA_CONNECTION"
            // and its name as plain text.
            if (dataObject == null)
                dataObject = new DataObject("CF_META_DATA_CONNECTION", this);
            else
                dataObject.SetData("CF_META_DATA_CONNECTION", this);

            dataObject.SetData(DataFormats.Text, Name);
            return dataObject;
        }


        #endregion

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return name;
        }
        #region IDisposable Members

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
        }
        #endregion

        /// <summary>
        /// Registry values LoadOptions reads itself; ObtainOptions skips them so the options table
        /// holds only provider-specific settings.
        /// </summary>
        private static readonly string[] skipObtainingOptions = {
			"Database",
			"SavePassword",
			"ConnectionString",
			"Name",
			"ShowAllObjects",
			"GroupObjects"
		};
    }
}
