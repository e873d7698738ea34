/*
 * Holds an editable copy of one user's settings as an item of a VCL collection. SetFromUser copies
 * a TScUser's name, password, authentications and key, and IndexOf searches the owning
 * collection's items by user name; the key object is created with the item and freed in Destroy.
 */
using Borland.Vcl;
using Borland.Vcl.Units;
using JallaRel.SecureBridge;
using JallaRel.SecureBridge.Design.Units;
using JallaRel.SecureBridge.Design;

namespace JallaRel.SecureBridge.Design
{
    internal partial class TScUserItem : Borland.Vcl.TCollectionItem
    {
        protected internal string FUserName;
        protected internal string FNewUserName;
        protected internal string FPassword;
        protected internal TScUserAuthentications FAuthentications;
        protected internal string FFingerPrint;
        protected internal TScKey FKey;

        protected internal void SetFromUser(TScUser User)
        {
            FUserName = User.UserName;
            FNewUserName = User.UserName;
            FPassword = User.Password;
            FAuthentications = User.Authentications;
            // When the user has no key, FKey and FFingerPrint keep whatever values they already
            // had.
            if (User.Key != null)
            {
                // FKey is created in the constructor, so Assign copies into an existing object.
                FKey.Assign(User.Key);
                if (User.Key.Ready)
                {
                    User.Key.GetFingerprint(TScHashAlgorithm.haMD5, out FFingerPrint);
                }
                else
                {
                    FFingerPrint = "Wrong key format or wrong password!";
                }
            }
        }

        protected internal int IndexOf(string AName)
        {
            int count = base.Collection.Count;
            for (int i = 0; i < count; i++)
            {
                // The comparison ignores case, and the first match wins; an empty collection gives
                // -1.
                if (SysUtils.AnsiCompareText(((TScUserItem) (base.Collection[i])).FUserName, AName) == 0)
                    return i;
            }
            return -1;
        }

        public TScUserItem(Borland.Vcl.TCollection Collection) : base(Collection)
        {
            FKey = new TScKey(null);
        }

        public override void Destroy()
        {
            // The Disposed_ flag makes a second call do nothing, so FKey is freed only once.
            if (!Disposed_)
            {
                FKey.Free();
                base.Destroy();
                Disposed_ = true;
            }
        }

        static TScUserItem()
        {
            // Runs the static constructor of ScUsersFrame before this class is first used.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.SecureBridge.Design.Units.ScUsersFrame).TypeHandle);
        }
    } // class UserItem
}
