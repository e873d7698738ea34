using Borland.Vcl;
using System;

namespace JallaRel.SecureBridge
{
    /// <summary>
    /// Object list typed to OIds; whether items are freed on removal depends on the ownership flag
    /// given to the constructor.
    /// </summary>
    public class TScOIdsList : TObjectList
    {
        public TScOIdsList()
        {
        }

        public TScOIdsList(bool AOwnsObjects)
            : base(AOwnsObjects)
        {
        }

        /// <summary>
        /// The cast throws if a stored item is not a TScOid.
        /// </summary>
        protected internal TScOid GetOIds(int Index)
        {
            TScOid Result;
            Result = (TScOid)base.get_Items(Index);
            return Result;
        }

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
                TScOid Result;
                Result = GetOIds(Index);
                return Result;
            }
            set
            {
                SetOIds(Index, value);
            }
        }
    }
}
