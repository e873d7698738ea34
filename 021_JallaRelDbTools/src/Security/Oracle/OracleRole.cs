/*
 * Models an Oracle role: it loads the role's row from dba_roles and its system, role and object
 * grants from the dba_*_privs views, and builds CREATE, ALTER and DROP scripts. Loading is lazy
 * per section, because each DoDescribe* helper skips work when its flag (generalFilled or the
 * collection's Filled) is already set, unless forced. The privilege queries hand their rows back
 * through CreateSchemaObjects to the matching *FromReader method. The keys "General",
 * "PageSystemPrivileges", "PageRolePrivileges" and "ObjectPrivileges" tie together the copy,
 * describe, query and row-building switches. Alter scripts compare this role with an original role
 * and only cover privilege sections that were loaded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Data;

using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbObjects;

namespace JallaRel.DbTools.Security.Oracle
{
  public class OracleRole : OraclePrivilegeGroup
  {
    /// <summary>
    /// Raw password_required text from dba_roles. It is set only in PasswordRequiredChange, copied
    /// by CopyTo and compared in Equals.
    /// </summary>
    string passwordRequired = string.Empty;
    /// <summary>
    /// Group keys returned by GetSchemaInfoGroups. Each must match a case in GetObjectsQuery and
    /// CreateSchemaObjects, or that group gets a null query or a NotSupportedException.
    /// </summary>
    private static string[] defPages = new string[] { "PageSystemPrivileges", "PageRolePrivileges", "ObjectPrivileges" };

    public OracleRole(string name, IDataConnectionSupport connectionSupport)
      :base(name, connectionSupport)
    {
      ObjectType = "Role";
    }

    /// <summary>
    /// Builds a role from the current row of a dba_roles reader; InitializeFromReader replaces the
    /// empty name with the role column.
    /// </summary>
    public OracleRole(IDataReader reader, IDataConnectionSupport connectionSupport)
      : this(string.Empty, connectionSupport)
    {
      InitializeFromReader(reader);
    }

    [ReadOnly(true)]
    public string PasswordRequired
    {
      get { return passwordRequired; }
    }

    public override string GetPath(SchemaType schemaType)
    {
      return string.Format("{1}{0}{2}", '\u0001', GlossaryRes.Roles, Name);
    }

    public override string[] GetSchemaInfoGroups()
    {
      return defPages;
    }

    /// <summary>
    /// Copies only the named sections. Each privilege section clears the target list first, so the
    /// target ends up equal to this role's list rather than merged with it. Unknown keys are
    /// ignored.
    /// </summary>
    public override void PartialCopyTo(DbObject dbobject, params string[] data)
    {
      OracleRole role = dbobject as OracleRole;
      foreach (string item in data)
      {
        switch (item)
        {
          case "General":
            CopyToGeneral(role);
            break;
          case "PageRolePrivileges":
            role.RolePrivileges.Clear();
            RolePrivileges.CopyTo(role.RolePrivileges);
            break;
          case "PageSystemPrivileges":
            role.SystemPrivileges.Clear();
            SystemPrivileges.CopyTo(role.SystemPrivileges);
            break;
          case "ObjectPrivileges":
            role.ObjectPrivileges.Clear();
            ObjectPrivileges.CopyTo(role.ObjectPrivileges);
            break;
        }
      }
    }

    /// <summary>
    /// Clears all four loaded flags so the next describe reloads every section from the server.
    /// </summary>
    public void ResetDescribe()
    {
      generalFilled = false;
      SystemPrivileges.Filled = false;
      RolePrivileges.Filled = false;
      ObjectPrivileges.Filled = false;
    }

    /// <summary>
    /// Reloads, with force, exactly the sections that are loaded on the given role, so this object
    /// reaches the same level of detail; a non-OracleRole argument fails the cast.
    /// </summary>
    public override void DescribeAs(IDbObject dbObject)
    {
      OracleRole role = (OracleRole)dbObject;
      if (role.generalFilled)
      {
        // Forcing the general section calls ResetDescribe, which clears all four flags on this
        // object, so any section not reloaded below counts as unloaded afterwards.
        DoDescribeGeneral(true);
      }
      if (role.SystemPrivileges.Filled)
      {
        DoDescribeSystemPrivileges(true);
      }
      if (role.RolePrivileges.Filled)
      {
        DoDescribeRolePrivileges(true);
      }
      if (role.ObjectPrivileges.Filled)
      {
        DoDescribeObjectPrivileges(true);
      }
    }

    public override string GetAlterText(IDbObject originalObject, IOptionGroup options)
    {
      // Create and alter share one builder; alter passes the original role so differences can be
      // computed.
      return GetCreateOrAlterText(false, originalObject, options);
    }

    public override string GetDdlText(IOptionGroup options)
    {
      return GetCreateOrAlterText(true, null, options);
    }

    public override object Clone()
    {
      // Starts from the name and connection only; CopyTo then brings over every other field.
      OracleRole Clone = new OracleRole(Name, ConnectionSupport);
      CopyTo(Clone);
      return Clone;
    }

    public override void  CopyTo(DbObject o)
    {
      // Besides the base copy, the authentication mode and the raw password_required text are
      // carried over.
      base.CopyTo(o);
      OracleRole r = (OracleRole)o;
      r.Authentication = Authentication;
      r.passwordRequired = passwordRequired;
    }

    public override bool  Equals(object obj)
    {
      // Adds the password_required comparison on top of base equality. Roles equal here are also
      // equal under base, so the base hash code stays consistent.
      bool areEquals = base.Equals(obj);
      if (areEquals)
      {
        OracleRole r = (OracleRole)obj;
        areEquals = PasswordRequired.Equals(r.PasswordRequired);
      }
      return areEquals;
    }

    public override int GetHashCode()
    {
      return base.GetHashCode();
    }

    /// <summary>
    /// The reader must expose role and password_required columns. Password is set to a placeholder,
    /// so two freshly loaded roles compare equal on password and alter text emits no IDENTIFIED
    /// clause for them.
    /// </summary>
    public override void InitializeFromReader(IDataReader reader)
    {
      base.InitializeFromReader(reader);
      Name = reader.GetString(reader.GetOrdinal("role"));
      PasswordRequiredChange(reader.GetString(reader.GetOrdinal("password_required")));
      Password = ConfigRes.UnknownPassword;
    }

    public override string GetDropText(IOptionGroup options)
    {
      return "DROP ROLE " + FullName + ";";
    }

    /// <summary>
    /// Probes dba_roles for the name. If the result is anything but Existed, including when the
    /// query throws and result is still NotExisted, the finally block clears the loaded flags.
    /// </summary>
    public override DbObjectState GetObjectState()
    {
      IDataReader objectsReader = null;
      DbObjectState result = DbObjectState.NotExisted;
      try
      {
        // The name goes through DoubleStringQuote before it is placed inside the quoted literal.
        string query = String.Format("SELECT role FROM dba_roles WHERE role = '{0}'", OracleNameConverter.Instance.DoubleStringQuote(Name));
        objectsReader = QueryHelper.ExecuteReader(ConnectionSupport, query);
        if (objectsReader.Read())
        {
          result = DbObjectState.Existed;
        }
      }
      finally
      {
        if (objectsReader != null)
        {
          objectsReader.Close();
        }
        if (result != DbObjectState.Existed)
        {
          ResetDescribe();
        }
      }
      return result;
    }

    /// <summary>
    /// Loads all four sections under one wait indicator. General must run first, because with force
    /// it resets every flag and would otherwise undo flags set by the sections before it.
    /// </summary>
    protected override void DoDescribe(bool force)
    {
      ServiceManager.Wait.Start();
      try
      {
        DoDescribeGeneral(force);
        DoDescribeRolePrivileges(force);
        DoDescribeSystemPrivileges(force);
        DoDescribeObjectPrivileges(force);
      }
      catch (global::JallaRel.Oracle.OracleException ex)
      {
        // A fatal Oracle error closes the still-open connection before the exception is rethrown
        // unchanged.
        if (ConnectionSupport.IsFatalError(ex) && ConnectionSupport.IsOpen)
        {
          ConnectionSupport.Close();
        }
        throw;
      }
      finally
      {
        ServiceManager.Wait.Stop();
      }
    }

    /// <summary>
    /// Same section keys as PartialCopyTo; unknown keys are ignored.
    /// </summary>
    protected override void DoPartialDescribe(bool force, params string[] data)
    {
      foreach (string item in data)
      {
        switch (item)
        {
          case "General":
            DoDescribeGeneral(force);
            break;
          case "PageRolePrivileges":
            DoDescribeRolePrivileges(force);
            break;
          case "PageSystemPrivileges":
            DoDescribeSystemPrivileges(force);
            break;
          case "ObjectPrivileges":
            DoDescribeObjectPrivileges(force);
            break;
        }
      }
    }

    /// <summary>
    /// Only the three privilege groups have a query; "General" and any other name get null.
    /// </summary>
    protected override string GetObjectsQuery(string groupName, SchemaType schemaType, object[] criteria)
    {
      switch (groupName)
      {
        case "PageSystemPrivileges":
          return GetSystemPrivilegesQuery(criteria);
        case "PageRolePrivileges":
          return GetRolePrivilegesQuery(criteria);
        case "ObjectPrivileges":
          return GetObjectPrivilegesQuery(criteria);
      }
      return null;
    }

    /// <summary>
    /// Routes each group's rows into this role's own collections rather than into the given list;
    /// an unknown group throws.
    /// </summary>
    protected override void CreateSchemaObjects(string groupName, IDataReader reader, System.Collections.IList list, IAsyncOperation asyncOperation, bool isReaderComplex, bool refreshCollection)
    {
      switch (groupName)
      {
        case "PageSystemPrivileges":
          CreateSystemPrivilegesFromReader(reader, asyncOperation);
          return;
        case "PageRolePrivileges":
          CreateRolePrivilegesFromReader(reader, asyncOperation);
          return;
        case "ObjectPrivileges":
          CreateObjectPrivilegesFromReader(reader, asyncOperation);
          return;
      }
      throw new NotSupportedException();
    }

    private void DoDescribeGeneral(bool force)
    {
      // Without force an already loaded section is left as is; with force all flags are reset
      // before the reload.
      if (!force && generalFilled)
        return;
      if (force)
        ResetDescribe();

      ServiceManager.Wait.Start();
      try
      {
        string query = string.Format("SELECT * FROM dba_roles WHERE role = '{0}'", OracleNameConverter.Instance.DoubleStringQuote(Name));
        IDataReader reader = null;
        try
        {
          reader = QueryHelper.ExecuteReader(ConnectionSupport, query);
          if (reader.Read())
          {
            InitializeFromReader(reader);
          }
          else
          {
            // A role missing from dba_roles raises NotExistedException, and generalFilled stays
            // false because the flag is set only after a row was read.
            throw new NotExistedException(Name);
          }
        }
        finally
        {
          // Closes the reader on both success and exception paths.
          if (reader != null && !reader.IsClosed)
            reader.Close();
        }

        generalFilled = true;
      }
      finally
      {
        ServiceManager.Wait.Stop();
      }

    }

    private void DoDescribeSystemPrivileges(bool force)
    {
      // Same pattern for all three privilege sections: skip if loaded and not forced, otherwise
      // run the query under the wait indicator.
      if (!force && SystemPrivileges.Filled) return;

      ServiceManager.Wait.Start();
      try
      {
        CreateSystemPrivilegesFromQuery();
      }
      finally
      {
        ServiceManager.Wait.Stop();
      }
    }

    private void DoDescribeObjectPrivileges(bool force)
    {
      if (!force && ObjectPrivileges.Filled) return;

      ServiceManager.Wait.Start();
      try
      {
        CreateObjectPrivilegesFromQuery();
      }
      finally
      {
        ServiceManager.Wait.Stop();
      }
    }

    private void DoDescribeRolePrivileges(bool force)
    {
      if (!force && RolePrivileges.Filled) return;

      ServiceManager.Wait.Start();
      try
      {
        CreateRolePrivilegesFromQuery();
      }
      finally
      {
        ServiceManager.Wait.Stop();
      }
    }

    /// <summary>
    /// Appends one tab-indented clause. For example, Database with password p gives "\tIDENTIFIED
    /// BY p", with the password inserted verbatim; any other enum value appends nothing.
    /// </summary>
    private static void GetCreateAuthorization(StringBuilder ddl, Authentications authentication, string password)
    {
      switch (authentication)
      {
        case Authentications.NotIdentified:
          ddl.Append("\tNOT IDENTIFIED");
          break;
        case Authentications.Database:
          ddl.Append("\tIDENTIFIED BY ").Append(password);
          break;
        case Authentications.External:
          ddl.Append("\tIDENTIFIED EXTERNALLY");
          break;

        case Authentications.Global:
          ddl.Append("\tIDENTIFIED GLOBALLY");
          break;
      }
    }

    private string GetCreateOrAlterText(bool create, IDbObject originalObject, IOptionGroup options)
    {
      StringBuilder script = new StringBuilder();
      // Alter against anything that is not an OracleRole yields an empty script.
      if (!create && !(originalObject is OracleRole))
        return string.Empty;

      OracleRole role = null;
      if (!create)
        role = (OracleRole)originalObject;

      // Create always writes the authentication clause; alter writes it only when the
      // authentication mode or password differs from the original.
      if (create || (!create && (role.Authentication != Authentication ||
        !role.Password.Equals(Password))))
      {
        GetCreateAuthorization(script, Authentication, Password);
        script.Append(Environment.NewLine);
      }

      // Grants use this role's FullName, while the ALTER header uses the original role's FullName.
      string roleName = FullName;
      if (script.Length > 0)
      {
        // Trace for create, Database, password p, name R: "\tIDENTIFIED BY p\n" becomes "CREATE
        // ROLE R\n\tIDENTIFIED BY p\n", and the next two lines turn it into "CREATE ROLE
        // R\n\tIDENTIFIED BY p;\n".
        if (create)
          script.Insert(0, Environment.NewLine).Insert(0, string.Format("CREATE ROLE {0}", roleName));
        else
          script.Insert(0, Environment.NewLine).Insert(0, string.Format("ALTER ROLE {0}", role.FullName));

        // Drops the trailing newline so the semicolon ends the clause line itself.
        script.Remove(script.Length - Environment.NewLine.Length, Environment.NewLine.Length);
        script.Append(";").Append(Environment.NewLine);
      }

      // The name converter is passed for role and object privileges; system privileges get null.
      SchemaObjectNameConverter converter = (SchemaObjectNameConverter)ConnectionSupport.Factory.CreateObject("SchemaObjectNameConverter");
      if (create)
      {
        AppendDdlPrivilegesText(script, roleName, SystemPrivileges, null, options);
        AppendDdlPrivilegesText(script, roleName, RolePrivileges, converter, options);
        AppendDdlObjectPrivilegesText(script, roleName, ObjectPrivileges, converter, options);
      }
      else
      {
        // Only loaded sections are compared, so unloaded sections produce no GRANT or REVOKE text.
        if (SystemPrivileges.Filled)
          AppendAlterPrivilegesText(script, roleName, role.SystemPrivileges, SystemPrivileges, null);
        if (RolePrivileges.Filled)
          AppendAlterPrivilegesText(script, roleName, role.RolePrivileges, RolePrivileges, converter);
        if (ObjectPrivileges.Filled)
          AppendAlterObjectPrivilegesText(script, roleName, role.ObjectPrivileges, ObjectPrivileges, converter, options);
      }

      return script.ToString();
    }

    /// <summary>
    /// Maps NO, YES and EXTERNAL to NotIdentified, Database and External. GLOBAL maps to Global
    /// only when the connection supports "SupportsUserAuthentication". Any other value keeps the
    /// current Authentication while the raw text is still stored.
    /// </summary>
    private void PasswordRequiredChange(string newValue)
    {
      passwordRequired = newValue;
      if (newValue.Equals("NO"))
      {
        Authentication = Authentications.NotIdentified;
        return;
      }
      if (newValue.Equals("YES"))
      {
        Authentication = Authentications.Database;
        return;
      }
      if (newValue.Equals("EXTERNAL"))
      {
        Authentication = Authentications.External;
        return;
      }
      if (ConnectionSupport.IsSupported("SupportsUserAuthentication") &&
        newValue.Equals("GLOBAL"))
      {
        Authentication = Authentications.Global;
      }
    }

    private string GetSystemPrivilegesQuery(object[] criteria)
    {
      string tested;
      // AnalyzeCriteria's return value feeds the IS NULL test and its out value feeds the IN list.
      // ORDER BY grantee keeps each grantee's rows together, which the reader methods depend on.
      string info = AnalyzeCriteria(criteria, out tested, OracleNameConverter.Instance);

      return String.Format(
        "SELECT * FROM dba_sys_privs " +
        "WHERE '{0}' IS NULL OR grantee IN ({1}) " +
        "ORDER BY grantee", info, tested);
    }

    private string GetRolePrivilegesQuery(object[] criteria)
    {
      string tested;
      string info = AnalyzeCriteria(criteria, out tested, OracleNameConverter.Instance);

      return String.Format(
        "SELECT * FROM dba_role_privs " +
        "WHERE '{0}' IS NULL OR grantee IN ({1}) " +
        "ORDER BY grantee", info, tested);
    }

    /// <summary>
    /// Table grants and column grants are merged. Table grants are kept only for names found in
    /// DBA_OBJECTS with one of the listed types, while column grants are always kept. Column order
    /// 0 to 5 (type, grantee, owner, table, column, privilege) is what
    /// CreateObjectPrivilegesFromReader reads by position.
    /// </summary>
    private string GetObjectPrivilegesQuery(object[] criteria)
    {
      string tested;
      string info = AnalyzeCriteria(criteria, out tested, OracleNameConverter.Instance);

      return String.Format(
        "SELECT * FROM (\r\n" +
        "SELECT 'OBJECT' as PRIVILEGE_TYPE, grantee, owner, table_name, null as COLUMN_NAME, privilege, grantable \r\n" +
        "FROM dba_tab_privs \r\n" +
        "UNION ALL \r\n" +
        "SELECT 'COLUMN' as PRIVILEGE_TYPE, grantee, owner, table_name, column_name as COLUMN_NAME, privilege, grantable \r\n" +
        "FROM dba_col_privs \r\n" +
        ") \r\n" +
        "WHERE (privilege_type = 'COLUMN' OR table_name IN \r\n" +
        "(SELECT object_name FROM DBA_OBJECTS \r\n" +
        "WHERE object_type IN ('TABLE', 'VIEW', 'PACKAGE', 'FUNCTION', 'PROCEDURE', 'TYPE', 'SEQUENCE', 'SYNONYM', 'MATERIALIZED VIEW'))) \r\n" +
        "AND ('{0}' IS NULL OR grantee IN ({1})) \r\n" +
        "ORDER BY grantee", info, tested);
    }

    private void CreateSystemPrivilegesFromQuery()
    {
      IDataReader reader;
      try
      {
        object[] crit = new object[1];
        // The single criterion is this role's quoted name, which restricts grantee to this role.
        crit[0] = OracleNameConverter.Instance.DoubleStringQuote(Name);
        reader = GetSchemaInfo(GetSystemPrivilegesQuery(crit), null, null);
      }
      catch (global::JallaRel.Oracle.OracleException caught)
      {
        // Oracle error code 942 is wrapped in a DbToolsException carrying the no-privileges
        // message; every other Oracle error is rethrown as is.
        if (caught.Code == 942)
        {
          throw new DbToolsException(ErrorsRes.NoPrivilegesToManageSecurityObjects, caught);
        }
        throw;
      }
      InternalCreateSchemaObjects("PageSystemPrivileges", reader, SystemPrivileges, null, false);
    }

    /// <summary>
    /// Starts on the reader's current row. If that row belongs to another grantee, the collection
    /// and its Filled flag are left untouched. Otherwise it clears the list and consumes
    /// consecutive rows until the grantee changes. For example, rows R1, R1, R2 add two privileges
    /// and stop at R2.
    /// </summary>
    private void CreateSystemPrivilegesFromReader(IDataReader reader, IAsyncOperation asyncOperation)
    {
      int granteeOrdinal = reader.GetOrdinal("grantee");
      if (reader.GetString(granteeOrdinal) != Name)
      {
        return;
      }
      SystemPrivileges.Clear();
      int numPrivilegeOrdinal = reader.GetOrdinal("privilege");
      int adminOrdinal = reader.GetOrdinal("admin_option");
      do
      {
        if (reader.GetString(granteeOrdinal) != Name)
        {
          break;
        }
        Privilege priv = new Privilege(reader.GetString(numPrivilegeOrdinal),
          string.Empty, reader.GetString(adminOrdinal).Equals("YES"));
        SystemPrivileges.Add(priv);
      } while (reader.Read());
      // Sorting and setting Filled happen only after the whole run was read, so an exception
      // mid-read leaves the section unloaded.
      SystemPrivileges.Sort();
      SystemPrivileges.Filled = true;
    }

    private void CreateRolePrivilegesFromQuery()
    {
      IDataReader reader;
      try
      {
        object[] crit = new object[1];
        crit[0] = OracleNameConverter.Instance.DoubleStringQuote(Name);
        reader = GetSchemaInfo(GetRolePrivilegesQuery(crit), null, null);
      }
      catch (global::JallaRel.Oracle.OracleException caught)
      {
        if (caught.Code == 942)
        {
          throw new DbToolsException(ErrorsRes.NoPrivilegesToManageSecurityObjects, caught);
        }
        throw;
      }
      InternalCreateSchemaObjects("PageRolePrivileges", reader, RolePrivileges, null, false);
    }

    /// <summary>
    /// Same run-reading logic as the system privileges, with granted_role as the privilege name.
    /// </summary>
    private void CreateRolePrivilegesFromReader(IDataReader reader, IAsyncOperation asyncOperation)
    {
      int granteeOrdinal = reader.GetOrdinal("grantee");
      if (reader.GetString(granteeOrdinal) != Name)
      {
        return;
      }
      RolePrivileges.Clear();
      int numPrivilegeOrdinal = reader.GetOrdinal("granted_role");
      int adminOrdinal = reader.GetOrdinal("admin_option");
      do
      {
        if (reader.GetString(granteeOrdinal) != Name)
        {
          break;
        }
        Privilege priv = new Privilege(reader.GetString(numPrivilegeOrdinal),
          string.Empty, reader.GetString(adminOrdinal).Equals("YES"));
        RolePrivileges.Add(priv);
      } while (reader.Read());
      RolePrivileges.Sort();
      RolePrivileges.Filled = true;
    }

    private void CreateObjectPrivilegesFromQuery()
    {
      IDataReader reader;
      try
      {
        object[] crit = new object[1];
        crit[0] = OracleNameConverter.Instance.DoubleStringQuote(Name);
        reader = GetSchemaInfo(GetObjectPrivilegesQuery(crit), null, null);
      }
      catch (global::JallaRel.Oracle.OracleException caught)
      {
        if (caught.Code == 942)
        {
          throw new DbToolsException(ErrorsRes.NoPrivilegesToManageSecurityObjects, caught);
        }
        throw;
      }
      InternalCreateSchemaObjects("ObjectPrivileges", reader, ObjectPrivileges, null, false);
    }

    /// <summary>
    /// Reads by column position from the union query. Each object privilege gets a false flag
    /// because the grantable column is not read.
    /// </summary>
    private void CreateObjectPrivilegesFromReader(IDataReader reader, IAsyncOperation asyncOperation)
    {
      if (reader.GetString(1) != Name)
      {
        return;
      }
      ObjectPrivileges.Clear();
      do
      {
        if (reader.GetString(1) != Name)
        {
          break;
        }
        Privilege priv = new Privilege(reader.GetString(5),
          string.Empty, reader.GetString(2), reader.GetString(3), false);
        // Only COLUMN rows carry a column name; table-level rows leave Column unset.
        if (reader.GetString(0) == "COLUMN")
          priv.Column = reader.GetString(4);
        ObjectPrivileges.Add(priv);
      } while (reader.Read());
      ObjectPrivileges.Sort();
      ObjectPrivileges.Filled = true;
    }

  }
}
