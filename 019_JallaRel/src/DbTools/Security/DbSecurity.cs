/*
 * Acts as the security node whose only child is the users collection, and watches the connection
 * for a change of login. The constructor records the connection string and subscribes to
 * StateChange. On each change, if the connection is open and its login no longer matches the
 * recorded string, the string is replaced, users is cleared and LoginChange fires. Subclasses
 * implement ResetDescribe and CreateDbObject.
 */
#region using

using System;
using System.Collections;
using System.Data;
using JallaRel.DbTools.DbObjects;

#endregion

namespace JallaRel.DbTools.Security
{
  public abstract class DbSecurity : DbObject, IContainerObject
  {
    protected DbObjectCollection users;
    private string lastConnectionString;
    /// <summary>
    /// Raised only after users has been cleared, so handlers see an empty collection.
    /// </summary>
    public event System.EventHandler LoginChange;

    public DbSecurity( string name, IDataConnectionSupport connectionSupport )
      : base( name, "", connectionSupport )
    {
      ObjectType = "Security";
      // Baseline for the login check, so reopening with an equivalent login leaves users intact.
      lastConnectionString = connectionSupport.ConnectionString;
      connectionSupport.StateChange +=
        new System.EventHandler( ConnectionSupportStateChange );
    }

    #region Properties

    [System.ComponentModel.Browsable( false )]
    public override string Owner
    {
      get
      {
        return base.Owner;
      }
    }

    [System.ComponentModel.Browsable( false )]
    public DbObjectCollection Users
    {
      get
      {
        return users;
      }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Creates dbObjectType through the constructor matching args. It throws when no constructor
    /// matches, and the cast fails if the type does not implement IDbObject.
    /// </summary>
    public virtual IDbObject GetObject( string fullName,
                                        Type dbObjectType,
                                        params object[] args )
    {
      return (IDbObject)Activator.CreateInstance( dbObjectType, args );
    }

    protected virtual void OnLoginChange()
    {
      users.Clear();
      if ( LoginChange != null )
        LoginChange( this, EventArgs.Empty );
    }

    /// <summary>
    /// A closed connection is ignored, so the comparison happens once it opens. The recorded string
    /// is updated before OnLoginChange runs.
    /// </summary>
    protected virtual void ConnectionSupportStateChange()
    {
      if ( ConnectionSupport.IsOpen &&
           ! ConnectionSupport.LoginEquivalentTo( lastConnectionString ) )
      {
        lastConnectionString = ConnectionSupport.ConnectionString;
        OnLoginChange();
      }
    }

    /// <summary>
    /// Adapts the EventHandler signature to the overridable parameterless method.
    /// </summary>
    private void ConnectionSupportStateChange(
      object sender,
      System.EventArgs e )
    {
      ConnectionSupportStateChange();
    }

    #region IContainerObject Members

    /// <summary>
    /// Adds the users collection itself as a single child, whatever force, schema type or async
    /// operation is passed.
    /// </summary>
    public virtual void CreateChildren( IList list,
                                        IDbCommandWrapper command,
                                        bool force,
                                        DbTools.SchemaType schemaType,
                                        IAsyncOperation asyncOperation )
    {
      list.Add( users );
    }

    public void ClearChildren()
    {
      // Don't clear object list.
    }
    #endregion

    #endregion

    #region Abstract methods

    public abstract void ResetDescribe(
      DbTools.DbObjects.DbObject dbObject );


    public abstract DbTools.DbObjects.DbObject CreateDbObject(
      string objectType );

    #endregion
  }
}
