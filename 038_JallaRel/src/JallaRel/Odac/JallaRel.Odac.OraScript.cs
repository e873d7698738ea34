/*
 * Declares TOraStatements, a TDAScript statement collection whose items are returned typed as
 * TOraStatement, and a nested factory that builds such collections. The typed Items indexer calls
 * GetItem, which reads the base collection and casts each entry. Static constructors make sure the
 * OraScript unit and the collection class initialize before use.
 */
namespace JallaRel.Odac
{
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Borland.Delphi;
    using Borland.Delphi.Units;
    using Borland.Vcl;
    using JallaRel.Dac;
    using JallaRel.Odac.Units;

    [TUnitName("JallaRel.Odac.OraScript")]
    public class TOraStatements : TDAStatements
    {
        static TOraStatements()
        {
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Units.OraScript).TypeHandle);
        }

        public TOraStatements([TAliasType(typeof(TCollectionItem.__n60825413b35711fca7359582))] TCollectionItem.__n60825413b35711fca7359582 ItemClass, TDAScript Script) : base(ItemClass, Script)
        {
        }

        /// <summary>
        /// Because of the as cast, an entry that is not a TOraStatement comes back as null instead
        /// of throwing; checking Index against the range is left to base get_Items.
        /// </summary>
        internal TOraStatement GetItem(int Index)
        {
            return (base.get_Items(Index) as TOraStatement);
        }

        [ComVisible(false), CLSCompliant(false)]
        public class OraStatementsFactory : TDAStatements.__nfc3cfed767ab2d542595f711
        { public static OraStatementsFactory pu;
            static OraStatementsFactory()
            {
                // The shared factory instance is stored in pu before TOraStatements' static
                // constructor is forced to run.
                pu = new TOraStatements.OraStatementsFactory();
                RuntimeHelpers.RunClassConstructor(typeof(TOraStatements).TypeHandle);
            }

            public OraStatementsFactory()
            {
                this.FInstanceTypeHandle = typeof(TOraStatements).TypeHandle;
                this.FClassParent = TDAStatements.__nfc3cfed767ab2d542595f711.__nb235c1e93c71e7796b98d39c;
            }

            /// <summary>
            /// Builds a collection bound to Script, passing ItemClass and Script unchanged to the
            /// base constructor.
            /// </summary>
            public virtual object CreateInstance([TAliasType(typeof(TCollectionItem.__n60825413b35711fca7359582))] TCollectionItem.__n60825413b35711fca7359582 ItemClass, TDAScript Script)
            {
                return new TOraStatements(ItemClass, Script);
            }
        }

		#region Exported Metadata
		/// <summary>
		/// IndexerName("Items") gives the indexer the CLR name Items instead of the default Item;
		/// Browsable(false) keeps it out of property editors.
		/// </summary>
		[IndexerName("Items")]
		[Browsable(false)]
		public TOraStatement this[int Index]
		{
			get
			{
				return GetItem(Index);
			}
		}
		#endregion
    }
}
