/*
 * A start-page section with a list of quick actions and a combo box choosing what the shell shows
 * at startup. Clicking an action runs the matching shell command through ServiceManager.Commands.
 * The combo box writes to the Shell/StartupAction option only after Fill has loaded the stored
 * value and set canChangeValue. Painting of the control, the label and the list items all goes
 * through the Frame painter, which is expected to be assigned before painting.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Devart.SytaTor;
using Devart.SytaTor.Utils;
using Devart.SytaTor.App.StartPage;

internal sealed class WorkspaceControl : System.Windows.Forms.Control, IStartPageSection
{
	private const string CONNECTION_ACTION = "connection";
	private const string CREATESQL_ACTION = "sqldocument";
	private const string QUERYBUILDER_ACTION = "querybuilder";
	private const string SECURITY_ACTION = "security";
	private const string BACKUP_ACTION = "backupdb";

	private IBackgroundPainter frame;
	private ActionListBox lbActions;
	private CustomLabel lbStart;
	private ComboBox cbStart;
	private bool canChangeValue = false;

	public WorkspaceControl() 
		: base()
	{			
		Init();
		UpdateStrings();

		lbActions.Items.Add(new ActionItem(SR.WorkspaceControl_NewConnection, CONNECTION_ACTION, 206));			
		lbActions.Items.Add(new ActionItem(SR.WorkspaceControl_NewSqlDocument, CREATESQL_ACTION, 200));			
		lbActions.Items.Add(new ActionItem(SR.WorkspaceControl_ManageSecurity, SECURITY_ACTION, 305));

		cbStart.Items.Add(SR.StartUp_ShowStartPage);
		cbStart.Items.Add(SR.StartUp_CreateSql);
		cbStart.Items.Add(SR.StartUp_ShowEmpty);

		cbStart.SelectedIndex = 0;

		// The list fits its items plus 10 pixels. With row height h and three items, Height is 3h
		// + 10, so delta = 4h - (3h + 10) + 10 = h. The label, the combo box and the control then
		// move up by one row.
		lbActions.Height = lbActions.ItemHeight * lbActions.Items.Count + 10;
		int delta = lbActions.ItemHeight * 4 - lbActions.Height + 10;

		lbStart.Top -= delta;
		cbStart.Top -= delta;
		Height -= delta;

		if (WinUtils.SystemHasLargeFonts)
		{
			WinUtils.FixFPU();
			lbStart.Font = new Font("Arial", 11.5f, FontStyle.Regular, GraphicsUnit.Pixel);
		}
	}

	public Size MinimalSize
	{
		get
		{
			return Size;
		}
	}

	public IBackgroundPainter Frame
	{
		get
		{
			return frame;
		}
		set
		{
			frame = value;
		}
	}

	public void Fill()
	{
		// Only the first call loads the option and subscribes; later calls do nothing.
		if (!canChangeValue)
		{
			SetCStartUpIndex();
			ServiceManager.Options.OptionsChanged += delegate { Options_OptionsChanged(string.Empty); };
			canChangeValue = true;
		}
	}

	private void SetCStartUpIndex()
	{			
		// Stored values map to combo indexes: 0 stays 0 and values from 1 up shift down by one, so
		// 3 gives index 2. Results outside the item range become -1, meaning no selection.
		int startUpVal = (int)ServiceManager.Options.GetValue("Shell", "StartupAction"); 
		
		if (startUpVal >= 1)
			startUpVal--;

		if (startUpVal < 0 || startUpVal >= cbStart.Items.Count)
			startUpVal = -1;
			
		cbStart.SelectedIndex = startUpVal;
	}

	protected override void WndProc(ref Message m)
	{
		if (m.Msg == 0x000F) //WM_PAINT
		{
			Rectangle updateRect = Rectangle.Empty;
			// Custom painting runs only when an update region exists; the frame then paints the
			// whole client area. Otherwise the message falls through to the base.
			if (JallaRel.Common.UnsafeNativeMethods.GetUpdateRect(this.Handle, ref  updateRect, 0) != 0)
			{
				JallaRel.Common.NativeMethods.PAINTSTRUCT lpPaint = new JallaRel.Common.NativeMethods.PAINTSTRUCT();
				IntPtr hdc = JallaRel.Common.UnsafeNativeMethods.BeginPaint(this.Handle, ref lpPaint);
				if (hdc != IntPtr.Zero)
				{
					Graphics graphics = Graphics.FromHdc(hdc);
					
					Frame.DrawBackground(this, graphics, new Rectangle(Point.Empty, Size), Point.Empty);
					graphics.Dispose();
				}
									
				JallaRel.Common.UnsafeNativeMethods.EndPaint(this.Handle, ref lpPaint);
				m.Result = new IntPtr(0);
				return;
			}
		}
		else if (m.Msg == 0x0014)//WM_ERASEBKGND
		{
			// Erase is swallowed so the frame painter alone draws the background.
			m.Result = new IntPtr(0);
			return;
		}
		base.WndProc(ref m);
	}

	#region Init

	private void Init()
	{
		lbStart = new Devart.SytaTor.App.StartPage.CustomLabel();
		cbStart = new ComboBox();
		lbActions = new ActionListBox();

		this.SuspendLayout();
		this.lbActions.Name = "lbActions";
		this.lbActions.Location = new Point(0, 0);
		this.lbActions.Size = new Size(190, 52);
		this.lbActions.TabIndex = 0;
		
		// Clicks run shell commands, and item backgrounds come from the frame painter.
		this.lbActions.AddItemClicked(new IndexPredicate(ItemClicked));
		this.lbActions.AddOwnerDraw(new ItemDrawHandler(DrawItem));

		this.lbActions.SetLinksEnabled(true);
		this.lbActions.SetClickable(true);
		
		this.lbActions.IntegralHeight = false;
		this.lbActions.BorderStyle = BorderStyle.None;
		this.lbActions.SetItemTextColor(Color.FromArgb(82, 127, 189));

		this.lbStart.AutoSize = true;
		this.lbStart.Location = new Point(0, 79);
		this.lbStart.Name = "lbStart";
		this.lbStart.TabIndex = 4;

		this.lbStart.PaintBackground += new PaintEventHandler(this.lbStart_PaintBackground);
		
		this.cbStart.Location = new Point(0, 96);
		this.cbStart.Name = "cbStart";
		this.cbStart.Size = new Size(190, 21);
		this.cbStart.TabIndex = 5;
		this.cbStart.DropDownStyle = ComboBoxStyle.DropDownList;
		this.cbStart.BackColor = Color.White;

		this.cbStart.SelectedIndexChanged += new EventHandler(this.cbStart_SelectedIndexChanged);

		this.Name = "WorkspaceControl";
		this.BackColor = Color.White;
		this.Size = new Size(190, 120);
		this.TabStop = false;
		this.Controls.Add(this.cbStart);
		this.Controls.Add(lbStart);            
		this.Controls.Add(this.lbActions);            
		this.ResumeLayout(false);
	}

	private void UpdateStrings()
	{
		this.lbStart.Text = AppRes.WorkspaceControl_lbStartText;
	}
	#endregion Init

	#region Event handlers

	private void lbStart_PaintBackground(object sender, PaintEventArgs e)
	{
		Frame.DrawBackground((Control)sender, e.Graphics, e.ClipRectangle, Point.Empty);
	}

	/// <summary>
	/// Paints the frame under the item and marks the background done, so PaintItem adds only icon
	/// and text. It returns true only for index -1, the tail area, which then gets the frame alone.
	/// </summary>
	private bool DrawItem(ActionListBox sender, DrawItemEventArgs e, ref bool doNotDrawBackground)
	{
		Frame.DrawBackground(sender, e.Graphics, e.Bounds, Point.Empty);

		doNotDrawBackground = true;

		return e.Index < 0;
	}

	private bool ItemClicked(int index)
	{
		ActionItem item = lbActions.Items[index] as ActionItem;

		if (item.Key == CONNECTION_ACTION)
			NewConnectionClick();
		else if (item.Key == CREATESQL_ACTION)
			NewSqlClick();			
		else if (item.Key == QUERYBUILDER_ACTION)
			NewQueryBuilderClick();
		else if (item.Key == SECURITY_ACTION)
			NewSecurityClick();

		// Returning true for every item keeps ActionListBox from opening Key as a link; unmatched
		// keys do nothing.
		return true;
	}

	#region Click
	private void NewConnectionClick()
	{
		ServiceManager.Commands.InvokeCommand("NewConnection", "Standard", null);
	}

	private void NewSqlClick()
	{	
		ServiceManager.Commands.InvokeCommand("NewSql", "Standard", null);
	}

	private void NewQueryBuilderClick()
	{
		ServiceManager.Commands.InvokeCommand("NewQuery", "Standard", null);
	}

	private void NewSecurityClick()
	{			
		// Security needs a connection. If none exists, the user is asked; on yes a connection is
		// prompted for, and the command runs only if one now exists.
		bool executeCommand = ServiceManager.Connections.Count > 0;
		if (!executeCommand && ServiceManager.Messages.AskQuestion(null, SR.ConnectionRequired))
			executeCommand = ServiceManager.Connections.PromptAndAddConnection(Guid.Empty) != null;

		if (executeCommand)
			ServiceManager.Commands.InvokeCommand("Security", "Database", null);
	}		

	#endregion Click
	
	private void cbStart_SelectedIndexChanged(object sender, EventArgs e)
	{
		// Changes are ignored until Fill, including the SelectedIndex = 0 set in the constructor.
		// The index maps back to the option value: 0 stays 0, 1 becomes 2, 2 becomes 3.
		if (canChangeValue)
		{
			int status = cbStart.SelectedIndex;
			if (status >= 1)
				status++;

			ServiceManager.Options.SetValue("Shell", "StartupAction", status);
		}		
	}

	private void Options_OptionsChanged(string group)
	{

		if (group == "Shell" && canChangeValue && (int)ServiceManager.Options.GetValue("Shell", "StartupAction") != cbStart.SelectedIndex)
		{
			// canChangeValue is cleared so the SelectedIndexChanged raised while re-reading is not
			// written back to the options.
			canChangeValue = false;
			SetCStartUpIndex();
			canChangeValue = true;
		}
	}

	#endregion Event handlers
}
