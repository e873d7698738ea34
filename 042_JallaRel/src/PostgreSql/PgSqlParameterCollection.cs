/*
 * Holds the parameters of one PostgreSQL command on top of DbParameterBaseCollection and keeps
 * each parameter's Parent in step with membership. Adds, inserts and replacements set Parent to
 * this collection, while Remove, RemoveAt and Clear set it back to null. The typed Add overloads
 * and AddWithValue build a PgSqlParameter and pass it to Add(PgSqlParameter). ValidateParameter
 * rejects null and non-PgSqlParameter values, and RefreshCommand tells the owning command, if
 * there is one, that something changed.
 */
namespace JallaRel.PostgreSql
{
  using JallaRel.Common;
  using System;
  using System.Data.Common;
  using System.ComponentModel;

  [ListBindable(false)]
  public class PgSqlParameterCollection : DbParameterBaseCollection, System.Collections.IList
  {
    #region Fields

    /// <summary>
    /// The owning command, set by the constructor and possibly null; GetCommandBase returns it and
    /// RefreshCommand calls into it.
    /// </summary>
    internal PgSqlCommand command;

    #endregion

    #region Ctor

    internal PgSqlParameterCollection(PgSqlCommand cmd)
    {
      command = cmd;
    }

    #endregion

    #region Methods

    public PgSqlParameter Add(string parameterName, PgSqlType type)
    {
      return Add(new PgSqlParameter(parameterName, type));
    }

    public PgSqlParameter Add(string parameterName, PgSqlType dbType, int size)
    {
      return Add(new PgSqlParameter(parameterName, dbType, size));
    }

    public PgSqlParameter Add(string parameterName, PgSqlType dbType, int size, string sourceColumn)
    {
      return Add(new PgSqlParameter(parameterName, dbType, size, sourceColumn));
    }

    public PgSqlParameter Add(string parameterName, object value)
    {
      return Add(new PgSqlParameter(parameterName, value));
    }

    public PgSqlParameter Add(PgSqlParameter value)
    {
      // This calls the base Add directly rather than the Add(object) override, so Parent has to be
      // set on the next line.
      base.Add((object)value);

      value.Parent = this;

      return value;
    }

    public override int Add(object value)
    {
      int num = base.Add(value);
      this[num].Parent = this;

      return num;
    }

    public override void AddRange(Array values)
    {
      base.AddRange(values);

      // New items fill the last values.Length slots. For example, 3 existing plus 2 added gives
      // Count 5, so i visits 4 and then 3.
      for (int i = Count - 1; i >= Count - values.Length; i--)
      {
        this[i].Parent = this;
      }
    }

    protected override void SetParameter(int index, DbParameter value)
    {
      base.SetParameter(index, value);

      ((PgSqlParameter)value).Parent = this;
    }

    protected override void ValidateParameter(object value)
    {
      if (value == null)
        throw new System.ArgumentException(string.Format(ErrorMessages.GetString("ParameterNull"), typeof(PgSqlParameter).ToString()));
      if (!(value is PgSqlParameter))
        throw new System.ArgumentException(string.Format(ErrorMessages.GetString("InvalidParameterType"), typeof(PgSqlParameter).ToString()));
    }
    #endregion

    #region Properties

    public PgSqlParameter this[int index]
    {
      get { return (PgSqlParameter)GetParameter(index); }
      set { SetParameter(index, value); }
    }

    public PgSqlParameter this[string parameterName]
    {
      // IndexOf resolves the name to a position first, so lookups by name and by position reach
      // the same stored parameter.
      get { return (PgSqlParameter)GetParameter(IndexOf(parameterName)); }
      set { SetParameter(IndexOf(parameterName), value); }
    }

    #endregion

    public override void Insert(int index, object value)
    {
      base.Insert(index, value);

      this[index].Parent = this;
    }

    public override void Remove(object value)
    {
      base.Remove(value);

      PgSqlParameter param = value as PgSqlParameter;

      if (param != null)
      {
        param.Parent = null;
      }
    }

    public override void RemoveAt(int index)
    {
      // Parent is cleared before the base removal, because afterwards this index holds a different
      // parameter or is out of range.
      this[index].Parent = null;
      base.RemoveAt(index);
    }

    public override void RemoveAt(string parameterName)
    {
      RemoveAt(CheckName(parameterName));
    }

    public override void Clear()
    {
      // Every parameter is detached while it can still be indexed, and only then does the base
      // empty the list.
      for (int i = 0; i < Count; i++)
      {
        this[i].Parent = null;
      }

      base.Clear();
    }

    /// <summary>
    /// Creates, adds, and returns a DbParameter object with the provided parameter
    /// name and value to the end of the DbParameterCollection object.
    /// </summary>
    /// <param name="parameterName">The name of the parameter to be added. </param>
    /// <param name="value">The value of the parameter to be added. Use DBNull.Value instead of a null reference (Nothing in Visual Basic) to indicate a null value. </param>
    /// <returns>A DbParameter object created by this method and added to the DbParameterCollection.</returns>
    public PgSqlParameter AddWithValue(string parameterName, object value)
    {
      return Add(new PgSqlParameter(parameterName, value));
    }

    protected override Type ItemType()
    {
      return typeof(PgSqlParameter);
    }

    protected override DbCommandBase GetCommandBase()
    {
      return command;
    }
    protected override void RefreshCommand()
    {
      // The null check covers a collection created without a command.
      if (command != null)
        command.ChangeCommand();
    }
  }
}
