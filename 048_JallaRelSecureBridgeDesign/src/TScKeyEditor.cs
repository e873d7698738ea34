// TScKeyEditor, the keys frame's item (the storage key it stands for, as the users frame's TScUserItem stands for a
// user), declared nowhere in the part: written from the keys frame's calls, on UserItem.cs's model.
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;

namespace JallaRel.SecureBridge.Design
{
	[TUnitName("JallaRel.SecureBridge.Design.ScKeysFrame")]
	internal class TScKeyEditor : TCollectionItem
	{
		public static readonly TClass StaticClass = typeof(TScKeyEditor);

		protected internal string FKeyName;
		protected internal bool FReady;
		/// <summary>Set while the item's algorithm or size differs from its key's: saving offers to generate it.</summary>
		protected internal bool FChanged;
		protected internal bool FIsPrivate;
		protected internal TScAsymmetricAlgorithm FAlgorithm;
		protected internal int FBitCount;
		protected internal string FFingerPrint;

		/// <summary>
		/// Reads Key's name, state and fingerprint. A key that is not ready keeps the algorithm and size of Template
		/// (the item current when it was added) or RSA 1024.
		/// </summary>
		protected internal void SetFromKey(TScKey Key, bool Changed, TScKeyEditor Template)
		{
			FKeyName = Key.KeyName;
			FReady = Key.Ready;
			FChanged = Changed;
			if (FReady)
			{
				FAlgorithm = Key.Algorithm;
				FBitCount = Key.BitCount;
				FIsPrivate = Key.IsPrivate;
				Key.GetFingerprint(TScHashAlgorithm.haMD5, out FFingerPrint);
			}
			else
			{
				FAlgorithm = Template != null ? Template.FAlgorithm : TScAsymmetricAlgorithm.aaRSA;
				FBitCount = Template != null ? Template.FBitCount : 1024;
				FIsPrivate = false;
				FFingerPrint = "";
			}
		}

		public TScKeyEditor(TCollection Collection) : base(Collection)
		{
		}
	}
}
