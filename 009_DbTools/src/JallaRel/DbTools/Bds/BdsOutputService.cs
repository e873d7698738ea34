using System;
using System.Collections;
using System.Windows.Forms;
using Borland.Studio.ToolsAPI;

using JallaRel.Common;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
namespace JallaRel.DbTools.Bds
{
	///<summary>
	///This class defines the BDS output service.
	///</summary>
    ///<remarks>
    ///This service works in some strange manner. When trying to display an output message (with
    ///a MessageService) all messages are added to a special group called Compiler Messages,
    ///regardless of the group name. So this is a singleton service. It is the reason why we can
    ///emulate multiple output panes. I recognized that one can "lose" the output when you open
    ///and close the group several times too fast. To avoid this, we only instantiate these
    ///groups when truly needed.
    ///</remarks>
	internal class BdsOutputService : IOutputService, IDisposable
	{
		///<summary>
		///Constructor
		///</summary>
		public BdsOutputService()
		{
			// The marshal control has to be registered in ServiceManager.Globals before this
			// constructor runs, otherwise OutputString has no control to marshal calls onto the UI
			// thread.
			m_oSyncControl = (Control)ServiceManager.Globals[ConfigRes.MarshalControl];
		}

		///<summary>
		///Initialize the service
		///</summary>
		public void Initialize()
		{
			int hEnter = Tracer.Enter("BdsOutputService");
			
			m_osMessageService = (IOTAMessageService)BorlandIDE.GetService(typeof(IOTAMessageService));

            // Subscribing here lets a pane drop its group reference when the user closes the
            // group, so the next output creates a fresh group.
            m_osMessageService.MessageGroupDeleted += new MessageGroupHandler(this.OnGroupDeleted);			

			// create the output window
			m_owWindow = new BdsOutputWindow();

			// register output window
			((BdsWindowService)ServiceManager.Windows).AddToolWindow(m_owWindow);

			// setup the menu
			m_cbViewMenu = ServiceManager.CommandBars[ConfigRes.ViewMenuBar];

			// check if some panes were added before we are initialized
			foreach (OutputPane pane in m_alstPanes)
			{
				// Panes added before Initialize get no menu command, because m_cbViewMenu was
				// still null when they were added, so their commands are created here.
				this.AddMenuItemForPane(pane);
			}

			Tracer.Leave(hEnter);
		}

		///<summary>
		///Dispose the object
		///</summary>
		public void Dispose()
		{
			if (m_osMessageService !=  null)
			{
				// Only groups that were actually created are removed; for panes that have had no
				// output yet, Group is still null.
				ICollection panes = m_htPaneCache.Values;

				foreach (OutputPane pane in panes)
				{
					m_osMessageService.RemoveMessageGroup(pane.Group);
				}
				m_osMessageService = null;
			}
			m_owWindow = null;

			System.GC.SuppressFinalize(this);
		}

        ///<summary>
        ///Returns the BDS message service
        ///</summary>
        public IOTAMessageService NativeMessageService
		{
			get { return m_osMessageService;  }
		}

		private void AddMenuItemForPane(OutputPane pane)
		{
			// if no menu, do nothing
			if (m_cbViewMenu == null)
				return;

			// generate id
			string cmdId = "CRShowOutputPane" + pane.Name.Replace(" ", "");

			// check if command exists
			ICommand command = ServiceManager.Commands.FindCommand(cmdId, ConfigRes.GroupStandard);
			if (command == null)
			{
				// do not autocheck for backward compatibility
				string title = string.Format(SR.OutputPaneMenuItemFormat, pane.ShortCaption);
				// Commands are looked up by id first, so calling this again for a pane that
				// already has a command, such as during Initialize, does not add a second command
				// or menu item.
				command = ServiceManager.Commands.AddCommand(cmdId, 
					ConfigRes.GroupStandard, ConfigRes.CategoryView,
					title,
					title,
					pane.IconIndex,
					true,true);

				// m_htCommandCache maps the command id back to its pane so OnExecCommand can
				// resolve it.
				m_htCommandCache.Add(cmdId, pane);

				m_cbViewMenu.AddControl(command, CommandBarControlType.cbcMenuItem, m_iNextMenuId);
				// Menu ids advance in steps of 10: 3510, 3520, 3530, and so on.
				m_iNextMenuId += 10;

				// link command
				CommandTargetHelper.RegisterHandlers(cmdId, ConfigRes.GroupStandard,
					new CommandHandler(OnExecCommand),
					new CommandHandler(OnUpdateCommand));
			}
		}

		#region IOutputService Members

