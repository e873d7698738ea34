/*
 * Holds one grant: a privilege name, a group, an optional object owner, object name and column,
 * and whether the admin option is set. Equality covers all six fields, while ToString returns only
 * the name, which PrivilegeCollection sorts and binary-searches on through ObjectToStringComparer.
 */
#region using

using System;

#endregion

namespace JallaRel.DbTools.Security
{
  public class Privilege : ICloneable
  {
    #region Fields
    private bool adminOption;
    private string name = string.Empty;
    private string objectOwner = string.Empty;
    private string objectName = string.Empty;
    private string column = string.Empty;
    private string group = string.Empty;
    #endregion fields

    #region Construction
    /// <summary>
    /// Used for privileges not tied to an object, so owner, object name and column stay empty
    /// strings.
    /// </summary>
    public Privilege( string name,
                      string group,
                      bool adminOption )
    {
      this.name = name;

      this.adminOption = adminOption;
      this.group = group;
    }

    public Privilege( string name,
                      string group,
                      string objectOwner,
                      string objectName,
                      bool adminOption )
      : this( name,
              group,
              adminOption )
    {
      this.objectOwner = objectOwner;
      this.objectName = objectName;
    }

    #endregion

    #region Properties
    public bool AdminOption
    {
      get
      {
        return adminOption;
      }
      set
      {
        adminOption = value;
      }
    }

    public string Group
    {
      get
      {
        return group;
      }
      set
      {
        group = value;
      }
    }

    public string Name
    {
      get
      {
        return name;
      }
      set
      {
        name = value;
      }
    }

    public string ObjectName
    {
      get
      {
        return objectName;
      }
      set
      {
        objectName = value;
      }
    }

    public string ObjectOwner
    {
      get
      {
        return objectOwner;
      }
      set
      {
        objectOwner = value;
      }
    }

    public string Column
    {
      get
      {
        return column;
      }
      set
      {
        column = value;
      }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Requires the exact same runtime type, so a subclass instance never equals a plain Privilege.
    /// Equals is called on this instance's strings, so a null field here throws
    /// NullReferenceException, while nulls on obj only compare unequal.
    /// </summary>
    public override bool Equals( object obj )
    {
      if ( this == obj )
        return true;
      if ( obj == null || ! GetType().Equals( obj.GetType() ) )
        return false;

      Privilege privilege = (Privilege)obj;
      return name.Equals( privilege.Name ) &&
             group.Equals( privilege.group ) &&
             objectName.Equals( privilege.ObjectName ) &&
             objectOwner.Equals( privilege.ObjectOwner ) &&
             adminOption == privilege.AdminOption &&
             column.Equals( privilege.Column );
    }

    public override int GetHashCode()
    {
      return base.GetHashCode();
    }

    /// <summary>
    /// Column is set after construction because no constructor takes it. As written, this always
    /// creates a plain Privilege.
    /// </summary>
    public virtual object Clone()
    {
      Privilege result = new Privilege( name,
                                        group,
                                        objectOwner,
                                        objectName,
                                        adminOption );
      result.Column = column;
      return result;
    }

    /// <summary>
    /// Returns only the name, so sorting in PrivilegeCollection orders privileges by name alone.
    /// </summary>
    public override string ToString()
    {
      return name;
    }

    #endregion methods

  }
}
