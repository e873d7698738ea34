/*
 * A WinForms page of the table editor that shows and edits MySQL table options: storage engine,
 * row format, auto-increment start, row-count hints, key and checksum flags, and charset with
 * collation. LoadToControls fills the controls from LocalTable and from lists that the connection
 * support supplies, such as engines, charsets and collations. Each control handler then writes its
 * value back into LocalTable and calls OnDbObjectChanged. Handlers do nothing while Loading is
 * set. The updating flag mutes row-format events while SetRowFormatList rebuilds that list, and
 * the engine choice decides which row formats are offered.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects.MySql;
using ServiceManager = JallaRel.DbTools.ServiceManager;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.MySql;

namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// Страница MySqlTableOptionsEditorPage редактора таблиц
	/// </summary>
	internal class MySqlTableOptionsEditorPage : EditorPage
	{
		private System.Windows.Forms.CheckBox chkDefaultCharset;
		private System.Windows.Forms.ComboBox cbCollation;
		private System.Windows.Forms.ComboBox cbCharset;
		private System.Windows.Forms.CheckBox chkDelayKeyWrite;
		private System.Windows.Forms.CheckBox chkPackKeys;
		private System.Windows.Forms.CheckBox chkChecksum;
		private System.Windows.Forms.TextBox edAvgRowLength;
		private System.Windows.Forms.TextBox edMaxRows;
		private System.Windows.Forms.TextBox edMinRows;
		private System.Windows.Forms.ComboBox cbRowFormat;
		private System.Windows.Forms.TextBox edAutoIncrement;
		private System.Windows.Forms.ComboBox cbTableType;
		private System.Windows.Forms.Label lbTableType;
		private System.Windows.Forms.Label lbRowFormat;
		private System.Windows.Forms.Label lbMinRows;
		private System.Windows.Forms.Label lbMaxRows;
		private System.Windows.Forms.Label lbAvgRowLength;
		private System.Windows.Forms.Label lbAutoIncrement;
		private System.Windows.Forms.Label lbCollation;
		private System.Windows.Forms.Label lbCharset;

		/// <summary>
		/// Необходимая переменная конструктора.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// True only while SetRowFormatList rebuilds cbRowFormat, so
		/// cbRowFormat_SelectedIndexChanged ignores the selection changes that the rebuild causes
		/// and does not report them as user edits.
		/// </summary>
		private bool updating = false;

        /// <summary>
        /// Создает экземпляр объекта <c>MySqlTableOptionsEditorPage</c>
        /// </summary>
        /// <param name="editor">Редактор, содержащий страницу</param>
		public MySqlTableOptionsEditorPage(DbObjectEditor editor) : base(editor)
		{
			InitializeComponent();
			// Runs after InitializeComponent because it sets the text of controls that
			// InitializeComponent creates.
			ApplyRes();
		}

		/// <summary>
		/// Освободить все используемые ресурсы.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        /// <summary>
        /// Возвращает идентификатор страницы
        /// </summary>
		public override string Id
		{
			get
			{
				return "Options";
			}
		}

		/// <summary>
		/// Casts LocalObject, so this page works only with MySqlTable objects; any other type makes
		/// the cast throw.
		/// </summary>
		private MySqlTable LocalTable
		{
			get
			{
                return (MySqlTable)LocalObject;
			}
		}

        /// <summary>
        /// Выполняет загрузку данных в визуальные компоненты страницы
        /// </summary>
        /// <param name="localObject">Подготовленный экземпляр объекта, который редактируется</param>
		public override void LoadToControls(DbObject localObject)
		{
			base.LoadToControls(localObject);

			cbTableType.Items.Clear();
			// Known engines are always listed; an unlisted engine name is added only for an
			// existing table whose GetDbObject table uses exactly that name, so such a table can
			// still show its engine.
			string[] aTableTypes = LocalObject.ConnectionSupport.GetProperty("StorageEngines") as string[];
			foreach (string tableTypeStr in aTableTypes)
			{
				switch(tableTypeStr)
				{
					case "INNODB" :
					case "ISAM" :
					case "MYISAM" :
					case "MERGE" :
					case "MRG_MYISAM" :
					case "HEAP" :
					case "MEMORY" :
						cbTableType.Items.Add( tableTypeStr );
						break;
					default:
						// Example: the server reports "ARCHIVE"; it is listed for an existing
						// table whose GetDbObject TableType is "ARCHIVE" but not for a table that
						// is not created yet.
						if( !LocalTable.IsNotCreated && ((MySqlTable)GetDbObject()).TableType == tableTypeStr )
							cbTableType.Items.Add( tableTypeStr );
						break;
				}
			}

			// The engine is upper-cased to match the list, so "InnoDB" finds "INNODB"; a name not
			// in the list gives IndexOf -1 and leaves nothing selected.
			cbTableType.SelectedIndex = cbTableType.Items.IndexOf( LocalTable.TableType.ToUpper() );
			// Must follow the engine selection because the offered row formats depend on
			// LocalTable.TableType.
			SetRowFormatList();
			edAutoIncrement.Text = LocalTable.AutoIncrement.ToString();
			edAvgRowLength.Text = LocalTable.AvgRowLength.ToString();
			edMinRows.Text = LocalTable.MinRows.ToString();
			edMaxRows.Text = LocalTable.MaxRows.ToString();
			chkDelayKeyWrite.Checked = LocalTable.DelayKeyWrite;
			chkPackKeys.Checked = LocalTable.PackKeys;
			chkChecksum.Checked = LocalTable.Checksum;

			string[] aCharsets = LocalObject.ConnectionSupport.GetProperty("Charsets") as string[];
			if( aCharsets != null && aCharsets.Length > 0)
			{
				cbCharset.Items.Clear();
				cbCharset.Items.AddRange( aCharsets );
				// A non-empty collation means the table has an explicit charset; if Charset is
				// empty it is derived from the collation before the charset and its collation list
				// are selected.
				if( LocalTable.Collation != null && LocalTable.Collation != "" )
				{
					if (MiscUtils.IsEmpty(LocalTable.Charset))
						LocalTable.Charset = LocalObject.ConnectionSupport.GetProperty(
							"CharsetByCollation", LocalTable.Collation) as string;
					cbCharset.SelectedIndex = cbCharset.Items.IndexOf( LocalTable.Charset );
					string[] aCollations= LocalObject.ConnectionSupport.GetProperty(
						"Collations", LocalTable.Charset ) as string[];
					cbCollation.Items.Clear();
					if (aCollations != null && aCollations.Length > 0)
					{
						cbCollation.Items.AddRange( aCollations );
						cbCollation.SelectedIndex = cbCollation.Items.IndexOf( LocalTable.Collation );
					}
					// With an explicit collation the default-charset box is cleared and locked.
					chkDefaultCharset.Checked = false;
					chkDefaultCharset.Enabled = false;
				}
				else
				{
					// No collation means the server default charset is used, so both combos and
					// their labels are disabled.
					chkDefaultCharset.Checked = true;
					lbCharset.Enabled = lbCollation.Enabled = false;
					cbCharset.Enabled = cbCollation.Enabled = false;
				} 
			}
			else
			{
				// With no charsets from the server, the table's charset and collation are reset to
				// empty and the whole charset group is disabled.
				LocalTable.Charset = "";
				LocalTable.Collation = "";
				cbCharset.Items.Clear();
				cbCollation.Items.Clear();
				chkDefaultCharset.Enabled = false;
				cbCharset.Enabled = false;
				lbCharset.Enabled = false;
				cbCollation.Enabled = false;
				lbCollation.Enabled = false;
			}
		}

        /// <summary>
        /// Вызывается, чтобы указать, что объект был успешно изменен или создан, и проинформировать 
        /// страницу, что можно обработать изменения.
        /// </summary>
		public override void AfterApplyChanges()
		{
			base.AfterApplyChanges ();
			// The chained assignment sets Enabled to false first and then Checked to false.
			chkDefaultCharset.Checked = chkDefaultCharset.Enabled = false;
		}

		///<summary>
		/// Вызывается при изменении размера окна
		///</summary>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize (e);
			// Skips layout while edAutoIncrement is still null, that is, before
			// InitializeComponent has created the controls.
			if (this.edAutoIncrement != null)
			{
				// Target right edge is the name box's right edge plus 16, never below 400.
				// Example: edName right edge 500 gives 516; with the designer sizes assumedLeft is
				// 240-200=40, ratio is (516-40-16)/(200+136)=460/336≈1.369, cbTableType becomes
				// 273 wide and the right column moves to 313.
				int assumedWidth = editor.edName.Left + editor.edName.Width + 16;
				if (assumedWidth < 400)
					assumedWidth = 400;
				// This is the left-column start plus the gap, measured from the current positions;
				// the ratio uses the current widths, so each resize scales from the last result.
				int assumedLeft = cbRowFormat.Left - cbTableType.Width;
				double ratio = (double)(assumedWidth - assumedLeft - 16) / 
					(double)(cbTableType.Width + cbRowFormat.Width);
				cbTableType.Width = (int)(cbTableType.Width * ratio);
				edAutoIncrement.Width = cbTableType.Width;
				edMinRows.Width = cbTableType.Width;
				cbCharset.Width = cbTableType.Width;
				cbCollation.Width = cbTableType.Width;
				int ratleft = cbTableType.Width + assumedLeft;
				lbRowFormat.Left = ratleft;
				cbRowFormat.Left = ratleft;
				lbAvgRowLength.Left = ratleft;
				edAvgRowLength.Left = ratleft;
				lbMaxRows.Left = ratleft;
				edMaxRows.Left = ratleft;
				chkDelayKeyWrite.Left = ratleft;
				chkDefaultCharset.Left = ratleft;

				// The right column's width is scaled only after its Left has been moved to
				// ratleft.
				cbRowFormat.Width = (int)(cbRowFormat.Width * ratio);
				edAvgRowLength.Width = cbRowFormat.Width;
				edMaxRows.Width = cbRowFormat.Width;
			}
		}

        /// <summary>
        /// Вызывается, когда создается дескриптор объекта Control.
        /// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated (e);
			// With large system fonts, each checkbox is widened to its measured caption plus 20
			// pixels so the text is not clipped.
			if (JallaRel.DbTools.WinUtils.SystemHasLargeFonts)
			{
				using (Graphics g = Graphics.FromHwnd(this.Handle))
				{
					chkChecksum.Width = (int)g.MeasureString(chkChecksum.Text, chkChecksum.Font).Width + 20;
					chkDelayKeyWrite.Width = (int)g.MeasureString(chkDelayKeyWrite.Text, chkDelayKeyWrite.Font).Width + 20;
					chkDefaultCharset.Width = (int)g.MeasureString(chkDefaultCharset.Text, chkDefaultCharset.Font).Width + 20;
				}
			}
		}

		/// <summary>
		/// Keeps currentItem if the rebuilt list contains it; otherwise it writes the fallback into
		/// LocalTable.RowFormat and selects it. Example: switching MYISAM to INNODB with RowFormat
		/// "FIXED" finds no "FIXED" in the list, so RowFormat becomes "COMPACT".
		/// </summary>
		private void SetRowFormatListItem(string currentItem, string list_item)
		{
			if(!MiscUtils.IsEmpty(currentItem) && cbRowFormat.Items.Contains(currentItem))
				cbRowFormat.SelectedItem = currentItem;
			else
			{
				LocalTable.RowFormat = list_item;
				cbRowFormat.SelectedItem = list_item;
			}
		}

		/// <summary>
		/// Replaces item with the row format of GetDbObject's table only when the table exists and
		/// that table's upper-cased engine equals engineType; otherwise item is unchanged.
		/// </summary>
		private void GetRowFormat( string engineType, ref string item)
		{
			if (!LocalTable.IsNotCreated &&
				((MySqlTable)GetDbObject()).TableType.ToUpper() == engineType)
				item = ((MySqlTable)GetDbObject()).RowFormat;
		}

		private void SetRowFormatList()
		{
			// The try/finally makes sure updating is cleared even if the rebuild throws, so later
			// user choices are not ignored.
			updating = true;
			try
			{
				string tableType = LocalTable.TableType.ToUpper();
				bool loadProp = true;
				string list_item = string.Empty;
				cbRowFormat.Items.Clear();
				if(tableType == "MYISAM" || tableType == "MERGE" || tableType == "MRG_MYISAM" || tableType == "ISAM")
				{
					cbRowFormat.Items.Add( "DYNAMIC" );
					cbRowFormat.Items.Add( "FIXED" );
					// COMPRESSED is offered only when the table already has it; the engine and
					// row-format controls are then locked.
					if(LocalTable.RowFormat == "COMPRESSED")
					{
						cbRowFormat.Items.Add( "COMPRESSED" );
						loadProp = false;
						cbTableType.Enabled = lbTableType.Enabled = false;
					}
					else 
					{
						// For a new choice, the default is DYNAMIC when the table has
						// variable-length text columns and FIXED otherwise.
						if ( LocalTable.HasVarTextColumns() )
							list_item = "DYNAMIC" ;
						else
							list_item = "FIXED";
					}

					// An existing table with the same engine keeps its stored row format instead
					// of the computed default.
					GetRowFormat( tableType, ref list_item);

					SetRowFormatListItem( LocalTable.RowFormat, list_item);
				}
				else if(tableType == "INNODB")
				{
					// Below ServerVersionNumber 50003 no InnoDB row formats are offered, and the
					// empty list is disabled.
					if (LocalTable.ConnectionSupport.ServerVersionNumber >= 50003)
					{
						cbRowFormat.Items.Add( "COMPACT" );
						cbRowFormat.Items.Add( "REDUNDANT" );
						list_item = "COMPACT";
						GetRowFormat( tableType, ref list_item);
						
						SetRowFormatListItem( LocalTable.RowFormat, list_item);
					}
					else
						loadProp = false;
				}
				else if(tableType == "MEMORY" || tableType == "HEAP")
				{
					// MEMORY/HEAP offers only FIXED, shown selected but disabled.
					cbRowFormat.Items.Add( "FIXED" );
					cbRowFormat.SelectedIndex = 0;
					loadProp = false;
				}
				else
				{
					// For other engines only an existing table's stored format is shown,
					// read-only; for a new table the list stays empty.
					if(!LocalTable.IsNotCreated)
						GetRowFormat( tableType, ref list_item);
					if(!MiscUtils.IsEmpty(list_item))
					{
						cbRowFormat.Items.Add( list_item );
						cbRowFormat.SelectedIndex = 0;
					}
					loadProp = false;
				}
				// Every branch except COMPACT-capable InnoDB and the non-compressed MyISAM family
				// ends with the row-format controls disabled.
				lbRowFormat.Enabled = cbRowFormat.Enabled = loadProp;
			}
			finally
			{
				updating = false;
			}
		}
		/// <summary>
		/// Метод InitializeComponent необходим для поддержки конструктора -- не изменяйте
		/// содержимое данного метода с помощью редактора кода.
		/// </summary>
		private void InitializeComponent()
		{
			this.chkDefaultCharset = new System.Windows.Forms.CheckBox();
			this.cbCollation = new System.Windows.Forms.ComboBox();
			this.cbCharset = new System.Windows.Forms.ComboBox();
			this.chkDelayKeyWrite = new System.Windows.Forms.CheckBox();
			this.chkChecksum = new System.Windows.Forms.CheckBox();
			this.edAvgRowLength = new System.Windows.Forms.TextBox();
			this.edMaxRows = new System.Windows.Forms.TextBox();
			this.edMinRows = new System.Windows.Forms.TextBox();
			this.cbRowFormat = new System.Windows.Forms.ComboBox();
			this.edAutoIncrement = new System.Windows.Forms.TextBox();
			this.cbTableType = new System.Windows.Forms.ComboBox();
			this.chkPackKeys = new System.Windows.Forms.CheckBox();
			this.lbCharset = new System.Windows.Forms.Label();
			this.lbCollation = new System.Windows.Forms.Label();
			this.lbTableType = new System.Windows.Forms.Label();
			this.lbRowFormat = new System.Windows.Forms.Label();
			this.lbMinRows = new System.Windows.Forms.Label();
			this.lbMaxRows = new System.Windows.Forms.Label();
			this.lbAvgRowLength = new System.Windows.Forms.Label();
			this.lbAutoIncrement = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// chkDefaultCharset
			// 
			this.chkDefaultCharset.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkDefaultCharset.Location = new System.Drawing.Point( 240, 199 );
			this.chkDefaultCharset.Name = "chkDefaultCharset";
			this.chkDefaultCharset.Size = new System.Drawing.Size( 168, 32 );
			this.chkDefaultCharset.TabIndex = 51;
			this.chkDefaultCharset.CheckedChanged += new System.EventHandler( this.chkDefaultCharset_CheckedChanged );
			// 
			// cbCollation
			// 
			this.cbCollation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbCollation.Location = new System.Drawing.Point( 16, 248 );
			this.cbCollation.Name = "cbCollation";
			this.cbCollation.Size = new System.Drawing.Size( 200, 21 );
			this.cbCollation.TabIndex = 50;
			this.cbCollation.SelectedIndexChanged += new System.EventHandler( this.cbCollation_SelectedIndexChanged );
			// 
			// cbCharset
			// 
			this.cbCharset.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbCharset.Location = new System.Drawing.Point( 16, 200 );
			this.cbCharset.Name = "cbCharset";
			this.cbCharset.Size = new System.Drawing.Size( 200, 21 );
			this.cbCharset.TabIndex = 48;
			this.cbCharset.SelectedIndexChanged += new System.EventHandler( this.cbCharset_SelectedIndexChanged );
			// 
			// chkDelayKeyWrite
			// 
			this.chkDelayKeyWrite.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkDelayKeyWrite.Location = new System.Drawing.Point( 240, 152 );
			this.chkDelayKeyWrite.Name = "chkDelayKeyWrite";
			this.chkDelayKeyWrite.Size = new System.Drawing.Size( 120, 32 );
			this.chkDelayKeyWrite.TabIndex = 44;
			this.chkDelayKeyWrite.CheckedChanged += new System.EventHandler( this.chkDelayKeyWrite_CheckedChanged );
			// 
			// chkPackKeys
			// 
			this.chkPackKeys.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkPackKeys.Location = new System.Drawing.Point( 130, 152 );
			this.chkPackKeys.Name = "chkPackKeys";
			this.chkPackKeys.Size = new System.Drawing.Size( 112, 32 );
			this.chkPackKeys.TabIndex = 45;
			this.chkPackKeys.CheckedChanged += new System.EventHandler( this.chkPackKeys_CheckedChanged );
			// 
			// chkChecksum
			// 
			this.chkChecksum.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkChecksum.Location = new System.Drawing.Point( 16, 152 );
			this.chkChecksum.Name = "chkChecksum";
			this.chkChecksum.Size = new System.Drawing.Size( 88, 32 );
			this.chkChecksum.TabIndex = 46;
			this.chkChecksum.CheckedChanged += new System.EventHandler( this.chkChecksum_CheckedChanged );
			// 
			// edAvgRowLength
			// 
			this.edAvgRowLength.Location = new System.Drawing.Point( 240, 72 );
			this.edAvgRowLength.Name = "edAvgRowLength";
			this.edAvgRowLength.Size = new System.Drawing.Size( 136, 21 );
			this.edAvgRowLength.TabIndex = 39;
			this.edAvgRowLength.Text = "";
			this.edAvgRowLength.Validating += new System.ComponentModel.CancelEventHandler( this.edAvgRowLength_Validating );
			this.edAvgRowLength.TextChanged += new System.EventHandler( this.DbObject_Changed );
			// 
			// edMaxRows
			// 
			this.edMaxRows.Location = new System.Drawing.Point( 240, 120 );
			this.edMaxRows.Name = "edMaxRows";
			this.edMaxRows.Size = new System.Drawing.Size( 136, 21 );
			this.edMaxRows.TabIndex = 43;
			this.edMaxRows.Text = "";
			this.edMaxRows.Validating += new System.ComponentModel.CancelEventHandler( this.edMaxRows_Validating );
			this.edMaxRows.TextChanged += new System.EventHandler( this.DbObject_Changed );
			// 
			// edMinRows
			// 
			this.edMinRows.Location = new System.Drawing.Point( 16, 120 );
			this.edMinRows.Name = "edMinRows";
			this.edMinRows.Size = new System.Drawing.Size( 200, 21 );
			this.edMinRows.TabIndex = 41;
			this.edMinRows.Text = "";
			this.edMinRows.Validating += new System.ComponentModel.CancelEventHandler( this.edMinRows_Validating );
			this.edMinRows.TextChanged += new System.EventHandler( this.DbObject_Changed );
			// 
			// cbRowFormat
			// 
			this.cbRowFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbRowFormat.ItemHeight = 13;
			this.cbRowFormat.Location = new System.Drawing.Point( 240, 24 );
			this.cbRowFormat.Name = "cbRowFormat";
			this.cbRowFormat.Size = new System.Drawing.Size( 136, 21 );
			this.cbRowFormat.TabIndex = 35;
			this.cbRowFormat.SelectedIndexChanged += new System.EventHandler( this.cbRowFormat_SelectedIndexChanged );
			// 
			// edAutoIncrement
			// 
			this.edAutoIncrement.Location = new System.Drawing.Point( 16, 72 );
			this.edAutoIncrement.Name = "edAutoIncrement";
			this.edAutoIncrement.Size = new System.Drawing.Size( 200, 21 );
			this.edAutoIncrement.TabIndex = 37;
			this.edAutoIncrement.Text = "";
			this.edAutoIncrement.Validating += new System.ComponentModel.CancelEventHandler( this.edAutoIncrement_Validating );
			this.edAutoIncrement.TextChanged += new System.EventHandler( this.DbObject_Changed );
			// 
			// cbTableType
			// 
			this.cbTableType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbTableType.Location = new System.Drawing.Point( 16, 24 );
			this.cbTableType.Name = "cbTableType";
			this.cbTableType.Size = new System.Drawing.Size( 200, 21 );
			this.cbTableType.TabIndex = 33;
			this.cbTableType.SelectedIndexChanged += new System.EventHandler( this.cbTableType_SelectedIndexChanged );
			// 
			// lbCharset
			// 
			this.lbCharset.AutoSize = true;
			this.lbCharset.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbCharset.Location = new System.Drawing.Point( 16, 184 );
			this.lbCharset.Name = "lbCharset";
			this.lbCharset.Size = new System.Drawing.Size( 55, 15 );
			this.lbCharset.TabIndex = 47;
			// 
			// lbCollation
			// 
			this.lbCollation.AutoSize = true;
			this.lbCollation.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbCollation.Location = new System.Drawing.Point( 16, 232 );
			this.lbCollation.Name = "lbCollation";
			this.lbCollation.Size = new System.Drawing.Size( 61, 15 );
			this.lbCollation.TabIndex = 49;
			// 
			// lbTableType
			// 
			this.lbTableType.AutoSize = true;
			this.lbTableType.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbTableType.Location = new System.Drawing.Point( 16, 8 );
			this.lbTableType.Name = "lbTableType";
			this.lbTableType.Size = new System.Drawing.Size( 61, 14 );
			this.lbTableType.TabIndex = 32;
			// 
			// lbRowFormat
			// 
			this.lbRowFormat.AutoSize = true;
			this.lbRowFormat.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbRowFormat.Location = new System.Drawing.Point( 240, 8 );
			this.lbRowFormat.Name = "lbRowFormat";
			this.lbRowFormat.Size = new System.Drawing.Size( 66, 14 );
			this.lbRowFormat.TabIndex = 34;
			// 
			// lbMinRows
			// 
			this.lbMinRows.AutoSize = true;
			this.lbMinRows.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbMinRows.Location = new System.Drawing.Point( 16, 104 );
			this.lbMinRows.Name = "lbMinRows";
			this.lbMinRows.Size = new System.Drawing.Size( 53, 14 );
			this.lbMinRows.TabIndex = 40;
			// 
			// lbMaxRows
			// 
			this.lbMaxRows.AutoSize = true;
			this.lbMaxRows.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbMaxRows.Location = new System.Drawing.Point( 240, 104 );
			this.lbMaxRows.Name = "lbMaxRows";
			this.lbMaxRows.Size = new System.Drawing.Size( 56, 14 );
			this.lbMaxRows.TabIndex = 42;
			// 
			// lbAvgRowLength
			// 
			this.lbAvgRowLength.AutoSize = true;
			this.lbAvgRowLength.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbAvgRowLength.Location = new System.Drawing.Point( 240, 56 );
			this.lbAvgRowLength.Name = "lbAvgRowLength";
			this.lbAvgRowLength.Size = new System.Drawing.Size( 106, 14 );
			this.lbAvgRowLength.TabIndex = 38;
			// 
			// lbAutoIncrement
			// 
			this.lbAutoIncrement.AutoSize = true;
			this.lbAutoIncrement.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbAutoIncrement.Location = new System.Drawing.Point( 16, 56 );
			this.lbAutoIncrement.Name = "lbAutoIncrement";
			this.lbAutoIncrement.Size = new System.Drawing.Size( 85, 14 );
			this.lbAutoIncrement.TabIndex = 36;
			// 
			// MySqlTableOptionsEditorPage
			// 
			this.AutoScroll = true;
			this.Controls.Add( this.chkDefaultCharset );
			this.Controls.Add( this.cbCollation );
			this.Controls.Add( this.cbCharset );
			this.Controls.Add( this.chkDelayKeyWrite );
			this.Controls.Add( this.chkPackKeys );
			this.Controls.Add( this.chkChecksum );
			this.Controls.Add( this.edAvgRowLength );
			this.Controls.Add( this.edMaxRows );
			this.Controls.Add( this.edMinRows );
			this.Controls.Add( this.cbRowFormat );
			this.Controls.Add( this.edAutoIncrement );
			this.Controls.Add( this.cbTableType );
			this.Controls.Add( this.lbTableType );
			this.Controls.Add( this.lbRowFormat );
			this.Controls.Add( this.lbMinRows );
			this.Controls.Add( this.lbMaxRows );
			this.Controls.Add( this.lbAvgRowLength );
			this.Controls.Add( this.lbAutoIncrement );
			this.Controls.Add( this.lbCollation );
			this.Controls.Add( this.lbCharset );
			this.ResumeLayout( false );
		}

		/// <summary>
		/// Loads captions from the MySqlObjectEditorsRes resources instead of setting them in the
		/// designer code.
		/// </summary>
		private void ApplyRes()
		{
			this.chkDefaultCharset.Text = MySqlObjectEditorsRes.MySqlTableOptionsEditorPage_chkDefaultCharsetText;
			this.chkDelayKeyWrite.Text = MySqlObjectEditorsRes.MySqlTableOptionsEditorPage_chkDelayKeyWriteText;
			this.chkPackKeys.Text = MySqlObjectEditorsRes.MySqlTableOptionsEditorPage_chkPackKeysText;
			this.chkChecksum.Text = MySqlObjectEditorsRes.MySqlTableOptionsEditorPage_chkChecksumText;
			this.lbTableType.Text = MySqlObjectEditorsRes.MySqlTableOptionsEditorPage_lbTableTypeText;
			this.lbRowFormat.Text = MySqlObjectEditorsRes.MySqlTableOptionsEditorPage_lbRowFormatText;
			this.lbMinRows.Text = MySqlObjectEditorsRes.MySqlTableOptionsEditorPage_lbMinRowsText;
			this.lbMaxRows.Text = MySqlObjectEditorsRes.MySqlTableOptionsEditorPage_lbMaxRowsText;
			this.lbAvgRowLength.Text = MySqlObjectEditorsRes.MySqlTableOptionsEditorPage_lbAvgRowLengthText;
			this.lbAutoIncrement.Text = MySqlObjectEditorsRes.MySqlTableOptionsEditorPage_lbAutoIncrementText;
			this.lbCollation.Text = MySqlObjectEditorsRes.MySqlTableOptionsEditorPage_lbCollationText;
			this.lbCharset.Text = MySqlObjectEditorsRes.MySqlTableOptionsEditorPage_lbCharsetText;
		}

		private void cbTableType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (Loading)
				return;
			// Rebuilding the row-format list may rewrite LocalTable.RowFormat through
			// SetRowFormatListItem before the change is reported.
			LocalTable.TableType = (string)cbTableType.Items[cbTableType.SelectedIndex];
			SetRowFormatList();
			OnDbObjectChanged();
		}

		private void cbRowFormat_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// updating blocks the selection changes that SetRowFormatList makes itself.
			if (Loading || updating)
				return;
			LocalTable.RowFormat = (string)cbRowFormat.Items[cbRowFormat.SelectedIndex];
			OnDbObjectChanged();
		}

		private void chkDelayKeyWrite_CheckedChanged(object sender, System.EventArgs e)
		{
			if (Loading)
				return;
			LocalTable.DelayKeyWrite = (bool)chkDelayKeyWrite.Checked;
			OnDbObjectChanged();
		}

		private void chkDefaultCharset_CheckedChanged(object sender, System.EventArgs e)
		{
			if (Loading)
				return;
			// Checking the box clears charset and collation to empty, which LoadToControls treats
			// as using the default charset.
			if (chkDefaultCharset.Checked)
			{
				cbCharset.Enabled = false;
				lbCharset.Enabled = false;
				cbCollation.Enabled = false;
				lbCollation.Enabled = false;
				LocalTable.Charset = "";
				LocalTable.Collation = "";
				cbCharset.Items.Clear();
				cbCollation.Items.Clear();
			}
			else
			{
				string[] aCharsets = LocalObject.ConnectionSupport.GetProperty("Charsets") as string[];
				if( aCharsets != null && aCharsets.Length > 0)
				{
					cbCharset.Enabled = true;
					lbCharset.Enabled = true;
					cbCollation.Enabled = true;
					lbCollation.Enabled = true;
					cbCharset.Items.Clear();
					cbCharset.Items.AddRange( aCharsets );
					// Selecting the server's DefaultCharset fires cbCharset_SelectedIndexChanged,
					// which sets Charset and fills the collations; if the default is not in the
					// list, IndexOf gives -1 and nothing is selected.
					cbCharset.SelectedIndex = cbCharset.Items.IndexOf( LocalObject.ConnectionSupport.GetProperty("DefaultCharset") as string );
				}
			}
			OnDbObjectChanged();
		}

		private void chkPackKeys_CheckedChanged(object sender, System.EventArgs e)
		{
			if (Loading)
				return;
			LocalTable.PackKeys = (bool)chkPackKeys.Checked;
			OnDbObjectChanged();
		}

		private void chkChecksum_CheckedChanged(object sender, System.EventArgs e)
		{
			if (Loading)
				return;
			LocalTable.Checksum = (bool)chkChecksum.Checked;
			OnDbObjectChanged();
		}

		private void cbCharset_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (Loading)
				return;
			// Charset is stored as returned by ResolveCharsetName, while the collation list is
			// requested with the raw combo text.
			LocalTable.Charset = (string)LocalObject.ConnectionSupport.GetProperty( "ResolveCharsetName", cbCharset.Text);
			string[] aCollations= (string[])LocalObject.ConnectionSupport.GetProperty( "Collations", cbCharset.Text );
			cbCollation.Items.Clear();
			cbCollation.Items.AddRange( aCollations );
			// Selecting the first collation fires cbCollation_SelectedIndexChanged, which sets
			// LocalTable.Collation.
			cbCollation.SelectedIndex = 0;
			OnDbObjectChanged();
		}

		private void cbCollation_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (Loading)
				return;
			// The collation name is also passed through the "ResolveCharsetName" property before
			// it is stored.
			LocalTable.Collation = LocalObject.ConnectionSupport.GetProperty( "ResolveCharsetName", cbCollation.Text) as string;
			OnDbObjectChanged();
		}

		/// <summary>
		/// Text that is not a number or out of Int64 range makes Convert throw; the handler catches
		/// it, sets Cancel to keep focus in the box and shows the error. A change is reported only
		/// when the value differs.
		/// </summary>
		private void edAutoIncrement_Validating(object sender, CancelEventArgs e)
		{
			if (Loading)
				return;
			try
			{
				long val = LocalTable.AutoIncrement;
				LocalTable.AutoIncrement = Convert.ToInt64(edAutoIncrement.Text);
				if (val != LocalTable.AutoIncrement)
					OnDbObjectChanged();
			}
			catch (Exception ex)
			{
				e.Cancel = true;
				ServiceManager.Messages.ShowError(this, ex);
			}
		}

		private void edMaxRows_Validating(object sender, CancelEventArgs e)
		{
			if (Loading)
				return;
			try
			{
				uint val = LocalTable.MaxRows;
				// A negative entry such as "-1" overflows UInt32 and is rejected the same way.
				LocalTable.MaxRows = Convert.ToUInt32(edMaxRows.Text);
				if (val != LocalTable.MaxRows)
					OnDbObjectChanged();
			}
			catch (Exception ex)
			{
				e.Cancel = true;
				ServiceManager.Messages.ShowError(this, ex);
			}
		}

		private void edMinRows_Validating(object sender, CancelEventArgs e)
		{
			if (Loading)
				return;
			try
			{
				uint val = LocalTable.MinRows;
				LocalTable.MinRows = Convert.ToUInt32(edMinRows.Text);
				if (val != LocalTable.MinRows)
					OnDbObjectChanged();
			}
			catch (Exception ex)
			{
				e.Cancel = true;
				ServiceManager.Messages.ShowError(this, ex);
			}
		}

		private void edAvgRowLength_Validating(object sender, CancelEventArgs e)
		{
			if (Loading)
				return;
			try
			{
				int val = LocalTable.AvgRowLength;
				// Same pattern with Int32: the value is kept and a change reported only when it
				// differs from before.
				LocalTable.AvgRowLength = Convert.ToInt32(edAvgRowLength.Text);
				if (val != LocalTable.AvgRowLength)
					OnDbObjectChanged();
			}
			catch (Exception ex)
			{
				e.Cancel = true;
				ServiceManager.Messages.ShowError(this, ex);
			}
		}

		/// <summary>
		/// Typing in a numeric box only flags the object as changed; the value itself reaches
		/// LocalTable in that box's Validating handler.
		/// </summary>
		private void DbObject_Changed(object sender, System.EventArgs e)
		{
			if (Loading)
				return;
			OnDbObjectChanged();
		}
	}
}