		public string ActivePane
		{
			get 
			{ 
				// The getter always returns null; only the setter has any effect.
				return null;
			}
			set 
			{
				// find the pane
				OutputPane pane = (OutputPane)m_htPaneCache[value];
				if (pane != null)
				{
					// only the Compiler Messages can be active
					m_osMessageService.ShowMessageView(pane.Group);
				}
			}
		}

		public IWindow Window
		{
			get { return m_owWindow; }
		}

		public void OutputString(string paneName, string text)
		{
			((IOutputService)this).OutputString(paneName, text, true);
		}

		public void OutputString(string paneName, string text, bool activatePane)
		{
			if (m_oSyncControl.InvokeRequired)
			{
				// Calls from worker threads are queued asynchronously to the UI thread, so output
				// may appear after the caller has returned.
				m_oSyncControl.BeginInvoke(new OutputStringDelegate(OutputString), new object[]{paneName, text, activatePane});
				return;
			}

			// if we are here, BDS is in the process of quitting or no project is open
			// in both we don't have to output anything
			if (UnsafeNativeMethods.IsWindowVisible(ServiceManager.MainWindow.Handle) == 0)
				return;

			// find the pane
			OutputPane pane = (OutputPane)m_htPaneCache[paneName];
			// Text sent to a pane name that was never added is dropped without notice.
			if (pane != null)
			{
				// activate it
				// NOTE: activating the pane changes the focused control,
				// so save it and restore it after the output operation
				IntPtr hFocus = UnsafeNativeMethods.GetFocus();
				pane.OutputString(text);

				if (activatePane)
					m_osMessageService.ShowMessageView(pane.Group);

				UnsafeNativeMethods.SetFocus(hFocus);
			}
		}

		public void OutputErrorString(string paneName, string text, IError error)
		{
			// the BDS message pane doesn't support linking to error location,
			// so just output a regular message
			((IOutputService)this).OutputString(paneName, text);
		}

		public void AddPane(string paneName, string caption, int iconIndex, bool showTime)
		{
			// does it already exist?
			if (m_htPaneCache[paneName] != null)
				return;

			// create output pane
			OutputPane pane = new OutputPane(this, paneName, caption, showTime, iconIndex);
			
			// Both collections have to stay in step: the Hashtable is used for lookup by name, and
			// the ArrayList keeps the order in which panes were added, which Initialize uses.
			m_htPaneCache.Add(paneName, pane);
			m_alstPanes.Add(pane);

			// add a pane to the menu
			AddMenuItemForPane(pane);
		}

		public object GetPane(string paneName)
		{
			// find the pane
			return m_htPaneCache[paneName];
		}

        public void Clear(string paneName)
        {
            // find the pane
            OutputPane pane = (OutputPane)m_htPaneCache[paneName];
            if (pane != null)
            {
                m_osMessageService.ClearMessageGroup(pane.Group);
            }
        }

		public void Unload()
		{
			this.Dispose();
		}

		#endregion

		#region Support class OutputPane
		private class OutputPane
		{
			///<summary>
			///Constructor
			///</summary>
			public OutputPane(BdsOutputService srv, string name, string caption, bool time, int iconIndex)
			{
				m_osmSrv = srv;
				m_sName = name;
				m_sShortCaption = caption;
				m_sCaption = SR.OutputPaneNamePrefix + caption;
				m_bWithTime = time;
				m_iIconIndex = iconIndex;
			}

			public string Caption
			{
				get { return m_sCaption; }
			}

			public string ShortCaption
			{
				get { return m_sShortCaption; }
			}

			public IOTAMessageGroup Group
			{
				get { return m_gpGroup; }
			}

			public int IconIndex
			{
				get { return m_iIconIndex; }
			}

			public string Name
			{
				get { return m_sName; }
			}

			///<summary>
			///Creates the output group, if not already created.
			///</summary>
			///<remarks>
			///This method must be called from an Output Service call. (Outside of an Output Service call it
			///fails to automatically scroll the messages). Returns false if the group could not be created.
			///</remarks>
			public bool CreateOutputGroup()
			{
				if (m_gpGroup == null)
				{
					// The group is created on first use, not in AddPane, so a pane that never
					// produces output never opens a group.
					m_gpGroup = m_osmSrv.NativeMessageService.AddMessageGroup(m_sCaption);
				}

				// OutputMessageGroup also uses a hack, I don't trust it
				if (m_gpGroup == null)
				{
					Tracer.WriteLine("Failed to create output pane named '" + m_sCaption + "'");
					return false;
				}

				m_gpGroup.AutoScroll = true;
				return true;
			}

