// The storage editor's Certificates tab (TScCertificatesFrame, its item TScCertificateItem and the file dialogs of
// TScCertificateEdit), which the ScCertificatesFrame unit names and no file declares: written as the Keys tab's kin
// (TScKeysFrame, TScKeyEditor, TScKeyEdit), through 047's TScCertificate.
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;

namespace JallaRel.SecureBridge.Design
{
	[TUnitName("JallaRel.SecureBridge.Design.ScCertificatesFrame")]
	public class TScCertificateEdit
	{
		/// <summary>Reads Cert from the file the user picks (PEM or DER); false when none is picked.</summary>
		public static bool ImportCertificate(TScCertificate Cert)
		{
			TOpenDialog Dialog = new TOpenDialog(Forms.Application);
			try
			{
				Dialog.Title = "Import certificate";
				Dialog.Filter = "Certificates (*.pem;*.crt;*.cer;*.der)|*.pem;*.crt;*.cer;*.der|All files (*.*)|*.*";
				Dialog.Options = Dialog.Options | TOpenOptions.ofPathMustExist | TOpenOptions.ofFileMustExist;
				if (!Dialog.Execute())
					return false;
				Cert.ImportFrom(Dialog.FileName);
				return true;
			}
			finally
			{
				Dialog.Free();
			}
		}

		/// <summary>Writes Cert to the file the user names, as PEM (filter 1) or DER (filter 2).</summary>
		public static bool ExportCertificate(TScCertificate Cert)
		{
			TSaveDialog Dialog = new TSaveDialog(Forms.Application);
			try
			{
				Dialog.Title = "Export certificate to...";
				Dialog.Filter = "PEM format (*.pem)|*.pem|DER format (*.cer)|*.cer";
				Dialog.Options = Dialog.Options | TOpenOptions.ofPathMustExist;
				if (!Dialog.Execute())
					return false;
				if (Dialog.FilterIndex == 2)
					Cert.ExportTo(SysUtils.ChangeFileExt(Dialog.FileName, ".cer"), TScCertificateFormat.cfCER);
				else
					Cert.ExportTo(SysUtils.ChangeFileExt(Dialog.FileName, ".pem"), TScCertificateFormat.cfPEM);
				return true;
			}
			finally
			{
				Dialog.Free();
			}
		}
	}

	internal class TScCertificateItem : TCollectionItem
	{
		protected internal string FCertName;
		/// <summary>Whether the certificate is read from the storage (an added one is not until imported).</summary>
		protected internal bool FReady;

		protected internal void SetFromCertificate(TScCertificate Cert)
		{
			FCertName = Cert.CertName;
			try
			{
				Cert.Ready = true;
			}
			catch (System.Exception)
			{
			}
			FReady = Cert.Ready;
		}

		protected internal int IndexOf(string AName)
		{
			for (int i = 0; i < Collection.Count; i++)
				if (SysUtils.AnsiCompareText(((TScCertificateItem)Collection[i]).FCertName, AName) == 0)
					return i;
			return -1;
		}

		public TScCertificateItem(TCollection Collection) : base(Collection)
		{
		}
	}

	[TUnitName("JallaRel.SecureBridge.Design.ScCertificatesFrame")]
	public partial class TScCertificatesFrame : TScColFrame
	{
		public TEdit edCertName;
		public TCheckBox cbReady;
		public TButton btImport, btExport;
		protected internal TCollection FItems;

		public TScCertificatesFrame(System.ComponentModel.Component AOwner) : base(AOwner)
		{
		}

		protected internal override void CreateFormControls()
		{
			base.CreateFormControls();
			edCertName = AddRow(PanelItem, "Name", new TEdit(this) { Name = "edCertName" });
			cbReady = AddRow(PanelItem, "", new TCheckBox(this) { Name = "cbReady", Caption = "Certificate loaded" });
			btImport = AddRow(PanelItem, "", new TButton(this) { Name = "btImport", Caption = "Import..." });
			btExport = AddRow(PanelItem, "", new TButton(this) { Name = "btExport", Caption = "Export..." });
			lbItemName.OnClick = lbItemNameClick;
			btNew.OnClick = btNewClick;
			btDelete.OnClick = btDeleteClick;
			btImport.OnClick = btImportClick;
			btExport.OnClick = btExportClick;
		}

