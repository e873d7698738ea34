/*
 * A typed wrapper over TObjectList for TScDistinguishedName items. The indexer goes through
 * GetNames and SetNames and is exposed under the name Names.
 */
using Borland.Vcl;
using JallaRel.SecureBridge.Units;
using System;

namespace JallaRel.SecureBridge
{
    public class TScDistinguishedNameList : TObjectList
    {
        public TScDistinguishedNameList()
        {
        }

        public TScDistinguishedNameList(bool AOwnsObjects)
            : base(AOwnsObjects)
        {
        }

        protected internal TScDistinguishedName GetNames(int Index)
        {
            // The cast throws InvalidCastException if the base list holds an object of another
            // type at Index.
            return (TScDistinguishedName)base.get_Items(Index);
        }

        protected internal void SetNames(int Index, TScDistinguishedName Item)
        {
            // The setter rejects null with EScError, using the SArgumentNull resource text. The
            // base list is left unchanged when this happens.
            if (Item == null)
            {
                throw new EScError(Borland.Delphi.Units.System.LoadResourceString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SArgumentNull"));
            }
            base.set_Items(Index, Item);
        }

        [System.Runtime.CompilerServices.IndexerName("Names")]
        [System.ComponentModel.Browsable(false)]
        public TScDistinguishedName this[int Index]
        {
            get
            {
                return GetNames(Index);
            }
            set
            {
                SetNames(Index, value);
            }
        }
    }
}
