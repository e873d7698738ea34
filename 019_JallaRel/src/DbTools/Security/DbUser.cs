/*
 * Represents a database user whose password and privilege collections live in a DbPrivilegeGroup
 * that a subclass assigns through PrivilegeGroup. Until that group is set, Password,
 * SystemPrivileges and ObjectPrivileges dereference null and throw NullReferenceException.
 */
using System;
using JallaRel.DbTools.DbObjects;

namespace JallaRel.DbTools.Security
{
  public abstract class DbUser : DbObject, IPrivilegeGroup
  {
    protected bool generalFilled;
    DbPrivilegeGroup privilegeGroup;

    public DbUser( string name, IDataConnectionSupport connectionSupport ) :
      base( name, string.Empty, connectionSupport )
    {
      ObjectType = "User";
    }

    #region IPrivilegeGroup Members

    [System.ComponentModel.Browsable( false )]
    public string Password
    {
      get { return privilegeGroup.Password; }
      set { privilegeGroup.Password = value; }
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
      get { return privilegeGroup.SystemPrivileges; }
    }

    [System.ComponentModel.Browsable( false )]
    public PrivilegeCollection ObjectPrivileges
    {
      get { return privilegeGroup.ObjectPrivileges; }
    }

    [System.ComponentModel.Browsable( false )]
    protected DbPrivilegeGroup PrivilegeGroup
    {
      get { return privilegeGroup; }
      set { privilegeGroup = value; }
    }
    #endregion

    /// <summary>
    /// The destination must already have its own PrivilegeGroup. CopyToGeneral writes Password into
    /// it, and the group copy then also overwrites that group's name, password and collections.
    /// </summary>
    public override void CopyTo( DbObject o )
    {
      base.CopyTo( o );

      CopyToGeneral( o );

      PrivilegeGroup.CopyTo( ( (DbUser)o ).PrivilegeGroup );
    }

    /// <summary>
    /// Subclasses can override this to copy further scalar fields.
    /// </summary>
    protected virtual void CopyToGeneral( DbObject o )
    {
      DbUser destination = (DbUser)o;

      destination.Name = Name;
      destination.Password = Password;

      destination.generalFilled = generalFilled;
    }
  }
}
