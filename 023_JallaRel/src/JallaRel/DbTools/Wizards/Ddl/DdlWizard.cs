/*
 * Runs a DDL-generation wizard. Its pages are created only when the user first moves forward to
 * them, and they are kept in pages, with index marking the current one. The ConnectionSupport
 * setter must run before Caption or Execute, because it opens the connection and creates the DDL
 * generator whose progress is forwarded through the Progress event. Execute sends the selected
 * nodes to the generator in groups of the same type and owner, generates the script and appends it
 * to the active SQL document or to a new one. GetUISequenceState tells the host which buttons and
 * texts fit the current page.
 */
using System;
using System.Collections;

using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.DbObjects;


namespace JallaRel.DbTools.Wizards.Ddl
{
	internal class DdlWizard : IWizard
	{
		#region Constructors

		public DdlWizard(string optionGroupName) : this(optionGroupName, false)
		{
		}

		public DdlWizard(string optionGroupName, bool hideOptionsPage)
		{
			this.optionGroupName    = optionGroupName;
			this.hideOptionsPage	= hideOptionsPage;
		}
		#endregion

		#region Destructor

		/// <summary>
		/// Disposes every page created so far as a UserControl, then empties the list.
		/// </summary>
		public void Dispose()
		{
			foreach (IWizardPage page in pages)
			{
				((System.Windows.Forms.UserControl)page).Dispose();
			}

			pages.Clear();
		}

		#endregion

		#region IWizard members

		public string Caption
		{
			get
			{
				// Reads the connection name, so ConnectionSupport must be set first.
				return name + " - [" + connectionSupport.DataConnection.Name + "]";
			}
		}

		public bool ChangeSequence
		{
			get
			{
				return changeSequence;
			}
			set
			{
				changeSequence = value;
			}
		}

		public IDataConnectionSupport ConnectionSupport 
		{
			get
			{
				return connectionSupport;
			}
			set
			{
				connectionSupport = value;

				schemaType = connectionSupport.SchemaType;

				// A database-level schema type is treated as Schema for generation.
				if (schemaType == SchemaType.Database)
				{
					schemaType = SchemaType.Schema;
				}

				// Opens the connection, then creates a generator from the factory, wires it to
				// this connection and subscribes OnProgress. Every assignment creates another
				// generator.
				connectionSupport.Open();

				ddlGenerator = connectionSupport.Factory.CreateObject("DdlGenerator") 
					as IDdlGenerator;

				ddlGenerator.ConnectionSupport = connectionSupport;
				ddlGenerator.AnalyseDependencies = true;

				ddlGenerator.ObjectProcessed += 
					new ObjectProcessedEventHandler(OnProgress); 
			}
		}

		public string Name
		{
			get
			{
				return name;
			}
		}

		public ArrayList Nodes
		{
			get
			{
				return nodes;
			}
		}

		public bool WaitAsyncOperation 
		{
			get
			{
				return waitAsyncOperation;
			}
			set
			{
				waitAsyncOperation = value;
			}
		}

		public bool UsePartialDescribe 
		{
			get
			{
				return usePartialDescribe;
			}
			set
			{
				usePartialDescribe = value;
			}
		}

		public SchemaType SchemaType 
		{
			get
			{
				return schemaType;
			}
			set
			{
				schemaType = value;
			}
		}

		public string OptionGroupName 
		{
			get
			{
				return optionGroupName;
			}
		}

		public IOptionGroup OptionGroup 
		{
			get
			{
				// The group is looked up by name on first use and cached after that, unless it is
				// replaced through the setter.
				if (optionGroup == null)
					optionGroup = ServiceManager.Options.GetOptionGroup(OptionGroupName);
				return optionGroup;
			}
			set
			{
				optionGroup = value;
			}
		}

		public bool NeedShowWizard
		{
			get
			{
				// False only when exactly one database-object node is selected and the global
				// ShowDdlOptions option is off.
				return !SingleObjectSelected || 
					(bool)ServiceManager.Options.GetValue(
					ConfigRes.OptionGroupDdlGlobal, "ShowDdlOptions");				
			}
		}

