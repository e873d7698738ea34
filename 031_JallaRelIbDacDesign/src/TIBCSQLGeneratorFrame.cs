/*
 * Extends the SQL generator frame with a lock checkbox and a select form that includes the row
 * key. UpdateControlsState enables cbLock only when its preconditions hold, and the constructor
 * stores cbLock in slot 4 of the base class's checkbox array.
 */
using System.ComponentModel;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac.Design;

namespace JallaRel.IbDac.Design
{
	[TUnitName("JallaRel.IbDac.Design.IBCSQLGeneratorFrame")]
	public partial class TIBCSQLGeneratorFrame : JallaRel.Dac.Design.TDASQLGeneratorFrame
	{
		public TCheckBox cbLock;
		protected internal override void UpdateControlsState()
		{
			if (!FLockUpdateControlsState)
			{
				string vTableName = this.UnqSelectedTableName();
				// Lock is enabled only with a selected table, at least one key field and one
				// update field selected, and a query editor form as the host.
				System.Boolean tmp = !string.IsNullOrEmpty(vTableName) && (lbKeyFields.SelCount > 0) 
					&& (lbUpdateFields.SelCount > 0) 
					&& this.FEditor is JallaRel.Dac.Design.TDAQueryEditorForm;
				this.SetControlEnabled(cbLock, tmp);
				base.UpdateControlsState();
			}
		}
		protected internal override void GenerateSelectFromAllFields()
		{
			TField vField = null;
			vField = JallaRel.Dac.TDBAccessUtils.GetIdentityField(JallaRel.Dac.TDBAccessUtils.MetaTDBAccessUtils.Instance, this.LocalDataSet);
			// The row-key form is used only when the dataset has an identity field whose table is
			// the selected table and TablesInfo knows that table; for table EMP the text becomes
			// SELECT RDB$DB_KEY, EMP.* FROM EMP.
			if ((vField != null) && (TablesInfo.IndexByName(SelectedTableName()) >= 0)
				&& (JallaRel.Dac.Units.CRAccess.GenerateTableName(LocalDataSet.GetFieldDesc(vField)) == SelectedTableName()))
			{
				LocalDataSet.SQL.Text = "SELECT RDB$DB_KEY, " + SelectedTableName() + ".* FROM " + SelectedTableName();
			}
			else
			{
				base.GenerateSelectFromAllFields();
			}
		}
			static TIBCSQLGeneratorFrame()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.IbDac.Design.Units.IBCSQLGeneratorFrame).TypeHandle);
		}
		public TIBCSQLGeneratorFrame(Component AOwner) : base(AOwner)
		{
			Fcb[4] = cbLock;
		}
	} 
} 
