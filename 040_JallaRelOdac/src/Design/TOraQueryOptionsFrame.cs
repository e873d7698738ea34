/*
 * Options page of the Oracle query editor. DoActivate copies the lock, check and refresh modes,
 * the updating table and the key fields from the edited query into the controls. Each change or
 * exit handler writes one control back to that query. The query is fetched again from the owning
 * editor form on every access.
 */
using System;
using System.ComponentModel;
using Borland.Vcl;
using JallaRel.Dac;
using JallaRel.Dac.Design;

namespace JallaRel.Odac.Design
{
	public partial class TOraQueryOptionsFrame : TCRFrame
	{
		public TPanel Panel1;
		public TComboBox cbLock1;
		public TLabel Label5;
		public TComboBox cbCheck;
		public TLabel Label4;
		public TLabel Label6;
		public TComboBox cbRefresh1;
		public TEdit edKeyFields;
		public TLabel lbKeyFieldsLabel1;
		public TLabel lbUpdatingTable;
		public TEdit edUpdatingTable;
		public TMemo Memo1;

		public void cbCheckChange(System.Object Sender)
		{
			// The combo's item order must follow the enum order, because the index is cast
			// straight to TCheckMode.
			LocalOraQuery.CheckMode = (TCheckMode)cbCheck.ItemIndex;
		}

		public void cbLock1Change(System.Object Sender)
		{
			LocalOraQuery.LockMode = (TLockMode)cbLock1.ItemIndex;
		}
		public void cbRefresh1Change(System.Object Sender)
		{
			LocalOraQuery.RefreshMode = (TRefreshMode)cbRefresh1.ItemIndex;
		}

		public void edKeyFieldsExit(System.Object Sender)
		{
			try
			{
				LocalOraQuery.KeyFields = edKeyFields.Text;
			}
			finally
			{
				// Shows the value the query actually kept, even if the assignment threw, so the
				// edit never keeps text the query rejected or altered.
				edKeyFields.Text = LocalOraQuery.KeyFields;
			}
		}

		public void edUpdatingTableExit(System.Object Sender)
		{
			TDBAccessUtils.SetUpdatingTable(LocalOraQuery, edUpdatingTable.Text);
		}

		protected internal TCustomOraQuery LocalOraQuery
		{
			get { return GetLocalOraQuery(); }
		}

		protected internal TCustomOraQuery GetLocalOraQuery()
		{
			TCustomOraQuery Result = null;
			// Any other editor yields null and fails a debug assertion.
			if (FEditor is TOraQueryEditorForm)
			{
				Result = ((FEditor as TOraQueryEditorForm)).LocalComponent as TCustomOraQuery;
				System.Diagnostics.Debug.Assert(Result != null);
			}
			else
				System.Diagnostics.Debug.Assert(false);

			return Result;
		}

		protected internal override void DoActivate()
		{
			cbLock1.ItemIndex = (int)LocalOraQuery.LockMode;
			cbCheck.ItemIndex = (int)LocalOraQuery.CheckMode;
			cbRefresh1.ItemIndex = (int)LocalOraQuery.RefreshMode;
			edUpdatingTable.Text = TDBAccessUtils.GetUpdatingTable(LocalOraQuery);
			edKeyFields.Text = TOraUtils.GetKeyFields(TOraUtils.MetaTOraUtils.ou, LocalOraQuery);
		}

		public override TWinControl ActiveControl()
		{
			TWinControl Result = cbLock1;
			return Result;
		}

		public TOraQueryOptionsFrame(Component AOwner)
			: base(AOwner)
		{
		}
	}
}
