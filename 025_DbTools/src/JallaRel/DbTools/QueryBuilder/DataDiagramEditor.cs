/*
 * Shows a select statement as a diagram and keeps the two in step. Each FROM item is a
 * FromListControl on a large QueryDesigner surface, and join criteria are drawn as lines between
 * those controls. BuildDiagram rebuilds the controls and lines from the statement. Drops, pastes,
 * column checks and deletions edit the statement and then call ChangeContent, which refreshes the
 * grid, raises ContentChanged and notifies the document window. Events from the attached
 * IHierarchy prune columns and tables that were changed or deleted. Each of ChangeContent,
 * BuildDiagram and EndUpdate checks a BeginUpdate counter, and the scroll bars move the surface
 * rather than scrolling it.
 */
namespace JallaRel.DbTools.QueryBuilder
{
	using System;
	using System.Collections;
	using System.Collections.Specialized;
	using System.Reflection;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.Windows.Forms;
	using System.Data;
	using System.Resources;
	using System.Security.Permissions;
	using System.Runtime.InteropServices;
	using System.Xml;
	using JallaRel.XUtils;
	using JallaRel.DbTools.Interfaces;
	using JallaRel.DbTools.Utils;
	using JallaRel.DbTools.Controls;
	using JallaRel.DbTools.CommonRes;
	using JallaRel.XGrid;
	using JallaRel.XEditors;
	using JallaRel.DbTools.Data;
	using JallaRel.XBars;


	/// <summary>
	/// Hosts the designer surface dd, two scroll bars and a corner panel. For the clipboard
	/// contract, copy and cut are disabled and paste is routed through the drag-and-drop handlers.
	/// </summary>
	public class DataDiagramEditor : ScalableControl, IClipboardUser
	{

		#region Private members

		/// <summary>
		/// Standard Windows scroll message ids, intercepted in WndProc so join lines are redrawn
		/// after the control scrolls.
		/// </summary>
		private const int WM_HSCROLL = 0x0114;
		private const int WM_VSCROLL = 0x0115;

		/// <summary>
		/// The drawing surface. Its Controls collection holds the table controls and is aliased by
		/// the controls field.
		/// </summary>
		private QueryDesigner dd = null;
		/// <summary>
		/// True only while BuildDiagram runs, so that ChangeContent stays silent during a rebuild.
		/// </summary>
		private bool isLoadingContent = false;
		private SelectStatement selectStatement = null;

		/// <summary>
		/// Receives the previously selected control whenever SelectedTable switches to a different
		/// one.
		/// </summary>
		private FromListControl selectedForm = null;
		/// <summary>
		/// The single current table control; null when nothing or more than one control is
		/// selected.
		/// </summary>
		private FromListControl mSelectedForm = null;

		private bool selectLeft = false;
		private bool selectRight = false;

		/// <summary>
		/// Shared by every instance; the first constructor to run fetches each bar from
		/// ServiceManager.CommandBars and later instances reuse it.
		/// </summary>
		internal static ICommandBar RelationPopupBar = null;
		internal static ICommandBar TableControlPopupBar = null;
		internal static ICommandBar TitlePopupBar = null;

		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.HScrollBar hScrollBar1;
		private System.Windows.Forms.VScrollBar vScrollBar1;

		/// <summary>
		/// Alias of dd.Controls, assigned in the constructor after InitializeComponent has created
		/// dd.
		/// </summary>
		private System.Windows.Forms.Control.ControlCollection controls;
		
		/// <summary>
		/// The handler delegates are kept in fields so the same instances can be detached in the
		/// Hierarchy setter.
		/// </summary>
		private NodeEventHandler OnNodeDeletedHandler;
		private NodeEventHandler OnNodeChangedHandler;
		private NodeAddedEventHandler OnNodeAddedHandler;

		//proper query builder control
		QueryBuilderControl mQueryBuilder = null;
		//check variable
		private int beginUpdateCount = 0;
		//customized internal size
		private Size baseSize;
		private IHierarchy mHierarchy;
		/// <summary>
		/// Backing delegate for ContentChanged; it is raised only from ChangeContent.
		/// </summary>
		private System.EventHandler mOnContentChanged;
		#endregion

		#region Public members

		/// <summary>
		/// Generated when any changes has been done in the dataset designer
		/// change content.
		/// </summary>
		public event EventHandler ContentChanged
		{
			add { mOnContentChanged += value; }
			remove { mOnContentChanged -= value; }
		}
		#endregion
		
		#region Public Properties

		//address elements selected before making selecting statement modified
		private ArrayList selectedElementList = new ArrayList();

		//address for relation drawed during making selecting statement
		private SelectionSnapshot backupGridHolder = new SelectionSnapshot();
		
		#endregion
	
		#region Constructor

		public DataDiagramEditor()
		{
			ScaleControls = false;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// The chained assignment runs right to left: vScrollBar1 fills the height above the
			// horizontal bar, and that height becomes the top of the horizontal bar and the corner
			// panel. With a height of 272 and a 16-pixel bar, all three get 256.
			panel1.Top = hScrollBar1.Top = vScrollBar1.Height = base.Size.Height - hScrollBar1.Height;
			// The same right-to-left chain across the width: the horizontal bar stops where the
			// vertical bar begins, and the panel starts at that column.
			panel1.Left = vScrollBar1.Left = hScrollBar1.Width = base.Size.Width - vScrollBar1.Width;
			// Sizes the panel to the square where the two bars meet.
			panel1.Size = new System.Drawing.Size(vScrollBar1.Width, hScrollBar1.Height);

			controls = dd.Controls;
			this.AllowDrop = true;

			// Recorded so that OnResize can change the scroll ranges by the size difference.
			baseSize = base.Size;
			OnNodeDeletedHandler = new NodeEventHandler(OnHierarchyNodeDeleted);
			OnNodeChangedHandler = new NodeEventHandler(OnHierarchyNodeChanged);
			OnNodeAddedHandler = new NodeAddedEventHandler(OnHierarchyNodeAdded);

			// Each popup bar is looked up by its resource key only while the static field is still
			// null.
			if (DataDiagramEditor.TableControlPopupBar == null)
				DataDiagramEditor.TableControlPopupBar = ServiceManager.CommandBars[ConfigRes.TableControlPopup];
			if (DataDiagramEditor.RelationPopupBar == null)
				DataDiagramEditor.RelationPopupBar = ServiceManager.CommandBars[ConfigRes.RelationPopup];
			if (DataDiagramEditor.TitlePopupBar == null)
				DataDiagramEditor.TitlePopupBar = ServiceManager.CommandBars[ConfigRes.TitlePopup];

		}
		#endregion

		#region Properties

		/// <summary>
		/// Setting a different control clears the list selection of the old one and stores the old
		/// one in selectedForm. Setting the same control, or setting from null, only assigns the
		/// value.
		/// </summary>
		internal FromListControl SelectedTable
		{
			get { return mSelectedForm; }
			set
			{
				if ((mSelectedForm != null) &&
					(mSelectedForm != value))
				{
					selectedForm = mSelectedForm;
					//deselect previous selected table control
					if (mSelectedForm.SelectedIndex > -1)
						mSelectedForm.SetSelected(mSelectedForm.SelectedIndex, false);
					mSelectedForm = null;
				}
				mSelectedForm = value;
			}
		}

		/// <summary>
		/// Moves the three node handlers from the old hierarchy to the new one. Assigning the
		/// current value does nothing, and assigning null only detaches.
		/// </summary>
		public IHierarchy Hierarchy
		{
			set
			{
				if (value != mHierarchy)
				{
					if (mHierarchy != null)
					{
						mHierarchy.NodeDeleted -= OnNodeDeletedHandler;
						mHierarchy.NodeChanged -= OnNodeChangedHandler;
						mHierarchy.NodeAdded -= OnNodeAddedHandler;
					}
					mHierarchy = value;
					if (mHierarchy != null)
					{
						mHierarchy.NodeDeleted += OnNodeDeletedHandler;
						mHierarchy.NodeChanged += OnNodeChangedHandler;
						mHierarchy.NodeAdded += OnNodeAddedHandler;
					}
				}
			}
		}

