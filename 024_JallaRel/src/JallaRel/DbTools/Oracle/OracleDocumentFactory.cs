/*
 * Picks the document class for an Oracle item from the factory's extension. Script files become
 * SQL documents, items with no extension become database object documents, and anything else goes
 * to the base factory.
 */
namespace JallaRel.DbTools.Oracle {
    using JallaRel.DbTools;
    using System;

    internal class OracleDocumentFactory : DocumentFactory {
        public OracleDocumentFactory(Guid provider, string extension) : base(provider, extension) {
        }
        
        protected override IDocument InternalCreateDocument(string moniker, string view, bool createNew, IHierarchy hierarchy, INode item) {
            SqlDocument doc;
            switch (extension) {
                case "sql":
                case "qry":
                    doc = new SqlDocument(OracleProviderModule.Instance, moniker, view, hierarchy, item);
                    // An existing script must load from its moniker, and a failed load returns
                    // null rather than an empty document.
                    if (!createNew && !doc.Load(moniker)) {
                        return null;
                    }
                    return doc;

                case "":
                    return new OracleObjectDocument(hierarchy, item, view);
            }
            return base.InternalCreateDocument(moniker, view, createNew, hierarchy, item);
        }
    }
}