			private bool IsHeader(string text)
			{
				// A header begins with "------ " (six dashes and a space), while a separator
				// begins with seven dashes. Because of the space, a separator line is never also
				// counted as a header.
				return text.TrimStart().IndexOf("------ ") == 0;
			}

			private bool IsSeparator(string text)
			{
				return text.TrimStart().IndexOf("-------") == 0;
			}

			///<summary>
			///Display string in the output pane.
			///</summary>
			///<remarks>
			///Splits the string according to the occurrence of 'newline' characters,
			///and adds each line to the message group.
			///</remarks>
			public void OutputString(string text)
			{
				if (!this.CreateOutputGroup())
					return;
			
				// add time into the message?
				string output = "";

				// m_bDetails is true between a header line and the next separator. A time stamp is
				// written only when a new block starts, so lines inside a header block are not
				// stamped one by one.
				if (m_bWithTime && ((OptionService)ServiceManager.Options).ShowEventTime)
				{
					if (m_bDetails)
					{
						m_bDetails = !IsSeparator(text);
					}
					else
					{
						output += Environment.NewLine + "- " + DateTime.Now.ToLongTimeString() + " -" + Environment.NewLine;
						m_bDetails = IsHeader(text);
					}
				}
				else {
					// add just couple of blank lines between two main query points
					if (!m_bDetails)
					{
						m_bDetails = IsHeader(text);
					}
					else
					{
						m_bDetails = !IsSeparator(text);
					}
				}
				
				output = output + text + Environment.NewLine;
			
				// BDS doesn't work with \r\n in the output, so we must split it into separate lines manually
				string[] lines = output.TrimEnd(new char[]{'\r', '\n'}).Split(new char[]{'\n'});

				IntPtr pReturn;
				foreach (string sLine in lines)
				{
					m_osmSrv.NativeMessageService.AddToolMessage("", sLine.Trim(new char[]{'\r'}), "", 0, 0, IntPtr.Zero, out pReturn, this.m_gpGroup);
				}
			}

			public void OnRemoved()
			{
				// The group is cleared here so the next CreateOutputGroup call adds a new group
				// instead of using one the IDE has deleted.
				m_gpGroup = null;
				m_bDetails = false;

				System.GC.SuppressFinalize(this);
			}

			private BdsOutputService m_osmSrv = null;
            private IOTAMessageGroup m_gpGroup = null; // delayed to further by group creation
			private bool m_bWithTime = false;
			// states in cleaning the output window
			private bool m_bDetails = false;
			private string m_sName = string.Empty;
			private string m_sCaption = string.Empty;
			private string m_sShortCaption = string.Empty;
			private int m_iIconIndex = -1;
		}
		#endregion

	    	private Control	m_oSyncControl = null;

		// bds components
        private IOTAMessageService m_osMessageService = null;

		// hash table of panes. key is the pane name, value is pane class
		Hashtable m_htPaneCache = new Hashtable();
		// hash table for command-OutputPane resolution
		Hashtable m_htCommandCache = new Hashtable();
		// pane list - needed when the package isn't initialized yet
		ArrayList m_alstPanes = new ArrayList();

		IToolWindow m_owWindow = null;
		ICommandBar m_cbViewMenu = null;
		/// <summary>
		/// Starting at 3510 places the pane commands just after index 351, in blocks of 10.
		/// </summary>
		int m_iNextMenuId = 3510; // 351 is the index of the original Output command

		private delegate void OutputStringDelegate(string paneName, string text, bool activatePane);

        private void OnGroupDeleted(object sender, MessageGroupEventArgs e)
        {
            foreach (OutputPane pane in m_htPaneCache.Values)
            {
                // Groups are matched by their full caption, so two panes with the same caption
                // would both match, and only the first one found would be reset.
                if (pane.Caption == e.Group.Name)
                {
                    pane.OnRemoved();
                    break;
                }
            }
        }

		#region Command handlers

		private void OnExecCommand(ICommand command, ref CommandStatus status)
		{
			m_owWindow.Activate();

			OutputPane pane = (OutputPane)m_htCommandCache[command.Name];
			
			// The group is created before activation, because the ActivePane setter calls
			// ShowMessageView(pane.Group) and Group is null until the group exists.
			pane.CreateOutputGroup(); // so the menu command is always able to open the pane even if it's empty

			((IOutputService)this).ActivePane = pane.Name;

			status = CommandStatus.csDefault;
		}

		private void OnUpdateCommand(ICommand command, ref CommandStatus status)
		{
			command.Enabled = command.Visible = true;

			status = CommandStatus.csDefault;
		}
		#endregion
	}
}