		private bool SingleObjectSelected
		{
			get
			{
				return nodes.Count == 1 && nodes[0] is DbObjectNode;
			}
		}

		/// <summary>
		/// Only the first node given is kept; calls made after nodes has items add nothing. With
		/// the Objects schema type, an object owned by something other than the connection's
		/// current database switches the schema type to Schema.
		/// </summary>
		public void SetInitialNode(INode node)
		{
			if (node != null && nodes.Count == 0)
			{
				this.nodes.Add(node);
			}

			if (schemaType == SchemaType.Objects && node is DbObjectNode)
			{
				IDbObject dbObject = (IDbObject)node.NodeObject;

				if (ConnectionSupport.Database != dbObject.Owner)
				{
					schemaType = SchemaType.Schema;
				}
			}
		}

		/// <summary>
		/// Saves the current page's state and drops the pages after it when ChangeSequence is set.
		/// Then it either creates the next page or reuses one built earlier.
		/// </summary>
		public IWizardPage GetNextPage(IWizardPage currentPage)
		{
			if (currentPage != null)
			{
				currentPage.SaveState(this);

				if (!ValidateCurrent(currentPage))
				{
					return null;
				}
				else
				{
					ClearNextPages(currentPage);
				}
			}

			IWizardPage page = null;

			// index starts at -1, so the first call makes it 0, which equals the empty page count,
			// and the first page is created. This is the options page for a single selected object
			// unless options are hidden, and the object page otherwise.
			if (++index == pages.Count)
			{
				if (currentPage == null)
				{
					if (SingleObjectSelected && !hideOptionsPage)
					{
						page = new DdlOptionsPage();
					}
					else
					{
						page = new DdlObjectPage();
					}
				}
				else if (currentPage is DdlObjectPage)
				{
					if ((bool)ServiceManager.Options.GetValue(
						ConfigRes.OptionGroupDdlGlobal, "ShowDdlOptions") && !hideOptionsPage)
					{
						page = new DdlOptionsPage();
					}
					else
					{
						page = new DdlProgressPage();
					}
				}
				else if (currentPage is DdlOptionsPage)
				{
					page = new DdlProgressPage();
				}

				if (page != null)
				{
					pages.Add(page);
				}
				else
				{
					// When there is no page after the current one (for example, after the progress
					// page), index is undone and null is returned.
					index--;
				}
			}
			else if (index < pages.Count)
			{
				page = pages[index] as IWizardPage;
			}
			else
			{
				throw new IndexOutOfRangeException();
			}

			if (page != null)
			{
				page.LoadState(this);
			}

			return page;
		}

		/// <summary>
		/// Steps index back one page. If the current page is the options page at index 0, which
		/// happens when the wizard opened on it for a single object, an object page is inserted in
		/// front. Example: pages [Options] at index 0 become [Object, Options], and index stays 0.
		/// </summary>
		public IWizardPage GetPrevPage(IWizardPage currentPage)
		{
			if (currentPage != null)
			{
				currentPage.SaveState(this);
				ClearNextPages(currentPage);
			}

			IWizardPage page = null;

			if (index > 0 && index < pages.Count)
			{
				page = pages[--index] as IWizardPage;
			}
			else if (index != 0)
			{
				throw new IndexOutOfRangeException();
			}

			if (page == null && currentPage is DdlOptionsPage)
			{
				page = new DdlObjectPage();
				pages.Insert(index, page);
			}

			if (page != null)
			{
				page.LoadState(this);
			}

			return page;
		}

