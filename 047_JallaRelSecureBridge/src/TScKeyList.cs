using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using JallaRel.SecureBridge.Units;

using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.SecureBridge
{
	/// <summary>
	/// A list of keys
	/// </summary>
	[Borland.Delphi.TUnitNameAttribute("JallaRel.SecureBridge.ScBridge")]
	public partial class TScKeyList : TScObjList
	{
		static TScKeyList()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.SecureBridge.Units.ScBridge).TypeHandle);
		}

		protected internal TScKey GetKey(int Index)
		{
			TScKey ret;
			// A slot may hold only a name with no object yet; the key object is created on first
			// access and cached in the slot, so later lookups return the same instance.
			ret = FList.get_Objects(Index) as TScKey;
			if (ret == null)
			{
				ret = new TScKey(this);
				ret.FKeyName = FList.get_Strings(Index);
				FList.set_Objects(Index, ret);
			}
			return ret;
		}

		protected internal void SetKey(int Index, TScKey Value)
		{
			this[Index].Assign(Value);
		}

		/// <summary>
		/// A key not yet on the list is saved to storage before being added under the new name; a
		/// key already on the list is renamed in storage and then relabelled in place. Keys that
		/// are not Ready never touch storage.
		/// </summary>
		protected internal void RenameKey(TScKey Key, [In] string NewName)
		{
			CheckKeyName(NewName);
			int i;
			i = FList.IndexOfObject(Key);
			if (i < 0)
			{
				if (Key.Ready)
				{
					// A Ready key takes the new name before saving, so storage receives it under
					// the same name it is listed by.
					if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(Key.KeyName, NewName) != 0)
					{
						Key.FKeyName = NewName;
					}
					Storage.Save(Key);
				}
				FList.AddObject(NewName, Key);
			}
			else
			{
				if (Key.Ready)
				{
					Storage.Rename(Key, NewName);
				}
				FList.set_Strings(i, NewName);
			}
		}

		protected internal override string GetType()
		{
			return TScKey.GetType(JallaRel.SecureBridge.TScKey.KeyMetaclass.Default2);
		}
		
		[System.CLSCompliant(false)]
		[System.Runtime.InteropServices.ComVisible(false)]
		public partial class KeyListFactory : TScObjList.ObjListFactory
		{
			static KeyListFactory()
			{
				sa = new JallaRel.SecureBridge.TScKeyList.KeyListFactory();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TScKeyList).TypeHandle);
			}
			public KeyListFactory()
			{
				FInstanceTypeHandle = typeof(TScKeyList).TypeHandle;
				FClassParent = TScObjList.ObjListFactory.sb;
			}
			
			public override object CreateInstance(TScStorage AStorage)
			{
				return new TScKeyList(AStorage);
			}
		}

		public TScKeyList(TScStorage AStorage)
		:
			base(AStorage)
		{
		}
		
		/// <summary>
		/// Add an initialized key to the list
		/// </summary>
		public void Add(TScKey Key)
		{
			CheckKeyName(Key.KeyName);
			// Marked Ready before saving so the key is written to storage; the list link is
			// cleared during the save and only set once the save has returned, so a failing save
			// leaves the key unlinked and off the list.
			Key.Ready = true;
			Key.KeyList = null;
			Storage.Save(Key);
			Key.FKeyList = this;
			FList.AddObject(Key.KeyName, Key);
		}
		
		/// <summary>
		/// Check if the <c>KeyName</c> is valid
		/// </summary>
		public void CheckKeyName([In] string KeyName)
		{
			// An empty name is rejected first, so it is never looked up as a duplicate.
			if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(KeyName, "") == 0)
			{
				throw new EScError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SKeyNameMissing"));
			}
			// The lookup goes through FindKey, which may create and cache a key object for an
			// existing name.
			if (FindKey(KeyName) != null)
			{
				EScError.EScErrorFactory wantedOuter;
				wantedOuter = EScError.EScErrorFactory.General;
				throw EScError.CreateFmt(wantedOuter, Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SDuplicateKeyName"), new object[] {KeyName});
			}
		}
		
		/// <summary>
		/// Clear the complete list and free all assigned objects
		/// </summary>
		public override void Clear()
		{
			// Works from the last entry back, so each removal leaves the earlier indexes
			// unchanged; every key is deleted from storage before being freed.
			while (FList.Count > 0)
			{
				TScKey key;
				key = GetKey(FList.Count - 1);
				Remove(key);
				key.Free();
			}
		}
		
		/// <summary>
		/// Search a key with the given <c>KeyName</c> on the list. returns <c>nil</c> if the key could not be found
		/// </summary>
		public TScKey FindKey([In] string KeyName)
		{
			TScKey ret;
			int i;
			i = FList.IndexOf(KeyName);
			if (i >= 0)
			{
				ret = GetKey(i);
			}
			else
			{
				ret = null;
			}
			return ret;
		}
		
		/// <summary>
		/// Return the key by its name. Raise an exception if not found
		/// </summary>
		public TScKey KeyByName([In] string KeyName)
		{
			TScKey ret;
			ret = FindKey(KeyName);
			if (ret == null)
			{
				throw EScError.CreateFmt(EScError.EScErrorFactory.General, Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SKeyNotFound"), new object[] {KeyName});
			}
			return ret;
		}
		
		/// <summary>
		/// Retreive a list of the key names
		/// </summary>
		public void GetKeyNames(TStrings List)
		{
			GetNames(List);
		}
		
		/// <summary>
		/// Return the index of the given <c>Key</c> on the list or -1 if the key is not there
		/// </summary>
		public int IndexOf(TScKey Key)
		{
			return FList.IndexOfObject(Key);
		}
		
		/// <summary>
		/// Remove a key from the list. This procedure do not free the key
		/// </summary>
		public void Remove(TScKey Key)
		{
			int i;
			i = FList.IndexOfObject(Key);
			// The key is deleted from storage before its list entry; its list link is cleared even
			// when it was not on the list.
			if (i > -1)
			{
				Storage.Delete(Key);
				FList.Delete(i);
			}
			Key.FKeyList = null;
		}
		
		/// <summary>
		/// The list of keys
		/// </summary>
		[IndexerName("Keys")]
		[System.ComponentModel.Browsable(false)]
		public TScKey this[int Index]
		{
			get
			{
				return GetKey(Index);
			}
			set
			{
				SetKey(Index, value);
			}
		}
	}
}
