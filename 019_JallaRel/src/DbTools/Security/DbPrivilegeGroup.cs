/*
 * Models a named privilege group with a password and two privilege collections, system and object;
 * only the object collection keeps a secondary index. Copying carries the name, password and both
 * collections over as cloned items. Equality requires base equality plus a matching name and
 * matching collections.
 */
#region using

using JallaRel.DbTools.DbObjects;

#endregion

namespace JallaRel.DbTools.Security
{
  public abstract class DbPrivilegeGroup : DbObject, IPrivilegeGroup
  {
    #region Fields

    /// <summary>
    /// Copied together with name and password by CopyToGeneral.
    /// </summary>
    protected bool generalFilled;
    private string password = string.Empty;
    private PrivilegeCollection systemPrivileges = new PrivilegeCollection();
    /// <summary>
    /// Passing true builds the index ordered by group, owner, object and column, and
    /// PrivilegeCollection.Equals then compares items in that order.
    /// </summary>
    private PrivilegeCollection objectPrivileges = new PrivilegeCollection( true );

    #endregion

    #region Construction

    public DbPrivilegeGroup( string name,
                             IDataConnectionSupport connectionSupport )
      : base( name, string.Empty, connectionSupport ) {}

    #endregion

    #region Properties

    /// <summary>
    /// Gets and sets the role's password.
    /// </summary>
    [System.ComponentModel.Browsable( false )]
    public string Password
    {
      get
      {
        return password;
      }
      set
      {
        password = value;
      }
    }

    [System.ComponentModel.Browsable( false )]
    public override string Owner
    {
      get
      {
        return base.Owner;
      }
    }

    [System.ComponentModel.Browsable( false )]
    public PrivilegeCollection SystemPrivileges
    {
      get
      {
        return systemPrivileges;
      }
    }

    [System.ComponentModel.Browsable( false )]
    public PrivilegeCollection ObjectPrivileges
    {
      get
      {
        return objectPrivileges;
      }
    }
    #endregion

    /// <summary>
    /// Copies the base fields first, then the scalar fields through the overridable CopyToGeneral,
    /// then deep copies of both collections with every Privilege cloned.
    /// </summary>
    public override void CopyTo( DbObject o )
    {
      base.CopyTo( o );

      DbPrivilegeGroup destination = (DbPrivilegeGroup)o;

      CopyToGeneral( o );

      destination.SystemPrivileges.Clear();
      SystemPrivileges.CopyTo( destination.SystemPrivileges );

      destination.ObjectPrivileges.Clear();
      ObjectPrivileges.CopyTo( destination.ObjectPrivileges );
    }

    /// <summary>
    /// Name and both collections are compared only after base.Equals accepts obj.
    /// </summary>
    public override bool Equals( object obj )
    {
      bool result = base.Equals( obj );

      if ( result )
      {
        DbPrivilegeGroup objectObject = (DbPrivilegeGroup)obj;

        result = Name.Equals( objectObject.Name ) &&
                 SystemPrivileges.Equals( objectObject.SystemPrivileges ) &&
                 ObjectPrivileges.Equals( objectObject.ObjectPrivileges );
      }

      return result;
    }

    public override int GetHashCode()
    {
      return base.GetHashCode();
    }

    /// <summary>
    /// Copies only the scalar settings; the collections are copied separately in CopyTo.
    /// </summary>
    protected virtual void CopyToGeneral( DbObject o )
    {
      DbPrivilegeGroup destination = (DbPrivilegeGroup)o;

      destination.Name = Name;
      destination.Password = Password;
      destination.generalFilled = generalFilled;
    }
  }
}
