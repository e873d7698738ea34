/*
 * A collection item holding one public key algorithm used for SSH host keys. It converts the
 * algorithm to and from its SSH2 name through the default CipherFactory. AsString and Algorithm
 * share the same FAlgorithm field, so setting either one changes the other.
 */
using System;
using Borland.Vcl;
using Borland.Vcl.Units;
using JallaRel.SecureBridge.Units;

namespace JallaRel.SecureBridge
{
    public partial class TScSSHHostKeyAlgorithmItem : TCollectionItem
    {
        internal TScAsymmetricAlgorithm FAlgorithm;

        public TScSSHHostKeyAlgorithmItem(TCollection Collection)
            : base(Collection)
        {
        }

        internal string GetAsString()
        {
            string Result;
            // Returns the SSH2 name that PublicKeyAlgorithmToSSH2Name gives for the stored
            // algorithm, with no further checking here.
            Result = CipherFactory.PublicKeyAlgorithmToSSH2Name(CipherFactory.CipherFactoryActivator.Default, FAlgorithm);
            return Result;
        }

        internal void SetAsString(string Value)
        {
            // The text is trimmed and lowercased before lookup, so spacing and letter case in the
            // input do not change the result. What happens with an unknown name depends on
            // SSH2NameToPublicKeyAlgorithm.
            FAlgorithm = CipherFactory.SSH2NameToPublicKeyAlgorithm(CipherFactory.CipherFactoryActivator.Default, SysUtils.LowerCase(SysUtils.Trim(Value)));
        }

        protected internal override void AssignTo(MarshalByRefObject Dest)
        {
            // The algorithm is copied only when Dest passes the IsClass check against this item's
            // type info. Any other target falls back to the base TCollectionItem behaviour.
            if (ScUtils.IsClass(Dest, TScSSHHostKeyAlgorithmItem.HostKeyItemTypeInfo.Default))
            {
                ((TScSSHHostKeyAlgorithmItem)Dest).FAlgorithm = FAlgorithm;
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
        public TScAsymmetricAlgorithm Algorithm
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