		//object of DataConnection is synchoronized with DBHierarchyRoot
		private IDataConnectionSupport mDataConnectionSupport = null;  
		/// <summary>
		/// Drag and drop accept only tables whose ConnectionSupport is this same object. OnDragDrop
		/// throws while it is null, and GenerateAlias uses its Factory.
		/// </summary>
		public IDataConnectionSupport DataConnectionSupport
		{
			set
			{
				mDataConnectionSupport = value;
			}
			get
			{
				return mDataConnectionSupport;
			}
		}

		public QueryBuilderControl QueryBuilder
		{
			get
			{
				return mQueryBuilder;
			}
			set
			{
				mQueryBuilder = value;
			}
		}

		internal QueryDesigner RelationPaintControl
		{
			get { return dd; }
		}

		#endregion

		#region IClipboardUser Members

		/// <summary>
		/// Adding these style bits means painting of this control skips the areas covered by its
		/// child windows and overlapping sibling windows.
		/// </summary>
		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams result = base.CreateParams;
				// WS_CLIPCHILDREN | WS_CLIPSIBLINGS
				result.Style |= 0x06000000;
				return result;
			}
		}

		/// <summary>
		/// Thickness of the vertical scroll bar, which is also used as the bar size.
		/// </summary>
		public int ScrollBarSize
		{
			get { return vScrollBar1.Width; }
		}

		/// <summary>
		/// True as soon as the surface has any child control, table or otherwise.
		/// </summary>
		public bool CanSelectAll
		{
			get { return dd.Controls.Count > 0; }
		}

		/// <summary>
		/// Reads the flag from the parent, which must be a QueryBuilderControl for the cast to
		/// yield an object.
		/// </summary>
		public bool Loading
		{
			get { return (Parent as QueryBuilderControl).Loading; }
		}
		#endregion
	
		#region Dispose

		/// <summary>
		/// Hierarchy is cleared before the handler fields are nulled, because the setter detaches
		/// using those same delegate instances.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			DataConnectionSupport = null;
			Hierarchy = null;
			OnNodeDeletedHandler = null;
			OnNodeChangedHandler = null;
			OnNodeAddedHandler = null;
			base.Dispose(disposing);
		}
		#endregion

		#region IClipboardUser Members

		/// <summary>
		/// Copying is never offered; Copy and Cut below do nothing.
		/// </summary>
		public bool CanCopy
		{
			get { return false; }
		}

		public bool CanCut
		{
			get { return false; }
		}

		/// <summary>
		/// Any exception while reading the clipboard counts as an empty clipboard. The clipboard
		/// data is then passed through OnDragOver in a synthetic drag event, so paste follows the
		/// same acceptance rules as a drop and is possible only when that handler sets the effect
		/// to Copy.
		/// </summary>
		public bool CanPaste
		{
			get
			{
				IDataObject dataObject = null;
				try
				{
					dataObject = Clipboard.GetDataObject();
				}
				catch
				{
					dataObject = null;
				}
				if (dataObject == null)
				{
					return false;
				}
				DragEventArgs e = new DragEventArgs(dataObject, 1, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy);
				OnDragOver(e);
				return (e.Effect == DragDropEffects.Copy);
			}
		}

		public void Copy()
		{
		}

		public void Cut()
		{
		}

		/// <summary>
		/// Replays the clipboard as a drop at point (0,0). OnDragDrop converts that point to dd
		/// client coordinates like any other drop, then performs its own connection checks.
		/// </summary>
		public void Paste()
		{
			IDataObject dataObject = Clipboard.GetDataObject();
			DragEventArgs e = new DragEventArgs(dataObject, 1, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy);
			OnDragDrop(e);
		}
		#endregion
		
		#region Standard Events Management

		/// <summary>
		/// Gives the surface keyboard focus when the control loads.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			ActiveControl = dd;
		}

		protected override void OnHelpRequested(HelpEventArgs e)
		{
			// Opens the query diagram help topic and marks the request handled before the base
			// handler sees it.
			ServiceManager.Help.ShowHelpFromF1Keyword(CommonHelpKeywords.QueryDiagram); 

			e.Handled = true;
			base.OnHelpRequested (e);
		}
		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.dd = new QueryDesigner();
			this.hScrollBar1 = new System.Windows.Forms.HScrollBar();
			this.vScrollBar1 = new System.Windows.Forms.VScrollBar();
			this.panel1 = new System.Windows.Forms.Panel();
			base.SuspendLayout();
			// 
			// dd
			// 
			this.dd.BackColor = System.Drawing.Color.Transparent;
			this.dd.Name = "paintForm";
			this.dd.Size = new System.Drawing.Size(4950, 4760);
			this.Location = new System.Drawing.Point(0, 0);
			this.dd.TabIndex = 0;

			// 
			// hScrollBar1
			// 
			this.hScrollBar1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.hScrollBar1.LargeChange = 500;
			this.hScrollBar1.Location = new System.Drawing.Point(0, 256);
			this.hScrollBar1.Maximum = 5000;
			this.hScrollBar1.Name = "hScrollBar";
			this.hScrollBar1.Width = 448;
			this.hScrollBar1.SmallChange = 50;
			this.hScrollBar1.TabIndex = 1;
			this.hScrollBar1.Tag = "2";
			this.hScrollBar1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.OnScroll);
			// 
			// vScrollBar1
			// 
			this.vScrollBar1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.vScrollBar1.LargeChange = 500;
			this.vScrollBar1.Location = new System.Drawing.Point(448, 0);
			this.vScrollBar1.Maximum = 5000;
			this.vScrollBar1.Name = "vScrollBar";
			this.vScrollBar1.Height = 256;
			this.vScrollBar1.SmallChange = 50;
			this.vScrollBar1.TabIndex = 2;
			this.vScrollBar1.Tag = "1";
			this.vScrollBar1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.OnScroll);
			// 
			// panel1
			// 
			this.panel1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.panel1.Location = new System.Drawing.Point(448, 256);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(16, 16);
			this.panel1.BackColor = SystemColors.Control;
			this.panel1.TabIndex = 3;
			// 
			// DataDiagramEditor
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] { this.panel1, this.vScrollBar1, this.hScrollBar1, this.dd });
			this.Name = "DataDiagramEditor";
			this.Size = new System.Drawing.Size(464, 272);
			base.ResumeLayout(false);

		}
		#endregion

		#region Properties

		public bool SelectLeft
		{
			get { return selectLeft; }
			set { selectLeft = value; }
		}

		public bool SelectRight
		{
			get { return selectRight; }
			set { selectRight = value; }
		}

		#endregion
		
		#region Methods


		/// <summary>
		/// Marks every join line selected and registers it with the surface. It then selects every
		/// table control that intersects the surface's client rectangle, which selects all of them
		/// when none lie outside it. When exactly one table is selected, it is also shown in the
		/// browser.
		/// </summary>
		public void SelectAll()
		{
			for (int i = 0; i < dd.ConnectionLines.Count; i++)
			{
				dd.ConnectionLines[i].IsSelected = true;
				dd.SelectConnectionLine(dd.ConnectionLines[i]);
			}
			dd.RefreshGrid();

			SelectInRectangle(dd.ClientRectangle);
			dd.Invalidate();
		}

		//find the table control for the table with <code>tableName</code> name
		internal FromListControl FindTableFormByName(string tableName)
		{
			// Linear scan that skips non-table controls; the first control whose table name or
			// alias equals the argument wins.
			for (int i = 0; i < controls.Count; i++)
			{
				if (controls[i] is FromListControl)
				{
					FromListControl tableControl = controls[i] as FromListControl;
					if ((tableControl.TableName == tableName) || (tableControl.Alias == tableName))
					{
						return tableControl;
					}
				}
			}
			return null;
		}

		//find the table control for the table with <code>tItem.Table</code> and <code>tItem.TableName</code>
		internal FromListControl FindTableFormByItem(FromListItem item)
		{
			// Matches by reference identity of the FromListItem, not by name.
			for (int i = 0; i < controls.Count; i++)
			{
				if (controls[i] is FromListControl)
				{
					FromListControl tableControl = controls[i] as FromListControl;
					if (tableControl.FromItem == item)
					{
						return tableControl;
					}
				}
			}
			return null;
		}

		//create a table control for the item containing a table
		private FromListControl CreateTableForm(string tableName, FromListItem item, int left, int top)
		{
			// Reuses a control whose table name or alias already equals tableName, in which case
			// left, top and item are ignored. Only when none matches is a new control created at
			// the given position.
			FromListControl tableForm = FindTableFormByName(tableName);

			if (tableForm == null)
			{
				dd.SuspendLayout();
				tableForm = new FromListControl(this, dd, item, left, top);
				controls.AddRange(new System.Windows.Forms.Control[] { tableForm });
				// After the add, Count - 1 is the new control's own index, so it comes last in the
				// tab order.
				tableForm.TabIndex = dd.Controls.Count - 1;
				dd.ResumeLayout(false);
				tableForm.BringToFront();
			}
			return tableForm;
		}

		//create a table control for the item containing a table
		private FromListControl CreateTableForm(FromListItem item, int left, int top)
		{
			// Same as the overload above, but an existing control is found only when it holds this
			// exact item.
			FromListControl tableForm = FindTableFormByItem(item);

			if (tableForm == null)
			{
				dd.SuspendLayout();
				tableForm = new FromListControl(this, dd, item, left, top);
				controls.AddRange(new System.Windows.Forms.Control[] { tableForm });
				tableForm.TabIndex = dd.Controls.Count - 1;
				dd.ResumeLayout(false);
				tableForm.BringToFront();
			}
			return tableForm;
		}

		//Load Diagram's storage information
		public void LoadFromXml(XmlElement root)
		{
			//check Valid condition
			if (selectStatement == null) 
				return;

			// save information of tables in arrays
			ArrayList sizeInfo = new ArrayList();
			// Parallel lists: index k in each refers to the k-th saved Table element that has a
			// Name.
			ArrayList widthInfo = new ArrayList();
			ArrayList heightInfo = new ArrayList();
			StringCollection tableNames = new StringCollection();

			XmlAttribute attribute;
			// Left and Top default to 0 when missing; Width and Height are added only when
			// present.
			foreach (XmlElement table in root.ChildNodes)
			{
				attribute = table.Attributes["Name"];
				if (attribute != null)
				{
					tableNames.Add(attribute.Value);

					int x = 0;
					int y =0;
					attribute = table.Attributes["Left"];
					if (attribute != null)
					{
						x = int.Parse(attribute.Value);
					}
					attribute = table.Attributes["Top"];
					if (attribute != null)
					{
						y = int.Parse(attribute.Value);
					}
					sizeInfo.Add(new Point(x, y));

					attribute = table.Attributes["Width"];
					if (attribute != null)
					{
						widthInfo.Add(int.Parse(attribute.Value));
					}
					attribute = table.Attributes["Height"];
					if (attribute != null)
					{
						heightInfo.Add(int.Parse(attribute.Value));
					}
				}
			}
			// All controls are dropped. Only FROM items whose alias appears among the saved names
			// get a control back.
			controls.Clear();
			for (int i = 0; i < selectStatement.FromList.Count; i++)
			{
				// Saved entries are matched to the statement by alias.
				int idx = tableNames.IndexOf(selectStatement.FromList[i].Alias);
				if (idx > -1)
				{
					FromListControl tableControl = CreateTableForm(selectStatement.FromList[i], ((Point)sizeInfo[idx]).X, ((Point)sizeInfo[idx]).Y);
					tableControl.Width = (int)widthInfo[idx];
					tableControl.Height = (int)heightInfo[idx];
					// The matched entry is removed from all four lists, so the lists stay aligned
					// and a second item with the same alias picks up the next saved entry.
					tableNames.RemoveAt(idx);
					sizeInfo.RemoveAt(idx);
					widthInfo.RemoveAt(idx);
					heightInfo.RemoveAt(idx);
				}
			}
		}

		//save Diagram's control information
		public bool SaveToXml(XmlDocument doc, XmlNode parentNode)
		{
			// Nothing is written when no statement is loaded.
			if (selectStatement == null) 
				return false;
			
			try
			{
				// Writes a DataDiagram element with one Table child per table control. LoadFromXml
				// reads the same attribute names from the children of the element it is given.
				XmlNode viewNode = doc.CreateNode(XmlNodeType.Element, "DataDiagram", "");
				parentNode.AppendChild(viewNode);

				for (int i = 0; i < controls.Count; i++)
				{
					FromListControl tableForm = controls[i] as FromListControl;
					if (tableForm != null) 
					{

						XmlElement tableNode = (XmlElement)doc.CreateNode(XmlNodeType.Element, "Table", "");
						viewNode.AppendChild(tableNode);
					
						XmlAttribute attr;
						attr = doc.CreateAttribute("Name");
						attr.Value = tableForm.Alias;
						tableNode.SetAttributeNode(attr);

						attr = doc.CreateAttribute("Left");
						attr.Value = tableForm.Left.ToString();
						tableNode.SetAttributeNode(attr);

						attr = doc.CreateAttribute("Top");
						attr.Value = tableForm.Top.ToString();
						tableNode.SetAttributeNode(attr);

						attr = doc.CreateAttribute("Width");
						attr.Value = tableForm.Width.ToString();
						tableNode.SetAttributeNode(attr);

						attr = doc.CreateAttribute("Height");
						attr.Value = tableForm.Height.ToString();
						tableNode.SetAttributeNode(attr);
					}
				}
			}
			catch
			{
				// Any failure returns false. Elements appended before the failure stay in the
				// document.
				return false;
			}

			return true;
		}
		#endregion

		#region Copy Section

		/// <summary>
		/// clear the control from control collection
		/// remove relation related the <code>tableForm</code>
		/// </summary>
		internal bool RemoveTableForm(FromListControl tableForm)
		{
			// Returns false for a control that is not on the surface. Otherwise it clears the
			// current single selection whatever it was and removes the control; the statement is
			// not touched here.
			if (!controls.Contains(tableForm)) 
				return false;

			// clear table indicator for being selected
			mSelectedForm = null;

			// remove the table control from the diagram
			controls.Remove(tableForm);

			dd.UpdateToolTip();
			
			return true;
		}

		/// <summary>
		/// Skipped while BuildDiagram runs or while a BeginUpdate batch is open. Otherwise it
		/// refreshes the grid, raises ContentChanged and marks the document window changed. Errors
		/// are shown to the user with the surface as owner and are not rethrown.
		/// </summary>
		public void ChangeContent()
		{
			if (isLoadingContent || beginUpdateCount > 0)
				return;

			try
			{
				dd.RefreshGrid();
				if (mOnContentChanged != null)
					mOnContentChanged(this, EventArgs.Empty);

				if (QueryBuilder != null &&
					QueryBuilder.Document != null &&
					QueryBuilder.Document.Window != null)
				{
					QueryBuilder.Document.Window.OnDocumentStateChanged();
				}

			}
			catch (Exception e)
			{
				ServiceManager.Messages.ShowError(dd, e);
			}
		}
			
		internal void OnRelationLineChanged(JoinLine line)
		{
			ChangeContent();
		}

		/// <summary>
		/// Row 0 of a table control is the all-columns row, and row n &gt; 0 is column n - 1; for
		/// example, index 3 maps to Columns[2]. Checking first removes a lone bare "*" item.
		/// Unchecking adds "*" back if the select list becomes empty. Nothing happens without an
		/// item or a statement.
		/// </summary>
		public void ChangeCheck(FromListItem fromListItem, int index, bool binsert)
		{
			if(fromListItem != null && selectStatement != null)
			{
				if (index > 0)
				{
					if(binsert)
					{
						RemoveDefaultSelectItem();
						selectStatement.SelectList.Add(fromListItem, fromListItem.Table.Columns[index - 1]);
					}
					else
					{
						selectStatement.SelectList.Remove(fromListItem, fromListItem.Table.Columns[index - 1]);
						AddDefaultSelectItem();
					}
				}
				else
				{
					if(binsert)
					{
						RemoveDefaultSelectItem();
						// A null column adds an all-columns entry for this item.
						selectStatement.SelectList.Add(fromListItem, (IDbColumn)null);
					}
					else
					{
						selectStatement.SelectList.Remove(fromListItem, "*");
						AddDefaultSelectItem();
					}				
				}
			}
		}

		/// <summary>
		/// Makes tableForm the current table and clears the selection flag on every other table
		/// control; passing null clears them all.
		/// </summary>
		internal void SelectTableForm(FromListControl tableForm)
		{
			SelectedTable = tableForm;
			for (int i = 0; i < controls.Count; i++)
			{
				if (controls[i] is FromListControl)
				{
					FromListControl tableControl = (FromListControl)controls[i];
					if (tableControl != tableForm &&
						tableControl.IsSelected)
					{
						tableControl.SetIsSelected(false);
					}
				}
			}
		}

		/// <summary>
		/// The selection of every table control is set to whether its bounds intersect the
		/// rectangle. mSelectedForm ends up set only when exactly one control matched, and only
		/// then is its table shown in the browser. With no matches, the browser is left unchanged.
		/// </summary>
		public void SelectInRectangle(Rectangle rectangle)
		{
			mSelectedForm = null;
			int selectedCount = 0;

			for (int i = 0; i < controls.Count; i++)
			{
				if (controls[i] is FromListControl)
				{
					FromListControl childForm = (FromListControl)controls[i];
					bool isIntersect = rectangle.IntersectsWith(childForm.Bounds);
					childForm.SetIsSelected(isIntersect);
					if (isIntersect)
					{
						selectedCount++;
						mSelectedForm = childForm;
					}
				}
			}
			if (selectedCount > 1)
			{
				mSelectedForm = null;
			}
			else if (selectedCount == 1)
			{
				ShowObjectInBrowser(mSelectedForm.FromItem.Table);
			}
		}

		/// <summary>
		/// UnInit runs first. Then the join criteria of every line attached to the control are
		/// removed from the statement, the FROM item is removed (which calls ChangeContent), and
		/// finally the control leaves the surface.
		/// </summary>
		internal void DeleteTableFormTree(FromListControl tableForm)
		{
			if (tableForm == null) 
				return;
			tableForm.UnInit();
				
			for (int i = 0; i < tableForm.ForeignKeys.Count; i++) 
				RemoveRelationLine(tableForm.ForeignKeys[i]);

			RemoveTableItem(tableForm.FromItem);
			RemoveTableForm(tableForm);
		}

		//deleta all selected table forms, together with relations.
		public void DeleteSelectedTables()
		{
			// Selected lines and tables are collected first, because deleting them changes the
			// collections being scanned.
			ArrayList connectionLineList = new ArrayList();
			ArrayList tableFormList = new ArrayList();
			int i;

			for (i = 0; i < dd.ConnectionLines.Count; i++)
			{
				JoinLine line = dd.ConnectionLines[i];
				if (line.IsSelected)
				{
					connectionLineList.Add(line);
				}
			}

			for (i = 0; i < controls.Count; i++)
			{
				if (controls[i] is FromListControl)
				{
					FromListControl tableControl = (FromListControl)controls[i];
					if (tableControl.IsSelected)
					{
						tableFormList.Add(tableControl);
					}
				}
			}

			// delete connectionlines
			for (i = 0; i < connectionLineList.Count; i++)
			{
				JoinLine line = (JoinLine)connectionLineList[i];
				// RemoveRelationLine reads the line's table controls and columns, so it has to run
				// before Detach.
				RemoveRelationLine(line);
				line.Detach();
			}

			// delete tableforms
			for (i = 0; i < tableFormList.Count; i++) 
				DeleteTableFormTree(tableFormList[i] as FromListControl);

			// After deletion, the first remaining table control becomes the selected one, if any
			// are left.
			for (i = 0; i < controls.Count; i++)
			{
				if (controls[i] is FromListControl)
				{
					FromListControl tableControl = (FromListControl)controls[i];
					SelectedTable = tableControl;
					tableControl.SetIsSelected(true);
					break;
				}
			}

			dd.RefreshGrid();
		}

		/// <summary>
		/// SelectStatement's Information is synchoronized With Diagram
		/// </summary>
		public SelectStatement SelectStatement
		{
			// Assigning a statement does not redraw the diagram; BuildDiagram has to be called for
			// that.
			get { return selectStatement; }
			set
			{
				selectStatement = value;
			}
		}

		/// <summary>
		/// Returns a fresh array of the selected table controls; it is empty when none are
		/// selected.
		/// </summary>
		internal FromListControl[] SelectedTableForms
		{
			get
			{
				ArrayList tableFormList = new ArrayList();
				int i;
				for (i = 0; i < controls.Count; i++)
				{
					if (controls[i] is FromListControl)
					{
						FromListControl tableControl = (FromListControl)controls[i];
						if (tableControl.IsSelected)
						{
							tableFormList.Add(tableControl);
						}
					}
				}
				FromListControl[] result = new FromListControl[tableFormList.Count];
				tableFormList.CopyTo(result);
				return result;
			}
		}

		/// <summary>
		/// Does nothing unless the query builder has a document window. A non-null obj is cast to
		/// IDbObject to build the browse component, and null clears the browser selection.
		/// </summary>
		internal void ShowObjectInBrowser(object obj)
		{
			if (QueryBuilder != null &&
				QueryBuilder.Document != null &&
				QueryBuilder.Document.Window != null)
			{
				if (obj != null)
				{
					((IWindow)QueryBuilder.Document.Window).SelectedObject = BrowseComponentBuilder.GetBrowseComponent(((IDbObject)obj).ObjectType, obj, ((IDbObject)obj).FullName);
				}
				else
				{
					((IWindow)QueryBuilder.Document.Window).SelectedObject = null;
				}
			}
		}
		#endregion

		#region Make Datasource Select Statement Member

		/// <summary>
		/// The surface may refuse the line by returning null. An accepted line is registered with
		/// both table controls, so deleting either table finds it in its ForeignKeys.
		/// </summary>
		private void AddConnectionLine(FromListControl oTableForm, FromListControl pTableForm,
			IDbColumn oCol, IDbColumn pCol, string expression, Join join)
		{
			JoinLine newConnnectionLine = dd.AddConnectionLine(oTableForm, pTableForm, oCol, pCol, join);
			if (newConnnectionLine != null) 
			{
				oTableForm.AddForeignKey(newConnnectionLine);
				pTableForm.AddForeignKey(newConnnectionLine);
				newConnnectionLine.SetJoinOperator(expression);
			}
		}

		/// <summary>
		/// Draws a line for a criterion whose two columns both resolve. Column membership is tested
		/// by name, and the columns are swapped if needed so the first column always belongs to
		/// parentTableForm. It returns false only for a null criterion or when neither orientation
		/// fits. A criterion with one column missing draws nothing but still returns true.
		/// </summary>
		private bool AddJoin(FromListControl parentTableForm, FromListControl regeTableForm, Join join, Criterion criterion)
		{
			IDbColumn oCol = null;
			IDbColumn pCol = null;
			if (criterion == null)
				return false;
			if (criterion.LeftExpr != null && criterion.LeftExpr.Column != null)
				oCol = criterion.LeftExpr.Column;
			if (criterion.RightExpr != null && criterion.RightExpr.Column != null)
				pCol = criterion.RightExpr.Column;
			if (oCol != null && pCol != null)
			{
				if (parentTableForm.TableObject.Columns.IndexOf(oCol.Name) != -1 &&
					regeTableForm.TableObject.Columns.IndexOf(pCol.Name) != -1)
				{
					AddConnectionLine(parentTableForm, regeTableForm, oCol, pCol, criterion.Relation, join);
				}
				else if (parentTableForm.TableObject.Columns.IndexOf(pCol.Name) != -1 &&
					regeTableForm.TableObject.Columns.IndexOf(oCol.Name) != -1)
				{
					AddConnectionLine(parentTableForm, regeTableForm, pCol, oCol, criterion.Relation, join);
				}
				else
				{
					//ignore the condition
					return false;
				}
			}
			// Nested criteria are handled recursively. A child that fails is removed, and i--
			// keeps the loop on the item that moved into its place.
			if (criterion.Criteria != null)
			{
				for (int i = 0; i < criterion.Criteria.Count; i++)
				{
					if (! AddJoin(parentTableForm, regeTableForm, join, criterion.Criteria[i]))
					{
						criterion.Criteria.RemoveAt(i--); 
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Builds a new statement from the controls currently on the surface. Each table becomes a
		/// FROM item aliased by its table name, each checked name becomes a select item, and each
		/// drawn line becomes a join.
		/// </summary>
		private void MakeView()
		{
			selectStatement = new SelectStatement();
			for (int i = 0; i < controls.Count; i++)
			{
				if (controls[i] is FromListControl)
				{
					FromListControl tableForm = controls[i] as FromListControl;
					// add table
					FromListItem fromItem = new FromListItem();
					fromItem.Table = tableForm.TableObject;
					fromItem.GeneratedAlias = fromItem.TableName;
					selectStatement.FromList.Add(fromItem);

					// add column
					for (int j = 0; j < tableForm.CheckedItems.Count; j++)
					{
						string checkedItem = tableForm.CheckedItems[j] as string;
						if (checkedItem != null)
						{
							IDbColumn col = tableForm.TableObject.Columns[checkedItem];
							SelectListItem selectListItem = new SelectListItem();
							selectListItem.Expression = new Expression();
							if (col != null)
							{
								selectListItem.Expression.Text = fromItem.Alias + "." + col.Name;
								selectListItem.Expression.Column = col;
							}
							else
							{
								// A checked entry that does not resolve to a column is written as
								// alias.*, the all-columns row.
								selectListItem.Expression.Text = fromItem.Alias + ".*";
							}
							selectStatement.SelectList.Add(selectListItem);
						}
					}
				}
			}

			for (int i = 0; i < dd.ConnectionLines.Count; i++)
			{
				JoinLine line = dd.ConnectionLines[i];
				AddRelation(line);
			}
		}

		//build relation diagram
		public void BuildDiagram()
		{
			// Returns at once while a BeginUpdate batch is open. The rest of the method runs with
			// isLoadingContent set, so ChangeContent stays silent throughout the rebuild.
			if (beginUpdateCount > 0) 
				return;
			isLoadingContent = true;

			ServiceManager.Wait.Start();
			try
			{
				ArrayList usedRectangle = new ArrayList();
				// A working copy of the FROM list, so matched items can be struck off without
				// changing the statement itself.
				FromListItemCollection fromList = selectStatement != null ? selectStatement.FromList.Clone() : null;

				//delete old control from the diagram
				for (int i = controls.Count - 1; i >= 0; i--)
				{
					if (controls[i] is FromListControl)
					{
						FromListControl tableForm = (FromListControl)controls[i];
						tableForm.UnInit();
						//delete table control not contained in selectStatement.
						bool used = false;
						for (int j = 0; fromList != null && j < fromList.Count; j++)
						{
							FromListItem fromItem = fromList[j];
							// A control is kept only when both its alias and its table name match
							// an item. That item's generated alias is recomputed, and the item is
							// then bound to the control.
							if (fromItem.Alias != null && 
								fromItem.Alias == tableForm.Alias && 
								fromItem.TableName == tableForm.TableName)
							{
								if (fromItem.IsAliasGenerated)
								{
									fromItem.GeneratedAlias = GenerateAlias(tableForm, tableForm.TableObject);
									fromItem.ValidationRequired = false;
								}

								if (tableForm.TableObject != null)
									fromItem.TableName = tableForm.TableObject.FullName;

								tableForm.FromItem = fromItem;
								tableForm.UpdateSize();
								tableForm.SetIsSelected(tableForm.IsSelected);
								used = true;
								fromList.RemoveAt(j);
								usedRectangle.Add(tableForm.Bounds);
								break;
							}
						}
						if (!used)
						{
							controls.RemoveAt(i);
						}
						else
						{
							// relayout to the top
							((FromListControl)controls[i]).LayoutColumns();
						}
					}
				}

				dd.InitializeGrid();

				// With no statement, every table control has been removed by this point. The
				// finally block still refreshes and stops the wait cursor.
				if (selectStatement == null)
					return;

				// add similar data controls 
				if (fromList.Count > 0)
				{
					Rectangle rectangle = base.ClientRectangle;
					int height = 0;
					int top = 10;
					int left = 10;
					// New controls are laid out in rows starting at (10,10), with a 40-pixel
					// horizontal gap and a 10-pixel row gap. The wrap test comes after placement.
					// For example, with a client width of 464 and controls 150 wide: the first
					// goes at 10 (10+300 < 464, so the next left is 200); the second goes at 200,
					// and 200+300 >= 464 wraps the next control to a new row.
					for (int i = 0; i < fromList.Count; i++)
					{
						FromListItem fromItem = fromList[i];
						FromListControl childForm = CreateTableForm(fromItem.Alias, fromItem, left, top);
						if (childForm.Height > height)
							height = childForm.Height;
						if ((left + 2 * childForm.Width) >= rectangle.Left +rectangle.Width)
						{
							top += height + 10;
							left = 10;
							height = 0;
						}
						else
						{
							left += childForm.Width + 40;
						}
						// A new control that overlaps an existing or newly placed one is pushed to
						// 40 pixels right of that rectangle.
						foreach (Rectangle used in usedRectangle)
							if (childForm.Bounds.IntersectsWith(used))
								childForm.Left = used.Right + 40;
						usedRectangle.Add(childForm.Bounds);
					}
				}
				usedRectangle.Clear();
				usedRectangle = null;


				// build relations
				for (int i = 0; i < selectStatement.Joins.Count; i++)
				{
					Join join = selectStatement.Joins[i];
					if (join.Criteria != null)
					{
						for (int j = 0; j < join.Criteria.Count; j++)
						{
							FromListControl fromTableForm = null;
							FromListControl toTableForm = null;
							// A line is drawn only when both sides of the criterion name FROM
							// items that have controls. Criteria that AddJoin rejects are deleted
							// from the join.
							if (join.Criteria[j].LeftExpr.FromListItem != null)
							{
								fromTableForm = FindTableFormByItem(join.Criteria[j].LeftExpr.FromListItem);
							}
							if (join.Criteria[j].RightExpr.FromListItem != null)
							{
								toTableForm = FindTableFormByItem(join.Criteria[j].RightExpr.FromListItem);
							}
							if (fromTableForm != null && toTableForm != null)
							{
								if (!AddJoin(fromTableForm, toTableForm, join, join.Criteria[j]))
								{
									join.Criteria.RemoveAt(j--);
								}
							}
						}
					}
					// A join left with no criteria is removed from the statement, and i-- revisits
					// the index that moved into its place.
					if (join.Criteria.Count == 0)
					{
						selectStatement.Joins.RemoveAt(i--);
					}
				}

				// check the columns used in the select list
				for (int i = 0; i < selectStatement.SelectList.Count; i++)
				{
					if (selectStatement.SelectList[i].Expression != null)
					{
						if (selectStatement.SelectList[i].Expression.Column != null)
						{
							IDbColumn dbColumn = selectStatement.SelectList[i].Expression.Column;
							IDbTable table = (IDbTable)dbColumn.OwnerObject;
							FromListControl tableForm = FindTableFormByItem(selectStatement.SelectList[i].Expression.FromListItem);
							if (tableForm != null)
							{
								// The +1 skips the all-columns row, matching the index mapping
								// used in ChangeCheck.
								tableForm.SetItemState(table.Columns.IndexOf(dbColumn.Name) + 1, true);
							}
						}
						else if (selectStatement.SelectList[i].Expression.FromListItem != null)
						{
							FromListControl tableForm = FindTableFormByItem(selectStatement.SelectList[i].Expression.FromListItem);
							if (tableForm != null)
							{
								// A select item tied to a FROM item but to no column checks that
								// table's all-columns row.
								tableForm.SetItemChecked(0, true);
							}
						}
					}
				}
				// Forces creation of the window handle of each direct child of this control.
				foreach (Control control in this.Controls)
					control.CreateControl();
			}
			finally
			{
				// The finally block always refreshes and clears the loading flag. ChangeContent is
				// not raised from here, so callers that need it call it afterwards.
				this.Refresh();
				ServiceManager.Wait.Stop();
				isLoadingContent = false;
			}
		}

		//remove the relation condition of the line from the selectStatement
		internal void RemoveRelationLine(JoinLine line)
		{
			// Finds the line's two columns by name in each side's table and removes that criterion
			// from the line's join. The join itself is dropped from the statement once it has no
			// criteria left.
			if (selectStatement != null)
			{
				FromListItem srcItem = line.GetLeftTableControl().FromItem;
				FromListItem dstItem = line.GetRightTableControl().FromItem;

				if (srcItem != null && dstItem != null)
				{
					IDbColumn srcCol = srcItem.Table.Columns[line.GetLeftColumnName()];
					IDbColumn dstCol = dstItem.Table.Columns[line.GetRightColumnName()];

					line.GetJoinDefinition().RemoveCriteria(srcItem, dstItem, srcCol, dstCol);
					if (line.GetJoinDefinition().Criteria.Count == 0)
					{
						selectStatement.Joins.Remove(line.GetJoinDefinition());
					}
				}
			}
		}

		/// <summary>
		/// Needs a statement to be loaded. It removes the item from the statement and reports the
		/// change.
		/// </summary>
		public void RemoveTableItem(FromListItem item)
		{
			selectStatement.RemoveFromListItem(item);
			ChangeContent();
		}

		/// <summary>
		/// add relation condition to Relation view according to the dragging started from 
		/// fromItem1 - initial column
		/// fromItem2 - ending column
		/// </summary>
		public Join AddRelation(FromListItem fromItem1, FromListItem fromItem2, IDbColumn column1, IDbColumn column2)
		{
			// Returns null when there is no statement, either item is null, or the same column
			// pair already exists in either direction. Otherwise it returns the existing or new
			// join holding the added criterion. Both columns must be non-null, because their names
			// are read.
			Join join = null;
			if (selectStatement != null)
			{
				if (fromItem1 != null  && fromItem2 != null)
				{
					Criterion criteria = null;
					join = selectStatement.Joins.Find(fromItem1, fromItem2);
					if (join != null)
					{
						for (int i = 0; i < join.Criteria.Count; i++)
						{
							criteria = join.Criteria[i];
							if ((criteria.LeftExpr.Column == column1 &&
								criteria.LeftExpr.FromListItem == fromItem1 &&
								criteria.RightExpr.Column == column2 &&
								criteria.RightExpr.FromListItem == fromItem2) ||
								(criteria.LeftExpr.Column == column2 &&
								criteria.LeftExpr.FromListItem == fromItem2 &&
								criteria.RightExpr.Column == column1 &&
								criteria.RightExpr.FromListItem == fromItem1))
								return null;
						}
					}
					
					criteria = new Criterion();
					criteria.LeftExpr = new Expression();
					criteria.RightExpr = new Expression();
					if (join != null)
					{
						// The new criterion follows the orientation of the existing join: its left
						// side is always the join's left table.
						if (join.LeftTable == fromItem1)
						{
							criteria.LeftExpr.FromListItem = fromItem1;
							criteria.LeftExpr.Column = column1;
							criteria.LeftExpr.Text = column1.Name;
							criteria.RightExpr.FromListItem = fromItem2;
							criteria.RightExpr.Column = column2;
							criteria.RightExpr.Text = column2.Name;
						}
						else
						{
							criteria.LeftExpr.FromListItem = fromItem2;
							criteria.LeftExpr.Column = column2;
							criteria.LeftExpr.Text = column2.Name;
							criteria.RightExpr.FromListItem = fromItem1;
							criteria.RightExpr.Column = column1;
							criteria.RightExpr.Text = column1.Name;
						}
					}
					else
					{
						criteria.LeftExpr.FromListItem = fromItem1;
						criteria.LeftExpr.Column = column1;
						criteria.LeftExpr.Text = column1.Name;
						criteria.RightExpr.FromListItem = fromItem2;
						criteria.RightExpr.Column = column2;
						criteria.RightExpr.Text = column2.Name;
					}
					criteria.Criteria.LogicalOperation = "null";
					
					// A new join takes fromItem1 as its left table and is added to the statement
					// before the criterion is attached.
					if (join == null)
					{
						join = new Join();
						join.LeftTable = fromItem1;
						join.RightTable = fromItem2;
						selectStatement.Joins.Add(join);
					}
					join.Criteria.Add(criteria);
				}
			}
			return join;
		}

		//add relation condition to Select Statement
		private void AddRelation(JoinLine line)
		{
			// Used by MakeView. It looks up each side's FROM item by table object, ANDs an
			// equality criterion built from the line into Where, and passes Where to
			// AddJoinCondition.
			if (selectStatement != null)
			{
				FromListItem srcItem;
				FromListItem dstItem;
				srcItem = selectStatement.FromList[line.GetLeftTableControl().TableObject];
				dstItem = selectStatement.FromList[line.GetRightTableControl().TableObject];

				if (srcItem != null && dstItem != null)
				{
					Criterion criteria = new Criterion();
					criteria.LeftExpr = new Expression();
					criteria.LeftExpr.Column = srcItem.Table.Columns[line.GetLeftColumnName()];
					criteria.LeftExpr.Text = line.GetLeftQualifiedName();
					criteria.RightExpr = new Expression();
					criteria.RightExpr.Column = dstItem.Table.Columns[line.GetRightColumnName()];
					criteria.RightExpr.Text = line.GetRightQualifiedName();
					criteria.Relation= line.GetJoinOperator();

					selectStatement.Where.Criteria.AddAndCondition(criteria);

					//Add Join
					selectStatement.AddJoinCondition(selectStatement.Where, ClauseType.Where);

					selectStatement.ShowSelectStruct();
				}
			}
		}

		//to replace new alias, if it already exists
		private string GenerateAlias(FromListControl srcTableControl, IDbTable value)
		{
			// A null table gives an empty alias. Quotes are stripped from the table name using the
			// connection's converter. While another control already uses that name as its table
			// name or alias, suffixes _1, _2 and so on are tried; for example, "Orders" taken
			// gives "Orders_1", and if that is taken too, "Orders_2". A control that matches
			// srcTableControl itself does not count as a clash.
			if (value == null) return String.Empty;

			// remove quotes from name
			ISchemaObjectNameConverter nameConverter = (ISchemaObjectNameConverter)mDataConnectionSupport.Factory.CreateObject("SchemaObjectNameConverter");
			string alias = nameConverter.ClearQuotes(value.Name);
			
			// verify if name already exists
			FromListControl tableControl = FindTableFormByName(alias);
			if (tableControl != null && tableControl != srcTableControl)
			{
				int i = 1;
				string baseAlias = alias;
				do
				{
					alias = baseAlias + "_" + i.ToString();
					tableControl = FindTableFormByName(alias);
					i++;
				}
				while (tableControl != null && tableControl != srcTableControl);
			}
			return alias;
		}
		#endregion

		#region Drag&Drop Events
		//handle drag and drop event
		protected override void OnDragDrop(DragEventArgs e)
		{
			// A project item is resolved to a table through its own valid connection by its
			// FullName property. Any other data is read directly as a metadata table.
			if (mDataConnectionSupport == null)
				throw new Exception("DataDiagramEditor: connection not initialized!");

			IDbTable srcTable = null;
			try 
			{
				if (e.Data.GetDataPresent(ConfigRes.ObjectItemFormat))
				{
					IProjectItem projectItem = (IProjectItem)e.Data.GetData(ConfigRes.ObjectItemFormat);
					if (projectItem.Project.Connection != null && 
						projectItem.Project.Connection.IsValid)
					{
						srcTable = projectItem.Project.Connection.ConnectionSupport.CreateObjectByType((string)projectItem.GetProperty("FullName"), false, true, projectItem.Type) as IDbTable;
					}
				}
				else
				{
					srcTable = (IDbTable)e.Data.GetData(ConfigRes.MetaDataTableFormat);
				}

				e.Effect = System.Windows.Forms.DragDropEffects.None;
				// A table from any other connection is dropped silently. Describe errors are shown
				// and also abandon the drop.
				if (srcTable == null || srcTable.ConnectionSupport != mDataConnectionSupport)
					return;

				srcTable.Describe(false);
			}
			catch (Exception ex) 
			{
				ServiceManager.Messages.ShowError((IWin32Window)null, ex);
				return;
			}

			FromListControl srcTableControl;
			Point pointTo = new Point(e.X , e.Y);
			// The drop point arrives in screen coordinates and is converted to surface
			// coordinates, so the current scroll offset of dd is taken into account.
			pointTo = dd.PointToClient(pointTo);

			// The first drop on an empty editor builds a statement from whatever controls are
			// already on the surface.
			if (selectStatement == null)
				MakeView();

			FromListItem fromItem = new FromListItem();
			fromItem.GeneratedAlias = GenerateAlias(null, srcTable);
			fromItem.ValidationRequired = false;
			fromItem.Table = srcTable;

			// The first table also adds a bare "*" select item, which ChangeCheck later replaces
			// once columns are checked.
			if (selectStatement.FromList.Count == 0)
			{
				SelectListItem selectListItem = new SelectListItem();
				selectListItem.Expression = new Expression();
				selectListItem.Expression.Text = "*";
				selectStatement.SelectList.Add(selectListItem);
			}

			selectStatement.FromList.Add(fromItem);
			srcTableControl = CreateTableForm(fromItem, pointTo.X, pointTo.Y);

			// Clears every other selection so the new control ends up as the only selected table.
			SelectTableForm(null);
			SelectedTable = srcTableControl;
			srcTableControl.SetIsSelected(true);
			ChangeContent();

			base.Focus();
		}


		//handle drag and drop event
		protected override void OnDragEnter(DragEventArgs e)
		{
			// A project item is accepted only when its connection uses this editor's
			// ConnectionSupport.
			e.Effect = System.Windows.Forms.DragDropEffects.None;

			if (e.Data.GetDataPresent(ConfigRes.MetaDataTableFormat))
			{
				IDbTable srcTable = e.Data.GetData(ConfigRes.MetaDataTableFormat) as IDbTable;
				if (srcTable != null && srcTable.ConnectionSupport == mDataConnectionSupport)
					e.Effect = System.Windows.Forms.DragDropEffects.Copy;
			}
			else if (e.Data.GetDataPresent(ConfigRes.ObjectItemFormat))
			{
				IProjectItem projectItem = (IProjectItem)e.Data.GetData(ConfigRes.ObjectItemFormat);
				if (projectItem.Project.Connection != null && 
					projectItem.Project.Connection.ConnectionSupport == mDataConnectionSupport)
					e.Effect = System.Windows.Forms.DragDropEffects.Copy;
			}
		}

		//handle drag and drop event
		protected override void OnDragOver(DragEventArgs e)
		{
			// Unlike OnDragEnter, any project item is accepted here without a connection check;
			// OnDragDrop applies that check later. CanPaste relies on this method.
			e.Effect = System.Windows.Forms.DragDropEffects.None;

			if (e.Data.GetDataPresent(ConfigRes.MetaDataTableFormat))
			{
				IDbTable srcTable = e.Data.GetData(ConfigRes.MetaDataTableFormat) as IDbTable;
				if (srcTable != null && srcTable.ConnectionSupport == mDataConnectionSupport)
					e.Effect = System.Windows.Forms.DragDropEffects.Copy;
			}
			else if (e.Data.GetDataPresent(ConfigRes.ObjectItemFormat))
			{
				e.Effect = System.Windows.Forms.DragDropEffects.Copy;
			}
		}
		#endregion

		#region Scroll and Size Management

		protected override void WndProc(ref Message m)
		{
			switch (m.Msg)
			{
				case WM_HSCROLL:
				case WM_VSCROLL:
					// Default scroll handling runs first, then every join line is redrawn.
					base.WndProc(ref m);
					for (int i = 0; i < dd.ConnectionLines.Count; i++)
					{
						dd.ConnectionLines[i].Refresh();
					}
					break;
				default:
					base.WndProc(ref m);
					break;
			}
		}

		/// <summary>
		/// Pairs with SaveSelectionState. It focuses the surface, sets RestoreSelection, and
		/// reselects the saved tables. mSelectedForm ends as the single saved table, null when
		/// several were saved, or unchanged when none were. The saved lines are appended to the
		/// surface's selected lines and each is flagged selected.
		/// </summary>
		public void RestoreSelectionState()
		{
			dd.Focus();
			restoreSelection = true;
			for (int i = 0; i < selectedElementList.Count; i++)
			{
				mSelectedForm = (FromListControl)selectedElementList[i];
				mSelectedForm.SetIsSelected(true);
			}
			if (selectedElementList.Count > 1)
				mSelectedForm = null;
			dd.SelectedConnectionLines.AddRange(backupGridHolder);
			for (int i = 0; i < dd.SelectedConnectionLines.Count; i++)
				dd.SelectedConnectionLines[i].IsSelected = true;
		}

		//log the current items selected before making selecting statemnet
		internal void SaveSelectionState()
		{
			// Replaces both snapshots with the currently selected join lines and table controls.
			int i;

			selectedElementList.Clear();
			backupGridHolder.Clear();
			backupGridHolder.AddRange(dd.SelectedConnectionLines);
			for (i = 0; i < controls.Count; i++)
			{
				if (controls[i] is FromListControl)
				{
					FromListControl tableControl = (FromListControl)controls[i];
					if (tableControl.IsSelected)
					{
						selectedElementList.Add(tableControl);
					}
				}
			}
		}

		/// <summary>
		/// Set by RestoreSelectionState and exposed for other code; nothing in this class clears
		/// it.
		/// </summary>
		private bool restoreSelection = false;
		internal bool RestoreSelection
		
		{
			get { return restoreSelection; }
			set { restoreSelection = value; }
		}

		//Build Diagram Control According to SelectStatement.
		//Make Diagram Reflect About Change of SelectStatement
		private void AdjustViewFields(FromListControl tableControl, IDbTable table)
		{
			//Adjust for SelectList
			for (int i = selectStatement.SelectList.Count - 1; i >= 0; i --)
			{
				SelectListItem selectItem = selectStatement.SelectList[i];
				AdjustField(selectStatement.SelectList, table, selectItem.Expression, i);
			}

			//Adjust for OrderBy
			for (int i = selectStatement.OrderByList.Count - 1; i >= 0; i --)
			{
				OrderByItem selectItem = selectStatement.OrderByList[i];
				AdjustField(selectStatement.OrderByList, table, selectItem.Expression, i);
			}

			//Adjust for GroupBy
			for (int i = selectStatement.GroupByList.Count - 1; i >= 0; i --)
			{
				OrderByItem selectItem = selectStatement.GroupByList[i];
				AdjustField(selectStatement.GroupByList, table, selectItem.Expression, i);
			}

			//Adjust for Where
			if (!AdjustCriterion(selectStatement.Where, table))
				selectStatement.Where.Clear();

			// Adjust for Having
			if (!AdjustCriterion(selectStatement.Having, table))
				selectStatement.Having.Clear();
		}

		// if expression column is removed from the table cause of alter, remove it also from select statement
		private void AdjustField(System.Collections.CollectionBase collection, IDbTable table, Expression exp, int index)
		{
			// Only expressions bound to a column owned by this table are checked. The item is
			// removed when no column with that name remains.
			if (exp.Column == null || exp.Column.OwnerObject != table)
				return;
			bool exists = false;
			for (int i = 0; i < table.Columns.Count; i ++)
			{
				if (exp.Column.Name == table.Columns[i].Name)
				{
					exists = true;
					break;
				}
			}
			if (!exists)
			{
				collection.RemoveAt(index);
			}
		}

		// if expression column is removed from the table cause of alter, remove it also from criterion
		private bool AdjustCriterion(Criterion crit, IDbTable table)
		{
			// A criterion with children is valid only if every child is. A leaf with no column on
			// either side is always valid.
			if (crit.Criteria.Count != 0)
			{
				for (int i = 0; i < crit.Criteria.Count; i ++)
				{
					if (!AdjustCriterion(crit.Criteria[i], table))
					{
						return false;
					}
				}
			}
			else
			{
				bool lColOK = crit.LeftExpr != null && crit.LeftExpr.Column != null;
				bool rColOK = crit.RightExpr != null && crit.RightExpr.Column != null;
				if (!lColOK && !rColOK)
					return true;
				// A leaf is valid when, for some column of the table, either referenced side
				// belongs to another table or matches that column by reference or by full name.
				// With a table that has no columns, the loop never runs and the leaf is invalid.
				for (int i = 0; i < table.Columns.Count; i ++)
				{
					if (lColOK && 
						(crit.LeftExpr.Column.OwnerObject != table || 
						crit.LeftExpr.Column == table.Columns[i] ||
						crit.LeftExpr.Column.FullName == table.Columns[i].FullName) ||
						rColOK &&
						(crit.RightExpr.Column.OwnerObject != table ||
						crit.RightExpr.Column == table.Columns[i] ||
						crit.RightExpr.Column.FullName == table.Columns[i].FullName))
						return true;
				}
				return false;
			}
			return true;
		}

		//when connection to database is changed, then try to modify the layout of diagram
		void OnHierarchyNodeDeleted(object sender, NodeEventArgs e)
		{
			// Deleting a column is handled as a change to its owning table; nodes that are neither
			// columns nor tables are ignored.
			if (e.Node.NodeObject is IDbColumn)
			{
				OnHierarchyNodeChanged( (IDbTable)((IDbColumn)e.Node.NodeObject).OwnerObject );
				return;
			} 
			
			if (!(e.Node.NodeObject is IDbTable))
			{
				return;
			}

			bool tableDeleted = false;
			IDbTable deletedTable = (IDbTable)e.Node.NodeObject;
			for (int i = 0; i < controls.Count; i++)
			{
				if (controls[i] is FromListControl)
				{
					FromListControl tableForm = controls[i] as FromListControl;
					if (tableForm != null)
					{
						// Tables match by reference, or by having the same connection and the same
						// full name.
						if (tableForm.TableObject == deletedTable ||
							tableForm.TableObject.ConnectionSupport == deletedTable.ConnectionSupport &&
							tableForm.TableObject.FullName == deletedTable.FullName)
						{
							DeleteTableFormTree(tableForm);
							// DeleteTableFormTree removes this control from the collection, so i--
							// re-examines the control that moved into its slot.
							i--;
							tableDeleted = true;
						}
					}
				}
			}
			if (tableDeleted)
			{
				ChangeContent();
			}
		}

		/// <summary>
		/// Rebinds each matching control to the new table object and prunes statement parts that
		/// refer to vanished columns. If anything matched, the diagram is rebuilt and the change
		/// reported, in that order.
		/// </summary>
		private void OnHierarchyNodeChanged(IDbTable table)
		{
			bool changed = false;

			for (int i = 0; i < controls.Count; i++)
			{
				if (controls[i] is FromListControl)
				{
					FromListControl tableForm = controls[i] as FromListControl;
					if (tableForm != null)
					{
						if (tableForm.TableObject == table ||
							tableForm.TableObject.ConnectionSupport == table.ConnectionSupport &&
							tableForm.TableObject.FullName == table.FullName)
						{
							if (tableForm.TableObject != table)
							{
								tableForm.TableObject = table;
							}
							AdjustViewFields(tableForm, table);
							changed = true;
						}
					}
				}
			}
			if (changed)
			{
				BuildDiagram();
				ChangeContent();
			}
		}

		void OnHierarchyNodeChanged(object sender, NodeEventArgs e)
		{
			if (e.Node.NodeObject is IDbColumn)
			{
				OnHierarchyNodeChanged((IDbTable)((IDbColumn)e.Node.NodeObject).OwnerObject);
			}
			else if (e.Node.NodeObject is IDbTable)
			{
				OnHierarchyNodeChanged((IDbTable)e.Node.NodeObject);
			}
		}

		/// <summary>
		/// Only added columns matter here; they are handled as a change to the owning table.
		/// </summary>
		void OnHierarchyNodeAdded(object sender, NodeAddedEventArgs e)
		{
			if (e.NewNode.NodeObject is IDbColumn)
			{
				OnHierarchyNodeChanged( (IDbTable)(e.NewNode.NodeObject as IDbColumn).OwnerObject );
			}
		}

		#region ScrollBar Management

		/// <summary>
		/// Tag "1" marks the vertical bar and anything else the horizontal one. A large step moves
		/// by one client size minus the other bar's thickness. The surface then moves opposite to
		/// the value change. For example, with a height of 272, a 16-pixel bar and a value of 600,
		/// a page up gives 344 and dd.Top increases by 256. From 0, a page down proposing 500 is
		/// limited to 256.
		/// </summary>
		private void OnScroll(object sender, System.Windows.Forms.ScrollEventArgs e)
		{
			if ((string)((ScrollBar)sender).Tag == "1")
			{
				if (e.Type == ScrollEventType.LargeDecrement)
				{
					if (vScrollBar1.Value >= base.Height)
						e.NewValue = vScrollBar1.Value - base.Height + hScrollBar1.Height;
					else
						e.NewValue = 0;
				}
				if (e.Type == ScrollEventType.LargeIncrement)
				{
					if (vScrollBar1.Value + base.Height < e.NewValue)
						e.NewValue = vScrollBar1.Value + base.Height - hScrollBar1.Height;
				}
				dd.Top -= e.NewValue - vScrollBar1.Value;
			}
			else
			{
				if (e.Type == ScrollEventType.LargeDecrement)
				{
					if (hScrollBar1.Value >= base.Width)
						e.NewValue = hScrollBar1.Value - base.Width + vScrollBar1.Width;
					else
						e.NewValue = 0;
				}
				if (e.Type == ScrollEventType.LargeIncrement)
				{
					if (hScrollBar1.Value + base.Width < e.NewValue)
						e.NewValue = hScrollBar1.Value + base.Width - vScrollBar1.Width;
				}
				dd.Left -= e.NewValue - hScrollBar1.Value;
			}
			dd.UpdateToolTip();
		}

		/// <summary>
		/// the BeginUpdate will ignore all messages about changes
		/// needed for long diagram refreshes
		/// </summary>
		public void BeginUpdate()
		{
			// Nested calls are counted. ChangeContent and BuildDiagram stay idle until the
			// matching EndUpdate.
			beginUpdateCount ++;
		}

		/// <summary>
		/// the EndUpdate will release the BeginUpdate and call BuildDiagram
		/// needed for long diagram refreshes
		/// </summary>
		public void EndUpdate()
		{
			// Extra EndUpdate calls are ignored. Only the call that brings the count to zero
			// rebuilds the diagram, and it does not raise ContentChanged.
			if (beginUpdateCount > 0)
			{
				beginUpdateCount --;
				if (beginUpdateCount == 0)
				{
					BuildDiagram();
				}
			}
		}

		//reset the scroll bar
		protected override void OnResize(EventArgs e)
		{
			// Growing the control shrinks the scroll range by the same amount, and shrinking it
			// widens the range. For example, a width change from 464 to 564 lowers
			// hScrollBar1.Maximum from 5000 to 4900.
			if (baseSize.Width > 0)
			{
				if (baseSize.Width != base.Width)
					hScrollBar1.Maximum += baseSize.Width - base.Width;
				if (baseSize.Height != base.Height)
					vScrollBar1.Maximum += baseSize.Height - base.Height;
				baseSize = base.Size;
			}
			base.OnResize(e);
		}
		#endregion
	
		#endregion

		/// <summary>
		/// Removes the select item only when it is the sole item and is a bare "*" with no
		/// function, FROM item or column, so a table-qualified star stays.
		/// </summary>
		private void RemoveDefaultSelectItem()
		{
			if(selectStatement.SelectList.Count == 1 && selectStatement.SelectList[0].Expression.Text == "*" &&
				MiscUtils.IsEmpty(selectStatement.SelectList[0].Expression.Function) && selectStatement.SelectList[0].Expression.FromListItem == null &&
				selectStatement.SelectList[0].Expression.Column == null)
				selectStatement.SelectList.RemoveAt(0);
		}

		/// <summary>
		/// Puts back a bare "*" only when the select list is empty, so the statement always selects
		/// something.
		/// </summary>
		private void AddDefaultSelectItem()
		{
			if(selectStatement.SelectList.Count == 0)
			{
				SelectListItem selectListItem = new SelectListItem();
				selectListItem.Expression = new Expression();
				selectListItem.Expression.Text = "*";
				selectStatement.SelectList.Add(selectListItem);
			}
		}
	}
}