		/// <summary>
		/// Object page: marked First, and also BeforeExecute with the start-button text when the
		/// options page will be skipped. Options page: always BeforeExecute with the start text;
		/// also First when the single node is a "Database" object, and RequiredInput when no nodes
		/// exist. Progress page: Progress, CanAbort and Finish. Hold is added while an async
		/// operation is running.
		/// </summary>
		public UISequenceState GetUISequenceState(IWizardPage currentPage)
		{
			UISequenceStep uss = UISequenceStep.Interior;
			string nextButtonText = SR.DdlWizard_NextText;

			if (currentPage is DdlObjectPage)
			{
				uss = UISequenceStep.First;
				
				if (showObjectPage)
				{
					// Check for node selected and single object in this node
					if (nodes.Count > 0 && nodes[0] is DbObjectNode && 
						!(currentPage is DdlObjectPage))
					{
						uss |= UISequenceStep.Skip;
					}
					// Cleared after the first check, so this block runs only once.
					showObjectPage = false;
				}

				if (!(bool)ServiceManager.Options.GetValue(
					ConfigRes.OptionGroupDdlGlobal, "ShowDdlOptions") || hideOptionsPage)
				{
					uss |= UISequenceStep.BeforeExecute;
					nextButtonText = SR.DdlWizard_StartText;
				}
			}
			else if (currentPage is DdlOptionsPage)
			{
				uss = (UISequenceStep.Interior | UISequenceStep.BeforeExecute);
				
				if (nodes.Count == 1 && 
					nodes[0] is DbObjectNode && (
					((DbObject)((INode)nodes[0]).NodeObject).ObjectType == "Database"))
				{
					uss |= UISequenceStep.First;
				}
				else if (nodes.Count == 0)
				{
					uss |= UISequenceStep.RequiredInput;
				}
				nextButtonText = SR.DdlWizard_StartText;
			}
			else if (currentPage is DdlProgressPage)
			{
				uss = (UISequenceStep.Progress | UISequenceStep.CanAbort | 
					UISequenceStep.Finish);
			}

			if (waitAsyncOperation)
			{
				uss |= UISequenceStep.Hold;
			}

			UISequenceState 
				state;

			state.Step = uss;
			state.NextButtonText = nextButtonText;

			return state;
		}

		public void Abort()
		{
			// Setting the flag makes Execute return without writing a script once GenerateDDL
			// returns.
			objectProcessed = true;
			ddlGenerator.Abort();
		}

		public void Execute()
		{
			ServiceManager.Wait.Start();

			try
			{
				ArrayList objectGroup = new ArrayList();

				string	lastType = string.Empty,
						lastOwner = string.Empty;
						
				bool    firstElement;

				// Each pass takes the type and owner of the first remaining node and moves every
				// matching node into one group. Example: [Table A/x, View B/x, Table C/x] gives
				// Table/x {A, C} and then View/x {B}. Each pass removes at least the first node,
				// so the loop ends.
				while (nodes.Count > 0)
				{
					lastType = string.Empty;
					lastOwner = string.Empty;
					firstElement = true;

					for (int i = 0; i < nodes.Count; i++)
					{
						IDbObject obj = ((INode)nodes[i]).NodeObject as IDbObject;
						if (obj is DbDependency)
						{
							// Dependency entries are replaced by the object they wrap before
							// grouping.
							obj = ((DbDependency)obj).DbObject;
						}

						if (firstElement)
						{
							lastType = obj.ObjectType;
							lastOwner = obj.Owner;
							firstElement = false;
						}

						if (obj.ObjectType == lastType && obj.Owner == lastOwner)
						{
							objectGroup.Add(obj);
							// Steps back so the node shifted into slot i is not skipped.
							nodes.RemoveAt(i--);
						}
					}

					IDbObject[] objects = new IDbObject[objectGroup.Count];
					objectGroup.CopyTo(objects);
					ddlGenerator.AddObjectInfo(lastOwner, lastType, objects);
					objectGroup.Clear();
				}

				ddlGenerator.SchemaType = schemaType;
				ddlGenerator.Options = this.OptionGroup;

				IDdlCollection ddl = ddlGenerator.GenerateDDL();

				// A null result or an abort leaves every document unchanged.
				if (ddl == null || objectProcessed)
				{
					return;
				}

				IDocument doc = null;
				string scriptText = ddl.Script;

				if ((bool)ServiceManager.Options.GetValue(
					ConfigRes.OptionGroupDdlGlobal, "AppendDdlToActiveDocument"))
				{
					// If the active document is not a SqlDocument, the cast yields null and a new
					// document is created below.
					doc = ServiceManager.Documents.ActiveDocument as SqlDocument;
				}

				if (doc != null)
				{
					doc.Window.ActiveView = doc.Views[JallaRel.DbTools.Utils.ConfigRes.Text];

					// Check close sentences with /
					if (!((ITextEditor)doc.Window.ActiveView.Control).IsEmpty && 
						scriptText.Length > 0)
					{
						// When the editor already has text, a "/" separator line is placed between
						// that text and the new script.
						scriptText = Environment.NewLine + "/" + Environment.NewLine +
							Environment.NewLine + scriptText;
					}
				}
				else
				{
					doc = CreateNewDocument();
				}
			
				AppendText(doc, scriptText);
			}
			finally
			{
				// The wait indicator is stopped even if generation throws.
				ServiceManager.Wait.Stop();
			}
		}

