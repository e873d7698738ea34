/*
 * A typed wrapper over TObjectList for TScOid items, exposed under the indexer name OIds.
 */
using Borland.Vcl;
using System;

namespace JallaRel.SecureBridge
{
    public class TScOIdsList : TObjectList
    {
        public TScOIdsList()
        {
        }

        public TScOIdsList(bool AOwnsObjects)
            : base(AOwnsObjects)
        {
        }

        protected internal TScOid GetOIds(int Index)
        {
            return (TScOid)base.get_Items(Index);
        }

        /// <summary>
        /// Unlike the distinguished name list, this setter does not check for null, so a null item
        /// is passed straight to the base list.
        /// </summary>
        protected internal void SetOIds(int Index, TScOid Item)
        {
            base.set_Items(Index, Item);
        }

        [System.Runtime.CompilerServices.IndexerName("OIds")]
        [System.ComponentModel.Browsable(false)]
        public TScOid this[int Index]
        {
            get
            {
                return GetOIds(Index);
            }
            set
            {
                SetOIds(Index, value);
            }
        }
    }
}
