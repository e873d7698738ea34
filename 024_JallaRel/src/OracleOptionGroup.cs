/*
 * A persisted Oracle option group that holds the ADO.NET provider to generate components for and a
 * package default action. Clone builds a new group with the same module id, id and display name,
 * and CopyTo then carries the field values over.
 */
using System;
using System.ComponentModel;

using JallaRel.DbTools;

internal class OracleOptionGroup : OptionGroup
{
    public const string OraDirect = "OraDirect .NET";
    public const string OracleClient = "MS OracleClient";
    public const string OracleDataProvider = "ODP.NET";
    public const string OleDbDataProvider = "OLE DB Data Provider";

    [Persistent()]
    [DefaultValue(OraDirect)]
    [TypeConverter(typeof(JallaRel.DbTools.Oracle.ProviderNameConverter))]
    public string CurrentProvider = OraDirect;

    [Persistent()]
    [DefaultValue("PackageDeclaration")]
    public string PackageDefaultAction = "PackageDeclaration";
    
    public OracleOptionGroup( Guid moduleId, string id, string displayName )
        : base( moduleId, id, displayName ) {}

    #region Cloning
    public override object Clone()
    {
        OracleOptionGroup Clone = new OracleOptionGroup( ModuleId, Id, DisplayName );
        CopyTo( Clone );
        return Clone;
    }
    #endregion

    #region AdoNetProviders Metadata
    /// <summary>
    /// The options page fills its combo box from this array in this order, so a stored provider
    /// missing from it selects nothing there.
    /// </summary>
    public static string[] AdoNetProviders = new string[]{ OraDirect, OracleClient, OracleDataProvider, OleDbDataProvider };
    #endregion
}
