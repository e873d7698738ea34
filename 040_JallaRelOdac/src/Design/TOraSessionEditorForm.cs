/*
 * Provides the design-time connection editor for a TOraSession, built on TDAConnectionEditorForm.
 * It keeps the single server string and the Host, Port and SID fields in step, and maps the home
 * combo box to Connection.HomeName. It also fills an information memo with OCI, home and server
 * version details. FInDoInit stops the change handlers from writing back while DoInit fills the
 * controls. FInExistingChange is set while an existing connection's settings are applied.
 * Connection is FConnection cast to TOraSession.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;
using JallaRel.Dac;
using JallaRel.Dac.Design;
using JallaRel.Odac;
using JallaRel.Odac.Units;
using JallaRel.Odac.Design.Units;
namespace JallaRel.Odac.Design
{
#pragma warning disable 1591
#pragma warning disable 169
#pragma warning disable 649
    [Borland.Delphi.TUnitName("JallaRel.Odac.Design.OraSessionEditor")]
    public partial class TOraSessionEditorForm : TDAConnectionEditorForm
    {
        /// <summary>
        /// ShowState runs in finally, so cbDetail's enabled state follows the Direct option even if
        /// choosing the connection raises.
        /// </summary>
        public void cbDirectClick(object Sender) {
			try
			{
				((TOraSession)FConnection).Options.Direct = cbDirect.Checked;
				base.ChooseExistingConnection();
			}
			finally
			{
				ShowState(false);
			}
		}

		/// <summary>
		/// Swaps between one Server/Home pair and the Host/Port/SID fields, reusing lbServer and
		/// lbHome as labels. Height example: detail checked with cbExisting visible gives 338 + 33
		/// = 371; unchecked without it gives 308. Entering detail mode splits edServer into parts,
		/// and leaving it rebuilds edServer from them.
		/// </summary>
		public void cbDetailClick(object Sender) {
			edServer.Visible = !cbDetail.Checked;
			edHome.Visible = !cbDetail.Checked;
			edHost.Visible = cbDetail.Checked;
			edPort.Visible = cbDetail.Checked;
			edSID.Visible = cbDetail.Checked;
			lbSID.Visible = cbDetail.Checked;
			int extended = 0;
			if (cbExisting.Visible)
				extended = 33;
			else
				extended = 0;
			if (cbDetail.Checked)
			{
				lbServer.Caption = "Host";
				lbHome.Caption = "Port";
				Height = 338 + extended;
				DivConnStr();
			}
			else
			{
				lbServer.Caption = "Server";
				lbHome.Caption = "Home";
				Height = 308 + extended;
				MakeConnStr();
			}
		}

		public void btDesignerClick(object Sender) {
			OraToolsClient.ShowOraDesigner(Connection, true);
		}

		public void btExplorerClick(object Sender) {
			OraToolsClient.ShowOraExplorer(Connection, true);
		}

		/// <summary>
		/// Skipped during DoInit, so filling the fields does not rebuild the server string.
		/// </summary>
		public void edHostChange(object Sender) {
			if (!FInDoInit)
				try
				{
					MakeConnStr();
				}
				finally
				{
					ShowState(false);
				}
		}

		public void edHomeChange(object Sender) {
			if (!FInDoInit)
				try
				{
					Connection.HomeName = GetHomeName();
				}
				finally
				{
					ShowState(false);
				}
		}

		/// <summary>
		/// A negative ItemIndex means the text matches no list entry, so nothing is applied.
		/// ConnToControls runs in finally to show whatever settings the connection now has.
		/// </summary>
		public void cbExistingChange(object Sender) {
			if (FInDoInit || (cbExisting.ItemIndex < 0))
				return;
			FInExistingChange = true;
			try
			{
				TOraSessionEditorUtils.ExistingConnectionChange(TOraSessionEditorUtils.__TOraSessionEditorUtilsClass.TypeInstance, cbExisting.Text, Connection);
			}
			finally
			{
				ConnToControls();
				FInExistingChange = false;
			}
		}

		internal void DivConnStr()
		{
			TOraSessionEditorUtils.DivConnStr(TOraSessionEditorUtils.__TOraSessionEditorUtilsClass.TypeInstance, edServer, edSID, edPort, edHost);
		}

		/// <summary>
		/// Builds edServer from SID, port and host, then calls the base server-change handler to
		/// pass the new text on as if it had been typed.
		/// </summary>
		internal void MakeConnStr()
		{
			edServer.Text = TOraDesignUtilsAlias.MakeConnStr(TOraDesignUtilsAlias.__TOraDesignUtilsClass.TypeInstance, edSID.Text, edPort.Text, edHost.Text);
			base.edServerChange(null);
		}

		internal TOraSession GetConnection()
		{
			TOraSession Result = ((TOraSession)(FConnection));
			return Result;
		}

		/// <summary>
		/// Item 0 is the default-home entry and maps to an empty name. Item i+1 maps to
		/// OracleHomeNames[i], the same offset ConnToControls uses.
		/// </summary>
		internal string GetHomeName()
		{
			string Result;
			if (edHome.ItemIndex == 0)
				Result = "";
			else
				Result = edHome.Items[edHome.ItemIndex];
			return Result;
		}

		protected internal override TComboBox GetExistingConnectionComboBox()
		{
			TComboBox Result = cbExisting;
			return Result;
		}

		/// <summary>
		/// Unless Direct is set, OCI detection is tried when it is not yet loaded, and any error is
		/// swallowed so the editor still opens. With OracleHomeCount 0 the fill loop adds nothing.
		/// DivConnStr runs before base.DoInit, so the detail fields hold the split server string
		/// first.
		/// </summary>
		protected internal override void DoInit()
		{
			if ((!Connection.Options.Direct) && (!JallaRel.Odac.Units.OraCall.LoadedOCI()))
				try
				{
					JallaRel.Odac.Units.OraCall.DetectOCI();
				}
				catch (System.Exception)
				{
				}
			// Example: if the default home index is 0 with name H, item 0 gets " [H]" appended.
			if ((JallaRel.Odac.Units.OraCall.DefaultOracleHome >= 0) && !string.IsNullOrEmpty(JallaRel.Odac.Units.OraCall.OracleHomeNames[JallaRel.Odac.Units.OraCall.DefaultOracleHome]))
				edHome.Items[0] = edHome.Items[0] + " [" + JallaRel.Odac.Units.OraCall.OracleHomeNames[JallaRel.Odac.Units.OraCall.DefaultOracleHome] + "]";
			{
				int lastHome = (JallaRel.Odac.Units.OraCall.OracleHomeCount - 1);
				for (int i = 0, len = lastHome; i <= len; i++)
					edHome.Items.Add(JallaRel.Odac.Units.OraCall.OracleHomeNames[i]);
			}

			if (cbDetail.Checked)
				DivConnStr();
			base.DoInit();
			edPort.OnDropDown = edServerDropDown;
			edSID.OnDropDown = edServerDropDown;
			edHost.OnDropDown = edServerDropDown;
			if (Connection.Owner != null)
				Caption = TComponentHelper.get_Name(Connection.Owner) + "." + Connection.Name;
			ShowState(false);
			btDesigner.Enabled = JallaRel.Odac.Design.Units.OraDesign.OraToolsAvailable();
			btExplorer.Enabled = JallaRel.Odac.Design.Units.OraDesign.OraToolsAvailable();
			// These controls are hidden or disabled every time, whatever their state above.
			cbDirect.Visible = false;
			cbDetail.Visible = false;
			imPeng.Visible = false;
			edHome.Enabled = false;
			// Without DB tools, the 33-pixel existing-connection row is removed. The form shrinks,
			// Panel moves up and grows by the same amount, and the checkboxes shift up.
			if ((!DADesignUtilsClass.DBToolsAvailable()) && cbExisting.Visible)
			{
				lbExisting.Visible = false;
				cbExisting.Visible = false;
				Height -= 33;
				Panel.Top = Panel.Top - 33;
				Panel.Height = Panel.Height + 33;
				cbLoginPrompt.Top = cbLoginPrompt.Top - 33;
				cbDirect.Top = cbDirect.Top - 33;
				cbDetail.Top = cbDetail.Top - 33;
			}
		}

		/// <summary>
		/// When OCILite is set, the memo is left unchanged. The server version comes from an
		/// anonymous block that binds :Result, with SQL debug output switched off and restored in
		/// finally. In Direct mode only the Oracle line is shown.
		/// </summary>
		protected internal override void FillInfo()
		{
			meInfo.Lines.BeginUpdate();
			try
			{
				if (!JallaRel.Odac.Units.OraCall.OCILite)
				{
					string Result;
					bool DebugStore;
					string DLLName;
					string OCIVersionStr;
					string OCICallStyle;
					string OracleVersionStr = null;
					if (Connection.Connected)
					{
						DebugStore = Connection.SQL.Debug;
						Connection.SQL.Debug = false;
						try
						{
							OracleVersionStr = (Borland.Vcl.Units.Variants.VarToStr(((TOraSession)FConnection).ExecSQL("begin SELECT Product || Version INTO :Result FROM SYS.PRODUCT_COMPONENT_VERSION WHERE Upper(Product) LIKE '%ORACLE%'; end;", new object[] { Borland.Vcl.Units.Variants.Null() })));
						}
						finally
						{
							Connection.SQL.Debug = DebugStore;
						}
					}
					if (!Connection.Options.Direct)
					{
						if (!JallaRel.Odac.Units.OraCall.LoadedOCI())
						{
							// The "(not loaded)" text stays even if DetectOCI succeeds below.
							// Detection errors are swallowed, so the memo is still filled.
							DLLName = "(not loaded)";
							try
							{
								Connection.HomeName = GetHomeName();
								JallaRel.Odac.Units.OraCall.DetectOCI();
							}
							catch (System.Exception)
							{
							}
						}
						else
							DLLName = "";
						if (string.IsNullOrEmpty(JallaRel.Odac.Units.OraCall.OCIVersionSt))
							OCIVersionStr = "";
						else
							OCIVersionStr = "Version " + JallaRel.Odac.Units.OraCall.OCIVersionSt;
						// OCI73 shows as v7 and OCI80 as v8; any other style leaves the line
						// blank.
						if (Connection.OCICallStyle == TOCICallStyle.OCI73)
							OCICallStyle = "v7";
						else if (Connection.OCICallStyle == TOCICallStyle.OCI80)
							OCICallStyle = "v8";
						else
							OCICallStyle = "";
						Result = "OCI: " + OCIVersionStr + "  " + DLLName + "\r\n" + "DLL: " + "oci.dll" + "\r\n";
						{
							int lastHome = (JallaRel.Odac.Units.OraCall.OracleHomeCount - 1);
							// Only homes with a non-empty path are listed.
							for (int i = 0, len = lastHome; i <= len; i++)
								if (!string.IsNullOrEmpty(JallaRel.Odac.Units.OraCall.OracleHomePaths[i]))
									Result = Result + "Home [" + JallaRel.Odac.Units.OraCall.OracleHomeNames[i] + "]: " + JallaRel.Odac.Units.OraCall.OracleHomePaths[i] + "\r\n";
						}

						if (JallaRel.Odac.Units.OraCall.DefaultOracleHome >= 0)
							Result = Result + "Default Home [" + JallaRel.Odac.Units.OraCall.OracleHomeNames[JallaRel.Odac.Units.OraCall.DefaultOracleHome] + "]: " + JallaRel.Odac.Units.OraCall.OracleHomePaths[JallaRel.Odac.Units.OraCall.DefaultOracleHome] + "\r\n";
						Result = Result + "Current Home: " + JallaRel.Odac.Units.OraCall.OracleHomePath + "\r\n" + "Call style: " + OCICallStyle + "\r\n" + "Oracle: " + OracleVersionStr;
					}
					else
						Result = "Oracle: " + OracleVersionStr;
					meInfo.Text = Result;
				}
			}
			finally
			{
				meInfo.Lines.EndUpdate();
			}
		}

		/// <summary>
		/// Names are compared without case, and a match selects index i+1 to skip the default
		/// entry. With no match, ItemIndex is left as it was.
		/// </summary>
		protected internal override void ConnToControls()
		{
			if (string.IsNullOrEmpty(Connection.HomeName))
				edHome.ItemIndex = 0;
			else
			{
				{
					int lastHome = (JallaRel.Odac.Units.OraCall.OracleHomeCount - 1);
					for (int i = 0, len = lastHome; i <= len; i++)
						if (Borland.Vcl.Units.SysUtils.AnsiCompareText(JallaRel.Odac.Units.OraCall.OracleHomeNames[i], Connection.HomeName) == 0)
						{
							edHome.ItemIndex = (i + 1);
							break;
						}
				}

			}
			cbDirect.Checked = Connection.Options.Direct;
			base.ConnToControls();
		}

		/// <summary>
		/// Detail mode is only available with Direct, so leaving Direct also unchecks cbDetail.
		/// </summary>
		protected internal override void ShowState([DefaultParameterValue(false)] bool Yellow)
		{
			base.ShowState(Yellow);
			btDisconnect.Enabled = Connection.Connected;
			cbDetail.Enabled = Connection.Options.Direct;
			if (!Connection.Options.Direct)
				cbDetail.Checked = false;
		}

		[Browsable(false)]
		public TOraSession Connection
		{
			get
			{
				return GetConnection();
			}
		}
		public TOraSessionEditorForm(Component Owner, [TAliasType(typeof(TCRDesignUtilsAlias.h))] TCRDesignUtilsAlias.h CRDesignUtilsClass)
			: base(Owner, CRDesignUtilsClass)
		{
		}

		[Borland.Delphi.TIdentifier("CreateNew")]
		public TOraSessionEditorForm(Component AOwner, [DefaultParameterValue((int)0)] int Dummy, [In, DefaultParameterValue(TCustomForm.__n0be0df517a220723ab663310.bsNone)] TCustomForm.__n0be0df517a220723ab663310 CreateNew)
			: base(AOwner, Dummy, CreateNew)
		{
		}


		[ComVisible(false)]
		[CLSCompliant(false)]
		public partial class __TOraSessionEditorFormClass : TDAConnectionEditorForm.MetaTDAConnectionEditorForm
		{
			public __TOraSessionEditorFormClass() 
			{
				FInstanceTypeHandle = typeof(TOraSessionEditorForm).TypeHandle;
				FClassParent = TDAConnectionEditorForm.MetaTDAConnectionEditorForm.Instance;
			}

			/// <summary>
			/// Makes the single TypeInstance and runs the form's static constructor.
			/// </summary>
			static __TOraSessionEditorFormClass()
			{
				TypeInstance = new TOraSessionEditorForm.__TOraSessionEditorFormClass();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TOraSessionEditorForm).TypeHandle);
			}

			/// <summary>
			/// Factory overloads forward to the matching form constructors.
			/// </summary>
			public override object __n44d8890f883820620ec58307(Component Owner, [TAliasType(typeof(TCRDesignUtilsAlias.h))] TCRDesignUtilsAlias.h CRDesignUtilsClass)
			{
				object Result = new TOraSessionEditorForm(Owner, CRDesignUtilsClass);
				return Result;
			}


			public override object __n031d950c2947446590b0e203(Component AOwner, [DefaultParameterValue((int)0)] int Dummy, [In, DefaultParameterValue(TCustomForm.__n0be0df517a220723ab663310.bsNone)] TCustomForm.__n0be0df517a220723ab663310 CreateNew)
			{
				object Result = new TOraSessionEditorForm(AOwner, Dummy, CreateNew);
				return Result;
			}
		}
#pragma warning restore 1591
	}
}