		TScStorage Storage => (TScStorage)Editor.Component;
		TScCertificateItem CurItem => (TScCertificateItem)FCurItem;

		public void btNewClick(object Sender)
		{
			StoreItem();
			int Num = 1;
			while (Storage.Certificates.FindCertificate("cert" + SysUtils.IntToStr(Num)) != null)
				Num++;
			TScCertificate Cert = new TScCertificate(Storage.Certificates);
			Cert.CertName = "cert" + SysUtils.IntToStr(Num);
			TScCertificateItem Item = (TScCertificateItem)FItems.Add();
			Item.SetFromCertificate(Cert);
			lbItemName.Items.Add(GetItemName(Item));
			lbItemName.ItemIndex = lbItemName.Items.Count - 1;
			SelectItem();
		}

		public void btDeleteClick(object Sender)
		{
			SetCertName();
			if (Dialogs.MessageDlg("Do you want delete \"" + CurItem.FCertName + "\" certificate?", TMsgDlgType.mtConfirmation, TMsgDlgButtons.mbYes | TMsgDlgButtons.mbNo, 0) == TModalResult.mrYes)
			{
				TScCertificate Cert = Storage.Certificates.CertificateByName(CurItem.FCertName);
				try
				{
					Storage.Certificates.Remove(Cert);
					FCurItem.Free();
					FCurItem = null;
					Cert.Free();
				}
				finally
				{
					InitItems();
				}
			}
		}

		public void btImportClick(object Sender)
		{
			SetCertName();
			TScCertificate Cert = Storage.Certificates.CertificateByName(CurItem.FCertName);
			try
			{
				TScCertificateEdit.ImportCertificate(Cert);
			}
			finally
			{
				CurItem.SetFromCertificate(Cert);
				SelectItem();
			}
		}

		public void btExportClick(object Sender)
		{
			SetCertName();
			TScCertificateEdit.ExportCertificate(Storage.Certificates.CertificateByName(CurItem.FCertName));
		}

		public new void lbItemNameClick(object Sender)
		{
			if (lbItemName.ItemIndex == FOldItemIndex)
				SetCertName();
			base.lbItemNameClick(Sender);
		}

		/// <summary>Renames the storage's certificate to the name typed in the edit box.</summary>
		protected internal void SetCertName()
		{
			TScCertificateItem Item = CurItem;
			if (edCertName.Text != Item.FCertName)
			{
				try
				{
					try
					{
						Storage.Certificates.CertificateByName(Item.FCertName).CertName = edCertName.Text;
					}
					catch (System.Exception)
					{
						edCertName.SetFocus();
						throw;
					}
					Item.FCertName = edCertName.Text;
				}
				finally
				{
					lbItemName.Items[Item.Index] = GetItemName(Item);
				}
			}
		}

		protected internal override TCollection GetItems() => FItems;

		protected internal override string GetItemName(TCollectionItem Item) => ((TScCertificateItem)Item).FCertName;

		protected internal override void ItemToControls(TCollectionItem Item)
		{
			TScCertificateItem CertItem = (TScCertificateItem)Item;
			edCertName.Text = CertItem.FCertName;
			cbReady.Checked = CertItem.FReady;
		}

		protected internal override void ControlsToItem(TCollectionItem Item)
		{
			SetCertName();
		}

		protected internal override void UpdateControlsState()
		{
			bool Enable = !Storage.ReadOnly;
			btNew.Enabled = Enable;
			edCertName.ReadOnly = !Enable;
			btDelete.Enabled = btImport.Enabled = FCurItem != null && Enable;
			btExport.Enabled = FCurItem != null && CurItem.FReady;
			base.UpdateControlsState();
			cbReady.Enabled = false;
		}

		protected internal override void DoActivate()
		{
			FItems = new TCollection(typeof(TScCertificateItem));
			TStringList Names = new TStringList();
			try
			{
				Storage.Certificates.Refresh();
				Storage.Certificates.GetCertificateNames(Names);
				for (int I = 0; I < Names.Count; I++)
					((TScCertificateItem)FItems.Add()).SetFromCertificate(Storage.Certificates[I]);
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
			object Temp = FItems; SysUtils.FreeAndNil(ref Temp); FItems = Temp as TCollection;
		}

		protected internal override bool DoSave()
		{
			StoreItem();
			return true;
		}
	}
}
