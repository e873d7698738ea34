/*
 * Describes a trigger bound to a table, adding to the base name and owner the table name and
 * owner, the timing (AFTER by default), the event (INSERT by default) and the body. These values
 * feed a DROP TRIGGER statement, a trigger text fragment and tree paths whose segments are joined
 * by the character U+0001. Subclasses can override the body, the text, the table test and the
 * collection name used in paths.
 */
#region using

using System;
using System.Data;
using System.Text;

#endregion

namespace JallaRel.DbTools.DbObjects
{
  public abstract class DbTrigger : DbObject
  {
    private string body = "";
    protected string triggeringEvent = "INSERT";
    protected string type = "AFTER";
    protected string tableName = "";
    private string tableOwner = "";

    /// <summary>
    /// The schema becomes both the trigger owner and the table owner, so the two differ only when
    /// TableOwner is set later.
    /// </summary>
    public DbTrigger( string triggerName,
                      string tableName,
                      string schema,
                      IDataConnectionSupport connectionSupport )
      : base( triggerName, schema, connectionSupport )
    {
      this.tableName = tableName;
      tableOwner = schema;
      ObjectType = "Trigger";
    }

    /// <summary>
    /// Starts with empty name and schema, then fills the fields from reader through
    /// InitializeFromReader.
    /// </summary>
    public DbTrigger( IDataReader reader,
                      string tableName,
                      IDataConnectionSupport connectionSupport )
      : this( "",
              tableName,
              "",
              connectionSupport )
    {
      InitializeFromReader( reader );
    }

    #region Properties

    public override bool CanRename
    {
      get
      {
        return true;
      }
    }

    [System.ComponentModel.ReadOnly( true )]
    public string Event
    {
      get
      {
        return triggeringEvent;
      }
      set
      {
        triggeringEvent = value;
      }
    }

    [System.ComponentModel.ReadOnly( true )]
    public string Type
    {
      get
      {
        return type;
      }
      set
      {
        type = value;
      }
    }

    [System.ComponentModel.Browsable( false )]
    public virtual string Body
    {
      get
      {
        return body;
      }
      set
      {
        body = value;
      }
    }

    [System.ComponentModel.ReadOnly( true )]
    public string TableName
    {
      get
      {
        return tableName;
      }
      set
      {
        tableName = value;
      }
    }

    [System.ComponentModel.ReadOnly( true )]
    public string TableOwner
    {
      get
      {
        return tableOwner;
      }
      // This setter never stores null; a null value becomes an empty string.
      set
      {
        if ( value == null )
          tableOwner = "";
        else
          tableOwner = value;
      }
    }

    #endregion

    public override string GetPath( SchemaType schemaType )
    {
      return GetPath( false, schemaType );
    }

    public override string GetAlternativePath( SchemaType schemaType )
    {
      return GetPath( true, schemaType );
    }

    public override void CopyTo( DbObject o )
    {
      base.CopyTo( o );

      DbTrigger destination = (DbTrigger)o;
      destination.tableName = tableName;
      // Assigned through the property rather than the field, so a null owner becomes an empty
      // string.
      destination.TableOwner = tableOwner;
      destination.triggeringEvent = triggeringEvent;
      destination.type = type;
      destination.body = body;
    }

    /// <summary>
    /// With no options, or with UseSchemaNamePrefix on, the owner-qualified FullName is used.
    /// Otherwise the bare Name is quoted only if needed and keeps its case, giving for example
    /// "DROP TRIGGER trg;".
    /// </summary>
    public override string GetDropText( IOptionGroup options )
    {
      string name;
      if ( options == null || (bool)options.GetValue( "UseSchemaNamePrefix" ) )
        name = FullName;
      else
      {
        Utils.SchemaObjectNameConverter schema =
          (Utils.SchemaObjectNameConverter)
          ConnectionSupport.Factory.CreateObject( "SchemaObjectNameConverter" );
        name = schema.Validate( Name,
                                Utils.ValidateOptions.QuoteIfNeeded |
                                Utils.ValidateOptions.KeepCase );
      }
      return "DROP TRIGGER " + name + ";";
    }

    /// <summary>
    /// Builds the text from " TRIGGER " onward, with no leading keyword. For TableName Orders, Type
    /// AFTER and Event INSERT it holds " TRIGGER " + FullName + " ON Orders", a CRLF, "  AFTER
    /// INSERT", a CRLF, "AS", a CRLF, then Body.
    /// </summary>
    protected virtual string GetTriggerText()
    {
      var sb = new StringBuilder( 256 );
      sb.Append( " TRIGGER " );
      sb.Append( FullName );
      sb.Append( " ON " );
      sb.Append( TableName );
      sb.Append( "\r\n  " );
      sb.Append( Type );
      sb.Append( " " );
      sb.Append( Event );
      sb.Append( "\r\nAS\r\n" );
      sb.Append( Body );
      return sb.ToString();
    }

    /// <summary>
    /// Any non-empty TableName counts as a table trigger, which selects the longer path in GetPath.
    /// </summary>
    protected virtual bool IsTableTrigger()
    {
      return ! Utils.MiscUtils.IsEmpty( TableName );
    }

    protected virtual string GetOwnerCollectionName()
    {
      return GlossaryRes.Tables;
    }

    #region Private methods

    /// <summary>
    /// Under a Catalog schema type, the trigger and table names are built by the converter from
    /// owner plus name; otherwise the bare names are used. The local tableName hides the field,
    /// hence this.TableName.
    /// </summary>
    private string GetPath( bool alternative,
                            SchemaType schemaType )
    {
      string triggerName;
      string tableName;
      if ( schemaType == SchemaType.Catalog )
      {
        Utils.SchemaObjectNameConverter schemaNameConverter =
          ConnectionSupport.Factory.CreateObject( "SchemaObjectNameConverter" ) as
          Utils.SchemaObjectNameConverter;

        triggerName =
          schemaNameConverter.Build( new string[2] { Owner, Name } );
        tableName =
          schemaNameConverter.Build( new string[2] { TableOwner, TableName } );
      }
      else
      {
        triggerName = Name;
        tableName = this.TableName;
      }

      // The table path is used only for the primary path of a table trigger, and under schema type
      // None only when the table and the trigger share an owner. Example: table owner dbo, table
      // Orders, trigger trg under a type other than Catalog or None gives dbo, GlossaryRes.Tables,
      // Orders, GlossaryRes.Triggers and trg, joined by U+0001.
      if ( ! alternative &&
           IsTableTrigger() &&
           ( schemaType != SchemaType.None || TableOwner == Owner ) )
        return string.Format( @"{1}{0}{2}{0}{3}{0}{4}{0}{5}",
                              '\u0001',
                              TableOwner,
                              GetOwnerCollectionName(),
                              tableName,
                              GlossaryRes.Triggers,
                              triggerName );

      // The alternative path, also used as the fallback, has three segments: owner,
      // GlossaryRes.Triggers and the trigger name.
      return string.Format( @"{1}{0}{2}{0}{3}",
                            '\u0001',
                            Owner,
                            GlossaryRes.Triggers,
                            triggerName );
    }

    #endregion
  }
}
