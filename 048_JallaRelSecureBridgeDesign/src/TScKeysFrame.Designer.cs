namespace JallaRel.SecureBridge.Design
{
	using System;

	using Borland.Vcl;
	using Borland.Vcl.Units;
	
	
	public partial class TScKeysFrame : TScColFrame
	{
		public TEdit edKeyName;
		public TEdit edFingerPrint;
		public TLabel Label1;
		public TLabel Label3;
		public TLabel Label4;
		public TLabel Label5;
		public TCheckBox cbIsPrivate;
		public TComboBox cbAlgorithm;
		public TComboBox cbBitCount;
		public TLabel Label2;
		public TButton btImport;
		public TButton btExportPrivate;
		public TButton btExportPublic;
		public TButton btGenerate;
		protected internal TCollection FItems;
		
		public void btImportClick(object Sender)
		{
			TScKey LKey;
			bool LChanged;

			if (FCurItem == null)
				AssertFailure("Assertion failure", "D:\\Projects\\Delphi\\SecureBridge\\Source\\Design\\ScKeysFrame.pas", 404);

			SetKeyName();
			LChanged = ((TScKeyEditor)FCurItem).FChanged;

			LKey = (Editor.Component as TScStorage).Keys.KeyByName(((TScKeyEditor)FCurItem).FKeyName);
			try
			{
				if (!TScKeyEdit.ImportKey(TScKeyEdit.StaticClass, LKey))
					LKey.Ready = ((TScKeyEditor)FCurItem).FReady;
				else
				{
					((TScKeyEditor)FCurItem).SetFromKey(LKey, false, null);
					LChanged = false;
				}
			}
			finally
			{
				if(((TScKeyEditor)FCurItem).FReady)
					((TScKeyEditor)FCurItem).SetFromKey(LKey, false, null);
				((TScKeyEditor)FCurItem).FChanged = LChanged;

				SelectItem();
				lbItemName.Repaint();
			}
		}

		public void btExportPrivateClick(object Sender)
		{
			TScKey LKey;

			if (FCurItem == null)
				AssertFailure("Assertion failure", "D:\\Projects\\Delphi\\SecureBridge\\Source\\Design\\ScKeysFrame.pas", 428);
			if (!((TScKeyEditor)FCurItem).FReady)
				AssertFailure("Assertion failure", "D:\\Projects\\Delphi\\SecureBridge\\Source\\Design\\ScKeysFrame.pas", 429);

			LKey = (Editor.Component as TScStorage).Keys.KeyByName(((TScKeyEditor)FCurItem).FKeyName);

			LKey.Ready = true;
			TScKeyEdit.ExportPrivateKey(TScKeyEdit.StaticClass, LKey);
		}

		public void btDeleteClick(object Sender)
		{
			TScKey LKey;

			if (FCurItem == null)
				AssertFailure("Assertion failure", "D:\\Projects\\Delphi\\SecureBridge\\Source\\Design\\ScKeysFrame.pas", 452);

			SetKeyName();
			if (Dialogs.MessageDlg("Do you want delete \"" + ((TScKeyEditor)FCurItem).FKeyName + "\" key?", TMsgDlgType.mtConfirmation, TMsgDlgButtons.mbYes | TMsgDlgButtons.mbNo, 0) == 6) //IDYES
			{
				LKey = (Editor.Component as TScStorage).Keys.KeyByName(((TScKeyEditor)FCurItem).FKeyName);
				try
				{
					(Editor.Component as TScStorage).Keys.Remove(LKey);
					FCurItem.Free();
					FCurItem = null;
					LKey.Free();
				}
				finally
				{
					InitItems();
				}
			}
		}

		public void lbItemNameDrawItem(TWinControl Control, int Index, TRect Rect, TOwnerDrawState State)
		{
			TCanvas LCanvas;
			LCanvas = ((TListBox)Control).Canvas;
			if ((Items != null) && (Items[Index] != null))
			{
				if ((((TScKeyEditor)Items[Index]).FChanged) || ((Modified) && (Object.Equals(Items[Index], FCurItem))))
					LCanvas.Font.Style = LCanvas.Font.Style | (TFontStyles.fsBold);
				else
					LCanvas.Font.Style = LCanvas.Font.Style & ~(TFontStyles.fsBold);
			}
			LCanvas.FillRect(Rect);
			LCanvas.TextOut(Rect.Left + 2, Rect.Top, ((TListBox)Control).Items[Index]);
		}

		public void cbBitCountExit(object Sender)
		{
			try
			{
				if (cbBitCount.Text != "")
					SysUtils.StrToInt(cbBitCount.Text);
			}
			catch (System.Exception)
			{
				cbBitCount.SetFocus();
				throw;
			}
		}

		public void cbAlgorithmChange(object Sender)
		{
			TScKeyEditor LEdit;

			LEdit = (TScKeyEditor)FCurItem;
			Modified = false;
			if (LEdit.FReady)
			{
				if (CipherFactory.PublicKeyAlgorithmToName(CipherFactory.CipherFactoryActivator.Instance, LEdit.FAlgorithm) != cbAlgorithm.Items[cbAlgorithm.ItemIndex] || 
					cbBitCount.Text != SysUtils.IntToStr(LEdit.FBitCount))
						Modified = true;
			}
			lbItemName.Repaint();
		}

		public void btGenerateClick(object Sender)
		{
			TCursor LCursor;
			TScAsymmetricAlgorithm LAlgorithm;
			int LBitCount;
			TScKey LKey;

			if (FCurItem == null)
				AssertFailure("Assertion failure", "D:\\Projects\\Delphi\\SecureBridge\\Source\\Design\\ScKeysFrame.pas", 478);

			SetKeyName();
			if ((((TScKeyEditor)FCurItem).FFingerPrint == "") || (Dialogs.MessageDlg("Do you want regenarate \"" + ((TScKeyEditor)FCurItem).FKeyName + "\" key?", TMsgDlgType.mtConfirmation, TMsgDlgButtons.mbYes | TMsgDlgButtons.mbNo, 0) == 6))
			{
				LCursor = Forms.Screen.Cursor;
				try
				{
					Forms.Screen.Cursor = TCursor.crHourGlass;

					if (cbAlgorithm.ItemIndex > -1)
						LAlgorithm = CipherFactory.NameToPublicKeyAlgorithm(CipherFactory.CipherFactoryActivator.Instance, cbAlgorithm.Items[cbAlgorithm.ItemIndex]);
					else
						LAlgorithm = TScAsymmetricAlgorithm.aaRSA;
					if (cbBitCount.Text != "")
						LBitCount = SysUtils.StrToInt(cbBitCount.Text);
					else
						LBitCount = 1024;

					LKey = (Editor.Component as TScStorage).Keys.KeyByName(((TScKeyEditor)FCurItem).FKeyName);
					try
					{
						LKey.Generate(LAlgorithm, LBitCount, null);
					}
					finally
					{
						((TScKeyEditor)FCurItem).SetFromKey(LKey, false, null);
						SelectItem();
						lbItemName.Repaint();
					}

				}
				finally
				{
					Forms.Screen.Cursor = LCursor;
				}
			}
		}

		public void btNewClick(object Sender)
		{
			int LNum;
			TScKey LKey;
			TScKeyEditor LItem;
			string LName;

			StoreItem();
			LNum = 1;
			LName = "key" + SysUtils.IntToStr(LNum);
			if (lbItemName.Items.Count > 0)
				while (lbItemName.Items.IndexOf(LName) > -1)
				{
					LNum++;
					LName = "key" + SysUtils.IntToStr(LNum);
				}

			LKey = new TScKey((Editor.Component as TScStorage).Keys);
			LKey.KeyName = LName;
			LItem = (TScKeyEditor)FItems.Add();
			LItem.SetFromKey(LKey, true, (TScKeyEditor)FCurItem);

			lbItemName.Items.Add(GetItemName(LItem));
			lbItemName.ItemIndex = lbItemName.Items.Count - 1;
			SelectItem();
		}
		
		public void btExportPublicClick(object Sender)
		{
			TScKey LKey;

			if (FCurItem == null)
				AssertFailure("Assertion failure", "D:\\Projects\\Delphi\\SecureBridge\\Source\\Design\\ScKeysFrame.pas", 440);
			if (!((TScKeyEditor)FCurItem).FReady)
				AssertFailure("Assertion failure", "D:\\Projects\\Delphi\\SecureBridge\\Source\\Design\\ScKeysFrame.pas", 441);

			LKey = (Editor.Component as TScStorage).Keys.KeyByName(((TScKeyEditor)FCurItem).FKeyName);

			LKey.Ready = true;
			TScKeyEdit.ExportPublicKey(TScKeyEdit.StaticClass, LKey);		
		}

		public void lbItemNameClick(object Sender)
		{
			if (lbItemName.ItemIndex == FOldItemIndex)
				SetKeyName();
			base.lbItemNameClick(Sender);
		}

		protected internal void ReGenerate()
		{
			TCursor LCursor;
			TScKeyEditor LKeyEditor;
			int I;
			TScKey LKey;

			LCursor = Forms.Screen.Cursor;
			try
			{
				Forms.Screen.Cursor = TCursor.crHourGlass;
				for (I = 0; I <= Items.Count - 1; I++)
				{
					if (((TScKeyEditor)Items[I]).FChanged)
					{
						LKeyEditor = (TScKeyEditor)Items[I];
						LKey = (Editor.Component as TScStorage).Keys.KeyByName(LKeyEditor.FKeyName);
						if (LKeyEditor.FBitCount == 0)
							LKeyEditor.FBitCount = 1024;
						LKey.Generate(LKeyEditor.FAlgorithm, LKeyEditor.FBitCount, null);
						LKeyEditor.SetFromKey(LKey, false, null);
					}
				}
			}
			finally
			{
				Forms.Screen.Cursor = LCursor;
			}
		}

		protected internal override TCollection GetItems()
		{
			return FItems;
		}

		protected internal override string GetItemName(TCollectionItem Item)
		{
			return ((TScKeyEditor)Item).FKeyName;
		}

		protected internal override void ItemToControls(TCollectionItem Item)
		{
			TScKeyEditor LEdit;

			LEdit = (TScKeyEditor)Item;
			edKeyName.Text = LEdit.FKeyName;
			edFingerPrint.Text = LEdit.FFingerPrint;
			
			cbIsPrivate.Checked = LEdit.FIsPrivate;
			cbAlgorithm.ItemIndex = cbAlgorithm.Items.IndexOf(CipherFactory.PublicKeyAlgorithmToName(CipherFactory.CipherFactoryActivator.Instance, LEdit.FAlgorithm));
			if (cbAlgorithm.ItemIndex == -1)
				AssertFailure("Assertion failure", "D:\\Projects\\Delphi\\SecureBridge\\Source\\Design\\ScKeysFrame.pas", 277);
			cbBitCount.Text = SysUtils.IntToStr(LEdit.FBitCount);
		}

		protected internal override void ControlsToItem(TCollectionItem Item)
		{
			TScKeyEditor LEdit;

			SetKeyName();
			LEdit = (TScKeyEditor)Item;
			if ((CipherFactory.PublicKeyAlgorithmToName(CipherFactory.CipherFactoryActivator.Instance, LEdit.FAlgorithm) != cbAlgorithm.Items[cbAlgorithm.ItemIndex]) || (cbBitCount.Text != SysUtils.IntToStr(LEdit.FBitCount)))
			{
				if (cbAlgorithm.ItemIndex > -1)
					LEdit.FAlgorithm = CipherFactory.NameToPublicKeyAlgorithm(CipherFactory.CipherFactoryActivator.Instance, cbAlgorithm.Items[cbAlgorithm.ItemIndex]);
				if (cbBitCount.Text != "")
					LEdit.FBitCount = SysUtils.StrToInt(cbBitCount.Text);
				else
					LEdit.FBitCount = 1024;

				if (LEdit.FReady)
				{
					LEdit.FChanged = true;
					LEdit.FReady = false;
					LEdit.FFingerPrint = "";
				}
				lbItemName.Repaint();
			}
		}

		protected internal override void UpdateControlsState()
		{
			bool LControlsEnabled;

			LControlsEnabled = !((TScStorage)Editor.Component).ReadOnly;
			btNew.Enabled = LControlsEnabled;
			edKeyName.ReadOnly = !LControlsEnabled;
			cbIsPrivate.Enabled = false;
			edFingerPrint.ReadOnly = true;
			if (FCurItem != null)
			{
				btExportPrivate.Enabled = ((TScKeyEditor)FCurItem).FReady && ((TScKeyEditor)FCurItem).FIsPrivate;
				btExportPublic.Enabled = ((TScKeyEditor)FCurItem).FReady;
				btImport.Enabled = LControlsEnabled;
				btGenerate.Enabled = LControlsEnabled;
				btDelete.Enabled = LControlsEnabled;
			}
			else
			{
				btExportPrivate.Enabled = false;
				btExportPublic.Enabled = false;
				btImport.Enabled = false;
				btGenerate.Enabled = false;
				btDelete.Enabled = false;
			}

			base.UpdateControlsState();
			cbAlgorithm.Enabled = LControlsEnabled;
			cbBitCount.Enabled = LControlsEnabled;
		}

		protected internal void SetKeyName()
		{
			TScKeyEditor LEdit;
			TScKey LKey;

			if (FCurItem == null)
				AssertFailure("Assertion failure", "D:\\Projects\\Delphi\\SecureBridge\\Source\\Design\\ScKeysFrame.pas", 611);
			LEdit = (TScKeyEditor)FCurItem;
			if (edKeyName.Text != LEdit.FKeyName)
			{
				LKey = (Editor.Component as TScStorage).Keys.KeyByName(LEdit.FKeyName);
				try
				{
					try
					{
						LKey.KeyName = edKeyName.Text;
					}
					catch (System.Exception)
					{
						edKeyName.SetFocus();
						throw;
					}
					LEdit.FKeyName = edKeyName.Text;
				}
				finally
				{
					lbItemName.Items[LEdit.Index] = GetItemName(LEdit);
				}
			}
		}

		protected internal override void DoActivate()
		{
			TStringList LNames;
			TScKey LKey;
			int I;
			TScKeyEditor LEdit;

			FItems = new TCollection(TScKeyEditor.StaticClass);

			LNames = null;
			try
			{
				LNames = new TStringList();
				((TScStorage)Editor.Component).Keys.Refresh();
				((TScStorage)Editor.Component).Keys.GetKeyNames(LNames);
				for (I = 0; I <= LNames.Count - 1; I++)
				{
					LKey = (Editor.Component as TScStorage).Keys[I];
					try
					{
						LKey.Ready = true;
					}
					catch (System.Exception)
					{
					}
					LEdit = (TScKeyEditor)FItems.Add();
					LEdit.SetFromKey(LKey, false, null);
				}
			}
			finally
			{
				LNames.Free();
			}

			FCurItem = null;
			base.DoActivate();
		}

		protected internal override void DoFinish()
		{
			base.DoFinish();
			object LObj = FItems; SysUtils.FreeAndNil(ref LObj); FItems = LObj as TCollection;
		}
		
		protected internal override bool DoSave()
		{
			int I;
			bool Result;
			int LAns;

			StoreItem();

			Result = true;
			for (I = 0; I <= Items.Count - 1; I++)
			{
				if (((TScKeyEditor)Items[I]).FChanged)
				{
					LAns = Dialogs.MessageDlg("Invalid keys will not be saved. Do you want to generate and save them?", TMsgDlgType.mtConfirmation, TMsgDlgButtons.mbYes | TMsgDlgButtons.mbNo | TMsgDlgButtons.mbCancel, 0);
					if (LAns == 6) //IDYES
						ReGenerate();
					else if (LAns == 2) //IDCANCEL
						Result = false;

					break;
				}
			}
			return Result;
		}
	}
}
