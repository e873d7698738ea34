/*
 * A WinForms control that shows and edits an Oracle storage-options object: tablespace, extents,
 * percent settings, transaction counts, free lists and buffer pool. Assigning StorageOptions calls
 * LoadToControls, which fills the tablespace list from a query on the options' connection and
 * copies every value into the editors while _isLoading suppresses write-back. Event handlers then
 * write each edited value back into the same options object and, when the editor is a
 * DbObjectEditor, call its OnDbObjectChanged. ObjectEditor has to be assigned before
 * StorageOptions, because loading reads it to decide whether the object is new and therefore which
 * fields stay editable. OnResize recomputes widths with preferedWidth as the floor.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.Data.Oracle;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbObjects;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors;
using System.Data;
using System.Drawing;
using DevExpress.XtraEditors.Repository;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	/// <summary>
	/// Control that contains storage options of an Oracle object.
	/// </summary>
	internal class OracleStorageOptionsControl : ScalableControl
	{
		private System.Windows.Forms.Label lbTablespace;
		private System.Windows.Forms.ComboBox cbTablespace;
		private System.Windows.Forms.Label lbBufferPool;
		private System.Windows.Forms.Label lbFreeListGroups;
		private DevExpress.XtraEditors.TextEdit edFreeLists;
		private DevExpress.XtraEditors.TextEdit edFreeListGroups;
		private System.Windows.Forms.Label lbFreeLists;
		private System.Windows.Forms.GroupBox gbExtents;
		private DevExpress.XtraEditors.TextEdit edMinExtents;
		private System.Windows.Forms.Label lbMinExtents;
		private System.Windows.Forms.ComboBox cbNextExtentUnit;
		private System.Windows.Forms.Label lbMaxExtents;
		private DevExpress.XtraEditors.TextEdit edMaxExtents;
		private DevExpress.XtraEditors.TextEdit edInitalExtent;
		private DevExpress.XtraEditors.TextEdit edNextExtent;
		private System.Windows.Forms.Label lbNextExtent;
		private System.Windows.Forms.ComboBox cbInitalExtentUnit;
		private System.Windows.Forms.Label lbInitialExtent;
		private System.Windows.Forms.Label lbPctIncrease;
		private DevExpress.XtraEditors.SpinEdit udPctIncrease;
		private System.Windows.Forms.Label lbPctUsed;
		private DevExpress.XtraEditors.SpinEdit udPctUsed;
		private System.Windows.Forms.Label lbPctFree;
		private DevExpress.XtraEditors.SpinEdit udPctFree;
		private System.Windows.Forms.ComboBox cbBufferPool;
		private System.Windows.Forms.GroupBox gbTransactions;
		private DevExpress.XtraEditors.TextEdit edMaxTrans;
		private System.Windows.Forms.Label lbMaxTrans;
		private DevExpress.XtraEditors.TextEdit edIniTrans;
		private System.Windows.Forms.Label lbIniTrans;
		private System.Windows.Forms.RadioButton rbValue;
		private System.Windows.Forms.RadioButton rbUnlimited;
		/// <summary>
		/// Set to true for the whole of LoadToControls, so the change events raised by programmatic
		/// assignments neither write values back nor mark the document as changed.
		/// </summary>
		private bool _isLoading=false;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Edited in place: every handler mutates this instance directly rather than a copy.
		/// </summary>
		private OracleStorageOptions _storageOptions=null;
		/// <summary>
		/// Either a DbObjectEditor or a DbObjectEditorForm; only a DbObjectEditor receives
		/// OnDbObjectChanged notifications.
		/// </summary>
		private object _objectEditor=null;
		/// <summary>
		/// Minimum width used by OnResize; with large fonts it becomes Convert.ToInt32(430*1.29) =
		/// 555.
		/// </summary>
		private int preferedWidth=430;
		/// <summary>
		/// True when the newly assigned options share ConnectionSupport with the previous ones,
		/// which lets LoadToControls keep the already loaded tablespace list.
		/// </summary>
		private bool _newConnectionSupport=false;
		public OracleStorageOptionsControl()
		{
			this.InitializeComponent();
			CreateMyComponent();
			// Index 0 is bytes, 1 is K, 2 is M; both the switches in LoadToControls and
			// cbExtentUnit_SelectedIndexChanged depend on this order.
			cbInitalExtentUnit.Items.AddRange(new object[] {GlossaryRes.UnitsBytes,
															GlossaryRes.UnitsKBytes,
															GlossaryRes.UnitsMBytes});
			cbNextExtentUnit.Items.AddRange(new object[] {GlossaryRes.UnitsBytes,
															 GlossaryRes.UnitsKBytes,
															 GlossaryRes.UnitsMBytes});
			// The label's width comes from the localized caption set in CreateMyComponent, so that
			// call must come first; the combo starts 10 px past the label.
			if(this.lbTablespace!=null)
				cbTablespace.Left=this.lbTablespace.Left+this.lbTablespace.Width+10;
			if(WinUtils.SystemHasLargeFonts)
				preferedWidth=Convert.ToInt32(preferedWidth*1.29f);
			if(!ServiceManager.DesignMode)
				JallaRel.DbTools.WinUtils.SetDevExpressControlsStyle(this,ServiceManager.Windows.Style);
		}
	  /// <summary> 
	  /// Clean up any resources being used.
	  /// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing) 
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		/// <summary>
		/// db Object editor
		/// </summary>
		[Browsable(false)]
		public object ObjectEditor
		{
			get
			{
				return _objectEditor;
			}
			set
			{
				_objectEditor=value;
				// Only rescales fonts; it does not reload the controls, so a later StorageOptions
				// assignment is what picks up the new editor.
				this.PerformFontScaling();
			}
		}
		/// <summary>
		/// Oracle Storage Options object
		/// </summary>
		[Browsable(false)]
		public OracleStorageOptions StorageOptions
		{
			get
			{
				return _storageOptions;
			}
			set
			{
				// Compared before the field is overwritten; on the first assignment the old value
				// is null, so the result is false and the tablespace list gets queried.
				_newConnectionSupport=_storageOptions!=null && _storageOptions.ConnectionSupport==value.ConnectionSupport;
				_storageOptions=value;
				LoadToControls();
			}
		}
		
		/// <summary>
		/// Load data from the storage options object to the controls
		/// </summary>
		public void LoadToControls()
		{
			if(_storageOptions==null)
				return;
			_isLoading=true;
			IDataReader reader;
			// Re-queries the tablespace list only on first load or after a connection change.
			if(!_newConnectionSupport)
			{
				this.cbTablespace.Items.Clear();
				reader=null;
				try
				{
					// The first column of each row is taken as a tablespace name; the finally
					// block closes the reader even if reading throws.
					reader=QueryHelper.ExecuteReader(_storageOptions.ConnectionSupport,OracleMetaDataSql.TableSpacesUser);
					if(reader!=null)
					{
						while(reader.Read()) 
						{
							cbTablespace.Items.Add(reader.GetString(0)); 
						}
					}
				} 
				finally 
				{
					if(reader != null && !reader.IsClosed) 
						reader.Close();
				}
			}
			// Inserting a missing current tablespace at the top guarantees that the IndexOf lookup
			// further down finds it.
			if(!cbTablespace.Items.Contains(_storageOptions.TablespaceName))
				cbTablespace.Items.Insert(0,this._storageOptions.TablespaceName);
			bool isNew=false;
			// New-object state comes from the document for a DbObjectEditor, or from IsNotCreated
			// for a DbObjectEditorForm; any other editor, including null, counts as not new.
			if(_objectEditor is DbObjectEditor)
			{
				isNew=((DbObjectEditor)_objectEditor).Document.IsNew;
			} 
			else if(_objectEditor is DbObjectEditorForm)
			{
				isNew=((DbObjectEditorForm)_objectEditor).DbObject.IsNotCreated;
			}
			DbObject ownerObject=GetOwnerObject();
			this.gbExtents.Enabled=true;
			this.gbTransactions.Enabled=true;
			this.edInitalExtent.Text=_storageOptions.InitialExtent.ToString();
			// "K" selects index 1 and "M" index 2; any other code, including an empty one, falls
			// back to bytes.
			switch(this._storageOptions.InitialExtentUnit)
			{
				case "K":
					this.cbInitalExtentUnit.SelectedIndex=1;
					break;
				case "M":
					this.cbInitalExtentUnit.SelectedIndex=2;
					break;
				default:
					this.cbInitalExtentUnit.SelectedIndex=0;
					break;
			}
			this.edNextExtent.Text=_storageOptions.NextExtent.ToString();
			switch(this._storageOptions.NextExtentUnit)
			{
				case "K":
					this.cbNextExtentUnit.SelectedIndex=1;
					break;
				case "M":
					this.cbNextExtentUnit.SelectedIndex=2;
					break;
				default:
					this.cbNextExtentUnit.SelectedIndex=0;
					break;
			}
			
			this.edMinExtents.Text=_storageOptions.MinExtents.ToString();
			// Values of 2147483645 or more count as unlimited; choosing Unlimited stores
			// 2147483647, so such a value reloads as Unlimited. These assignments raise the radio
			// handler, but because _isLoading is set, nothing is written back.
			this.rbUnlimited.Checked=(_storageOptions.MaxExtents>=2147483645);
			this.rbValue.Checked=!this.rbUnlimited.Checked;
			this.edMaxExtents.Text=this._storageOptions.MaxExtents.ToString();
			this.edMaxExtents.Text=this._storageOptions.MaxExtents.ToString();
			this.udPctIncrease.Value=_storageOptions.PctIncrease;
			this.udPctFree.Value=_storageOptions.PctFree;
			this.udPctUsed.Value=_storageOptions.PctUsed;
			this.edIniTrans.Text=_storageOptions.IniTrans.ToString();
			this.edMaxTrans.Text=this._storageOptions.MaxTrans.ToString();
			this.cbTablespace.SelectedIndex=this.cbTablespace.Items.IndexOf(_storageOptions.TablespaceName);
			this.edFreeLists.Text=_storageOptions.FreeLists.ToString();
			this.edFreeListGroups.Text=_storageOptions.FreeListGroups.ToString();
			// When the server version number is below 80000, the buffer pool combo is disabled and
			// blanked. Otherwise, setting Text on this drop-down list selects the matching
			// KEEP/RECYCLE/DEFAULT item.
			if(_storageOptions.OwnerObject.ConnectionSupport.ServerVersionNumber<80000)
			{
				this.cbBufferPool.Enabled=false;
				this.cbBufferPool.Text="";
			}
			else
			{
				this.cbBufferPool.Text=_storageOptions.BufferPool;
			}
			// Runs after all values are set so the enable states reflect the owner type and
			// new-object state.
			UpdateControls(isNew);
			_isLoading=false;
		}
		
		/// <summary>
		/// Update controls
		/// </summary>
		/// <param name="isNew">is new db object</param>
		public void UpdateControls(bool isNew)
		{
			// PctUsed is disabled for external tables and for indexes; for other owner types its
			// Enabled state is left as it was. Initial extent, its unit and free-list groups are
			// editable only on a new object.
			DbObject ownerObject=GetOwnerObject();
			if(ownerObject is OracleTable)
				this.udPctUsed.Enabled=(((OracleTable)_storageOptions.OwnerObject).TableMode!=TableMode.External);
			else if(ownerObject is OracleIndex)
				this.udPctUsed.Enabled=false;
			this.edInitalExtent.Enabled=isNew;
			this.cbInitalExtentUnit.Enabled=isNew;
			this.edFreeListGroups.Enabled=isNew;
			// The tablespace stays editable on a new object; on an existing one it is editable for
			// a table or materialized view log that is not a cluster. For example, an existing
			// index gets false.
			this.cbTablespace.Enabled= isNew || (!(ownerObject is OracleCluster) && (ownerObject is OracleTable || ownerObject is OracleMaterializedViewLog));
			this.edFreeLists.Enabled=true;
		}		public Control CheckStartFocus(Control startFocus)
		{
			// When focus would start on either radio button, it is redirected to whichever one is
			// checked.
			if(startFocus==rbUnlimited || startFocus==rbValue)
			{
				if(rbUnlimited.Checked)
				{
					startFocus=rbUnlimited;
				}
				else
				{
					startFocus=rbValue;
				}
			}
			return startFocus;
		}
		
		/// <summary>
		/// Returns null when the editor is neither supported type, including when none has been
		/// set.
		/// </summary>
		private DbObject GetOwnerObject()
		{
			DbObject ret=null;
			if(_objectEditor is DbObjectEditor)
				ret=((DbObjectEditor)_objectEditor).GetDbObject();
			else if(_objectEditor is DbObjectEditorForm)
			{
				ret=((DbObjectEditorForm)_objectEditor).DbObject;
			}
			return ret;
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			if(Parent==null)
				return;
			// Never narrower than preferedWidth.
			int Width=(this.Width>this.preferedWidth?this.Width:this.preferedWidth);
			if(Width<this.preferedWidth)
			{
				Width=this.preferedWidth;
			}
			// Places the tablespace combo's right edge at 1.62/2.62 (about 62%) of the width. With
			// width 430 and left 96 that is (int)265.87 − 96 = 169, and the following width,
			// 96+169+16 = 281, is raised back to 430.
			this.cbTablespace.Width=(int)(Width/2.62*1.62)-this.cbTablespace.Left;
			Width=this.cbTablespace.Left+this.cbTablespace.Width+16;
			if(Width<this.preferedWidth)
			{
				Width=this.preferedWidth;
			}
			this.gbExtents.Width=Width-16;
			// The transactions box takes the left half; with designer positions, gbExtents is 414
			// wide and gbTransactions 207 − 8 = 199.
			this.gbTransactions.Width=this.gbExtents.Width/2-this.gbTransactions.Left;
			int Left;
			int ControlWidth=this.edFreeLists.Width;
			this.lbFreeLists.Left=this.gbTransactions.Right+12;
			this.lbFreeListGroups.Left=this.lbFreeLists.Left;
			this.lbBufferPool.Left=this.lbFreeLists.Left;
			// The free-list and buffer-pool editors start 110 px after the labels and run to 8 px
			// before the extents box's right edge; for example, 219+110 = 329 and 422 − 329 − 8 =
			// 85.
			Left=lbFreeLists.Left+110;
			ControlWidth=this.gbExtents.Right-Left-8;
			this.edFreeListGroups.Left=Left;
			this.edFreeListGroups.Width=ControlWidth;
			this.edFreeLists.Left=Left;
			this.edFreeLists.Width=ControlWidth;
			this.cbBufferPool.Left=Left;
			this.cbBufferPool.Width=ControlWidth;
			// The extent edit boxes fill the space up to 8 px before their unit combos.
			this.edInitalExtent.Width=cbInitalExtentUnit.Left-this.edInitalExtent.Left-8;
			this.edNextExtent.Width=cbNextExtentUnit.Left-this.edNextExtent.Left-8;
			this.edMinExtents.Width=this.edNextExtent.Width;
			// Below 61 px the edits are pinned to 61, and the unit combos and edMaxExtents shrink
			// and shift right by the shortfall. For example, at 50 px the Factor is 11, giving
			// width 80→69 and left 162→173.
			if(this.edInitalExtent.Width<61)
			{
				int Factor=61-edInitalExtent.Width;
				this.edInitalExtent.Width=this.edNextExtent.Width=this.edMinExtents.Width=61;
				this.cbInitalExtentUnit.Width=this.cbNextExtentUnit.Width=this.edMaxExtents.Width=this.cbInitalExtentUnit.Width-Factor;
				this.cbInitalExtentUnit.Left=this.cbNextExtentUnit.Left=this.edMaxExtents.Left=this.cbInitalExtentUnit.Left+Factor;
			}
		}

		#region Convertions
		/// <summary>
		/// An empty string gives 0. An overflow, such as "9999999999" allowed by the 10-digit mask,
		/// clamps to Int32.MaxValue and writes that back into the box. Other exceptions propagate
		/// to Control_LeaveFocus.
		/// </summary>
		int ConvertToInt(string StrValue,TextEdit EditBox)
		{
			int IntValue=0;
			if(StrValue!=string.Empty)
			{
				try
				{
					IntValue=Convert.ToInt32(StrValue);
				}
				catch(OverflowException)
				{
					IntValue=Int32.MaxValue;
					EditBox.Text=IntValue.ToString();
				}
			}
			return IntValue;
		}

		/// <summary>
		/// Like ConvertToInt, but for 64-bit values: a 19-digit entry above Int64.MaxValue clamps
		/// to 9223372036854775807, which is written back into the box.
		/// </summary>
		long ConvertToLong(string StrValue,TextEdit EditBox)
		{
			long LongValue=0;
			if(StrValue!=string.Empty)
			{
				try
				{
					LongValue=Convert.ToInt64(StrValue);
				}
				catch(OverflowException)
				{
					LongValue=Int64.MaxValue;
					EditBox.Text=LongValue.ToString();
				}
			}
			return LongValue;
		}
		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lbTablespace = new System.Windows.Forms.Label();
			this.cbTablespace = new System.Windows.Forms.ComboBox();
			this.edFreeLists = new DevExpress.XtraEditors.TextEdit();
			this.edFreeListGroups = new DevExpress.XtraEditors.TextEdit();
			this.lbFreeListGroups = new System.Windows.Forms.Label();
			this.lbFreeLists = new System.Windows.Forms.Label();
			this.cbBufferPool = new System.Windows.Forms.ComboBox();
			this.lbBufferPool = new System.Windows.Forms.Label();
			this.gbExtents = new System.Windows.Forms.GroupBox();
			this.rbValue = new System.Windows.Forms.RadioButton();
			this.rbUnlimited = new System.Windows.Forms.RadioButton();
			this.edMaxExtents = new DevExpress.XtraEditors.TextEdit();
			this.edNextExtent = new DevExpress.XtraEditors.TextEdit();
			this.edMinExtents = new DevExpress.XtraEditors.TextEdit();
			this.cbNextExtentUnit = new System.Windows.Forms.ComboBox();
			this.edInitalExtent = new DevExpress.XtraEditors.TextEdit();
			this.cbInitalExtentUnit = new System.Windows.Forms.ComboBox();
			this.udPctIncrease = new DevExpress.XtraEditors.SpinEdit();
			this.udPctUsed = new DevExpress.XtraEditors.SpinEdit();
			this.udPctFree = new DevExpress.XtraEditors.SpinEdit();
			this.lbMinExtents = new System.Windows.Forms.Label();
			this.lbMaxExtents = new System.Windows.Forms.Label();
			this.lbNextExtent = new System.Windows.Forms.Label();
			this.lbInitialExtent = new System.Windows.Forms.Label();
			this.lbPctIncrease = new System.Windows.Forms.Label();
			this.lbPctUsed = new System.Windows.Forms.Label();
			this.lbPctFree = new System.Windows.Forms.Label();
			this.gbTransactions = new System.Windows.Forms.GroupBox();
			this.edMaxTrans = new DevExpress.XtraEditors.TextEdit();
			this.edIniTrans = new DevExpress.XtraEditors.TextEdit();
			this.lbMaxTrans = new System.Windows.Forms.Label();
			this.lbIniTrans = new System.Windows.Forms.Label();
			this.gbExtents.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.udPctIncrease.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.udPctUsed.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.udPctFree.Properties)).BeginInit();
			this.gbTransactions.SuspendLayout();
			this.SuspendLayout();
			// 
			// lbTablespace
			// 
			this.lbTablespace.AutoSize = true;
			this.lbTablespace.Location = new System.Drawing.Point(15, 10);
			this.lbTablespace.Name = "lbTablespace";
			this.lbTablespace.Size = new System.Drawing.Size(64, 16);
			this.lbTablespace.TabIndex = 0;
			// 
			// cbTablespace
			// 
			this.cbTablespace.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left));
			this.cbTablespace.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbTablespace.Location = new System.Drawing.Point(96, 8);
			this.cbTablespace.Name = "cbTablespace";
			this.cbTablespace.Size = new System.Drawing.Size(304, 21);
			this.cbTablespace.TabIndex = 1;
			this.cbTablespace.SelectedIndexChanged += new System.EventHandler(this.cbTablespace_SelectedIndexChanged);
			// 
			// edFreeLists
			// 
			this.edFreeLists.Location = new System.Drawing.Point(340, 186);
			this.edFreeLists.Name = "edFreeLists";
			this.edFreeLists.Size = new System.Drawing.Size(74, 20);
			this.edFreeLists.TabIndex = 5;
			this.edFreeLists.Text = "";
			this.edFreeLists.Properties.Mask.EditMask="\\d{0,19}";
			this.edFreeLists.Properties.Mask.MaskType=MaskType.RegEx;
			this.edFreeLists.Properties.Mask.ShowPlaceHolders=false;
			this.edFreeLists.Validated += new System.EventHandler(this.Control_LeaveFocus);
			this.edFreeLists.TextChanged += new System.EventHandler(this.Control_TextChanged);
			// 
			// edFreeListGroups
			// 
			this.edFreeListGroups.Location = new System.Drawing.Point(340, 214);
			this.edFreeListGroups.Name = "edFreeListGroups";
			this.edFreeListGroups.Size = new System.Drawing.Size(74, 20);
			this.edFreeListGroups.TabIndex = 7;
			this.edFreeListGroups.Text = "";
			this.edFreeListGroups.Properties.Mask.EditMask="\\d{0,19}";
			this.edFreeListGroups.Properties.Mask.MaskType=MaskType.RegEx;
			this.edFreeListGroups.Properties.Mask.ShowPlaceHolders=false;
			this.edFreeListGroups.Validated += new System.EventHandler(this.Control_LeaveFocus);
			this.edFreeListGroups.TextChanged += new System.EventHandler(this.Control_TextChanged);
			// 
			// lbFreeListGroups
			// 
			this.lbFreeListGroups.AutoSize = true;
			this.lbFreeListGroups.Location = new System.Drawing.Point(235, 218);
			this.lbFreeListGroups.Name = "lbFreeListGroups";
			this.lbFreeListGroups.Size = new System.Drawing.Size(98, 16);
			this.lbFreeListGroups.TabIndex = 6;
			// 
			// lbFreeLists
			// 
			this.lbFreeLists.AutoSize = true;
			this.lbFreeLists.Location = new System.Drawing.Point(235, 190);
			this.lbFreeLists.Name = "lbFreeLists";
			this.lbFreeLists.Size = new System.Drawing.Size(58, 16);
			this.lbFreeLists.TabIndex = 4;
			// 
			// cbBufferPool
			// 
			this.cbBufferPool.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbBufferPool.Items.AddRange(new object[] {
															  "KEEP",
															  "RECYCLE",
															  "DEFAULT"});
			this.cbBufferPool.Location = new System.Drawing.Point(340, 242);
			this.cbBufferPool.Name = "cbBufferPool";
			this.cbBufferPool.Size = new System.Drawing.Size(74, 21);
			this.cbBufferPool.TabIndex = 9;
			this.cbBufferPool.SelectedIndexChanged += new System.EventHandler(this.cbBufferPool_SelectedIndexChanged);
			// 
			// lbBufferPool
			// 
			this.lbBufferPool.AutoSize = true;
			this.lbBufferPool.Location = new System.Drawing.Point(235, 246);
			this.lbBufferPool.Name = "lbBufferPool";
			this.lbBufferPool.Size = new System.Drawing.Size(64, 16);
			this.lbBufferPool.TabIndex = 8;
			// 
			// gbExtents
			// 
			this.gbExtents.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left));
			this.gbExtents.Controls.AddRange(new System.Windows.Forms.Control[] {
																				this.edMaxExtents,
																				this.rbValue,
																				this.rbUnlimited,
																				this.edNextExtent,
																				this.edMinExtents,
																				this.cbNextExtentUnit,
																				this.edInitalExtent,
																				this.cbInitalExtentUnit,
																				this.udPctIncrease,
																				this.udPctUsed,
																				this.udPctFree,
																				this.lbMinExtents,
																				this.lbMaxExtents,
																				this.lbNextExtent,
																				this.lbInitialExtent,
																				this.lbPctIncrease,
																				this.lbPctUsed,
																				this.lbPctFree});
			this.gbExtents.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbExtents.Location = new System.Drawing.Point(8, 35);
			this.gbExtents.Name = "gbExtents";
			this.gbExtents.Size = new System.Drawing.Size(406, 144);
			this.gbExtents.TabIndex = 2;
			this.gbExtents.TabStop = false;
			// 
			// rbValue
			// 
			this.rbValue.Checked = true;
			this.rbValue.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbValue.Location = new System.Drawing.Point(80, 115);
			this.rbValue.Name = "rbValue";
			this.rbValue.Size = new System.Drawing.Size(68, 24);
			this.rbValue.TabIndex = 10;
			this.rbValue.TabStop = true;
			this.rbValue.CheckedChanged += new System.EventHandler(this.rbUnlimited_CheckedChanged);
			// 
			// rbUnlimited
			// 
			this.rbUnlimited.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbUnlimited.Location = new System.Drawing.Point(80, 94);
			this.rbUnlimited.Name = "rbUnlimited";
			this.rbUnlimited.Size = new System.Drawing.Size(120, 24);
			this.rbUnlimited.TabIndex = 9;
			this.rbUnlimited.CheckedChanged += new System.EventHandler(this.rbUnlimited_CheckedChanged);
			// 
			// edMaxExtents
			// 
			this.edMaxExtents.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
			this.edMaxExtents.Location = new System.Drawing.Point(162, 116);
			this.edMaxExtents.Name = "edMaxExtents";
			this.edMaxExtents.Size = new System.Drawing.Size(80, 20);
			this.edMaxExtents.TabIndex = 11;
			this.edMaxExtents.Text = "";
			this.edMaxExtents.Properties.Mask.EditMask="\\d{0,19}";
			this.edMaxExtents.Properties.Mask.MaskType=MaskType.RegEx;
			this.edMaxExtents.Properties.Mask.ShowPlaceHolders=false;
			this.edMaxExtents.Validated += new System.EventHandler(this.Control_LeaveFocus);
			this.edMaxExtents.TextChanged += new System.EventHandler(this.Control_TextChanged);
			// 
			// edNextExtent
			// 
			this.edNextExtent.Location = new System.Drawing.Point(80, 42);
			this.edNextExtent.Name = "edNextExtent";
			this.edNextExtent.Size = new System.Drawing.Size(70, 20);
			this.edNextExtent.TabIndex = 4;
			this.edNextExtent.Text = "";
			this.edNextExtent.Properties.Mask.EditMask="\\d{0,19}";
			this.edNextExtent.Properties.Mask.MaskType=MaskType.RegEx;
			this.edNextExtent.Properties.Mask.ShowPlaceHolders=false;
			this.edNextExtent.Validated += new System.EventHandler(this.Control_LeaveFocus);
			this.edNextExtent.TextChanged += new System.EventHandler(this.Control_TextChanged);
			// 
			// edMinExtents
			// 
			this.edMinExtents.Location = new System.Drawing.Point(80, 68);
			this.edMinExtents.Name = "edMinExtents";
			this.edMinExtents.Size = new System.Drawing.Size(70, 20);
			this.edMinExtents.TabIndex = 7;
			this.edMinExtents.Text = "";
			this.edMinExtents.Properties.Mask.EditMask="\\d{0,19}";
			this.edMinExtents.Properties.Mask.MaskType=MaskType.RegEx;
			this.edMinExtents.Properties.Mask.ShowPlaceHolders=false;
			this.edMinExtents.Validated += new System.EventHandler(this.Control_LeaveFocus);
			this.edMinExtents.TextChanged += new System.EventHandler(this.Control_TextChanged);
			// 
			// cbNextExtentUnit
			// 
			this.cbNextExtentUnit.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
			this.cbNextExtentUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbNextExtentUnit.Location = new System.Drawing.Point(162, 41);
			this.cbNextExtentUnit.Name = "cbNextExtentUnit";
			this.cbNextExtentUnit.Size = new System.Drawing.Size(80, 21);
			this.cbNextExtentUnit.TabIndex = 5;
			this.cbNextExtentUnit.Tag="1";
			this.cbNextExtentUnit.SelectedIndexChanged += new System.EventHandler(this.cbExtentUnit_SelectedIndexChanged);
			// 
			// edInitalExtent
			// 
			this.edInitalExtent.Location = new System.Drawing.Point(80, 16);
			this.edInitalExtent.Name = "edInitalExtent";
			this.edInitalExtent.Size = new System.Drawing.Size(70, 20);
			this.edInitalExtent.TabIndex = 1;
			this.edInitalExtent.Text = "";
			this.edInitalExtent.Properties.Mask.EditMask="\\d{0,19}";
			this.edInitalExtent.Properties.Mask.MaskType=MaskType.RegEx;
			this.edInitalExtent.Properties.Mask.ShowPlaceHolders=false;
			this.edInitalExtent.Validated += new System.EventHandler(this.Control_LeaveFocus);
			this.edInitalExtent.TextChanged += new System.EventHandler(this.Control_TextChanged);
			// 
			// cbInitalExtentUnit
			// 
			this.cbInitalExtentUnit.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
			this.cbInitalExtentUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbInitalExtentUnit.Location = new System.Drawing.Point(162, 15);
			this.cbInitalExtentUnit.Name = "cbInitalExtentUnit";
			this.cbInitalExtentUnit.Size = new System.Drawing.Size(80, 21);
			this.cbInitalExtentUnit.TabIndex = 2;
			this.cbInitalExtentUnit.Tag="0";	// initial
			this.cbInitalExtentUnit.SelectedIndexChanged += new System.EventHandler(this.cbExtentUnit_SelectedIndexChanged);
			// 
			// udPctIncrease
			// 
			this.udPctIncrease.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
			this.udPctIncrease.EditValue = new decimal(0);
			this.udPctIncrease.Location = new System.Drawing.Point(340, 16);
			this.udPctIncrease.Name = "udPctIncrease";
			this.udPctIncrease.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																											 new DevExpress.XtraEditors.Controls.EditorButton()});
			this.udPctIncrease.Properties.EditMask="d";

			this.udPctIncrease.Properties.IsFloatValue=false;
			this.udPctIncrease.Properties.LookAndFeel.Style= DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.udPctIncrease.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.udPctIncrease.Properties.MaxValue = new decimal(65535);
			this.udPctIncrease.Properties.Style.HAlignment = DevExpress.Utils.HorzAlignment.Near;
			this.udPctIncrease.Size = new System.Drawing.Size(55, 20);
			this.udPctIncrease.TabIndex = 13;
			this.udPctIncrease.EditValueChanged += new System.EventHandler(this.udPctIncrease_EditValueChanged);
			// 
			// udPctUsed
			// 
			this.udPctUsed.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
			this.udPctUsed.Location = new System.Drawing.Point(340, 68);
			this.udPctUsed.Name = "udPctUsed";
			this.udPctUsed.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																											 new DevExpress.XtraEditors.Controls.EditorButton()});
			this.udPctUsed.Properties.EditMask="d";
			this.udPctUsed.Properties.IsFloatValue=false;
			this.udPctUsed.Properties.LookAndFeel.Style= DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.udPctUsed.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.udPctUsed.Properties.MaxValue = new decimal(99);
			this.udPctUsed.Properties.Style.HAlignment = DevExpress.Utils.HorzAlignment.Near;
			this.udPctUsed.Size = new System.Drawing.Size(55, 20);
			this.udPctUsed.TabIndex = 17;
			this.udPctUsed.EditValueChanged += new System.EventHandler(this.udPctUsed_EditValueChanged);
			// 
			// udPctFree
			// 
			this.udPctFree.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
			this.udPctFree.Location = new System.Drawing.Point(340, 42);
			this.udPctFree.Name = "udPctFree";
			this.udPctFree.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																											 new DevExpress.XtraEditors.Controls.EditorButton()});
			this.udPctFree.Properties.EditMask="d";
			this.udPctFree.Properties.IsFloatValue=false;
			this.udPctFree.Properties.LookAndFeel.Style= DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.udPctFree.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.udPctFree.Properties.MaxValue = new decimal(99);
			this.udPctFree.Properties.Style.HAlignment = DevExpress.Utils.HorzAlignment.Near;
			this.udPctFree.Size = new System.Drawing.Size(55, 20);
			this.udPctFree.TabIndex = 15;
			this.udPctFree.EditValueChanged += new System.EventHandler(this.udPctFree_EditValueChanged);
			// 
			// lbMinExtents
			// 
			this.lbMinExtents.AutoSize = true;
			this.lbMinExtents.Location = new System.Drawing.Point(8, 72);
			this.lbMinExtents.Name = "lbMinExtents";
			this.lbMinExtents.Size = new System.Drawing.Size(56, 16);
			this.lbMinExtents.TabIndex = 6;
			// 
			// lbMaxExtents
			// 
			this.lbMaxExtents.AutoSize = true;
			this.lbMaxExtents.Location = new System.Drawing.Point(8, 98);
			this.lbMaxExtents.Name = "lbMaxExtents";
			this.lbMaxExtents.Size = new System.Drawing.Size(56, 16);
			this.lbMaxExtents.TabIndex = 8;
			// 
			// lbNextExtent
			// 
			this.lbNextExtent.AutoSize = true;
			this.lbNextExtent.Location = new System.Drawing.Point(8, 46);
			this.lbNextExtent.Name = "lbNextExtent";
			this.lbNextExtent.Size = new System.Drawing.Size(72, 16);
			this.lbNextExtent.TabIndex = 3;
			// 
			// lbInitialExtent
			// 
			this.lbInitialExtent.AutoSize = true;
			this.lbInitialExtent.Location = new System.Drawing.Point(8, 20);
			this.lbInitialExtent.Name = "lbInitialExtent";
			this.lbInitialExtent.Size = new System.Drawing.Size(72, 16);
			this.lbInitialExtent.TabIndex = 0;
			// 
			// lbPctIncrease
			// 
			this.lbPctIncrease.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
			this.lbPctIncrease.AutoSize = true;
			this.lbPctIncrease.Location = new System.Drawing.Point(250, 20);
			this.lbPctIncrease.Name = "lbPctIncrease";
			this.lbPctIncrease.Size = new System.Drawing.Size(76, 16);
			this.lbPctIncrease.TabIndex = 12;
			// 
			// lbPctUsed
			// 
			this.lbPctUsed.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
			this.lbPctUsed.AutoSize = true;
			this.lbPctUsed.Location = new System.Drawing.Point(250, 72);
			this.lbPctUsed.Name = "lbPctUsed";
			this.lbPctUsed.Size = new System.Drawing.Size(64, 16);
			this.lbPctUsed.TabIndex = 16;
			// 
			// lbPctFree
			// 
			this.lbPctFree.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
			this.lbPctFree.AutoSize = true;
			this.lbPctFree.Location = new System.Drawing.Point(250, 46);
			this.lbPctFree.Name = "lbPctFree";
			this.lbPctFree.Size = new System.Drawing.Size(56, 16);
			this.lbPctFree.TabIndex = 14;
			// 
			// gbTransactions
			// 
			this.gbTransactions.Controls.AddRange(new System.Windows.Forms.Control[] {
																						  this.edMaxTrans,
																						  this.edIniTrans,
																						  this.lbMaxTrans,
																						  this.lbIniTrans});
			this.gbTransactions.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbTransactions.Location = new System.Drawing.Point(8, 186);
			this.gbTransactions.Name = "gbTransactions";
			this.gbTransactions.Size = new System.Drawing.Size(215, 80);
			this.gbTransactions.TabIndex = 3;
			this.gbTransactions.TabStop = false;
			// 
			// edMaxTrans
			// 
			this.edMaxTrans.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.edMaxTrans.Location = new System.Drawing.Point(128, 51);
			this.edMaxTrans.Name = "edMaxTrans";
			this.edMaxTrans.Size = new System.Drawing.Size(80, 20);
			this.edMaxTrans.TabIndex = 3;
			this.edMaxTrans.Text = "";
			this.edMaxTrans.Properties.Mask.EditMask="\\d{0,10}";
			this.edMaxTrans.Properties.Mask.MaskType = MaskType.RegEx;
			this.edMaxTrans.Properties.Mask.ShowPlaceHolders=false;
			this.edMaxTrans.Validated += new System.EventHandler(this.Control_LeaveFocus);
			this.edMaxTrans.TextChanged += new System.EventHandler(this.Control_TextChanged);
			// 
			// edIniTrans
			// 
			this.edIniTrans.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.edIniTrans.Location = new System.Drawing.Point(128, 19);
			this.edIniTrans.Name = "edIniTrans";
			this.edIniTrans.Size = new System.Drawing.Size(80, 20);
			this.edIniTrans.TabIndex = 1;
			this.edIniTrans.Text = "";
			this.edIniTrans.Properties.Mask.EditMask="\\d{0,10}";
			this.edIniTrans.Properties.Mask.MaskType = MaskType.RegEx;
			this.edIniTrans.Properties.Mask.ShowPlaceHolders=false;
			this.edIniTrans.Validated += new System.EventHandler(this.Control_LeaveFocus);
			this.edIniTrans.TextChanged += new System.EventHandler(this.Control_TextChanged);
			// 
			// lbMaxTrans
			// 
			this.lbMaxTrans.AutoSize = true;
			this.lbMaxTrans.Location = new System.Drawing.Point(8, 55);
			this.lbMaxTrans.Name = "lbMaxTrans";
			this.lbMaxTrans.Size = new System.Drawing.Size(88, 16);
			this.lbMaxTrans.TabIndex = 2;
			// 
			// lbIniTrans
			// 
			this.lbIniTrans.AutoSize = true;
			this.lbIniTrans.Location = new System.Drawing.Point(8, 23);
			this.lbIniTrans.Name = "lbIniTrans";
			this.lbIniTrans.Size = new System.Drawing.Size(88, 16);
			this.lbIniTrans.TabIndex = 0;
			// 
			// OracleStorageOptionsControl
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.gbTransactions,
																		  this.cbTablespace,
																		  this.lbTablespace,
																		  this.cbBufferPool,
																		  this.gbExtents,
																		  this.edFreeLists,
																		  this.edFreeListGroups,
																		  this.lbBufferPool,
																		  this.lbFreeLists,
																		  this.lbFreeListGroups});
			this.AutoScroll = true;
			this.Name = "OracleStorageOptionsControl";
			this.Size = new System.Drawing.Size(430, 272);
			this.gbExtents.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.udPctIncrease.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.udPctUsed.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.udPctFree.Properties)).EndInit();
			this.gbTransactions.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Assigns localized captions; the constructor calls it before positioning cbTablespace,
		/// which depends on the label width.
		/// </summary>
		private void CreateMyComponent()
		{
			this.lbTablespace.Text=OracleObjectEditorsRes.OracleStorageOptionsControl_lbTablespaceText;
			this.lbFreeListGroups.Text=OracleObjectEditorsRes.OracleStorageOptionsControl_lbFreeListGroupsText;
			this.lbFreeLists.Text=OracleObjectEditorsRes.OracleStorageOptionsControl_lbFreeListsText;
			this.lbBufferPool.Text=OracleObjectEditorsRes.OracleStorageOptionsControl_lbBufferPoolText;
			this.gbExtents.Text= OracleObjectEditorsRes.OracleStorageOptionsControl_gbExtentsText;
			this.rbValue.Text= OracleObjectEditorsRes.OracleStorageOptionsControl_rbValueText;
			this.rbUnlimited.Text= OracleObjectEditorsRes.OracleStorageOptionsControl_rbUnlimitedText;
			this.lbMinExtents.Text=OracleObjectEditorsRes.OracleStorageOptionsControl_lbMinExtentsText;
			this.lbMaxExtents.Text=OracleObjectEditorsRes.OracleStorageOptionsControl_lbMaxExtentsText;
			this.lbNextExtent.Text=OracleObjectEditorsRes.OracleStorageOptionsControl_lbNextExtentText;;
			this.lbInitialExtent.Text=OracleObjectEditorsRes.OracleStorageOptionsControl_lbInitialExtentText;
			this.lbPctIncrease.Text=OracleObjectEditorsRes.OracleStorageOptionsControl_lbPctIncreaseText;
			this.lbPctUsed.Text=OracleObjectEditorsRes.OracleStorageOptionsControl_lbPctUsedText;
			this.lbPctFree.Text=OracleObjectEditorsRes.OracleStorageOptionsControl_lbPctFreeText;
			this.gbTransactions.Text=OracleObjectEditorsRes.OracleStorageOptionsControl_gbTransactionsText;
			this.lbMaxTrans.Text=OracleObjectEditorsRes.OracleStorageOptionsControl_lbMaxTransText;
			this.lbIniTrans.Text=OracleObjectEditorsRes.OracleStorageOptionsControl_lbIniTransText;
		}

		#region Event Management
		private void cbTablespace_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Each handler writes back only after loading has finished and an options object
			// exists.
			if(_storageOptions!=null && !_isLoading)
			{
				this._storageOptions.TablespaceName=this.cbTablespace.Text;
				if(this._objectEditor!=null && this._objectEditor is DbObjectEditor)
				{
					((DbObjectEditor)this._objectEditor).OnDbObjectChanged();
				}
			}
		}
		/// <summary>
		/// Shared by both radio buttons; edMaxExtents is enabled only when the event comes from
		/// rbValue. Choosing a value re-reads the edit box through Control_LeaveFocus, while
		/// Unlimited stores 2147483647.
		/// </summary>
		private void rbUnlimited_CheckedChanged(object sender, System.EventArgs e)
		{
			edMaxExtents.Enabled=(sender == this.rbValue);
			if(_storageOptions!=null)
			{
				if(this.edMaxExtents.Enabled)
				{
					Control_LeaveFocus(this.edMaxExtents,new EventArgs());
				}
				else
				{
					if(!_isLoading)
					{
						_storageOptions.MaxExtents=2147483647;
						if(this._objectEditor!=null && this._objectEditor is DbObjectEditor)
						{
							((DbObjectEditor)this._objectEditor).OnDbObjectChanged();
						}
					}
				}
			}
		}
		private void udPctIncrease_EditValueChanged(object sender, System.EventArgs e)
		{
			if(_storageOptions!=null&& !_isLoading)
			{
				// PctIncrease is converted to a 64-bit value, whereas PctFree and PctUsed become
				// 32-bit.
				_storageOptions.PctIncrease=Decimal.ToInt64(this.udPctIncrease.Value);
				if(this._objectEditor!=null && this._objectEditor is DbObjectEditor)
				{
					((DbObjectEditor)this._objectEditor).OnDbObjectChanged();
				}
			}
		}
		private void udPctFree_EditValueChanged(object sender, System.EventArgs e)
		{
			if(_storageOptions!=null && !_isLoading)
			{
				_storageOptions.PctFree=Decimal.ToInt32(this.udPctFree.Value);
				if(this._objectEditor!=null && this._objectEditor is DbObjectEditor)
				{
					((DbObjectEditor)this._objectEditor).OnDbObjectChanged();
				}
			}
		}
		private void udPctUsed_EditValueChanged(object sender, System.EventArgs e)
		{
			if(_storageOptions!=null && !_isLoading)
			{
				_storageOptions.PctUsed=Decimal.ToInt32(this.udPctUsed.Value);
				if(this._objectEditor!=null && this._objectEditor is DbObjectEditor)
				{
					((DbObjectEditor)this._objectEditor).OnDbObjectChanged();
				}
			}
		}
		private void cbBufferPool_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(_storageOptions!=null && !_isLoading)
			{
				_storageOptions.BufferPool=this.cbBufferPool.Text;
				if(this._objectEditor!=null && this._objectEditor is DbObjectEditor)
				{
					((DbObjectEditor)this._objectEditor).OnDbObjectChanged();
				}
			}

		}
		/// <summary>
		/// Wired to Validated on every numeric TextEdit and dispatched by sender identity. Any
		/// exception from conversion or the setters is reported through ServiceManager, and focus
		/// returns to the offending box.
		/// </summary>
		private void Control_LeaveFocus(object sender, System.EventArgs e)
		{
			if(_storageOptions==null || _isLoading)
				return;
			try
			{
				string Value=((TextEdit)sender).Text;
				if(sender==this.edInitalExtent)
				{
					_storageOptions.InitialExtent=ConvertToLong(Value,sender as TextEdit);
				}
				else if(sender==this.edMinExtents)
				{
					_storageOptions.MinExtents=ConvertToLong(Value,sender as TextEdit);
				}
				else if(sender==this.edMaxExtents)
				{
					_storageOptions.MaxExtents=ConvertToLong(Value,sender as TextEdit);
				}
				else if(sender==this.edIniTrans)
				{
					_storageOptions.IniTrans=ConvertToInt(Value,sender as TextEdit);
				}
				else if(sender==this.edMaxTrans)
				{
					_storageOptions.MaxTrans=ConvertToInt(Value,sender as TextEdit);
				}
				else if(sender==this.edFreeLists)
				{
					_storageOptions.FreeLists=ConvertToLong(Value,sender as TextEdit);
				}
				else if(sender==this.edFreeListGroups)
				{
					_storageOptions.FreeListGroups=ConvertToLong(Value,sender as TextEdit);
				}
				else if(sender==this.edNextExtent)
				{
					_storageOptions.NextExtent=ConvertToLong(Value,sender as TextEdit);
				}
			}
			catch(Exception ex)
			{
				ServiceManager.HandleException(this,new JallaRel.DbTools.DbToolsException(ex.Message,ex));
				((Control)sender).Focus();
			}
		}
		/// <summary>
		/// Maps the index back to a unit code, the inverse of LoadToControls. A Tag of "0" targets
		/// the initial extent; any other Tag, which the designer sets to "1", targets the next
		/// extent.
		/// </summary>
		private void cbExtentUnit_SelectedIndexChanged(object s,System.EventArgs args)
		{
			if(_storageOptions!=null && !_isLoading)
			{
				ComboBox sender=(ComboBox)s;
				string Unit="";
				switch(sender.SelectedIndex)
				{
					case 1:
						Unit="K";
						break;
					case 2:
						Unit="M";
						break;
					default:
						Unit="";
						break;
				}
				if((string)sender.Tag=="0")
				{
					_storageOptions.InitialExtentUnit=Unit;
				}
				else
				{
					_storageOptions.NextExtentUnit=Unit;
				}
				if(this._objectEditor!=null && this._objectEditor is DbObjectEditor)
				{
					((DbObjectEditor)this._objectEditor).OnDbObjectChanged();
				}
			}
		}
		/// <summary>
		/// Only marks the document as changed; the typed value reaches the options object when
		/// Control_LeaveFocus runs on Validated.
		/// </summary>
		private void Control_TextChanged(object sender, System.EventArgs e)
		{
			if(!_isLoading&& this._objectEditor!=null && this._objectEditor is DbObjectEditor)
			{
				((DbObjectEditor)this._objectEditor).OnDbObjectChanged();
			}
		}
		#endregion
	}
}
