/*
 * Adapts the shared stored-procedure call frame to IBC components, generating the call text in
 * select form or execute form. CreateProcCall picks the form from the frame mode, the detected
 * statement type and the cbIsQuery checkbox. It writes the call into the edited component itself
 * when that component is an IBC dataset or TIBCSQL, and otherwise into a throw-away query.
 * FUseSaveMemo records which path was taken, so SaveMemo skips the base save when the component
 * already holds the text.
 */
using System.ComponentModel;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac.Design;

namespace JallaRel.IbDac.Design
{
	[TUnitName("JallaRel.IbDac.Design.IBCSPCallFrame")]
	public partial class TIBCSPCallFrame : JallaRel.Dac.Design.TDASPCallFrame
	{
		public TCheckBox cbIsQuery;
		protected internal bool FUseSaveMemo;
		public void btGenerateClick(object Sender)
		{
			// In stored-procedure mode the chosen procedure name is stored on the component before
			// the base generates, so generation sees it.
			if (Mode == JallaRel.Dac.Design.TDASPCallFrameMode.cfmSTOREDPROC) {
				this.Editor.DADesignUtilsClass.SetStoredProcName(this.Editor.LocalComponent as JallaRel.Dac.TCustomDADataSet, this.GetSPName());
			}
			base.btGenerateClick(Sender);
		}
		public void cbIsQueryClick(object Sender)
		{
			// A null Sender marks the programmatic call from DoActivate: it regenerates even when
			// the checkbox already matches the SQL, sets Modified to false and skips the
			// missing-connection error.
			System.Boolean tmp = Sender != null;
			string vProcName = this.GetSPName();
			if (!string.IsNullOrEmpty(vProcName))
			{
				if ((cbIsQuery.Checked != this.GetIsQuery()) || !tmp)
				{
					Modified = tmp;
					// With no connection, a user click raises SConnectionNotDefined, while the
					// programmatic call leaves the SQL untouched.
					if (UsedConnection() == null)
					{
						if (tmp)
							throw new System.Exception(JallaRel.Dac.Units.DAConsts.SConnectionNotDefined);
					}
					else
					{
						SQLText = this.CreateProcCall(vProcName, JallaRel.Dac.Design.TDADesignUtilsAlias.GetParams(this.Editor.DADesignUtilsClass, this.Editor.LocalComponent));
						meSQLExit(null);
					}
				}
			}
		}
		protected internal override string CreateProcCall(string SPName, JallaRel.Dac.TDAParams SPParams)
		{
			string result = null;
			TIBCQuery q = null;
			// Reset on every call; only the paths that write into the edited component clear it.
			FUseSaveMemo = true;
			System.Boolean qry = false;
			// Example: in EXECUTE mode the checkbox alone decides, so a checked box on an IBC
			// dataset takes the first branch and generates the select form.
			qry = (Mode == JallaRel.Dac.Design.TDASPCallFrameMode.cfmSTOREDPROC || Mode == JallaRel.Dac.Design.TDASPCallFrameMode.cfmSELECT)
				&& FStatementType == JallaRel.Dac.TStatementType.stSelect;
			if (Mode == JallaRel.Dac.Design.TDASPCallFrameMode.cfmEXECUTE)
			{
				qry = cbIsQuery.Checked;
			}
			if (qry && this.Editor.LocalComponent is TCustomIBCDataSet)
			{
				TIBCUtils.InternalCreateProcCall(TIBCUtils.MetaTIBCUtils.Instance, this.Editor.LocalComponent as TCustomIBCDataSet, SPName, true);
				result = (this.Editor.LocalComponent as TCustomIBCDataSet).SQL.Text;
				FUseSaveMemo = false;
			}
			else
			{
				if (Mode == JallaRel.Dac.Design.TDASPCallFrameMode.cfmEXECUTE && !qry && this.Editor.LocalComponent is TCustomIBCDataSet)
				{
					TIBCUtils.InternalCreateProcCall(TIBCUtils.MetaTIBCUtils.Instance, this.Editor.LocalComponent as TCustomIBCDataSet, SPName, false);
					result = (this.Editor.LocalComponent as TCustomIBCDataSet).SQL.Text;
					FUseSaveMemo = false;
				}
				else
				{
					if ((qry || Mode == JallaRel.Dac.Design.TDASPCallFrameMode.cfmSQL) && this.Editor.LocalComponent is TIBCSQL)
					{
						(this.Editor.LocalComponent as TIBCSQL).CreateProcCall(SPName);
						result = (this.Editor.LocalComponent as TIBCSQL).SQL.Text;
						FUseSaveMemo = false;
					}
					else
					{
						q = new TIBCQuery(null);
						try
						{
							// Temporary query path: the computed qry flag decides the select
							// form.
							TIBCUtils.InternalCreateProcCall(TIBCUtils.MetaTIBCUtils.Instance, q, SPName, qry);
							result = q.SQL.Text;
						}
						finally
						{
							{
								q.Free();
							}
						}
					}
				}
			}
			return result;
		}
		protected internal override void DoActivate()
		{
			base.DoActivate();
			cbIsQuery.Checked = GetIsQuery();
			cbIsQueryClick(null);
		}
		protected internal override void SaveMemo()
		{
			if (FUseSaveMemo)
			{
				base.SaveMemo();
			}
		}
		protected internal System.Boolean GetIsQuery()
		{
			System.Boolean result = false;
			// Pos is 1-based and case-sensitive, so only text that starts exactly with uppercase
			// SELECT counts; leading spaces or lowercase give false.
			result = Borland.Delphi.Units.System.Pos("SELECT", LocalComponentSQL.Text) == 1;
			return result;
		}
			static TIBCSPCallFrame()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.IbDac.Design.Units.IBCSPCallFrame).TypeHandle);
		}
		public TIBCSPCallFrame(Component Owner) : base(Owner)
		{
			FUseSaveMemo = true;
		}
	} 
} 