		public void LoadTemplate(string fileName)
		{
		}

		public void SaveTemplate(string fileName)
		{
		}

		#endregion

		#region Helper methods

		/// <summary>
		/// Works only when changeSequence is set, and then resets it. Example: pages [Object,
		/// Options, Progress] with Object at position 0 call RemoveRange(1, 2), leaving [Object].
		/// </summary>
		void ClearNextPages(IWizardPage currentPage)
		{
			if (changeSequence)
			{
				int i = pages.IndexOf(currentPage);
				pages.RemoveRange(i + 1, pages.Count - i - 1);
				changeSequence = false;
			}
		}

		bool ValidateCurrent(IWizardPage page)
		{
			return true;
		}

		IDocument CreateNewDocument()
		{
			IDocument doc = ServiceManager.Documents.CreateDocument(
				DocumentUtils.GenerateSqlMoniker(string.Empty, ConfigRes.Text),
				ServiceManager.Providers[ConnectionSupport.Provider].Guid,
				ConfigRes.Text,
				true,
				null,
				null);

			ServiceManager.Windows.CreateDocumentWindow(doc);

			return doc;
		}

		void AppendText(IDocument doc, string text)
		{
			ITextEditor editor = doc.Window.ActiveView.Control as ITextEditor;

			int prevLines = editor.GetProperty(TextEditorProperty.GetLines);

			editor.Append (text);

			if (prevLines == 1)
			{
				prevLines--;
			}

			editor.CaretPosition = new System.Drawing.Point(0, prevLines);

			doc.Window.Activate();
			((ConnectedDocument)doc).Modified = true;
		}

		void OnProgress(string owner, string objectName, string nativeType, string extraInfo, 
			int current, int objectGroup, int total)
		{
			if (Progress != null)
			{
				// An empty owner gives an empty name; otherwise the name is "owner.objectName".
				string fullName = owner == string.Empty ? 
					string.Empty : owner + "." + objectName;

				Progress.Invoke(this, new WizardProgressEventArgs(current, fullName));
			}
		}

		#endregion

		#region Fields

		protected bool usePartialDescribe = false;

		private bool 
			changeSequence = false;


		private IDataConnectionSupport
			connectionSupport;

		private bool
			waitAsyncOperation = false;

		private IDdlGenerator
			ddlGenerator;
		
		private SchemaType 
			schemaType;

		private bool
			objectProcessed = false;

		private string
			optionGroupName;
		private IOptionGroup
			optionGroup;

		private bool
			hideOptionsPage;

		private string
			name = SR.DdlWizard_NameText;

		private ArrayList
			pages = new ArrayList(3);

		/// <summary>
		/// -1 means no page has been shown yet.
		/// </summary>
		private int
			index = -1;

		private ArrayList
			nodes= new ArrayList();

		public event WizardProgressEventHandler Progress;

		private bool
			showObjectPage = true;
		
		#endregion
	}
}
