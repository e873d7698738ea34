/*
 * Edits a user's per-tablespace quotas. The grid lists every tablespace from the security object,
 * each row holding a TablespaceQuota. The group box edits the focused row through a kind list
 * (none, unlimited, value), a number box and a unit list. Setting SelectedTablespaceQuota loads
 * the controls with loading set, so the change handlers stay quiet. User edits then write the
 * selected quota's Quota, refresh the grid and set WasChanged, whose setter adds that quota to the
 * user if the user lacks it.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.DbTools.DbEditors;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Utils;
using JallaRel.XEditors;
using JallaRel.XGrid;
namespace JallaRel.DbTools.Security.Oracle
{
	/// <summary>
	/// Editor page for the tablespace quotas of a user.
	/// </summary>
	internal class OracleUserQuotaEditorPage : SecurityEditorPage
	{
		#region Declarations

		private System.ComponentModel.Container components = null;


		private static string _colNameFieldName		= "Tablespace";
		private static string _colQuotaFieldName	= "Quota";
		
		private DataTable _dtQuotas;
		/// <summary>
		/// The quota being edited, or null when no row is focused.
		/// </summary>
		private TablespaceQuota _selectedQuota;

		private DevExpress.XtraGrid.GridControl _dgQuotas;
		private DevExpress.XtraGrid.Views.Grid.GridView _dgQuotasView;
		private System.Windows.Forms.Label _lbQuota;
		private System.Windows.Forms.ComboBox _cbQuota;
		private System.Windows.Forms.Label _lbQuotaValue;
		private System.Windows.Forms.Label _lbUnit;
		private System.Windows.Forms.TextBox _edValue;
		private System.Windows.Forms.ComboBox _cbUnit;
		private System.Windows.Forms.GroupBox _gbTablespace;
		private System.Data.DataColumn _colName;
		private System.Data.DataColumn _colQuota;

		private StringCollection tablespacesList = null;
		private string gbDefault = string.Empty;
		/// <summary>
		/// Set while the kind handler writes the number box itself, so _edValue_TextChanged skips
		/// that text.
		/// </summary>
		private bool numberChanged = false;
		/// <summary>
		/// Number loaded with the last selected quota; restored when the kind is switched back to a
		/// value.
		/// </summary>
		private decimal _oldValue = 0;
		#endregion

		#region OnInit

		public OracleUserQuotaEditorPage(DbObjectEditor editor) : base(editor)
		{
			InitializeComponent();
			InitLocalizedComponent();
			_colName.ColumnName = _colNameFieldName;
			_colQuota.ColumnName = _colQuotaFieldName;

			// Taken after InitLocalizedComponent, so it is the localized caption that the
			// tablespace name is appended to.
			gbDefault = _gbTablespace.Text;
			SelectedTablespaceQuota	= null;

			// Item order must match the QuotaValue and QuotaUnits values, because SelectedIndex is
			// set by casting them to int.
			_cbQuota.Items.Add(OracleSR.QuotaNone);
			_cbQuota.Items.Add(OracleSR.QuotaUnlimites);
			_cbQuota.Items.Add(OracleSR.QuotaValue);

			_cbUnit.Items.Add(GlossaryRes.UnitsBytes);
			_cbUnit.Items.Add(GlossaryRes.UnitsKBytes);
			_cbUnit.Items.Add(GlossaryRes.UnitsMBytes); 
		}


		public override string Id
		{
			get	
			{
				return "PageTablespaceQuota"; 
			}
		}


		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Properties
	
		/// <summary>
		/// After the base flag is set, a changed quota whose tablespace has no entry in the user's
		/// collection is added. Rows for tablespaces the user had no quota on hold objects local to
		/// this page until then.
		/// </summary>
		protected override bool WasChanged
		{
			set
			{
				base.WasChanged = value;
				// Add quota to security if necessary
				if(wasChanged && (_selectedQuota != null) && (LocalObject != null))
				{
					if(((OracleUser) LocalObject).TablespaceQuotas[_selectedQuota.Tablespace] == null)
						((OracleUser) LocalObject).TablespaceQuotas.Add(_selectedQuota);
				}
			}
		}

		private TablespaceQuota SelectedTablespaceQuota
		{
			get
			{
				return _selectedQuota;
			}
			// A null value leaves the controls untouched; UpdateView then disables them.
			set
			{
				_selectedQuota = value;
				if(_selectedQuota != null)
				{
					loading = true;
					QuotaValue quotaValue;
					QuotaUnits quotaUnits;
					decimal quotaNumber;
					OracleUser.QuotaToParameters(_selectedQuota.Quota, out quotaUnits, out quotaValue, out quotaNumber);

					string gbDescr = gbDefault + " " + _selectedQuota.Tablespace;

					if(_gbTablespace.Text != gbDescr)
						_gbTablespace.Text = gbDescr;

					_cbQuota.SelectedIndex = (int) quotaValue;
					_cbUnit.SelectedIndex = (int) quotaUnits;
					_oldValue = quotaNumber;
					// Unlimited shows an empty box; other kinds show the number split out by
					// QuotaToParameters.
					_edValue.Text = (quotaValue == QuotaValue.Unlimited) ? (string.Empty) : (quotaNumber.ToString());
					loading = false;
				}
				UpdateView();
			}
		}

		#endregion

		#region Editor Page Support Methods

		/// <summary>
		/// LocalObject is still null on the first call, so the grid is bound only once.
		/// </summary>
		public override void LoadToControls(DbObject localObject)
		{
			if(LocalObject == null)
				InitGrid();
			base.LoadToControls(localObject);
			tablespacesList = ((OracleSecurity) Hierarchy.GetProperty(ConfigRes.SecurityObject)).AllTablespaces;

			// Rows are built only before initialization, one per tablespace, each with a zero
			// quota.
			if(!Initialized)
			{
				_dtQuotas.Clear();
				for(int i=0; i < tablespacesList.Count; i ++)
				{
					DataRow row = _dtQuotas.NewRow();
					row.ItemArray = OnQuotasInitRow(new TablespaceQuota(tablespacesList[i], 0));
					_dtQuotas.Rows.Add(row);
				}
			}
			
			// Each row gets the user's own quota object when one exists, so later edits change the
			// user directly; otherwise the row's quota is reset to 0 (no quota).
			for(int i=0; i < _dtQuotas.Rows.Count; i ++)
			{
				TablespaceQuota quota = (TablespaceQuota) _dtQuotas.Rows[i][_colQuotaFieldName];
				TablespaceQuota remoteQuota = ((OracleUser) localObject).TablespaceQuotas[quota.Tablespace];
				if(remoteQuota != null)
					_dtQuotas.Rows[i][_colQuotaFieldName] = remoteQuota;
				else 
				{
					quota.Quota = 0;
					_dtQuotas.Rows[i][_colQuotaFieldName] = quota;
				}
			}
			_dtQuotas.AcceptChanges();
			_dgQuotas.RefreshDataSource();
			UpdateSelectedQuota();
			// The public user's quotas are shown read-only; UpdateView is skipped then, since it
			// would re-enable the lists.
			bool enable = !((OracleUser) localObject).IsPublic;
			_dgQuotas.Enabled = _lbQuota.Enabled = _cbQuota.Enabled = _lbQuotaValue.Enabled =
				_lbUnit.Enabled = _edValue.Enabled = _cbUnit.Enabled = _gbTablespace.Enabled = enable;
			if(enable)
				UpdateView();
		}

		/// <summary>
		/// The grid is display-only. The Quota cell holds an object, so QuotaFormatter turns it
		/// into text.
		/// </summary>
		private void InitGrid()
		{
			_dgQuotas.DataSource = _dtQuotas;
			_dgQuotasView.OptionsBehavior.Editable = false;
			_dgQuotasView.PopulateColumns(_dtQuotas); 

			for(int i = 0; i < _dgQuotasView.Columns.Count; i++)
			{
				_dgQuotasView.Columns[i].OptionsColumn.AllowFocus = false;
				_dgQuotasView.Columns[i].OptionsColumn.AllowMove = false;
				_dgQuotasView.Columns[i].OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
				_dgQuotasView.Columns[i].OptionsFilter.AllowFilter = false;
				_dgQuotasView.Columns[i].OptionsColumn.AllowEdit = false;                   
			}
			_dgQuotasView.Columns[_colQuotaFieldName].DisplayFormat.Format = new QuotaFormatter();
		}

		private object[] OnQuotasInitRow(TablespaceQuota quota)
		{
			return new object[] {quota.Tablespace, quota};
		}

		#endregion
	
		#region Editor Page Methods

		/// <summary>
		/// Parses the box into bytes, also storing the raw number in the selected quota. Negatives
		/// become 0. Bytes round up to 8192: 10000 gives 16384. Kilobytes round up to multiples of
		/// 8: 10 gives 16384. Megabytes multiply: 2 gives 2097152. Unparsable text, including an
		/// empty box, is reported and yields 0.
		/// </summary>
		private decimal QuotaGetNumber()
		{
			decimal result = 0;
			try
			{
				result = SelectedTablespaceQuota.Quota = Convert.ToDecimal(_edValue.Text);
				if(result <= 0)
					result = 0;
				if(result != 0)
				{
					switch(_cbUnit.SelectedIndex)
					{
						case 0: //bytes
							return (decimal) Math.Ceiling(Convert.ToDouble(result)/8192) * 8192;
						case 1: //KBytes
							return (decimal) Math.Ceiling(Convert.ToDouble(result)/8) * 8192;
						case 2: //MBytes
							return result * 1024 * 1024;
						default:
							return result;
					}
				}
			}
			catch
			{
				ServiceManager.HandleException(this, new DbToolsException(ErrorsRes.InvalidValue));
				return 0;
			}
			return 0;
		}

		/// <summary>
		/// The number and unit are editable only for a selected quota whose kind is value.
		/// </summary>
		private void UpdateView()
		{
			bool quotaSelected = (_selectedQuota != null);
			_cbQuota.Enabled = quotaSelected;
			_edValue.Enabled = quotaSelected && (_cbQuota.SelectedIndex == (int) QuotaValue.Quota);
			_cbUnit.Enabled = quotaSelected && (_cbQuota.SelectedIndex == (int) QuotaValue.Quota);
			if(!quotaSelected && (_gbTablespace.Text != gbDefault))
				_gbTablespace.Text = gbDefault;
		}

		#endregion

		#region GUI Handlers

		private void UpdateSelectedQuota()
		{
			DataRow row = _dgQuotasView.GetDataRow(_dgQuotasView.FocusedRowHandle);
			SelectedTablespaceQuota = (row == null) ? (null) : (row[_colQuotaFieldName] as TablespaceQuota);
		}

		#endregion

		#region Overridable GUI Handlers

		/// <summary>
		/// The width is at least 400. At 600 the grid and group box are 276 wide each, the box's
		/// left edge is 292 and the inputs are 172 wide.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			if(Parent != null)
			{
				int width = Width > 400 ? Width : 400;

				_dgQuotas.Width = _gbTablespace.Width = (width/2)-24;
				_gbTablespace.Left = _dgQuotas.Left + _dgQuotas.Width + 8;
				_cbQuota.Width = _edValue.Width = _cbUnit.Width = _gbTablespace.Width - _cbQuota.Left - 8;
				// Above 144 pixels of height the grid fills it less 16; otherwise it matches the
				// group box.
				_dgQuotas.Height = Height > 144 ? Height - 16: _gbTablespace.Height;  
			}
			base.OnResize (e);
		}

		#endregion

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this._dgQuotas = new DevExpress.XtraGrid.GridControl();
			this._dgQuotasView = new DevExpress.XtraGrid.Views.Grid.GridView();
			this._dtQuotas = new System.Data.DataTable();
			this._colName = new System.Data.DataColumn();
			this._colQuota = new System.Data.DataColumn();
			this._gbTablespace = new System.Windows.Forms.GroupBox();
			this._lbQuota = new System.Windows.Forms.Label();
			this._lbUnit = new System.Windows.Forms.Label();
			this._lbQuotaValue = new System.Windows.Forms.Label();
			this._cbQuota = new System.Windows.Forms.ComboBox();
			this._edValue = new System.Windows.Forms.TextBox();
			this._cbUnit = new System.Windows.Forms.ComboBox();
			this._gbTablespace.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._dgQuotas)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._dgQuotasView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._dtQuotas)).BeginInit();
			this.SuspendLayout();
			// 
			// _dgQuotas
			// 
			this._dgQuotas.EmbeddedNavigator.Name = "";
			this._dgQuotas.Location = new System.Drawing.Point(8, 8);
			this._dgQuotas.MainView = this._dgQuotasView;
			this._dgQuotas.Name = "dgQuotas";
			this._dgQuotas.Size = new System.Drawing.Size(334, 384);
			this._dgQuotas.TabIndex = 4;
			this._dgQuotas.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
																																														 this._dgQuotasView});
			this._dgQuotas.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this._dgQuotas.LookAndFeel.UseDefaultLookAndFeel = false;
			// 
			// _dgQuotasView
			// 
			this._dgQuotasView.GridControl = this._dgQuotas;
			this._dgQuotasView.Name = "dgQuotasView";
			this._dgQuotasView.OptionsView.ShowGroupPanel = false;
			this._dgQuotasView.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this._dgQuotasView_FocusedRowChanged);
			this._dgQuotasView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
			// 
			// _dtQuotas
			// 
			this._dtQuotas.Columns.AddRange(new System.Data.DataColumn[] {
																																			 this._colName,
																																			 this._colQuota});
			this._dtQuotas.TableName = "Quotas";
			// 
			// _colName
			// 
			this._colName.DataType = typeof(string);
			this._colName.DefaultValue = string.Empty;
			// 
			// _colQuota
			// 
			this._colQuota.DataType = typeof(object);
			this._colQuota.DefaultValue = null;
			// 
			// _gbTablespace
			// 
			this._gbTablespace.Controls.Add(this._lbQuota);
			this._gbTablespace.Controls.Add(this._lbUnit);
			this._gbTablespace.Controls.Add(this._lbQuotaValue);
			this._gbTablespace.Controls.Add(this._cbQuota);
			this._gbTablespace.Controls.Add(this._edValue);
			this._gbTablespace.Controls.Add(this._cbUnit);
			this._gbTablespace.Location = new System.Drawing.Point(350, 8);
			this._gbTablespace.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._gbTablespace.Name = "gbTablespace";
			this._gbTablespace.Size = new System.Drawing.Size(248, 128);
			this._gbTablespace.TabIndex = 6;
			this._gbTablespace.TabStop = false;
			// 
			// _lbQuota
			// 
			this._lbQuota.AutoSize = true;
			this._lbQuota.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._lbQuota.Location = new System.Drawing.Point(16, 28);
			this._lbQuota.Name = "lbQuota";
			this._lbQuota.Size = new System.Drawing.Size(38, 16);
			this._lbQuota.TabIndex = 0;
			// 
			// _lbUnit
			// 
			this._lbUnit.AutoSize = true;
			this._lbUnit.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._lbUnit.Location = new System.Drawing.Point(16, 92);
			this._lbUnit.Name = "lbUnit";
			this._lbUnit.Size = new System.Drawing.Size(28, 16);
			this._lbUnit.TabIndex = 4;
			// 
			// _lbQuotaValue
			// 
			this._lbQuotaValue.AutoSize = true;
			this._lbQuotaValue.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._lbQuotaValue.Location = new System.Drawing.Point(16, 60);
			this._lbQuotaValue.Name = "lbQuotaValue";
			this._lbQuotaValue.Size = new System.Drawing.Size(36, 16);
			this._lbQuotaValue.TabIndex = 2;
			// 
			// _cbQuota
			// 
			this._cbQuota.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cbQuota.Location = new System.Drawing.Point(96, 24);
			this._cbQuota.Name = "cbQuota";
			this._cbQuota.Size = new System.Drawing.Size(136, 21);
			this._cbQuota.TabIndex = 1;
			this._cbQuota.SelectedIndexChanged += new System.EventHandler(this._cbQuota_SelectedIndexChanged);
			// 
			// _edValue
			// 
			this._edValue.Location = new System.Drawing.Point(96, 56);
			this._edValue.Name = "edValue";
			this._edValue.Size = new System.Drawing.Size(136, 20);
			this._edValue.TabIndex = 3;
			this._edValue.Text = "";
			this._edValue.TextChanged += new System.EventHandler(this._edValue_TextChanged);
			// 
			// _cbUnit
			// 
			this._cbUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cbUnit.Location = new System.Drawing.Point(96, 88);
			this._cbUnit.Name = "cbUnit";
			this._cbUnit.Size = new System.Drawing.Size(136, 21);
			this._cbUnit.TabIndex = 5;
			this._cbUnit.SelectedIndexChanged += new System.EventHandler(this._cbUnit_SelectedIndexChanged);
			// 
			// OracleUserQuotaEditorPage
			// 
			this.AutoScroll = true;
			this.Controls.Add(this._dgQuotas);
			this.Controls.Add(this._gbTablespace);
			this.Name = "OracleUserQuotaEditor";
			this.Size = new System.Drawing.Size(600, 400);
			this.Visible = true;
			this._gbTablespace.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._dgQuotas)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._dgQuotasView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._dtQuotas)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region Localized Support Methods

		private void InitLocalizedComponent()
		{
			_colName.Caption = OracleObjectEditorsRes.OracleUserQuotaEditorPage_colNameCaption;
			_colQuota.Caption = OracleObjectEditorsRes.OracleUserQuotaEditorPage_colQuotaCaption;
			_gbTablespace.Text = OracleObjectEditorsRes.OracleUserQuotaEditorPage_gbTablespaceText;
			_lbQuota.Text = OracleObjectEditorsRes.OracleUserQuotaEditorPage_lbQuotaText;
			_lbUnit.Text = OracleObjectEditorsRes.OracleUserQuotaEditorPage_lbUnitText;
			_lbQuotaValue.Text = OracleObjectEditorsRes.OracleUserQuotaEditorPage_lbQuotaValueText;
		}

		#endregion
	
		#region Control Event Handlers

		private void _dgQuotasView_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
		{
			UpdateSelectedQuota();
		}

		/// <summary>
		/// Kind indexes map to stored quotas: 0 is none (0), 1 is unlimited (-1), 2 converts the
		/// restored number.
		/// </summary>
		private void _cbQuota_SelectedIndexChanged(object sender, EventArgs e)
		{
			if(!loading && (_selectedQuota != null))
			{
				numberChanged = true;
				switch(_cbQuota.SelectedIndex)
				{
					case 0: // no quota
						_edValue.Text = "0";
						_selectedQuota.Quota = 0;
						break;
					case 1: // Unlimited quota
						_edValue.Text = string.Empty;
						_selectedQuota.Quota = -1;
						break;
					case 2: // Defined quota
						// restore old value
						if(_oldValue < 0)
							_oldValue = 0;
						_edValue.Text = _oldValue.ToString();
						_selectedQuota.Quota = QuotaGetNumber();
						break;
				}
				// AcceptChanges keeps the table free of pending edits; RefreshDataSource redraws
				// the changed quota text.
				_dtQuotas.AcceptChanges();
				_dgQuotas.RefreshDataSource();
				WasChanged = true;
				numberChanged = false;
			}
			UpdateView();
		}

		/// <summary>
		/// Changing the unit reinterprets the number already typed, e.g. 2 becomes 2097152 bytes
		/// under megabytes.
		/// </summary>
		private void _cbUnit_SelectedIndexChanged(object sender, EventArgs e)
		{
			if(!loading && (_selectedQuota != null))
			{
				_selectedQuota.Quota = QuotaGetNumber();
				_dtQuotas.AcceptChanges();
				_dgQuotas.RefreshDataSource();
				WasChanged = true;
			}
		}

		private void _edValue_TextChanged(object sender, EventArgs e)
		{
			if(!numberChanged && !loading && (_selectedQuota != null))
			{
				_selectedQuota.Quota = QuotaGetNumber();
				_dtQuotas.AcceptChanges();
				_dgQuotas.RefreshDataSource();
				WasChanged = true;
			}
		}

		#endregion
		#region Support Structures
		/// <summary>
		/// Turns a TablespaceQuota cell into text: the localized unlimited or none text, or the
		/// number with a KB or MB suffix. Byte amounts get no suffix, and non-quota values give an
		/// empty string.
		/// </summary>
		public class QuotaFormatter : IFormatProvider, ICustomFormatter
		{
			public object GetFormat(System.Type fFormat)
			{
				if(fFormat == typeof(ICustomFormatter))
					return this;
				return null;
			}

			public string Format(string fFormat, object arg, IFormatProvider provider)
			{
				TablespaceQuota fTablespaceQuota = arg  as TablespaceQuota;
				if(fTablespaceQuota == null)
					return string.Empty;
				else 
				{
					QuotaValue quotaValue;
					QuotaUnits quotaUnits;
					decimal quotaNumber;
					OracleUser.QuotaToParameters(fTablespaceQuota.Quota, out quotaUnits, out quotaValue, out quotaNumber);
					if(quotaValue == QuotaValue.Unlimited)
						return OracleSR.QuotaUnlimites;
					if(quotaValue == QuotaValue.NoQuota)
						return OracleSR.QuotaNone;

					
					string unitsText = string.Empty;
					if(quotaUnits == QuotaUnits.KBytes)
						unitsText = " " + GlossaryRes.UnitsKBytes;
					else if(quotaUnits == QuotaUnits.MBytes)
						unitsText = " " + GlossaryRes.UnitsMBytes;

					return quotaNumber.ToString() + unitsText;
				}
			}
		}
		#endregion
	}
}
