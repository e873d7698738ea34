/*
 * Adapts the shared data-connection support base to Oracle. It builds connections, commands,
 * scripts, data tables and adapters, resolves qualified object names into cached metadata objects,
 * and answers version and feature queries. Each connection made by CreateIDbConnection is wired to
 * InternalInfoMessage and ConnectionStateChange. On opening, the connection is added to dmj and
 * given the current DBMS_OUTPUT setting; when it leaves the open state it is removed and the
 * user-name cache dlz is dropped. Commands are tracked by weak reference in dmd so that later
 * ExecutionTimeout changes reach the live ones, and schema lookups share the folder dlx.
 */
namespace JallaRel.DbTools.Oracle
{
	#region Using Directives 

using System;
using System.Collections;
using System.Data;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;

using JallaRel.Common;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;

using JallaRel.Oracle;

#endregion Using Directives

public partial class OracleDataConnectionSupport: DataConnectionSupport
{
	/// <summary>
	/// Picks the connection dialog that matches how the current connection is configured.
	/// </summary>
	public class ConnectionDialogPrompt: IDataConnectionPromptDialog
	{
		/// <summary>
		/// Clears dly and the cached user list dlz first, so names are queried again after the
		/// dialog. It shows OraDirectDlg when the current connection's r() is true and
		/// OraOciNetServiceDlg otherwise.
		/// </summary>
		public DialogResult ShowDialog(IDataConnectionSupport dcs)
		{
			Form dlg = null;
			// The cast requires dcs to be an OracleDataConnectionSupport; any other implementation
			// throws InvalidCastException.
			OracleDataConnectionSupport ocs = ( OracleDataConnectionSupport ) dcs;
			
			ocs.dly = "";
			ocs.dlz = null;
			
			if( ( ( ConnectionHandle ) ocs.biu.n() ).r() == true )
			{
				dlg = new OraDirectDlg( dcs );
			}
			else
			{
				dlg = new OraOciNetServiceDlg( dcs );
			}
			
			return dlg.ShowDialog( MessageFormatter.e() );
		}
	}

	/// <summary>
	/// Calls dbms_output.get_line repeatedly until its status parameter is non-zero. A newline is
	/// prepended to every line read, so two lines "a" and "b" give NewLine+"a"+NewLine+"b". Returns
	/// null when no line was read or when any exception occurs; the exception is logged.
	/// </summary>
	public static string ReadDbmsOutput( IDbConnection dbc )
	{
		StringBuilder     sb = null;
		DbCommandWrapper  sp = new DbCommandWrapper( "dbms_output.get_line", dbc as ConnectionHandle );

		sp.CommandType = CommandType.StoredProcedure;

		try
		{
			while( true )
			{
				sp.CreateParameters();

				sp.ExecuteNonQuery();

				// The status parameter at index 1 must hold a boxed decimal; any other type
				// throws, and the catch below turns that into a null result.
				if( ( decimal ) sp.Parameters.a( 1 ).Value != 0 )
				{
					break;
				}
				else
				{
					if( sb == null ) sb = new StringBuilder();
					sb.Append( Environment.NewLine );

					// A null line still adds its newline, so empty output lines survive as blank
					// lines.
					if( sp.Parameters.a( 0 ).Value != null )
					{
						sb.Append( sp.Parameters.a( 0 ).Value.ToString() );
					}
				}
			}

			if( sb != null )
			{
				return sb.ToString();
			}
		}
		catch( Exception e )
		{
			ErrorLogger.a( e );
		}

		return null;
	}

	[Browsable( false )]
	public override string ConnectionString
	{
		get
		{
			return ( base.ConnectionString );
		}
		// Reparses the new string so ConnectMode always reflects the last connection string
		// assigned.
		set
		{
			base.ConnectionString = value;

			OracleConnectionStringBuilder ocsb = new OracleConnectionStringBuilder( this.ConnectionString );

			dmi = ocsb.ConnectMode;
		}
	}

	[Browsable( false )]
	public OracleConnectMode ConnectMode
	{
		get
		{
			return ( dmi );
		}
	}

	[PersistentAttribute]
	[Browsable( false )]
	public bool EnableDbmsOutput
	{
		get
		{
			return dmf;
		}
		set
		{
			dmf = value;
		}
	}
	
	[Browsable( false )]
	[PersistentAttribute]
	public int DbmsBufferSize
	{
		get
		{
			return dmg;
		}
		set
		{
			dmg = value;
		}
	}
	
