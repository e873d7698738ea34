namespace JallaRel.SecureBridge.Design
{
	using System.ComponentModel;
	using System.Runtime.InteropServices;
	using JallaRel.SecureBridge;
	using Borland.Delphi;
	using Borland.Vcl;
	using Borland.Vcl.Design;
	
	//===========================================================================
	// TScUsersFrame
	//===========================================================================
	[Borland.Delphi.TUnitName("JallaRel.SecureBridge.Design.ScUsersFrame")]
	public partial class TScUsersFrame : TScColFrame
	{
		//------------------------------------------------------
		//	Properties (auto-generated)
		//------------------------------------------------------
		public Borland.Vcl.TEdit edUserName;
		public Borland.Vcl.TLabel Label1;
		public Borland.Vcl.TLabel Label2;
		public Borland.Vcl.TCheckBox cbPublicKey;
		public Borland.Vcl.TLabel Label6;
		public Borland.Vcl.TCheckBox cbPassword;
		public Borland.Vcl.TCheckBox cbOSAuthentication;
		public Borland.Vcl.TLabel Label7;
		public Borland.Vcl.TEdit edPassword;
		public Borland.Vcl.TPanel PanelKey;
		public Borland.Vcl.TLabel Label3;
		public Borland.Vcl.TLabel Label4;
		public Borland.Vcl.TLabel Label5;
		public Borland.Vcl.TLabel Label8;
		public Borland.Vcl.TEdit edFingerPrint;
		public Borland.Vcl.TComboBox cbAlgorithm;
		public Borland.Vcl.TComboBox cbBitCount;
		public Borland.Vcl.TButton btImport;
		public Borland.Vcl.TButton btExportPublic;
		public Borland.Vcl.TBevel Bevel1;
		
		//------------------------------------------------------
		//	Fields (auto-generated)
		//------------------------------------------------------
		protected internal Borland.Vcl.TCollection FItems;
		
		//------------------------------------------------------
		//	Methods (auto-generated)
		//------------------------------------------------------
		public void btImportClick(object Sender)
		{
			if ((object)FCurItem == null)
			{
				Borland.Delphi.Units.System._Assert("Assertion failure", @"D:\Projects\Delphi\SecureBridge\Source\Design\ScUsersFrame.pas", 291);
			}
			bool Ready;
			TScUserItem Item = (TScUserItem) FCurItem;
			try
			{
				// The key's Ready flag is saved first because ImportKey can clear it even when the
				// import is cancelled or fails; restoring it keeps the previous key usable.
				Ready = Item.FKey.Ready;
				if (!TScKeyEdit.ImportKey(TScKeyEdit.Purpose.AuthenticationKey, Item.FKey))
				{
					Item.FKey.Ready = Ready;
				}
				else
				{
					// A successful import can still leave the key not Ready, so the fingerprint
					// field then shows an error message in place of an MD5 fingerprint.
					if (Item.FKey.Ready)
					{
						Item.FKey.GetFingerprint(TScHashAlgorithm.haMD5, out Item.FFingerPrint);
					}
					else
					{
						Item.FFingerPrint = "Wrong key format or wrong password!";
					}
					// A user entry is meant to hold only a public key, so a private key is still
					// kept but the developer is warned.
					if (Item.FKey.IsPrivate)
					{
						Borland.Vcl.Units.Dialogs.MessageDlg("You have loaded a private key.\r\nProbably this key is counterfeited, as user key must be public!", TMsgDlgType.mtWarning, TMsgDlgButtons.mbOK, 0);
					}
				}
			}
			finally
			{
				// Runs even when the import throws, so the controls and the list entry always
				// reflect the item's current key and fingerprint.
				SelectItem();
				lbItemName.Repaint();
			}
		}
		public void btDeleteClick(object Sender)
		{
			if ((object)FCurItem == null)
			{
				Borland.Delphi.Units.System._Assert("Assertion failure", @"D:\Projects\Delphi\SecureBridge\Source\Design\ScUsersFrame.pas", 327);
			}
			if (Borland.Vcl.Units.Dialogs.MessageDlg("Do you want delete \"" + ((TScUserItem) FCurItem).FUserName + "\" user?", TMsgDlgType.mtConfirmation, TMsgDlgButtons.mbYes | TMsgDlgButtons.mbNo, 0) == 6)
			{
				// The storage user is removed and freed before the list is rebuilt, so InitItems
				// only sees the users that are left.
				TScUser User = ((TScStorage) Editor.Component).Users.UserByName(((TScUserItem) FCurItem).FUserName);
				try
				{
					((TScStorage) Editor.Component).Users.Remove(User);
					FCurItem.Free();
					FCurItem = null;
				}
				finally
				{
					User.Free();
					InitItems();
				}
			}
		}
		public void btNewClick(object Sender)
		{
			// The current item is stored first so that edits made before a new user is added are
			// not lost.
			StoreItem();
			int UserIndex = 1;
			string UserName = "user" + Borland.Vcl.Units.SysUtils.IntToStr(UserIndex);
			if (lbItemName.Items.Count > 0)
			{
				// The lowest free "userN" name is chosen, starting at user1; with user1 and user2
				// taken, this gives user3. The check only runs when the list has users.
				while (lbItemName.Items.IndexOf(UserName) > -1)
				{
					UserIndex = UserIndex + 1;
					UserName = "user" + Borland.Vcl.Units.SysUtils.IntToStr(UserIndex);
				}
			}
			TScUser User = new TScUser(((TScStorage) Editor.Component).Users);
			User.UserName = UserName;
			TScUserItem Item = (TScUserItem) FItems.Add();
			Item.SetFromUser(User);
			lbItemName.Items.Add(GetItemName(Item));
			lbItemName.ItemIndex = lbItemName.Items.Count - 1;
			SelectItem();
		}
		public void btExportPublicClick(object Sender)
		{
			if ((object)FCurItem == null)
			{
				Borland.Delphi.Units.System._Assert("Assertion failure", @"D:\Projects\Delphi\SecureBridge\Source\Design\ScUsersFrame.pas", 317);
			}
			if (!((TScUserItem) FCurItem).FKey.Ready)
			{
				Borland.Delphi.Units.System._Assert("Assertion failure", @"D:\Projects\Delphi\SecureBridge\Source\Design\ScUsersFrame.pas", 318);
			}
			TScKeyEdit.ExportPublicKey(TScKeyEdit.Purpose.AuthenticationKey, ((TScUserItem) FCurItem).FKey);
		}
		public void cbPublicKeyClick(object Sender)
		{
			if (!FInSelectItem && (object)FCurItem != null)
			{
				try
				{
					ControlsToItem(FCurItem);
				}
				finally
				{
					SelectItem();
				}
			}
		}
		public void cbPasswordClick(object Sender)
		{
			edPassword.Enabled = cbPassword.Checked;
			UpdateControlsState();
		}
		public void edUserNameExit(object Sender)
		{
			if ((object)FCurItem == null)
			{
				Borland.Delphi.Units.System._Assert("Assertion failure", @"D:\Projects\Delphi\SecureBridge\Source\Design\ScUsersFrame.pas", 416);
			}
			((TScUserItem) FCurItem).FNewUserName = edUserName.Text;
		}
		public void lbItemNameClick(object Sender)
		{
			// Clicking the row that is already selected still commits any pending rename from the
			// edit box.
			if (lbItemName.ItemIndex == FOldItemIndex)
			{
				SetUserName();
			}
			base.lbItemNameClick(Sender);
		}
		
		//------------------------------------------------------
		//	Protected and internal methods (auto-generated)
		//------------------------------------------------------
		protected internal override TCollection GetItems()
		{
			return FItems;
		}
		protected internal override string GetItemName(TCollectionItem Item)
		{
			return ((TScUserItem) Item).FUserName;
		}
		protected internal override void ItemToControls(TCollectionItem Item)
		{
			TScUserItem UserItem = (TScUserItem) Item;
			edUserName.Text = UserItem.FNewUserName;
			edPassword.Text = UserItem.FPassword;
			cbPublicKey.Checked = (UserItem.FAuthentications 
				& TScUserAuthentications.uaPublicKey) != 0;
			cbPassword.Checked = (UserItem.FAuthentications 
				& TScUserAuthentications.uaPassword) != 0;
			cbOSAuthentication.Checked = (UserItem.FAuthentications 
				& TScUserAuthentications.uaOSAuthentication) != 0;
			edPassword.Enabled = cbPassword.Checked;
			edFingerPrint.Text = UserItem.FFingerPrint;
			cbAlgorithm.ItemIndex = cbAlgorithm.Items.IndexOf(CipherFactory.PublicKeyAlgorithmToName(CipherFactory.CipherFactoryActivator.Instance, UserItem.FKey.Algorithm));
			cbBitCount.Text = Borland.Vcl.Units.SysUtils.IntToStr(UserItem.FKey.BitCount);
		}
		protected internal override void ControlsToItem(TCollectionItem Item)
		{
			// Renaming is committed first when storing, because the lookup below finds the storage
			// user by the item's committed name.
			if (FInStoreItem)
			{
				SetUserName();
			}
			TScUser User;
			TScUserItem UserItem = (TScUserItem) Item;
			UserItem.FPassword = edPassword.Text;
			UserItem.FAuthentications = 0;
			if (cbPublicKey.Checked)
			{
				UserItem.FAuthentications = UserItem.FAuthentications 
					| TScUserAuthentications.uaPublicKey;
			}
			else
			{
				// Unchecking public-key authentication discards the item's key, so the fingerprint
				// below is cleared and export is disabled.
				UserItem.FKey.Ready = false;
			}
			if (cbPassword.Checked)
			{
				UserItem.FAuthentications = UserItem.FAuthentications 
					| TScUserAuthentications.uaPassword;
			}
			if (cbOSAuthentication.Checked)
			{
				UserItem.FAuthentications = UserItem.FAuthentications 
					| TScUserAuthentications.uaOSAuthentication;
			}
			if (UserItem.FKey.Ready)
			{
				UserItem.FKey.GetFingerprint(TScHashAlgorithm.haMD5, out UserItem.FFingerPrint);
			}
			else
			{
				UserItem.FFingerPrint = "";
			}
			// The storage's user is updated only while the item is being stored and the storage is
			// writable; otherwise only the editor-side copy changes.
			if (FInStoreItem && !((TScStorage) Editor.Component).ReadOnly)
			{
				User = ((TScStorage) Editor.Component).Users.UserByName(UserItem.FUserName);
				User.Password = UserItem.FPassword;
				User.Authentications = UserItem.FAuthentications;
				if ((object)User.Key != null)
				{
					User.Key.Assign(UserItem.FKey);
				}
			}
		}
		protected internal override void UpdateControlsState()
		{
			bool Enable = !((TScStorage) Editor.Component).ReadOnly;
			btNew.Enabled = Enable;
			edUserName.ReadOnly = !Enable;
			edPassword.ReadOnly = !Enable;
			cbPublicKey.Enabled = Enable;
			cbPassword.Enabled = Enable;
			cbOSAuthentication.Enabled = Enable;
			edFingerPrint.ReadOnly = true;
			if ((object)FCurItem != null)
			{
				btDelete.Enabled = Enable;
				PanelKey.Enabled = cbPublicKey.Checked;
			}
			else
			{
				btDelete.Enabled = false;
				PanelKey.Enabled = false;
			}
			base.UpdateControlsState();
			if ((object)FCurItem != null)
			{
				btExportPublic.Enabled = ((TScUserItem) FCurItem).FKey.Ready;
			}
			btImport.Enabled = Enable && cbPublicKey.Checked;
			// Algorithm and bit count are display-only and always come from the loaded key.
			cbAlgorithm.Enabled = false;
			cbBitCount.Enabled = false;
		}
		protected internal void SetUserName()
		{
			if ((object)FCurItem == null)
			{
				Borland.Delphi.Units.System._Assert("Assertion failure", @"D:\Projects\Delphi\SecureBridge\Source\Design\ScUsersFrame.pas", 394);
			}
			TScUserItem Item = (TScUserItem) FCurItem;
			// The storage user is renamed only when the text differs from the committed name.
			if (Borland.Delphi.Units.System._WStrCmp(edUserName.Text, Item.FUserName) 
				!= 0)
			{
				TScUser User = ((TScStorage) Editor.Component).Users.UserByName(Item.FUserName);
				try
				{
					try
					{
						// A rename the storage rejects leaves the item name unchanged, moves focus
						// back to the edit box, and rethrows the error.
						User.UserName = edUserName.Text;
					}
					catch
					{
						edUserName.SetFocus();
						throw;
					}
					Item.FUserName = edUserName.Text;
				}
				finally
				{
					// The list entry is refreshed even after a failed rename, so it always shows
					// the item's committed name.
					lbItemName.Items[Item.Index] = GetItemName(Item);
				}
			}
		}
		protected internal override void DoActivate()
		{
			FItems = new TCollection(TScUserItem.MetaClass.Instance);
			TStringList Names = null;
			try
			{
				Names = new TStringList();
				((TScObjList) ((TScStorage) Editor.Component).Users).Refresh();
				((TScStorage) Editor.Component).Users.GetUserNames(Names);
				// Names only supplies the user count; users are read by position from the
				// storage's Users list after Refresh.
				for (int I = 0; I < Names.Count; I++)
				{
					TScUser User = ((TScStorage) Editor.Component).Users[I];
					TScUserItem Item = (TScUserItem) FItems.Add();
					Item.SetFromUser(User);
				}
			}
			finally
			{
				Names.Free();
			}
			FCurItem = null;
			base.DoActivate();
		}
		protected internal override void DoFinish()
		{
			base.DoFinish();
			object Temp = FItems;
			Borland.Vcl.Units.SysUtils.FreeAndNil(ref Temp);
			FItems = Temp as TCollection;
		}
		protected internal override bool DoSave()
		{
			bool Result = base.DoSave();
			// The item currently being edited is written back to the storage after the base save.
			StoreItem();
			return Result;
		}
		
		//------------------------------------------------------
		//	Construction and destruction (auto-generated)
		//------------------------------------------------------
		public TScUsersFrame(System.ComponentModel.Component AOwner
			) : base(AOwner)
		{
		}
	}

	
	//===========================================================================
	// TScStorageForm
	//===========================================================================
	[Borland.Delphi.TUnitName("JallaRel.SecureBridge.Design.ScStorageEditor")]
	public partial class TScStorageForm : TScTabEditorForm
	{
		//------------------------------------------------------
		//	Properties (auto-generated)
		//------------------------------------------------------
		public Borland.Vcl.TTabSheet shKeys;
		public Borland.Vcl.TTabSheet shUsers;
		public Borland.Vcl.TTabSheet shCertificates;
		
		//------------------------------------------------------
		//	Fields (auto-generated)
		//------------------------------------------------------
		protected internal TScKeysFrame FKeysFrame;
		protected internal TScUsersFrame FUsersFrame;
		protected internal TScCertificatesFrame FCertificatesFrame;
		protected internal TScStorage FStorage;
		
		//------------------------------------------------------
		//	Protected and internal methods (auto-generated)
		//------------------------------------------------------
		protected internal override System.ComponentModel.Component GetComponent()
		{
			return FStorage;
		}
		protected internal override void SetComponent(System.ComponentModel.Component Value)
		{
			FStorage = (TScStorage) Value;
		}
		protected internal override void DoInit()
		{
			base.DoInit();
			FKeysFrame = (TScKeysFrame) AddTab(TScKeysFrame.MetaClass.Instance, shKeys);
			// A CryptoAPI storage gets no Users tab, so FUsersFrame stays null and the checks
			// below allow for that.
			if (!((object)FStorage is TScCryptoAPIStorage))
			{
				shUsers.TabVisible = true;
				FUsersFrame = (TScUsersFrame) AddTab(TScUsersFrame.MetaClass.Instance, shUsers);
			}
			else
			{
				shUsers.TabVisible = false;
			}
			FCertificatesFrame = (TScCertificatesFrame) AddTab(TScCertificatesFrame.MetaClass.Instance, shCertificates);
			try
			{
			}
			finally
			{
				if ((object)FKeysFrame == null)
				{
					Borland.Delphi.Units.System._Assert("Assertion failure", @"D:\Projects\Delphi\SecureBridge\Source\Design\ScStorageEditor.pas", 104);
				}
				if (!((object)FStorage is TScCryptoAPIStorage) && (object)FUsersFrame == null)
				{
					Borland.Delphi.Units.System._Assert("Assertion failure", @"D:\Projects\Delphi\SecureBridge\Source\Design\ScStorageEditor.pas", 106);
				}
				if ((object)FCertificatesFrame == null)
				{
					Borland.Delphi.Units.System._Assert("Assertion failure", @"D:\Projects\Delphi\SecureBridge\Source\Design\ScStorageEditor.pas", 107);
				}
				// Building the tabs must not count as a user edit, so the form starts out
				// unmodified.
				Modified = false;
			}
		}
		protected internal override void DoActivate()
		{
			base.DoActivate();
			TScFrame Frame = GetFrameByInitProp();
			if ((object)Frame != null)
			{
				PageControl.ActivePage = Frame.Page;
				Frame.SetFocus();
				Frame.Activate();
			}
		}
		protected internal override void DoFinish()
		{
			base.DoFinish();
		}
		protected internal override bool DoSave()
		{
			return base.DoSave();
		}
		protected internal override System.ComponentModel.Component GetLocalComponent()
		{
			return null;
		}
		/// <summary>
		/// The editor opens on the tab named by InitialProperty; Users gives null for a CryptoAPI
		/// storage, and then no page is activated.
		/// </summary>
		protected internal override TScFrame GetFrameByInitProp()
		{
			TScFrame Result;
			if (Borland.Delphi.Units.System._WStrCmp(InitialProperty, "Keys") 
				== 0)
			{
				Result = FKeysFrame;
			}
			else if (Borland.Delphi.Units.System._WStrCmp(InitialProperty, 
				"Users") 
				== 0)
			{
				Result = FUsersFrame;
			}
			else if (Borland.Delphi.Units.System._WStrCmp(InitialProperty, 
				"Certificates") 
				== 0)
			{
				Result = FCertificatesFrame;
			}
			else
			{
				Result = base.GetFrameByInitProp();
			}
			return Result;
		}
		
		//------------------------------------------------------
		//	Public and protected properties (auto-generated)
		//------------------------------------------------------
		[Browsable(false)]
		public TScKeysFrame KeysFrame
		{
			get
			{
				return FKeysFrame;
			}
		}
		[Browsable(false)]
		public TScUsersFrame UsersFrame
		{
			get
			{
				return FUsersFrame;
			}
		}
		[Browsable(false)]
		public TScCertificatesFrame CertificatesFrame
		{
			get
			{
				return FCertificatesFrame;
			}
		}
		
		//------------------------------------------------------
		//	Construction and destruction (auto-generated)
		//------------------------------------------------------
		public TScStorageForm(System.ComponentModel.Component Owner
			) : base(Owner)
		{
		}
		
		[Borland.Delphi.TIdentifier("CreateNew")]
		public TScStorageForm(System.ComponentModel.Component AOwner, 
			[DefaultParameterValue(0)] int Dummy, 
			[In] [DefaultParameterValue(default(Borland.Vcl.TCustomForm.__n0be0df517a220723ab663310))] Borland.Vcl.TCustomForm.__n0be0df517a220723ab663310 Style
			) : base(AOwner, Dummy, Style)
		{
		}
	}
	
	//===========================================================================
	// TScSSHDesignNotification
	//===========================================================================
	[Borland.Delphi.TUnitName("JallaRel.SecureBridge.Design.ScDesign")]
	public class TScSSHDesignNotification : TScDesignNotification
	{
		public override void ItemInserted([In] IDesigner ADesigner, 
			System.MarshalByRefObject AItem
			)
		{
			// Only a newly dropped SSH channel is remembered; linking is deferred to
			// ItemsModified, which runs after the designer has finished adding the component.
			if (AItem != null && AItem is TScSSHCustomChannel)
			{
				FItem = AItem;
			}
		}
		public override TScClientList CreateClientList()
		{
			return new TScSSHClientList();
		}
		public override string GetClientPropertyName()
		{
			return "Client";
		}
	}


	//===========================================================================
	// TScDesignNotification
	//===========================================================================
	[Borland.Delphi.TUnitName("JallaRel.SecureBridge.Design.ScDesign")]
	public abstract class TScDesignNotification : IDesignNotification
	{
		//------------------------------------------------------
		//	Fields (auto-generated)
		//------------------------------------------------------
		protected internal System.MarshalByRefObject FItem;
		protected internal TScClientList FClientList;
		
		//------------------------------------------------------
		//	Methods (auto-generated)
		//------------------------------------------------------
		public abstract void ItemInserted([In] IDesigner ADesigner, System.MarshalByRefObject AItem
			);
		public abstract TScClientList CreateClientList();
		public abstract string GetClientPropertyName();
		protected internal void StrProc([In] string S)
		{
			FClientList.Items.Add(S);
		}
		public virtual void ItemDeleted([In] IDesigner ADesigner, System.MarshalByRefObject AItem
			)
		{
		}
		public virtual void ItemsModified([In] IDesigner ADesigner)
		{
			if (FItem != null)
			{
				try
				{
					// The client list is created for one linking pass only and is freed in the
					// finally block below, so it never survives between insertions.
					FClientList = CreateClientList();
					((IDesigner60) ADesigner).GetComponentNames(Borland.Vcl.Units.TypInfo.GetTypeData(Borland.Delphi.TObjectHelper.ClassInfo(FClientList.GetClientType())), new TGetStrProc(StrProc));
					// The chosen client or storage is written through RTTI under the name from
					// GetClientPropertyName, so that property must exist on the inserted
					// component.
					Borland.Vcl.Units.TypInfo.SetObjectProp(FItem, GetClientPropertyName(), FClientList.GetClient(FItem as System.ComponentModel.Component, ADesigner));
				}
				finally
				{
					// FItem is cleared even when linking fails, so a later modification never
					// retries the link on the same component.
					FItem = null;
					object Temp = FClientList;
					Borland.Vcl.Units.SysUtils.FreeAndNil(ref Temp);
					FClientList = Temp as TScClientList;
					((IDesigner60) ADesigner).Modified();
				}
			}
		}
		public virtual void SelectionChanged([In] IDesigner ADesigner, [In] IDesignerSelections ASelection)
		{
		}
		public virtual void DesignerOpened([In] IDesigner ADesigner, bool AResurrecting)
		{
		}
		public virtual void DesignerClosed([In] IDesigner ADesigner, bool AGoingDormant)
		{
		}
		
		//------------------------------------------------------
		//	Construction and destruction (auto-generated)
		//------------------------------------------------------
		public TScDesignNotification()
		{
		}
	}


	//===========================================================================
	// TScSSHClientList
	//===========================================================================
	[Borland.Delphi.TUnitName("JallaRel.SecureBridge.Design.ScDesign")]
	public class TScSSHClientList : TScClientList
	{
		[return: Borland.Delphi.TAliasType(typeof(Borland.Delphi.TClass))]
		protected internal override Borland.Delphi.TClass GetClientType()
		{
			return typeof(TScSSHClient);
		}
	}
	
	
	//===========================================================================
	// TScStorageDesignNotification
	//===========================================================================
	[Borland.Delphi.TUnitName("JallaRel.SecureBridge.Design.ScDesign")]
	public class TScStorageDesignNotification : TScDesignNotification
	{
		public override void ItemInserted([In] IDesigner ADesigner, 
			System.MarshalByRefObject AItem
			)
		{
			if (AItem != null)
			{
				// Only SSH clients, SSH servers and SSL clients get a storage link; every other
				// inserted component is ignored.
				if (AItem is TScSSHClient || AItem is TScSSHServer
#if SSL_CLIENT
					|| AItem is TScSSLClient
#endif
					)
				{
					FItem = AItem;
				}
			}
		}
		public override TScClientList CreateClientList()
		{
			return new TScStorageList();
		}
		public override string GetClientPropertyName()
		{
			string Result;
			if ((object)FItem == null)
			{
				Borland.Delphi.Units.System._Assert("Assertion failure", @"D:\Projects\Delphi\SecureBridge\Source\Design\ScDesign.pas", 441);
			}
			// SSH servers and SSL clients expose the link as "Storage", while SSH clients use
			// "KeyStorage".
			if (FItem is TScSSHServer
#if SSL_CLIENT
				|| FItem is TScSSLClient
#endif
				)
			{
				Result = "Storage";
			}
			else
			{
				Result = "KeyStorage";
			}
			return Result;
		}
		public override void SelectionChanged([In] IDesigner ADesigner, [In] 
			IDesignerSelections ASelection
			)
		{
		}
	}

	
	//===========================================================================
	// TScStorageList
	//===========================================================================
	[Borland.Delphi.TUnitName("JallaRel.SecureBridge.Design.ScDesign")]
	public class TScStorageList : TScClientList
	{
		[return: Borland.Delphi.TAliasType(typeof(Borland.Delphi.TClass))]
		protected internal override Borland.Delphi.TClass GetClientType()
		{
			return typeof(TScStorage);
		}
	}
}
