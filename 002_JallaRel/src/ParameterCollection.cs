/*
 * Typed parameter collection for a MySqlCommand: each Add overload builds a MySqlParameter from
 * its arguments, stores it in the base collection and returns it, so the caller can keep setting
 * properties. The indexers cast base entries to MySqlParameter, and the string indexer turns a
 * name into a position with IndexOf. GetOwner returns the command passed to the constructor, and
 * OnClear notifies that command through OnParameterChange.
 */
using System;
using System.Data.Common;
using System.Collections;
using System.ComponentModel;
using JallaRel.MySql;


[ListBindable(false)]
[Editor("Microsoft.VSDesigner.Data.Design.DBParametersEditor, Microsoft.VSDesigner", "System.Drawing.Design.UITypeEditor, System.Drawing")]
public partial class ParameterCollection : ParameterCollectionBase, IList
{
  internal ParameterCollection(MySqlCommand that)
  {
    // The owning command is kept for OnClear and GetOwner; OnClear checks it for null before using
    // it.
    this._that = that;
  }

  public MySqlParameter Add(string parameterName, MySqlType mySqlType)
  {
    return Add(new MySqlParameter(parameterName, mySqlType));
  }

  public MySqlParameter Add(string parameterName, MySqlType mySqlType, int size)
  {
    return Add(new MySqlParameter(parameterName, mySqlType, size));
  }

  public MySqlParameter Add(string parameterName, MySqlType mySqlType, int size, string sourceColumn)
  {
    return Add(new MySqlParameter(parameterName, mySqlType, size, sourceColumn));
  }

  public MySqlParameter Add(string parameterName, object value)
  {
    return Add(new MySqlParameter(parameterName, value));
  }

  public MySqlParameter Add(MySqlParameter value)
  {
    base.Add(value);
    return value;
  }

  protected override void OnClear()
  {
    if (_that != null)
      _that.OnParameterChange();
  }

  [global::System.Runtime.CompilerServices.SpecialName]
  public new MySqlParameter this[int index]
  {
    get
    {
      return (MySqlParameter)base[index];
    }
    set
    {
      base[index] = value;
    }
  }

  [global::System.Runtime.CompilerServices.SpecialName]
  public new MySqlParameter this[string index]
  {
    get
    {
      // The name is resolved with IndexOf first, so the result for an unknown name depends on what
      // IndexOf returns and how the base indexer handles it.
      return (MySqlParameter)base[IndexOf(index)];
    }
    set
    {
      base[IndexOf(index)] = value;
    }
  }

  [global::System.Runtime.CompilerServices.SpecialName]
  protected override Type GetItemType()
  {
    return typeof(MySqlParameter);
  }

  [global::System.Runtime.CompilerServices.SpecialName]
  protected internal override CloseTarget GetOwner()
  {
    return _that;
  }
}
