/*
 * A collection item holding one symmetric algorithm for SSH. It converts the algorithm to and from
 * its SSH2 name through the default CipherFactory. AsString and Algorithm read and write the same
 * FAlgorithm field.
 */
using System;
using Borland.Vcl;
using Borland.Vcl.Units;
using JallaRel.SecureBridge.Units;

namespace JallaRel.SecureBridge
{
    public partial class TScSSHCipherItem : TCollectionItem
    {
        internal TScSymmetricAlgorithm FAlgorithm;

        public TScSSHCipherItem(TCollection Collection)
            : base(Collection)
        {
        }

        internal string GetAsString()
        {
            string Result;
            // Whatever AlgorithmToSSH2Name returns for FAlgorithm is returned as it is, with no
            // check here.
            Result = CipherFactory.AlgorithmToSSH2Name(CipherFactory.CipherFactoryActivator.Default, FAlgorithm);
            return Result;
        }

        internal void SetAsString(string Value)
        {
            // The value is trimmed and lowercased before lookup, so " Name " and "name" resolve
            // the same way. What happens with an unknown name depends on SSH2NameToAlgorithm.
            FAlgorithm = CipherFactory.SSH2NameToAlgorithm(CipherFactory.CipherFactoryActivator.Default, SysUtils.LowerCase(SysUtils.Trim(Value)));
        }

        protected internal override void AssignTo(MarshalByRefObject Dest)
        {
            // Copies only the algorithm when Dest passes the IsClass check for this item type. Any
            // other target goes to the base AssignTo.
            if (ScUtils.IsClass(Dest, TScSSHCipherItem.CipherItemTypeInfo.Default))
            {
                ((TScSSHCipherItem)Dest).FAlgorithm = FAlgorithm;
            }
            else
            {
                base.AssignTo(Dest);
            }
        }

        [System.ComponentModel.Browsable(false)]
        public string AsString
        {
            get
            {
                return GetAsString();
            }
            set
            {
                SetAsString(value);
            }
        }

        [System.ComponentModel.Browsable(true)]
        public TScSymmetricAlgorithm Algorithm
        {
            get
            {
                return FAlgorithm;
            }
            set
            {
                FAlgorithm = value;
            }
        }
    }
}