	/// <summary>
	/// Acts only when the flag or the size actually changes. The new values are stored even while
	/// closed, and ConnectionStateChange applies them to each connection as it opens. When open,
	/// every tracked connection is updated; a failure on one is logged and the loop continues.
	/// </summary>
	public void SetDbmsOutput( bool enable, int setSize )
	{
		if( enable != dmf || setSize != dmg )
		{
			dmf = enable;
			dmg = setSize;
	
			if( IsOpen )
			{
				for( int i=0; i < dmj.Count; i++ )
				{
					try
					{
						SetDbmsOutput( ( ConnectionHandle ) dmj[ i ], enable, setSize );
					}
					catch( Exception e )
					{
						ErrorLogger.a( e );
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Builds the procedure name from the size, so enable with 20000 runs
	/// "dbms_output.enable(20000)"; disable ignores the size. Exceptions propagate to the caller.
	/// </summary>
	private void SetDbmsOutput( ConnectionHandle oc, bool enable, int setSize )
	{
		DbCommandWrapper sp = new DbCommandWrapper( 
			enable == true ? 
			String.Format( "dbms_output.enable({0})", setSize ) : "dbms_output.disable", oc );
		
		sp.CommandType = CommandType.StoredProcedure;
		
		sp.ExecuteNonQuery();			
	}
	
	[PersistentAttribute]
	public int ExecutionTimeout
	{
		get
		{
			return dmh;
		}
		// Pushes the timeout to every still-alive command created by CreateCommand, then replaces
		// dmd with only the live references. For example, three references with one collected
		// leave a list of two.
		set
		{
			dmh = value;
			
			if( dmd != null && dmd.Count > 0 )
			{
				ArrayList commands = new ArrayList( dmd.Count );

				foreach( WeakReference command in dmd )
				{
					if( command.IsAlive )
					{
						( command.Target as global::OracleCommand ).CommandTimeout = dmh;
						commands.Add( command ); 
					}
				}
				
				dmd = commands;
			}
		}
	}

	[Browsable( false )]
	public override string UserName
	{
		get
		{
			return( dme.c() );
		}
	}

	/// <summary>
	/// Parsed lazily; 0 means not yet parsed, and OnOpened resets it to 0 so a new server is parsed
	/// again. If parsing yields 0, it is repeated on every read.
	/// </summary>
	[Browsable( false )]
	public override int ServerVersionNumber
	{
		get
		{
			if( dmb == 0 )
			{
				dmb = ServerVersionParser.a( ServerVersion );
			}

			return dmb;
		}
	}
	
	[ Browsable( false ) ]
	public int ClientVersionNumner
	{
		get
		{
			// Same lazy caching as ServerVersionNumber, keyed on dmc being 0.
			if( dmc == 0 )
			{
				dmc = ServerVersionParser.a( ClientVersion );
			}

			return dmc;
		}
	}

	[ ReadOnly( true ) ]
	public string ClientVersion
	{
		// Empty when the support is closed or when the connection's r() is true; otherwise p()
		// with line feeds turned into spaces, giving one line.
		get
		{
			ConnectionHandle connection = ( ConnectionHandle ) biu.n();
			
			return ( this.IsOpen == false || connection.r() == true ) ? 
				string.Empty : connection.p().Replace( "\n", " " );
		}
	}

	[Browsable( false )]
	public ServerVersionParser ServerInfo
	{
		get 
		{
			return this.dme;
		}
	}
	
	[ Browsable( false ) ]
	internal ConstraintFolder Schemas
	{
		get 
		{
			return this.dlx;
		}
	}
	
	public event InfoMessageEventHandler InfoMessage;

	#region IConnectionSupport Members

	/// <summary>
	/// Tries each requested type in order and stops at the first that yields an object, so the
	/// order of types sets priority. The schema found for one type is carried through the ref
	/// parameter into later iterations. A Describe failure in the guarded cases is logged, clears
	/// result so the next type is tried, and is kept in error. The wait indicator started here is
	/// stopped in finally on every exit.
	/// </summary>
	public override IDbObject FindDbObject( string name, bool describe, bool shouldThrown, params string[] types )
	{
		IDbObject result = null;
		
		ServiceManager.Wait.Start();
		
		try
		{
			Exception error = null;
			
			IdentifierQuoter dbCmdUtils = ComparerProvider.a();
			
			OracleSchema schema = null;
			
			// Ensures a package is described at most once, even when both Procedure and Function
			// are tried through the same package.
			bool describeConnection = true;

			string requestedName = name;

			foreach( string objectType in types )
			{
				string[] qualifers = GetObjectQualifiers( requestedName, objectType, ref schema );

				// For a one-part name, qualifers[0] is this.Database, so the connection's own
				// schema is looked up.
				if( schema == null )
				{
					schema = FindSchema( qualifers[ 0 ] );
				}

				// Rebuilds the name as two quoted parts joined by a dot, the form DbObjectManager
				// and the recursive lookups below receive.
				name = String.Concat( 
					dbCmdUtils.a( qualifers[ 0 ], IdentifierQuoteStyle.Quoted ), ".", 
					dbCmdUtils.a( qualifers[ 1 ], IdentifierQuoteStyle.Quoted ) );

				switch( objectType )
				{
					case "Table":
					case "Xml Table":
					case "Object Table":
					case "Materialized View":
					case "Materialized View Log":
					{
						// Any type here not matched by the chain, that is "Table", falls through
						// to OracleTable.
						result = DbObjectManager.GetObject( 
							name, 
							objectType == "Object Table" ? typeof( OracleObjectTable ) : 
							objectType == "Xml Table" ? typeof( OracleXmlTable ) : 
							objectType == "Materialized View" ? typeof( OracleMaterializedView ) : 
							objectType == "Materialized View Log" ? typeof( OracleMaterializedViewLog ) : typeof( OracleTable ), 
							qualifers[ 1 ], qualifers[ 0 ], this );
						
						if( describe )
						{
							try
							{
								Describe( result );
								error = null;
							}
							catch( Exception e )
							{
								ErrorLogger.a( e );
								
								result = null;
								error  = e;
							}
						}
					}
					break;

					case "View": 
					{
						result = DbObjectManager.GetObject( 
							name, 
							typeof( OracleView ), 
							qualifers[ 1 ], qualifers[ 0 ], this );
						
						if( describe )
						{
							try
							{
								Describe( result );
								error = null;
							}
							catch( Exception e )
							{
								ErrorLogger.a( e );
								
								result = null;
								error  = e;
							}
						}
					}
					break;

					case "Procedure":
					{
						// Two qualifiers mean a standalone procedure. Three mean schema, package
						// and member; for example "PKG.P", where PKG is not a schema, arrives as
						// {Database, "PKG", "P"}.
						if( qualifers.Length == 2 )
						{
							result = DbObjectManager.GetObject( 
								name, 
								typeof( OracleProcedure ), 
								qualifers[ 1 ], schema, false, this );
						
							if( describe )
							{
								try
								{
									Describe( result );
									error = null;
								}
								catch( Exception e )
								{
									ErrorLogger.a( e );
								
									result = null;
									error  = e;
								}
							}
						}
						else
						{
							OraclePackage package = ( OraclePackage ) 
								DbObjectManager.GetObject( name, typeof( OraclePackage ), qualifers[ 1 ], schema, this );
					
							if( package != null )
							{
								if( describeConnection )
								{
									Describe( package );
									describeConnection = false;
								}
						
								package.u().
									CreateChildren( null, null, false, schema.af(), null );

								// Members are created from u() first so IndexOf can see them; an
								// unknown member leaves result null and the next type is tried.
								int index = package.u().IndexOf( qualifers[ 2 ] );
					
								if( index > -1 )
								{
									result = package.u().a( index );
								}
							}
						}
					}
					break;

					case "Function":
					{
						// Mirrors the Procedure case, but passes true to GetObject and reads
						// members through p().
						if( qualifers.Length == 2 )
						{
							result = DbObjectManager.GetObject( 
								name, 
								typeof( OracleProcedure ), 
								qualifers[ 1 ], schema, true, this );
						
							if( describe )
							{
								try
								{
									Describe( result );
									error = null;
								}
								catch( Exception e )
								{
									ErrorLogger.a( e );
								
									result = null;
									error  = e;
								}
							}
						}
						else
						{
							OraclePackage package = ( OraclePackage ) 
								DbObjectManager.GetObject( name, typeof( OraclePackage ), qualifers[ 1 ], schema, this );

							if( package != null )
							{
								if( describeConnection )
								{
									Describe( package );
									describeConnection = false;
								}
						
								package.p().
									CreateChildren( null, null, false, schema.af(), null );

								int index = package.p().IndexOf( qualifers[ 2 ] );

								if( index > -1 )
								{
									result = package.p().a( index );
								}
							}
						}
					}
					break;
				
					case "Package":
					case "Package Body":
					{
						result = DbObjectManager.GetObject( 
							name, 
							typeof( OraclePackage ), 
							qualifers[ 1 ], schema, this );
					
						// The package must be described before t() is read; t() replaces the
						// result, which is described again only when describe is set.
						if( objectType == "Package Body" )
						{
							Describe( result );
							result = ( ( OraclePackage ) result ).t();
						}

						if( describe )
						{
							Describe( result );
						}
					}
					break;
				
					case "Trigger": 
					{
						result = DbObjectManager.GetObject( 
							name, 
							typeof( OracleTrigger ), 
							qualifers[ 1 ], qualifers[ 0 ], this );
						
						if( describe )
						{
							try
							{
								Describe( result );
								error = null;
							}
							catch( Exception e )
							{
								ErrorLogger.a( e );
								
								result = null;
								error  = e;
							}
						}
					}
					break;

					case "Table Type" :
					case "Array Type" :
					{
						// Both collection kinds share OracleCollectionType, and objectType is
						// passed on through u().
						result = DbObjectManager.GetObject( 
							name, 
							typeof( OracleCollectionType ), 
							qualifers[ 1 ], qualifers[ 0 ], this );
						
						( ( DbObject ) result ).u( objectType );

						if( describe )
						{
							Describe( result );
						}
					}
					break;
				
					case "Object Type":
					case "Object Type Body":
					{
						result = DbObjectManager.GetObject( 
							name, 
							typeof( OracleObjectType ), 
							qualifers[ 1 ], schema, this );
						
						// Same two-step pattern as Package Body, with the body taken from j()
						// after describing.
						if( objectType == "Object Type Body" )
						{
							Describe( result );
							result = ( ( OracleObjectType ) result ).j();
						}

						if( describe )
						{
							Describe( result );
						}
					}
					break;
				
					case "Sequence": 
					{
						result = DbObjectManager.GetObject( 
							name, 
							typeof( OracleSequence ), 
							qualifers[ 1 ], qualifers[ 0 ], this );
						
						if( describe )
						{
							Describe( result );
						}
					}
					break;
					
					case "Synonym": 
					{
						result = DbObjectManager.GetObject( 
							name, 
							typeof( OracleSynonym ), 
							qualifers[ 1 ], qualifers[ 0 ], this );
						
						if( describe )
						{
							Describe( result );
						}
					}
					break;
				
					case "XmlSchema": 
					{
						result = DbObjectManager.GetObject( 
							name, 
							typeof( global::OracleXmlSchema ), 
							qualifers[ 1 ], qualifers[ 0 ], this );
						
						if( describe )
						{
							Describe( result );
						}
					}
					break;
				
					// Recurses with describe and shouldThrown both true, so a table that cannot be
					// found or described throws here. The index name is qualifers[2].
					case "Index":
					{
						DbTable table = ( DbTable ) FindDbObject( name, true, true, new string[] { "Table" } );
						
						if( table != null )
						{
							result = table.bb().a( qualifers[ 2 ] );
						}
					}
					break;

					case "Column":
					{
						// Unlike Index and the constraint cases, a column can also be found on a
						// view.
						IDbTable table = ( IDbTable ) FindDbObject( name, true, true, new string[] { "Table", "View" } );
						
						if( table != null )
						{
							result = table.Columns[ qualifers[ 2 ] ];
						}
					}
					break;

					case "UniqueKey":
					case "Primary":
					case "CheckConstraint":
					case "ForeignKey":
					{
						DbTable table = ( DbTable ) FindDbObject( name, true, true, new string[] { "Table" } );

						if( table != null )
						{
							result = table.a9().a( table.a9().IndexOf( qualifers[ 2 ] ) );
						}
					}
					break;
				
					default:
						// An unknown type name throws at once, even if later types in the list
						// would be valid.
						throw new Exception( "Unknown object type name." );
				}

				if( result != null )
				{
					break;
				}

			}

			// The kept error is rethrown only when the caller asked for it; otherwise it is
			// dropped and the result is returned.
			if( error != null )
			{
				if( shouldThrown )
				{
					throw( error );
				}
			}
		}
		finally
		{
			ServiceManager.Wait.Stop();
		}
	
		return( result );
	}
	
	/// <summary>
	/// Items whose cache state is Obsolete or ObsoleteCached have bi() called before every item is
	/// described with false.
	/// </summary>
	private void Describe( IDbObject item )
	{
		CacheItemState state = DbObjectManager.GetObjectCacheState( item );
		
		if( state == CacheItemState.Obsolete || state == CacheItemState.ObsoleteCached )
		{
			( item as DbObject ).bi();
		}
		
		item.Describe( false );
	}

	protected override ObjectManager CreateObjectManager()
	{
		return( new global::OracleNodeFactory( this ) );
	}
	
	/// <summary>
	/// Takes the same lock as ConnectionStateChange. The handlers are attached before the
	/// connection is returned, so its later opening is tracked.
	/// </summary>
	public override IDbConnection CreateIDbConnection()
	{
		ConnectionHandle connection;
		
		lock( this )
		{
			connection = new ConnectionHandle();
			connection.ConnectionString = this.ConnectionString;
							
			connection.a( new InfoMessageEventHandler( this.InternalInfoMessage ) );
			( ( IConnectionEvents ) connection ).a( new StateChangeEventHandler( this.ConnectionStateChange ) );
		}

		return( connection );
	}

	/// <summary>
	/// Example: t() "scott", r() true, ah() "db1", w() 1522 and v() "orcl" give
	/// "scott.db1:1522:orcl". The port is left out when it is 1521, and the result falls back to
	/// "newConnection" only when every part is empty.
	/// </summary>
	public override string GetDefaultName()
	{
		ConnectionHandle connection = ( ConnectionHandle ) biu.n();

		string s = connection.t();
		
		if( s != "" )
		{
			s += ".";
		}
		
		if( connection.r() == true )
		{
			s += connection.ah();
			
			if( connection.w() != 1521 )
			{
				s += ":";
				s += connection.w().ToString();
			}
			
			if( connection.v() != "" )
			{
				s += ":";
				s += connection.v();
			}
		}
		else
		{
			s += connection.ah();
		}
		
		if( s != "" )
		{
			return( s );
		}
		
		return( "newConnection" );
	}
	
	/// <summary>
	/// Unknown property names return null rather than throwing.
	/// </summary>
	public override object GetProperty( string propertyName )
	{
		switch( propertyName )
		{
			case "CharLength": 
				return( ServerInfo.b() );
			
			case "NCharLength": 
				return( ServerInfo.a() );
			
			case "DefaultTablespace": 
				return( ServerInfo.f() );
			
			case "ConnectMode": 
				return( ConnectMode );

			default :
				return( null );
		}
	}
	
	/// <summary>
	/// The extra parameters are ignored.
	/// </summary>
	public override object GetProperty( string propertyName, params object[] param )
	{
		return GetProperty(propertyName);
	}

	/// <summary>
	/// Compares the lazily parsed server version with fixed thresholds; XML schemas additionally
	/// need dme.e(). An unknown feature name throws ArgumentException.
	/// </summary>
	public override bool IsSupported( string featureName )
	{
		switch( featureName )
		{
			case "SupportsMViewIndex":
				return this.ServerVersionNumber >= 90100;

			case "SupportsXmlSchemas":
				return this.ServerVersionNumber >= 92030 ? dme.e() : false;

			case "SupportsMViewLogCreateSequence":
			case "SupportsMViewLogAdvancedOptions":
			case "SupportsSubPartitionTemplates":
			case "SupportsMViewUnknown":
				return this.ServerVersionNumber >= 92010;

			case "SupportsMViewLogAlterSequence":
			case "SupportsMViewStaleSince":
				return this.ServerVersionNumber >= 101000;

			default:
				throw new ArgumentException();
		}
	}

	/// <summary>
	/// Opens the support and runs the script on the connection from biu.j(). On failure, it records
	/// whether the exception is fatal and rethrows it unchanged. When a script was created and
	/// scr.b() is not null, finally passes scr.b() and that flag to biu.a.
	/// </summary>
	public override void ExecuteScript( string text )
	{
		bool fatalError = false;

		global::OracleScript scr = null;

		try
		{
			Open();

			scr = new global::OracleScript( text, ( ConnectionHandle ) biu.j() );

			scr.Error += new ScriptErrorEventHandler( this.Scr_Error );

			scr.Execute();
		}
		catch( Exception ex )
		{
			fatalError = this.IsFatalException( ex );

			throw;
		}
		finally
		{
			if( scr != null && scr.b() != null )
			{
				biu.a( scr.b(), fatalError );
			}
		}
	}

	/// <summary>
	/// Resets the cached server version and calls g() and d() on ServerInfo before base listeners
	/// run, so they see the new server's information.
	/// </summary>
	protected override void OnOpened()
	{
		if( IsOpen )
		{
			dmb        = 0;

			ServerInfo.g();
			ServerInfo.d();
		}

		base.OnOpened();
	}
	
	/// <summary>
	/// Keeps script errors from being skipped, so Execute stops on them.
	/// </summary>
	private void Scr_Error( object sender, ScriptErrorEventArgs e )
	{
		e.Ignore = false;
	}
	
	public override DataSet CreateDataSet()
	{
		return new global::OracleDataSet();
	}
	
	/// <summary>
	/// Stores this support under "ConnectionSupport", the key the static row-update handlers read
	/// to find a connection. Updates are Immediate, so each row change goes through those handlers.
	/// </summary>
	public override DataTable CreateDataTable()
	{	
		DbDataTableWrapper dt = new DbDataTableWrapper();

		dt.FetchAll = false;
		dt.Quoted = true;
		dt.c( true );

		dt.ExtendedProperties[ "ConnectionSupport" ] = this;

		dt.a( UpdateMode.Immediate );

		dt.b( new RowUpdatedHandler( OracleDataConnectionSupport.DataTableRowUpdated ) );
		dt.a( new RowUpdatingHandler( OracleDataConnectionSupport.DataTableRowUpdating ) );

		return dt;
	}

	protected override ContainerDbObject CreateMetadataProvider()
	{
		return new MetadataProvider( this );
	}

	/// <summary>
	/// Each command gets the current dmh timeout and is tracked by weak reference, so tracking does
	/// not keep it alive. The list is created on first use.
	/// </summary>
	public override IDbCommandWrapper CreateCommand( string txt )
	{
		global::OracleCommand ret = new global::OracleCommand( txt, null );

		ret.ParameterCheck = true;
		ret.CommandTimeout = dmh;
		
		if( dmd == null )
		{
			dmd = new ArrayList();
		}

		dmd.Add( new WeakReference( ret ) );
		
		return( ret );
	}

	/// <summary>
	/// The script is created with no connection.
	/// </summary>
	public override DbScript CreateScript( string text )
	{
		return new global::OracleScript( text, ( ConnectionHandle ) null );
	}

	public override IDbCommandBuilderWrapper CreateCommandBuilder()
	{
		global::OracleCommandBuilder cmdBld = new global::OracleCommandBuilder();
		
		cmdBld.a( true );

		return cmdBld;
	}

	public override object CreateDataAdapter()
	{
		global::OracleSyntaxCacheLoader loader = new global::OracleSyntaxCacheLoader( this, ComparerProvider.a() );

		( ( DataAdapterBase ) loader ).a( AdapterOptions.a() );

		return loader;
	}

	public override object GetNativeHandle()
	{
		return null;
	}

	/// <summary>
	/// Runs a trivial query against dual; a dead connection surfaces as an exception from
	/// ExecuteNonQuery.
	/// </summary>
	public override void Ping()
	{
		ExecuteNonQuery( "SELECT 1 from dual" );
	}
	
	/// <summary>
	/// Only OracleErrorException is examined; any other exception counts as not fatal.
	/// </summary>
	public override bool IsFatalException(Exception ex)
	{
		if( ex is global::OracleErrorException )
		{
			return IsFatalError( ( ( global::OracleErrorException ) ex ).c() );
		}

		return false;
	}
	
	/// <summary>
	/// A code in this list makes Connection_Error close the support and makes ExecuteScript report
	/// the failure as fatal.
	/// </summary>
	private bool IsFatalError( int code )
	{
		switch( code )
		{
			case 28:      // your session has been killed
			case 81:
			case 200:     // control file could not be created
			case 208:
			case 1012:    // not logged on
			case 3113:    // end-of-file on communication channel
			case 3114:    // not connected to ORACLE
			case 3121:
			case 12152:   // TNS:unable to send break message
			case 12571:   // TNS:packet writer failure
			case 28000:   // ORA-28000: Account is locked.
				return true;
		}

		return false;
	}

	/// <summary>
	/// Returns the cached dlz unless refresh is set. The cache is cleared when any connection
	/// leaves the open state and when the connection dialog is shown. A closed support returns an
	/// empty array without caching it.
	/// </summary>
	public override string[] GetUserNames( bool refresh )
	{
		if( IsOpen == true )
		{
			if( !refresh && this.dlz != null )
			{
				return this.dlz;
			}

			this.dlz = null;
			
			ArrayList userNames = new ArrayList();
			
			ServiceManager.Wait.Start();

			System.Data.IDataReader reader = null;

			try
			{	
				reader = DataReaderHelper.a( this, "SELECT username FROM sys.all_users order by username" );

				if( reader != null )
				{
					while( reader.Read() )
					{
						userNames.Add( reader.GetString( 0 ) );
					}
				}
			}
			finally
			{
				if( reader != null && !reader.IsClosed )
				{
					reader.Close();
				}
				
				ServiceManager.Wait.Stop();
			}
			
			dlz = new string[ userNames.Count ];

			userNames.CopyTo( dlz );

			return dlz;
		}

		return new string[ 0 ];
	}
	
	/// <summary>
	/// Cached in dma on the first open call with no refresh option; GROUP BY makes each owner
	/// appear once, in sorted order.
	/// </summary>
	public string[] GetOwnerNames()
	{
		if( IsOpen == true )
		{
			if( dma != null )
			{
				return dma;
			}
			
			IDataReader reader = null;
		
			ServiceManager.Wait.Start();
		
			ArrayList ownerNames = new ArrayList();

			try
			{
				reader = DataReaderHelper.a( this, "SELECT owner FROM sys.all_objects group by owner order by owner" );
				
				if( reader != null )
				{
					while( reader.Read() )
					{
						ownerNames.Add( reader.GetString( 0 ) );
					}
				}
			}
			finally
			{
				if( reader != null && !reader.IsClosed )
				{
					reader.Close();
				}
			
				ServiceManager.Wait.Stop();
			}
			
			dma = new string[ ownerNames.Count ];
			
			ownerNames.CopyTo( dma );				
			
			return dma;
		}
		
		return new string[ 0 ];
	}

	/// <summary>
	/// Builds a new folder on each call without caching it; the reader is closed in finally even if
	/// a row fails to load.
	/// </summary>
	internal ConstraintFolder LoadTablespaces()
	{
		ConstraintFolder tablespaces = new ConstraintFolder( ApplicationInfo.t(), ( DbObjectOwner ) null );

		IDataReader reader = null;

		try
		{
			reader = DataReaderHelper.a( this, "SELECT tablespace_name, status FROM sys.dba_tablespaces ORDER BY 1" );

			if( reader != null )
			{
				while( reader.Read() )
				{
					tablespaces.b( new global::OracleTablespace( reader, this ) );
				}
			}
		}
		finally
		{
			if( reader != null )
			{
				reader.Close();
			}
		}

		return tablespaces;
	}

	protected override void ClearSchemas()
	{
		if( dlx != null && dlx.Count > 0 )
		{
			dlx.Clear();
		}
	}
	
	/// <summary>
	/// Tries a direct IndexOf first. On a miss, it loads the schema list and scans it
	/// case-insensitively, so "scott" finds "SCOTT" on the second pass. Returns null when neither
	/// finds it.
	/// </summary>
	internal OracleSchema FindSchema( string name )
	{
		int index = dlx.IndexOf( name );
		
		if( index > -1 )
		{
			return dlx.a( index ) as OracleSchema;
		}

		dlx.CreateChildren( null, null, true, SchemaType, null );
		
		foreach( OracleSchema s in dlx )
		{
			if( string.Compare( s.Name, name, true ) == 0 )
			{
				return s;
			}
		}

		return null;
	}
	
	/// <summary>
	/// The schema is added to dlx and selected in the hierarchy window only in Selective mode;
	/// otherwise it is returned without being attached.
	/// </summary>
	public OracleSchema AddSchema( string name )
	{
		OracleSchema schema = new OracleSchema( name, this );
		
		if( SchemaType == SchemaType.Selective )
		{
			dlx.b( schema );
			
			INode n = ( Hierarchy as ExplorerHierarchy ).a( schema );
			Hierarchy.HierarchyWindow.SelectNode(n, true);
		}

		return schema;
	}
	
	/// <summary>
	/// Logins match only when both use the same Direct setting, user, server, port and connect
	/// mode; user and server are compared case-insensitively. Direct logins must also share the
	/// Sid, and the others must share the Home.
	/// </summary>
	public override bool LoginEquivalentTo( string loginString )
	{
		OracleConnectionStringBuilder dbcStringGiven    = new OracleConnectionStringBuilder( loginString );
		OracleConnectionStringBuilder dbcStringSelected = new OracleConnectionStringBuilder( this.ConnectionString );

		bool retVal = false;

		if( dbcStringSelected.Direct == dbcStringGiven.Direct )
		{
			retVal = Utils.Compare( dbcStringSelected.UserId, dbcStringGiven.UserId, true ) && 
				Utils.Compare( dbcStringSelected.Server, dbcStringGiven.Server, true ) && 
				dbcStringSelected.Port == dbcStringGiven.Port && 
				dbcStringSelected.ConnectMode == dbcStringGiven.ConnectMode;

			if( retVal == true )
			{
				if( dbcStringSelected.Direct == true )
				{
					retVal = Utils.Compare( dbcStringSelected.Sid, dbcStringGiven.Sid, true );
				}
				else
				{
					// An empty Home on either side is replaced by ConnectionHandle.d().b().a(), so
					// an empty Home equals that value. This comparison is case-sensitive, unlike
					// the others.
					string s = dbcStringSelected.Home   == "" ? ConnectionHandle.d().b().a() : dbcStringSelected.Home;
					string d = dbcStringGiven.Home == "" ? ConnectionHandle.d().b().a() : dbcStringGiven.Home;
					
					retVal = s == d;
				}
			}
		}

		return retVal;
	}

	/// <summary>
	/// Forwards connection info messages to this support's subscribers; the null check covers the
	/// case of none.
	/// </summary>
	private void InternalInfoMessage( object sender, InfoMessageArgs e )
	{
		if( InfoMessage != null )
		{
			InfoMessage( sender, e );
		}
	}
	
	/// <summary>
	/// On Open, the connection is tracked in dmj, given the current DBMS_OUTPUT setting and hooked
	/// to Connection_Error; a failure is logged and stored in biu.ConnectError. Any other state
	/// drops the user-name cache and stops tracking that connection.
	/// </summary>
	private void ConnectionStateChange( object sender, StateChangeEventArgs e )
	{
		lock( this )
		{
			if( e.CurrentState == ConnectionState.Open )
			{
				try
				{
					ConnectionHandle connection = ( ConnectionHandle ) sender;
					
					dmj.Add( connection );
					
					SetDbmsOutput( connection, dmf, dmg );
					
					connection.a( new ReaderErrorHandler( this.Connection_Error ) );
				}
				catch( Exception ex )
				{
					ErrorLogger.a( ex );
					
					biu.ConnectError = ex;
				}
			}
			else
			{
				dlz = null;
				
				int index = dmj.IndexOf( sender );
				
				if( index >= 0 )
				{
					dmj.RemoveAt( index );
				}
			}
		}
	}

	/// <summary>
	/// Closes the whole support when a connection reports one of the codes in IsFatalError.
	/// </summary>
	private void Connection_Error( object sender, ConnectionErrorArgs e )
	{
		if( this.IsFatalError( e.b() ) == true )
		{
			this.Close();
		}
	}

	/// <summary>
	/// Pairs with DataTableRowUpdating: without cached updates, the connection borrowed for the row
	/// is unlocked and detached once the update is done.
	/// </summary>
	private static void DataTableRowUpdated( object sender, RowUpdatedArgs e )
	{
		DbDataTableWrapper odt = ( DbDataTableWrapper ) e.Row.Table;

		if( odt.CachedUpdates == false )
		{
			IDataConnectionSupport dcs = odt.ExtendedProperties[ "ConnectionSupport" ] as IDataConnectionSupport;

			if( dcs != null )
			{
				dcs.UnlockIDbConnection( odt.o().Connection, false );

				odt.o().Connection = null;
			}
		}
	}

	/// <summary>
	/// Without cached updates, each row update borrows a connection through LockIDbConnection. A
	/// table lacking the "ConnectionSupport" entry throws instead.
	/// </summary>
	private static void DataTableRowUpdating( object sender, RowUpdatingArgs e )
	{
		DbDataTableWrapper odt = ( DbDataTableWrapper ) e.Row.Table;

		if( odt.CachedUpdates == false )
		{
			IDataConnectionSupport dcs = odt.ExtendedProperties[ "ConnectionSupport" ] as IDataConnectionSupport;

			if( dcs != null )
			{
				odt.o().Connection =  ( ConnectionHandle ) dcs.LockIDbConnection();
			}
			else
			{
				odt.o().Connection = null;
				throw new ApplicationException( ResourceStrings.kw() );
			}			
		}
	}
	
	#endregion

	#region IObjectSupport Members

	public override void ShowConnectionDialog()
	{
		ConnectionDialogLauncher.a( this, "", null );
	}

	/// <summary>
	/// Always describes. A null result becomes an exception, and any exception is swallowed into a
	/// null result when shouldThrown is false.
	/// </summary>
	public override IDbObject FindDbObjectOrFail( string name, bool shouldThrown, params string[] types )
	{
		IDbObject result = null;
		
		try
		{
			result = FindDbObject( name, true, shouldThrown, types );
			
			if( result == null )
			{
				throw new Exception( string.Format( ResourceStrings.ke(), name ) );
			}
		}
		catch
		{
			if( shouldThrown )
			{
				throw;
			}

			result = null;
		}

		return result;
	}

	/// <summary>
	/// One part gives {Database, name}. Two parts are returned as they are when the first names a
	/// known schema, which is also passed back through schema. Otherwise only Procedure and
	/// Function accept them, as {Database, package, member}. Three parts are allowed only for
	/// member types. An empty name or more than three parts throws.
	/// </summary>
	private string[] GetObjectQualifiers( string name, string objType, ref OracleSchema schema )
	{
		if( name == null || name == "" )
		{
			throw new System.ArgumentException( String.Format( ResourceStrings.ke(), name ) );
		}

		IdentifierQuoter dbCmdUtils = ComparerProvider.a();

		name = dbCmdUtils.a( name, true );

		string[] qualifers = dbCmdUtils.d( name );

		if( qualifers.Length == 1 )
		{
			return new string[] 
				{
					this.Database,
					qualifers[ 0 ]
				};
		}
		else if( qualifers.Length == 2 )
		{
			schema = FindSchema( qualifers[ 0 ] );

			if( schema != null )
			{
				return qualifers;
			}

			if( objType != "Procedure" && objType != "Function" )
			{
				throw new System.ArgumentException( String.Format( ResourceStrings.ke(), name ) );
			}

			return new string[] 
				{
					this.Database,
					qualifers[ 0 ],
					qualifers[ 1 ]
				};
		}
		else if( qualifers.Length == 3 )
		{
			if( objType == "Procedure" || objType == "Function" || 
				objType == "Column"    || objType == "Index" ||
				objType == "UniqueKey" || objType == "Primary" || 
				objType == "CheckConstraint" || objType == "ForeignKey" )
			{
				return qualifers;
			}
			else
			{
				throw new System.ArgumentException( String.Format( ResourceStrings.ke(), name ) );
			}
		}

		throw new System.ArgumentException( String.Format( ResourceStrings.ke(), name ) );
	}

	#endregion

	#region ICollectionSupport Members

	/// <summary>
	/// Selective mode loads every schema through dlx. Otherwise only the schema named by
	/// this.Database is used, and it is created and added to dlx if missing.
	/// </summary>
	public override void CreateChildren2( 
		IList children, 
		IDbCommandWrapper dbc, 
		bool throwOnError, 
		SchemaType schemaType,
		IAsyncOperation asyncInfo)
	{
		if( schemaType == SchemaType.Selective )
		{
			dlx.CreateChildren( children, dbc, throwOnError, schemaType, asyncInfo );
			
			return;
		}

		OracleSchema schema = null;
		
		int index = dlx.IndexOf( this.Database );
		
		if( index > -1 )
		{
			schema = dlx.a( index ) as OracleSchema;
		}
		else
		{
			schema = new OracleSchema( this.Database, this );
			dlx.b( schema );
		}

		schema.a( children, dbc, throwOnError, schemaType, asyncInfo );
	}
	
	public override void ClearChildren()
	{
		dlx.ClearChildren();
	}

	#endregion
} // OracleDataConnectionSupport
} // JallaRel.DbTools.Oracle
