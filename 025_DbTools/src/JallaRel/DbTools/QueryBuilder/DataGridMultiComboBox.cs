/*
 * Edits one query criterion inside a DataGrid cell as three equal-width parts: left expression,
 * relation and right expression. One text box and one drop-down button are moved over whichever
 * part is selected, and OnPaint draws the other two parts as plain text. The popup list is rebuilt
 * from the matching list given to SetItems each time the selected part changes. Typing or choosing
 * from the popup writes straight into the current CriterionNode's Criterion, and each choice
 * closes and reopens the grid edit so the cell redraws. The m_updatingData flag marks text changes
 * made by code, so textBox_TextChanged ignores them and BeginEdit keeps the current part.
 */
namespace JallaRel.DbTools.QueryBuilder
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	
	using JallaRel.Common;
	using JallaRel.DbTools.Data;
	


	/// <summary>
	/// This is part of the implementation of the DataGrid TableStyles and
	/// all its columns. Not intented to be used by end users.
	/// </summary>
	internal class DataGridMultiComboBox : Control
	{
		#region Variables
		/// <summary>
		/// Grid whose current row is closed and reopened when the text changes while the control is
		/// hidden.
		/// </summary>
		private DataGrid m_dataGrid;
		private DataGridCriterionColumn m_column;
		
		/// <summary>
		/// Floating list shown under the selected part; its items are rebuilt by Select.
		/// </summary>
		private PopupListBox m_popupBox = new PopupListBox();
		private DevExpress.XtraEditors.SimpleButton m_dropDownButton = new DevExpress.XtraEditors.SimpleButton();
		private DataGridTextBox m_textBox = new DataGridTextBox();

		/// <summary>
		/// Selected part: 0 is the left expression, 1 the relation, 2 the right expression.
		/// </summary>
		private int m_selectedCol = 0;
		/// <summary>
		/// True while text or edit state is changed by code; textBox_TextChanged returns at once,
		/// and BeginEdit and EndEdit skip their resets.
		/// </summary>
		private bool m_updatingData = false;
		/// <summary>
		/// Pen for the separator lines drawn between parts in OnPaint.
		/// </summary>
		private Pen m_pen = new Pen(Color.LightGray, 1);
		
		/// <summary>
		/// Candidate lists for the three parts, indexed like m_selectedCol and filled by SetItems.
		/// </summary>
		private ArrayList[] m_items = new ArrayList[3];	// Items which drive the popupBox
		/// <summary>
		/// Part chosen by the previous left click in OnMouseDown, or -1 before any click.
		/// </summary>
		private int cIndex = -1;
		
		/// <summary>
		/// Criterion text captured in BeginEdit; EndEdit compares against it to detect a change.
		/// </summary>
		private string m_valueBeforeEditing;
		
		private object[] m_expr = new object[3];	// m_expr[0==LeftExpr,1==Relation,2==RightExpr] 
		/// <summary>
		/// Node being edited; most methods dereference it without a null check, so BeginEdit must
		/// run first.
		/// </summary>
		private CriterionNode m_currentNode = null;

		#endregion Variables

		#region Constructors & Destructors

		/// <summary>
		/// Creates a new instance of the DataGridMultiComboBox class
		/// </summary>
		/// <param name="dataGrid">The DataGrid that manages the ComboBox.</param>
		public DataGridMultiComboBox(DataGrid dataGrid, DataGridCriterionColumn columnStyle) 
		{
			m_dataGrid = dataGrid;
			m_column = columnStyle;

			this.Visible = false;
			this.Font = dataGrid.Font;

			// The button is 14 pixels wide; PositionControls and OnPaint subtract this width from
			// every part.
			m_dropDownButton.Width = 14;
			m_dropDownButton.Height = 16;
			if (DbTools.WinUtils.SystemHasLargeFonts)
			{
				m_dropDownButton.Height += 4;  // In Large Fonts, increases the height of the buttons by 4 more pixels
			}
			// Provisional position only; PositionControls later puts the button at the right edge
			// of the selected part.
			m_dropDownButton.Left = Left + Width / 3;
			m_dropDownButton.BackColor = SystemColors.Window;

            m_dropDownButton.LookAndFeel.UseDefaultLookAndFeel = false;
            m_dropDownButton.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            m_dropDownButton.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
			
			m_dropDownButton.Text = "";
			m_dropDownButton.TabStop = false;

            m_dropDownButton.Image = JallaRel.DbTools.Utils.MiscUtils.GetBitmap(this.GetType().Assembly, "DropDownButton.bmp");

			m_dropDownButton.Parent = this;
			m_dropDownButton.Click += new EventHandler(this.button_Click);

			m_textBox.Top = 2;
			m_textBox.Left = 3;
			m_textBox.TabIndex = 0;
			m_textBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			m_textBox.SetDataGrid(dataGrid);
			m_textBox.SelectAll();
			m_textBox.Parent = this;
			m_textBox.TextChanged += new EventHandler(this.textBox_TextChanged);

			// A mouse down on the popup goes to the MouseEventArgs overload of button_Click, which
			// selects the item under the pointer.
			m_popupBox.MouseDown += new MouseEventHandler(this.button_Click);
			m_popupBox.MouseUp += new MouseEventHandler(this.popupBox_MouseUp);
			m_popupBox.KeyDown += new KeyEventHandler(this.popupBox_KeyDown);

			// Setting the size raises OnResize, which lays out the text box and button.
			Height = 16;
			Width = 124;
		}
		#endregion Constructors & Destructors

		#region Methods

		/// <summary>
		/// Handles key-downs before the text box sees them; returning true marks a key as handled,
		/// and false lets the text box process it.
		/// </summary>
		protected override bool ProcessKeyPreview(ref Message m)
		{
			if (m.Msg != NativeMethods.WM_KEYDOWN)
			{
				return false;
			}

			DataGrid dataGrid = m_column.DataGridTableStyle.DataGrid;
			switch ((Keys)(int)m.WParam)
			{
				// Enter commits and reopens the same row so the cell redraws with the new
				// criterion.
				case Keys.Enter:
					dataGrid.EndEdit(m_column, dataGrid.CurrentRowIndex, false);
					dataGrid.BeginEdit(m_column, dataGrid.CurrentRowIndex);
					dataGrid.Refresh();
					break;
				// Ends the edit with shouldAbort set, then moves up only when a row exists above.
				case Keys.Up:
					dataGrid.EndEdit(m_column, dataGrid.CurrentRowIndex, true);
					if(dataGrid.CurrentRowIndex > 0)
					{
						dataGrid.CurrentRowIndex--;
						dataGrid.BeginEdit(m_column, dataGrid.CurrentRowIndex);
						m.Result = new IntPtr(1);
					}
					break;
				// Assumes the grid's DataSource is a DataView; at the last row the edit is ended
				// and no row change happens.
				case Keys.Down:
					dataGrid.EndEdit(m_column, dataGrid.CurrentRowIndex, true);
					if (dataGrid.CurrentRowIndex+1 < ((System.Data.DataView)dataGrid.DataSource).Count)
					{
						dataGrid.CurrentRowIndex++;
						dataGrid.BeginEdit(m_column, dataGrid.CurrentRowIndex);
						m.Result = new IntPtr(1);
					}
					break;
				// At the left part, Left leaves the cell; otherwise it moves one part left and
				// reloads the popup and text.
				case Keys.Left:
					if (m_selectedCol == 0)
					{
						dataGrid.EndEdit(m_column, dataGrid.CurrentRowIndex, true);
						return true;
					}
					m_selectedCol--;
					Select(m_selectedCol);
					PositionControls();
					break;
				// At the right part, Right ends the edit; the method still returns true.
				case Keys.Right:
					if (m_selectedCol >= 2)
					{
						dataGrid.EndEdit(m_column, dataGrid.CurrentRowIndex, true);
						break;
					}
					m_dropDownButton.Visible = true;
					// Moving from the relation to the right part: IS NULL and IS NOT NULL keep the
					// selection on the relation, and range, pattern and list relations hide the
					// drop-down button for the right part.
					if(m_selectedCol == 1)
					{
						if (m_currentNode.Criterion.Relation == Criterion.IsNull || m_currentNode.Criterion.Relation == Criterion.IsNotNull)
						{
							break;
						}
						else if (m_currentNode.Criterion.Relation == Criterion.Between || 
								 m_currentNode.Criterion.Relation == Criterion.NotBetween || 
								 m_currentNode.Criterion.Relation == Criterion.Like || 
								 m_currentNode.Criterion.Relation == Criterion.NotLike ||
								 m_currentNode.Criterion.Relation == Criterion.In ||
								 m_currentNode.Criterion.Relation == Criterion.NotIn)
						{
							m_dropDownButton.Visible = false;
						}
					}
					m_selectedCol++;
					Select(m_selectedCol);
					PositionControls();
					break;
				// Other keys go on to the text box.
				default:
					return false;
			}

			return true;
		}

		#region Public Accessor methods

		/// <summary>
		/// Gives the popup's live item collection; Select clears and refills it whenever the part
		/// changes.
		/// </summary>
		public virtual ListBox.ObjectCollection Items
		{
			get
			{
				return m_popupBox.Items;
			}
		}

		public DevExpress.XtraEditors.SimpleButton DropDownButton
		{
			get
			{
				return m_dropDownButton;
			}	
		}

		/// <summary>
		/// Setter goes through SetText, so the new text is not parsed into the criterion.
		/// </summary>
		public override string Text
		{
			get
			{
				return m_textBox.Text;
			}
			set
			{
				SetText(value);
			}
		}
		/// <summary>
		/// Sizes the text box and button to one third of the width. Example: Width 124 gives
		/// columnWidth 41; with a 14-pixel button the text box is 25 wide, and for part 1 it starts
		/// at 42 with the button at 68.
		/// </summary>
		private void PositionControls()
		{
			if (Width > 0)
			{
				int columnWidth = Width / 3;
				m_textBox.Width = columnWidth-2 - m_dropDownButton.Width;
				m_popupBox.Width = columnWidth - m_dropDownButton.Width;
				m_textBox.Left = m_selectedCol * columnWidth + 1;
				m_dropDownButton.Left = (m_selectedCol + 1) * columnWidth - m_dropDownButton.Width;
			}
		}

		#endregion Public Accessor methods
		
		#region Public methods

		/// <summary>
		/// Starts editing a node. A normal call resets to the relation part and captures the
		/// criterion text; a call made during m_updatingData, as from a popup pick, keeps the
		/// current part and layout.
		/// </summary>
		public virtual void BeginEdit(CriterionNode criterionNode)
		{
			m_currentNode = criterionNode;
			
			if (!m_updatingData)
			{
				m_selectedCol = 1;
				m_dropDownButton.Visible = true;
				m_valueBeforeEditing = ((DataGridCriterionColumn)m_column).GetSqlGenerator().GetCriterionText(m_currentNode.Criterion, false);
			}

			// Select runs in both cases so the popup and text match the node just passed in.
			Select(m_selectedCol);

			if (!m_updatingData)
			{
				PositionControls();
			}

			Visible = true;
			m_textBox.Focus();
			m_textBox.SelectAll();
		}

		
		/// <summary>
		/// Sets the text box without parsing it; the previous flag value is restored, so nested
		/// calls keep an outer true.
		/// </summary>
		void SetText(string text)
		{
			bool saveUpdatingData = m_updatingData;
			m_updatingData = true;
			m_textBox.Text = text;
			m_updatingData = saveUpdatingData;
		}
		/// <summary>
		/// Hides the control and returns the edited node; if the criterion text now differs from
		/// the text captured in BeginEdit, the column's HideMe runs and the captured text is
		/// refreshed.
		/// </summary>
		public virtual  object EndEdit()
		{
			Visible = false;
			// During a popup pick the text is kept, because BeginEdit is called straight after.
			if (!m_updatingData)
			{
				SetText("");
			}

			String s = null;
			if (m_currentNode != null)
			{
				s = ((DataGridCriterionColumn)m_column).GetSqlGenerator().GetCriterionText(m_currentNode.Criterion, false);
			}

			// String.Compare treats two nulls as equal, so a missing node with no captured text
			// counts as unchanged.
			if (!m_updatingData && string.Compare(m_valueBeforeEditing, s) != 0)
			{
				((DataGridCriterionColumn)m_column).HideMe();
				m_valueBeforeEditing = ((DataGridCriterionColumn)m_column).GetSqlGenerator().GetCriterionText(m_currentNode.Criterion, false);
			}
			return m_currentNode;
		}
		
		#endregion Public methods

		#endregion Methods

		#region Events

		#region OnResize
		/// <summary>
		/// Text box height is the control height less 4; a negative width is clamped to 0 before
		/// PositionControls recomputes it for a positive width.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			// Height is an adjusting factor chosen as a
			// compromise between the default settings
			// of the Textbox height and a font size of 8
			m_textBox.Height = Height-4;
			int width = this.Width - m_dropDownButton.Width - 2;
			if (width > 0)
			{
				m_textBox.Width = width;
			}			
			else
			{
				m_textBox.Width = 0;
			}
			PositionControls();
		}
		#endregion OnResize

		#region OnVisibleChanged
		/// <summary>
		/// Hiding the control also hides the popup, which sits outside it on screen.
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			if (!Visible)
			{
				m_popupBox.Visible = false;
			}
		}
		#endregion OnVisibleChanged

		#region OnLostFocus
		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			m_popupBox.Visible = false;
		}
		#endregion OnLostFocus

		#region DropDown
		public event EventHandler DropDown;

		/// <summary>
		/// Raises DropDown only when it has subscribers.
		/// </summary>
		internal void FireDropDown( EventArgs e )
		{
			if( DropDown != null )
				DropDown( this, e );
		}

		#endregion DropDown

		#region Private Eventhandler methods

		/// <summary>
		/// Opens the popup. The column's drop-down event is raised before the popup is sized, so
		/// handlers run before its contents are measured.
		/// </summary>
		void button_Click(object sender, EventArgs e)
		{
			((DataGridCriterionColumn)m_column).FireDropDown(EventArgs.Empty);
			m_textBox.Focus();
			// Popup is placed under the left edge of the selected part, converted to screen
			// coordinates.
			int colWidth = Width/3; 
			PositionControls();
			m_popupBox.Location = PointToScreen(new Point(m_selectedCol * colWidth, Height));
			m_popupBox.Font = Font;
			// Fewer than 9 items fit with one spare row plus 2 pixels; for example ItemHeight 13
			// and 4 items give 13*4+13+2 = 67. Longer lists are capped at eight rows.
			if (m_popupBox.Items.Count < 9)
			{
				m_popupBox.Height = m_popupBox.ItemHeight * m_popupBox.Items.Count + m_popupBox.ItemHeight + 2;
			}
			else
			{
				m_popupBox.Height = m_popupBox.ItemHeight * 8;
			}
			// Win32 SetParent with a zero parent makes the popup a top-level window, so it can
			// extend beyond the grid.
			UnsafeNativeMethods.SetParent(m_popupBox.Handle, (IntPtr)0);
			// Preselects the first item whose display text equals the current text.
			foreach (object o in m_popupBox.Items)
			{
				if (o.ToString() == m_textBox.Text)
				{
					m_popupBox.SelectedItem = o;
					break;
				}
			}
			m_popupBox.Visible = true;
			m_popupBox.BringToFront();
			m_popupBox.Focus();
		}
		/// <summary>
		/// Mouse down on the popup: a left press inside it selects the row under the pointer, and a
		/// left press outside it hides the popup.
		/// </summary>
		void button_Click(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				//
				// Check the coordinates of e so that they are inside of
				// the client rectangle
				//
				System.Drawing.Rectangle clientRect = new Rectangle(0, 0, m_popupBox.Width, m_popupBox.Height);
				if (clientRect.Contains(new System.Drawing.Point(e.X, e.Y)))
				{
					int index = m_popupBox.IndexFromPoint(e.X, e.Y);
					if(index != -1)
					{
						m_popupBox.SelectedIndex = index;
					}
				}
				else
				{
					m_popupBox.Visible = false;
				}
			}
		}
		
		/// <summary>
		/// Left release over a selected row applies that item to the selected part of the
		/// criterion.
		/// </summary>
		void popupBox_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				//
				// Check the coordinates of e so that they are inside of
				// the client rectangle
				//
				System.Drawing.Rectangle clientRect = new Rectangle(0, 0, m_popupBox.Width, m_popupBox.Height);
				if (clientRect.Contains(new System.Drawing.Point(e.X, e.Y)))
				{
					// Both the row under the pointer and the selection must exist, so a release
					// over empty space does nothing.
					if (m_popupBox.IndexFromPoint(e.X, e.Y) != -1 && m_popupBox.SelectedIndex != -1)
					{
						m_column.StartedEditing();
						
						//
						// Deactive DataGridTextBox which consumes certain WM_MOUSEUP messages
						// and would not let us detect the missed click on DataGridMultiComboBox
						//
						m_textBox.IsInEditOrNavigateMode = false;
						
						// Choosing IS NULL or IS NOT NULL drops the right expression, and EXISTS
						// or NOT EXISTS drops the left one.
						switch (m_selectedCol)
						{
							case 0:
								m_currentNode.Criterion.LeftExpr = m_popupBox.Items[m_popupBox.SelectedIndex] as Expression;
								break;
							case 1:
								m_currentNode.Criterion.Relation = m_popupBox.Items[m_popupBox.SelectedIndex] as String;								
								if (String.Compare(m_currentNode.Criterion.Relation, Criterion.IsNotNull) == 0 || String.Compare(m_currentNode.Criterion.Relation, Criterion.IsNull) == 0)
								{
									m_currentNode.Criterion.RightExpr = null;
								}
								if (String.Compare(m_currentNode.Criterion.Relation, Criterion.NotExists) == 0 || String.Compare(m_currentNode.Criterion.Relation, Criterion.Exists) == 0)
								{
									m_currentNode.Criterion.LeftExpr = null;
								}
								break;
							case 2:
								m_currentNode.Criterion.RightExpr = m_popupBox.Items[m_popupBox.SelectedIndex] as Expression;
								break;
						}
						
						// Flag stays true across SetText and the grid's EndEdit and BeginEdit, so
						// the text is not cleared or reparsed and the part is not reset.
						m_updatingData = true;
						SetText(m_popupBox.Items[m_popupBox.SelectedIndex].ToString());
						DataGrid dataGrid = m_column.DataGridTableStyle.DataGrid;
						
						dataGrid.EndEdit(m_column, dataGrid.CurrentRowIndex, false);
						dataGrid.BeginEdit(m_column, dataGrid.CurrentRowIndex);
						m_updatingData = false;
						
						m_popupBox.Visible = false;
					}
				}
			}
		}

		/// <summary>
		/// Enter with a selection copies the item text and commits; the popup closes on Enter or
		/// Escape and stays open for other keys.
		/// </summary>
		void popupBox_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				if (m_popupBox.SelectedIndex != -1)
				{
					m_column.StartedEditing();
					// Assigned directly rather than through SetText, so textBox_TextChanged parses
					// this text into the criterion.
					m_textBox.Text = m_popupBox.Items[m_popupBox.SelectedIndex].ToString();
					DataGrid dataGrid = m_column.DataGridTableStyle.DataGrid;
					dataGrid.EndEdit(m_column, dataGrid.CurrentRowIndex, false);
					dataGrid.BeginEdit(m_column, dataGrid.CurrentRowIndex);
				}
			}
			m_popupBox.Visible = (e.KeyCode != Keys.Enter && e.KeyCode != Keys.Escape);
		}

		/// <summary>
		/// Turns typed text into criterion parts. Typing while the control is hidden restarts the
		/// grid edit on the current row.
		/// </summary>
		void textBox_TextChanged(object sender, EventArgs e)
		{
			if(m_updatingData) 
			{
				return;
			}
			if(!Visible)
			{
				m_dataGrid.EndEdit(m_column, m_dataGrid.CurrentRowIndex, true);
				m_dataGrid.BeginEdit(m_column, m_dataGrid.CurrentRowIndex);
				m_dataGrid.Refresh();
			} 
			else
			{
				// Expression parts: candidates in m_items[0] are matched by display text or by the
				// Name of their column; without a match, non-empty text becomes a new free-text
				// Expression, and empty text clears the part.
				if (m_selectedCol != 1)
				{
					Expression expr = null;
					for (int i = 0; i < m_items[0].Count; i++)
					{
						Expression candidate = (Expression)m_items[0][i];
						if (String.Compare(m_textBox.Text, candidate.ToString()) == 0 || String.Compare(m_textBox.Text, ((IDbObject)candidate.Column).Name) == 0)
						{
							expr = candidate;
							m_popupBox.SelectedIndex = i;
							break;
						}
					}

					Expression columnReferenceExpr = null;
					if(expr == null)
					{
						m_popupBox.SelectedIndex = 0;
						if(!JallaRel.DbTools.Utils.MiscUtils.IsEmpty(m_textBox.Text))
						{
							columnReferenceExpr = new Expression();
							columnReferenceExpr.Text = m_textBox.Text;
						}
					} 
					else
					{
						columnReferenceExpr = expr;
					}
					
					if (m_selectedCol == 0)
					{
						m_currentNode.Criterion.LeftExpr = columnReferenceExpr;
					}
					else
					{
						m_currentNode.Criterion.RightExpr = columnReferenceExpr;
					}
				} 
				else
				{
					// Relation text is upper-cased and runs of spaces are cut to one, so "is  not
					// null" becomes "IS NOT NULL" before the exact comparison below.
					String s = m_textBox.Text.ToUpper();
					for (int i = 1; i < s.Length; i++)
					{
						if (s[i-1] == ' ' && s[i] == ' ')
						{
							s = s.Remove(i,1);
							i--;
						}
					}
					// Only an exact match changes the relation; unknown text leaves the previous
					// relation in place.
					for (int i = 0; i < m_items[1].Count; i++)
					{
						String s1 = (String)m_items[1][i];
						if (String.Compare(s, s1) == 0)
						{
							m_currentNode.Criterion.Relation = s1;
							m_popupBox.SelectedIndex = i;
							if (String.Compare(s, Criterion.IsNotNull) == 0 || String.Compare(s, Criterion.IsNull) == 0)
							{
								m_currentNode.Criterion.RightExpr = null;
							}
							break;
						}
					}
				}
			}
		}

		#endregion Private Eventhandler methods

		#region OnPaint
		/// <summary>
		/// Draws the two parts not covered by the text box, splitting the width without the button
		/// into thirds.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics g = e.Graphics;

			int w = Width-m_dropDownButton.Width;

			System.Drawing.SolidBrush b = new System.Drawing.SolidBrush(Color.Black);
			if (m_selectedCol != 0)
			{
				if (m_currentNode.Criterion.LeftExpr != null)
				{
					g.DrawString(m_currentNode.Criterion.LeftExpr.ToString(), Font, 
						b, new RectangleF(0, 2, w/3-2, Height+2));
				}
				g.DrawLine(m_pen, w/3, 0, w/3, Height);
			}
			if (m_selectedCol != 1)
			{
				// A missing relation is set to "=" here, so painting also changes the criterion.
				if (m_currentNode.Criterion.Relation == null)
				{
					m_currentNode.Criterion.Relation = "=";
				}
				SizeF sf = g.MeasureString(m_currentNode.Criterion.Relation, Font);
				// Centers the relation in its third. Example: Width 124 gives w 110 and a third of
				// 36; text 12 wide gives middle 12, so it is drawn at x 48.
				int middle = (w/3-(int)sf.Width)/2; 
				Rectangle operatorBounds = new Rectangle(w/3, 2, 2*w/3 - 2, Height+2);
				if (middle > 0)
				{
					operatorBounds.X = operatorBounds.X + middle;
				}
				g.DrawString(m_currentNode.Criterion.Relation, Font, b, 
							 operatorBounds);
				g.DrawLine(m_pen, 2*w/3+8, 0, 2*w/3+8, Height);
						
			}
			if (m_selectedCol != 2)
			{
				if (m_currentNode.Criterion.RightExpr != null)
				{
					g.DrawString(m_currentNode.Criterion.RightExpr.ToString(), Font, 
						b, new RectangleF(2*w/3+8, 2, w-2, Height+2));
				}
			}
		}
		#endregion OnPaint
		
		/// <summary>
		/// Reloads the popup for a part with an empty first entry followed by that part's
		/// candidates, and shows that part's current value.
		/// </summary>
		private void Select(int col)
		{
			m_popupBox.Items.Clear();
			m_popupBox.Items.Add("");
			if (m_items[col] != null)
			{
				m_popupBox.Items.AddRange(m_items[col].ToArray());
			}
			String s = "";
			switch (col)
			{
				case 0:
					m_textBox.ReadOnly = false;
					if (m_currentNode.Criterion.LeftExpr != null)
						s = m_currentNode.Criterion.LeftExpr.ToString();
					break;
				case 1:
					m_textBox.ReadOnly = false;
					m_textBox.BackColor = SystemColors.Window;
					if (m_currentNode.Criterion.Relation != null)
						s = m_currentNode.Criterion.Relation;
					break;
				case 2:
					m_textBox.ReadOnly = false;
					if (m_currentNode.Criterion.RightExpr != null)
						s = m_currentNode.Criterion.RightExpr.ToString();
					break;
			}
			SetText(s);
			m_textBox.SelectAll();
		}
		
		/// <summary>
		/// Left click selects the part under the pointer; a click outside the three thirds commits
		/// and reopens the edit.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				// Fraction of the width times 3. Example: x 90 on a width of 124 gives about 2.18,
				// which is the right part.
				float colFloat = (float)e.X / ((float)Width) * 3;
				if (colFloat < 0f || colFloat >= 3f)
				{
					DataGrid dataGrid = m_column.DataGridTableStyle.DataGrid;
					dataGrid.EndEdit(m_column, dataGrid.CurrentRowIndex, false);
					dataGrid.BeginEdit(m_column, dataGrid.CurrentRowIndex);
					return;
				}

				m_dropDownButton.Visible = true;
				int col = (int)colFloat;
				// Right part: IS NULL and IS NOT NULL ignore the click, and range, pattern, list
				// and EXISTS relations hide the button.
				if (col == 2)
				{
					if (m_currentNode.Criterion.Relation == Criterion.IsNull || m_currentNode.Criterion.Relation == Criterion.IsNotNull)
					{
						return;
					}
					else if (m_currentNode.Criterion.Relation == Criterion.Between ||
								m_currentNode.Criterion.Relation == Criterion.NotBetween || 
								m_currentNode.Criterion.Relation == Criterion.Like || 
								m_currentNode.Criterion.Relation == Criterion.NotLike ||
								m_currentNode.Criterion.Relation == Criterion.In ||
								m_currentNode.Criterion.Relation == Criterion.NotIn ||
								m_currentNode.Criterion.Relation == Criterion.NotExists ||
								m_currentNode.Criterion.Relation == Criterion.Exists)
					{
						m_dropDownButton.Visible = false;
					}
				}
				else if (col == 0)
				{
					// With EXISTS or NOT EXISTS the left part is cleared and cannot be selected.
					if (m_currentNode.Criterion.Relation == Criterion.NotExists || m_currentNode.Criterion.Relation == Criterion.Exists)
					{
						m_currentNode.Criterion.LeftExpr = null;
						m_dropDownButton.Visible = false;
						return;
					}
				}
				m_selectedCol = col;
				PositionControls();
				m_popupBox.Hide();
				Select(m_selectedCol);
				// Moving onto or off the relation part rewrites the text from the criterion, with
				// cIndex telling which part was clicked before.
				if (m_selectedCol == 1 && cIndex != 1)
				{
					SetText(m_currentNode.Criterion.Relation);				
				}
				if (m_selectedCol != 1 && cIndex == 1)
				{
					if (m_selectedCol == 0 && m_currentNode.Criterion.LeftExpr != null)
					{
						SetText(m_currentNode.Criterion.LeftExpr.ToString());
					}
					if (m_selectedCol == 2 && m_currentNode.Criterion.RightExpr != null)
					{
						SetText(m_currentNode.Criterion.RightExpr.ToString());
					}
				}
				cIndex = m_selectedCol;
			}
		}

		/// <summary>
		/// Stores the three candidate lists by reference, in part order; a null list gives a popup
		/// holding only the empty entry.
		/// </summary>
		public virtual void SetItems(ArrayList column1items, ArrayList column2items, ArrayList column3items)
		{
			if (m_items != null)
			{
				m_items[0] = column1items;
				m_items[1] = column2items;
				m_items[2] = column3items;
			}
		}
		#endregion Events
	}
}
