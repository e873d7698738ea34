/*
 * Builds MySQL documents by extension: sql and qry files become SQL documents, and the empty
 * extension gives object documents, which the base factory then fills with the described object.
 */
using System;
using JallaRel.DbTools;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.MySql
{
	/// <summary>
	/// Document factory for a provider.
	/// </summary>
	internal class MySqlDocumentFactory : DocumentFactory
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="provider"></param>
		/// <param name="extension"></param>
		public MySqlDocumentFactory(Guid provider, string extension) : base(provider, extension)
		{}

    #region Methods
    protected override IDocument InternalCreateDocument(string moniker, string view, bool createNew, 
																												 IHierarchy hierarchy, INode item)
    {
      IDocument document;

      switch( extension )
      {
        case "sql":
        case "qry":
          document = new SqlDocument(MySqlProviderModule.Instance, moniker, view, hierarchy, item );

          // An existing file is loaded from the moniker, and a failed load yields null, so no
          // empty document takes its place.
          if(!createNew && !((SqlDocument)document).Load( moniker ))
            return null;

          return document;

        case "":        
          return new MySqlObjectDocument(MySqlProviderModule.Instance, hierarchy, item, view);
      }

      // Other extensions go to the base, which returns null.
      return base.InternalCreateDocument(moniker, view, createNew, hierarchy, item);
    }

    #endregion Methods
	}
}
