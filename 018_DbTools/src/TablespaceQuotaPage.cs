/*
 * Edits an Oracle user's quota for each tablespace, using a read-only grid of tablespaces and a
 * group box of quota controls. LoadToControls fills the quotas table with one row per known
 * tablespace and overlays the user's own TablespaceQuotas onto it. Focusing a row passes that
 * row's TablespaceQuota to the Quota setter, which copies it into the combo boxes and text box
 * while the loading flag is set. The change handlers write back into that same object, refresh the
 * grid and set WasChanged. The WasChanged setter adds the object to the user's collection if it is
 * missing, and QuotaFormatter renders the Quota column.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using JallaRel.DbTools.Security.Oracle;
using JallaRel.XEditors;
using JallaRel.DbTools.DbObjects.Oracle;


/// <summary>
/// Tablespace quota page of the user editor.
/// </summary>
class TablespaceQuotaPage : JallaRel.DbTools.Security.SecurityEditorPage
{
	/// <summary> 
	/// Designer variable.
	/// </summary>
	private System.ComponentModel.Container components = null;

	// quota data table
	private System.Data.DataTable quotas;

	// tablespace list
	private System.Collections.Specialized.StringCollection tablespaces;

	// tablespace operation helper
	private TablespaceQuota quota = null; 

	/// <summary>
	/// Set as the DataTable column names in the constructor, and later used to index both the rows
	/// and the grid columns.
	/// </summary>
	private static string TABLESPACE = "Tablespace";
	private static string QUOTA = "Quota";

	// grid
	private DevExpress.XtraGrid.GridControl dgQuotas;
	private DevExpress.XtraGrid.Views.Grid.GridView dgQuotasView;
	private System.Data.DataColumn TablespaceName;
	private System.Data.DataColumn Privilege;
	private System.Windows.Forms.Label lbQuota;
	private System.Windows.Forms.ComboBox cbQuota;
	private System.Windows.Forms.Label lbQuotaValue;
	private System.Windows.Forms.Label lbUnit;
	private System.Windows.Forms.TextBox edValue;
	private System.Windows.Forms.ComboBox cbUnit;
	private System.Windows.Forms.GroupBox gbTablespace;
	
	/// <summary>
	/// Set while OnQuotaChanged writes edValue.Text, so that edValue_TextChanged does not recompute
	/// the quota from that text.
	/// </summary>
	private bool intEdit = false;
	private string baseTitle = string.Empty;
	/// <summary>
	/// The number last decoded by the Quota setter; it is put back into edValue when the user
	/// switches to the restricted option.
	/// </summary>
	private decimal prefValue = 0;

	/// <summary>
	/// Contructor.
	/// </summary>
	public TablespaceQuotaPage(JallaRel.DbTools.DbObjects.DbObjectEditor editor): base(editor)
	{
		// The controls must exist before they are translated and named. The item order below must
		// match the integer values of QuotaValue and QuotaUnits, because the Quota setter casts
		// those enums straight to SelectedIndex.
		InitializeComponent();
		CreateTranslations();
		TablespaceName.ColumnName = TABLESPACE;
		Privilege.ColumnName = QUOTA;
		// Captured after translation, so that resetting the title restores the translated text.
		baseTitle = gbTablespace.Text;
		Quota = null;
		cbQuota.Items.Add(EditorMessages.UnrestrictedQuota);
		cbQuota.Items.Add(EditorMessages.UnlimitedQuota);
		cbQuota.Items.Add(EditorMessages.RestrictedQuota);
		this.cbUnit.Items.Add(GlossaryRes.UnitsBytes);
		this.cbUnit.Items.Add(GlossaryRes.UnitsKBytes);
		this.cbUnit.Items.Add(GlossaryRes.UnitsMBytes);
	}

	/// <summary>
	/// Editor's Id property
	/// </summary>
	public override string Id
	{
		get
		{
			return ("PageTablespaceQuota");
		}
	}

	/// <summary> 
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if( disposing && components != null )
		{
			components.Dispose();
		}

		base.Dispose( disposing );
	}

	/// <summary>
	/// If the user has no entry for the focused tablespace, the focused TablespaceQuota instance
	/// itself is added. Later edits then change the object held in the user's collection.
	/// </summary>
	protected override bool WasChanged
	{
		set
		{
			base.WasChanged = value; 
			if (wasChanged && this.quota != null && LocalObject != null)
			{
				OracleUser user = (OracleUser)LocalObject;
				if (user.TablespaceQuotas[this.quota.Tablespace] == null)
					user.TablespaceQuotas.Add(this.quota);
			}
		}
	}

	private TablespaceQuota Quota
	{
		get
		{
			return quota; 
		}
		set
		{
			quota = value;
			if(quota != null)
			{
				// Suppresses the SelectedIndexChanged and TextChanged handlers that fire on the
				// programmatic assignments below.
				loading = true; 

				QuotaValue quotaValue; 
				QuotaUnits quotaUnits;
				decimal quotaNum; 

				OracleUser.QuotaToParameters(quota.Quota, out quotaUnits, out quotaValue, out quotaNum);
				string title = this.baseTitle + " " + quota.Tablespace; 
				if (this.gbTablespace.Text != title)
					this.gbTablespace.Text = title;
				this.cbQuota.SelectedIndex = (int)quotaValue;
				this.cbUnit.SelectedIndex = (int)quotaUnits;
				this.prefValue = quotaNum;
				// An unlimited quota shows an empty value box.
				this.edValue.Text = quotaValue == QuotaValue.Unlimited ? String.Empty : quotaNum.ToString();

				loading = false;
			}

			// disable/enable controls 
			CustomizeControlsState(); 
		}
	}

	/// <summary>
	/// Overload of LoadToControls method.
	/// </summary>
	/// <param name="localObject">Local object of DbObject type.</param>
	public override void LoadToControls(JallaRel.DbTools.DbObjects.DbObject localObject)
	{
        // Grid binding and column setup run only while LocalObject is still null, which is checked
        // before base.LoadToControls is called.
        if (LocalObject == null)
            CreateHelpers();
		
        base.LoadToControls(localObject);

		tablespaces = ((JallaRel.DbTools.Security.Oracle.OracleSecurity)Hierarchy.GetProperty(ConfigRes.SecurityObject)).AllTablespaces;

		// Rows are built only on the first load. Each row starts with a new quota of 0 for its
		// tablespace.
		if(!Initialized)
		{
			this.quotas.Clear();
			for(int n=0; n<tablespaces.Count; n++)
			{
				DataRow lRow = quotas.NewRow();
				lRow.ItemArray = GetItemArray(new TablespaceQuota(tablespaces[n], 0));
				quotas.Rows.Add(lRow);
			}
		}

		// A row whose tablespace the user has a quota for is switched to the user's own object, so
		// edits go straight to it. Every other row's object is reset to 0.
		for(int n=0; n<quotas.Rows.Count; n++)
		{
			TablespaceQuota quota = (TablespaceQuota)quotas.Rows[n][QUOTA];
			TablespaceQuota localQuota = ((OracleUser)localObject).TablespaceQuotas[quota.Tablespace];
		
			if (localQuota != null)
				quotas.Rows[n][QUOTA] = localQuota;
			else
			{
				quota.Quota = 0;
				quotas.Rows[n][QUOTA] = quota;
			}
		}

		// The quota objects are changed in place, so the grid is refreshed explicitly to redraw
		// the formatted text.
		quotas.AcceptChanges();
		dgQuotas.RefreshDataSource();
		
		ShowFocusedQuota();

        // For a public user every control is disabled. CustomizeControlsState is skipped in that
        // case because it would re-enable some of them.
        bool isNotPublic = !((OracleUser)localObject).IsPublic;
		// disable/enable controls 
        dgQuotas.Enabled = lbQuota.Enabled = cbQuota.Enabled =
            lbQuotaValue.Enabled = lbUnit.Enabled = edValue.Enabled =
            cbUnit.Enabled = gbTablespace.Enabled = isNotPublic;					
        if (isNotPublic)
            CustomizeControlsState();
	}

    /// <summary>
    /// Makes the grid read-only and builds its columns from the quotas table. The Quota column is
    /// then formatted by QuotaFormatter.
    /// </summary>
    private void CreateHelpers()
    {
        dgQuotas.DataSource = quotas;
		dgQuotasView.OptionsBehavior.Editable = false;
        dgQuotasView.PopulateColumns(quotas);
        for (int i = 0; i < dgQuotasView.Columns.Count; i++)
        {
            dgQuotasView.Columns[i].OptionsColumn.AllowFocus = false;
            dgQuotasView.Columns[i].OptionsColumn.AllowMove = false;
            dgQuotasView.Columns[i].OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            dgQuotasView.Columns[i].OptionsFilter.AllowFilter = false;
            dgQuotasView.Columns[i].OptionsColumn.AllowEdit = false;
        }
        dgQuotasView.Columns[QUOTA].DisplayFormat.Format = new QuotaFormatter();
    }

	// creates item array of the grid
	private object[] GetItemArray(TablespaceQuota quota)
	{
		object[] items = new object[2]; 
		items[0] = quota.Tablespace;
		items[1] = quota; 
		return items;
	}

	// gets the byte value from the text field and unit
	private decimal GetQuota()
	{
		decimal quota = 0; 
		try
		{
			// Convert.ToDecimal throws on empty or non-numeric text, which is handled by the catch
			// below. The raw number is also stored in the focused quota here; each caller then
			// overwrites it with the returned value.
			quota = this.quota.Quota = Convert.ToDecimal(this.edValue.Text);
			// Negative input is treated as 0, and 0 is returned without unit conversion.
			if (quota <= 0)
				quota = 0;

			if (quota == 0)
				return 0;

			// Example: 10 with index 2 gives 10*1024*1024 = 10485760. 10000 with index 0 gives
			// ceil(10000/8192) = 2, then 2*8192 = 16384.
			switch(this.cbUnit.SelectedIndex)
			{
				case 0:
					// blocks
					return (decimal)Math.Ceiling((double)quota / 8192) * 8192;
				case 1:
					// kbytes
					return (decimal)Math.Ceiling((double)quota / 8) * 8192;
				case 2:
					// mbytes
					return quota * 1024 * 1024;
				default:
					// byte
					return quota;
			}
		}
		catch
		{
			// Reports the invalid value and falls back to 0.
			ServiceManager.HandleException(this, new DbToolsException(ErrorsRes.InvalidValue));
			return 0; 
		}
	}

	// customizes some controls for ui purpose
	private void CustomizeControlsState()
	{
		// checks if quota is not null
		bool enabled = this.quota != null;
		this.cbQuota.Enabled = enabled;
		// The value box and the unit box are usable only for index 2, the restricted option.
		this.edValue.Enabled = enabled && this.cbQuota.SelectedIndex == 2;
		this.cbUnit.Enabled = enabled && this.cbQuota.SelectedIndex == 2;
		// changes the title of the group box
		if (!enabled && this.gbTablespace.Text != this.baseTitle)
			this.gbTablespace.Text = this.baseTitle;
	}

	// shows the quota of the focused grid row
	private void ShowFocusedQuota()
	{
		// GetDataRow returns null when no data row is focused, for example in an empty grid, which
		// clears Quota and disables the controls.
		DataRow row = dgQuotasView.GetDataRow(dgQuotasView.FocusedRowHandle);
		Quota = row == null ? null : row[QUOTA] as TablespaceQuota;
	}

	/// <summary>
	/// Creates translations for this control
	/// </summary>
	private void CreateTranslations()
	{
		TablespaceName.Caption = ResourceStrings.UserQuotaPageNameCaption;
		Privilege.Caption = ResourceStrings.UserQuotaPageQuotaCaption;
		gbTablespace.Text = ResourceStrings.UserQuotaPageTablespaceGroup;
		lbQuota.Text = ResourceStrings.UserQuotaPageQuotaLabel;
		lbUnit.Text = ResourceStrings.UserQuotaPageUnitLabel;
		lbQuotaValue.Text = ResourceStrings.UserQuotaPageQuotaValueLabel;
	}

	/// <summary>
	/// Handles the FocusedRowChanged event of dgQuotasViev.
	/// </summary>
	private void dgQuotasView_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
	{
		ShowFocusedQuota();
	}

	/// <summary>
	/// Handles the SelectedIndexChanged for cbQuota combobox. 
	/// </summary>
	private void OnQuotaChanged(object sender, System.EventArgs e)
	{
		// Ignored during programmatic loads, or when no tablespace is focused.
		if (!this.loading && this.quota != null)
		{
			this.intEdit = true; 
			switch (cbQuota.SelectedIndex)
			{
				// unrestricted
				case 0: 
					// Index 0 stores 0 and index 1 stores -1. QuotaFormatter maps these values
					// back through QuotaToParameters.
					this.edValue.Text = "0";
					quota.Quota = 0;
					break;
				// unlimited
				case 1: 
					this.edValue.Text = String.Empty;
					quota.Quota = -1;
					break;
				// restricted
				case 2:
					// Restores the last decoded number, with a negative value clamped to 0, and
					// converts it using the current unit.
					if (this.prefValue < 0) this.prefValue = 0; 
					this.edValue.Text = this.prefValue.ToString();
					this.quota.Quota = GetQuota();		
					break;
			}

			quotas.AcceptChanges();
			dgQuotas.RefreshDataSource();
			WasChanged = true; 
			this.intEdit = false;
		}
		// enables/disables controls
		CustomizeControlsState();
	}

	/// <summary>
	/// Handles the SelectedIndexChanged event for cbUnit combo box.
	/// </summary>
	private void OnUnitChanged(object sender, System.EventArgs e)
	{
		// A unit change reconverts the number currently in edValue.
		if (!this.loading && this.quota != null)
		{
			this.quota.Quota = GetQuota();
			quotas.AcceptChanges();
			dgQuotas.RefreshDataSource();
			WasChanged = true; 
		}
	}

	/// <summary>
	/// Handles the TextChanged event for edValue numeric edit.
	/// </summary>
	private void edValue_TextChanged(object sender, System.EventArgs e)
	{
		// Skipped while OnQuotaChanged itself is writing the text.
		if (!this.intEdit && !this.loading && this.quota != null)
		{
			this.quota.Quota = GetQuota();
			quotas.AcceptChanges();
			dgQuotas.RefreshDataSource();
			WasChanged = true; 
		}
	}

	/// <summary>
	/// Rearranges the grid and the group box on resize.
	/// </summary>
	protected override void OnResize(EventArgs e)
	{
		if (Parent!=null)
		{
			// The width is never taken below 400. Example: Width 600 gives 600/2-24 = 276 for both
			// the grid and the group box; the group box then starts at 8+276+8 = 292.
			int newWidth = (Width > 400) ? Width : 400;
			dgQuotas.Width = gbTablespace.Width = newWidth / 2 - 24;
			gbTablespace.Left = dgQuotas.Left + dgQuotas.Width + 8;
			cbQuota.Width = edValue.Width = cbUnit.Width = gbTablespace.Width - cbQuota.Left - 8;
			// A page of 144 pixels or less makes the grid as tall as the group box.
			dgQuotas.Height = (Height > 144) ? Height-16 : gbTablespace.Height;
		}
		base.OnResize(e); 
	}

	#region Designer code
	/// <summary> 
	/// Required method for Designer support - do not modify 
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
        this.dgQuotas = new DevExpress.XtraGrid.GridControl();
        this.dgQuotasView = new DevExpress.XtraGrid.Views.Grid.GridView();
        this.quotas = new System.Data.DataTable();
        this.TablespaceName = new System.Data.DataColumn();
        this.Privilege = new System.Data.DataColumn();
        this.gbTablespace = new System.Windows.Forms.GroupBox();
        this.lbQuota = new System.Windows.Forms.Label();
        this.lbUnit = new System.Windows.Forms.Label();
        this.lbQuotaValue = new System.Windows.Forms.Label();
        this.cbQuota = new System.Windows.Forms.ComboBox();
        this.edValue = new System.Windows.Forms.TextBox();
        this.cbUnit = new System.Windows.Forms.ComboBox();
        this.gbTablespace.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.dgQuotas)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.dgQuotasView)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.quotas)).BeginInit();
        this.SuspendLayout();
        // 
        // dgQuotas
        // 
        // 
        // dgQuotas.EmbeddedNavigator
        // 
        this.dgQuotas.EmbeddedNavigator.Name = "";
        this.dgQuotas.Location = new System.Drawing.Point(8, 8);
        this.dgQuotas.Size = new System.Drawing.Size(334, 384);
        this.dgQuotas.MainView = this.dgQuotasView;
        this.dgQuotas.Name = "dgQuotas";
        this.dgQuotas.TabIndex = 4;
        this.dgQuotas.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
        this.dgQuotasView});
        this.dgQuotas.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
        this.dgQuotas.LookAndFeel.UseDefaultLookAndFeel = false;
        // 
        // dgQuotasView
        // 
        this.dgQuotasView.GridControl = this.dgQuotas;
        this.dgQuotasView.Name = "dgQuotasView";
        this.dgQuotasView.OptionsView.ShowGroupPanel = false;
        this.dgQuotasView.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.dgQuotasView_FocusedRowChanged);
        this.dgQuotasView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
        // 
        // quotas
        // 
        this.quotas.Columns.AddRange(new System.Data.DataColumn[] {
        this.TablespaceName,
        this.Privilege});
        this.quotas.TableName = "Quotas";
        // 
        // TablespaceName
        // 
        this.TablespaceName.DataType = typeof(string);
        this.TablespaceName.DefaultValue = string.Empty;
        // 
        // Privilege
        // 
        this.Privilege.DataType = typeof(object);
        this.Privilege.DefaultValue = null;
        // 
        // gbTablespace
        // 
        this.gbTablespace.Controls.Add(this.lbQuota);
        this.gbTablespace.Controls.Add(this.lbUnit);
        this.gbTablespace.Controls.Add(this.lbQuotaValue);
        this.gbTablespace.Controls.Add(this.cbQuota);
        this.gbTablespace.Controls.Add(this.edValue);
        this.gbTablespace.Controls.Add(this.cbUnit);
        this.gbTablespace.Location = new System.Drawing.Point(350, 8);
        this.gbTablespace.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.gbTablespace.Name = "gbTablespace";
        this.gbTablespace.Size = new System.Drawing.Size(248, 128);
        this.gbTablespace.TabIndex = 6;
        this.gbTablespace.TabStop = false;
        // 
        // lbQuota
        // 
        this.lbQuota.AutoSize = true;
        this.lbQuota.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.lbQuota.Location = new System.Drawing.Point(16, 28);
        this.lbQuota.Name = "lbQuota";
        this.lbQuota.Size = new System.Drawing.Size(38, 16);
        this.lbQuota.TabIndex = 0;
        // 
        // lbUnit
        // 
        this.lbUnit.AutoSize = true;
        this.lbUnit.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.lbUnit.Location = new System.Drawing.Point(16, 92);
        this.lbUnit.Name = "lbUnit";
        this.lbUnit.Size = new System.Drawing.Size(28, 16);
        this.lbUnit.TabIndex = 4;
        // 
        // lbQuotaValue
        // 
        this.lbQuotaValue.AutoSize = true;
        this.lbQuotaValue.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.lbQuotaValue.Location = new System.Drawing.Point(16, 60);
        this.lbQuotaValue.Name = "lbQuotaValue";
        this.lbQuotaValue.Size = new System.Drawing.Size(36, 16);
        this.lbQuotaValue.TabIndex = 2;
        // 
        // cbQuota
        // 
        this.cbQuota.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cbQuota.Location = new System.Drawing.Point(96, 24);
        this.cbQuota.Name = "cbQuota";
        this.cbQuota.Size = new System.Drawing.Size(136, 21);
        this.cbQuota.TabIndex = 1;
        this.cbQuota.SelectedIndexChanged += new System.EventHandler(this.OnQuotaChanged);
        // 
        // edValue
        // 
        this.edValue.Location = new System.Drawing.Point(96, 56);
        this.edValue.Name = "edValue";
        this.edValue.Size = new System.Drawing.Size(136, 20);
        this.edValue.TabIndex = 3;
        this.edValue.Text = "";
        this.edValue.TextChanged += new System.EventHandler(this.edValue_TextChanged);
        // 
        // cbUnit
        // 
        this.cbUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cbUnit.Location = new System.Drawing.Point(96, 88);
        this.cbUnit.Name = "cbUnit";
        this.cbUnit.Size = new System.Drawing.Size(136, 21);
        this.cbUnit.TabIndex = 5;
        this.cbUnit.SelectedIndexChanged += new System.EventHandler(this.OnUnitChanged);
        // 
        // OracleUserQuotaEditor
        // 
        this.AutoScroll = true;
        this.Controls.Add(this.dgQuotas);
        this.Controls.Add(this.gbTablespace);
        this.Name = "OracleUserQuotaEditor";
        this.Size = new System.Drawing.Size(600, 400);
        this.Visible = true;
        this.gbTablespace.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.dgQuotas)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.dgQuotasView)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.quotas)).EndInit();
        this.ResumeLayout(false);

	}
	#endregion

	// quota formatter class
	public class QuotaFormatter: IFormatProvider, ICustomFormatter
	{
		public object GetFormat(Type fFormat)
		{				
			// Supplies itself only when asked for ICustomFormatter, which is how Format gets
			// called.
			return (fFormat == typeof(ICustomFormatter)) ? this : null; 
		}
		
		public string Format(string fFormat, object arg, IFormatProvider provider)
		{
			// Any cell value that is not a TablespaceQuota shows as empty.
			TablespaceQuota quota = arg as TablespaceQuota;
			if (quota == null) return String.Empty;
			
			QuotaValue quotaValue; 
			QuotaUnits quotaUnits;
			decimal quotaNum; 
			OracleUser.QuotaToParameters(quota.Quota, out quotaUnits, out quotaValue, out quotaNum);
			if (quotaValue == QuotaValue.Unlimited)
				return EditorMessages.UnlimitedQuota; 
			else if (quotaValue == QuotaValue.Unrestricted)
				return EditorMessages.UnrestrictedQuota; 
			else 
			{
				string units = String.Empty; 
				// Only Kbytes and Mbytes get a unit suffix; any other unit shows the bare number.
				if (quotaUnits == QuotaUnits.Kbytes)
					units = " " + GlossaryRes.UnitsKBytes; 
				else if (quotaUnits == QuotaUnits.Mbytes)
					units = " " + GlossaryRes.UnitsMBytes; 
				return quotaNum.ToString() + units; 
			}
		}			
	}
}
