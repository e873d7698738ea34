using System;
using System.Collections;
using System.Drawing;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Wizards.Ddl
{
	/// <summary>
	/// Wizard that groups the chosen objects by type and owner, generates their DDL and writes the
	/// script into an editor document.
	/// </summary>
	internal class DdlWizard : IWizard
	{
		protected bool usePartialDescribe;
		private bool changeSequence;
		private IDataConnectionSupport connSupport;
		private bool waitAsyncOperation;
		private IDdlGenerator ddlGenerator;
		private SchemaType schemaType;
		private bool terminated;
		private string optionGroupNameField;
		private IOptionGroup optionGroupField;
		private bool hideOptions;
		private WizardProgressEventHandler progress;

		public event WizardProgressEventHandler Progress
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add{	progress+=value;	}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove{	progress-=value;	}
		}

		public DdlWizard(string optionGroupName)
			:this(optionGroupName, false)
		{
		}

		public DdlWizard(string optionGroupName, bool hideOptionsPage)
		{
			optionGroupNameField	= optionGroupName;
			hideOptions				= hideOptionsPage;
		}

		public void Dispose()
		{
			foreach(IWizardPage page in pages)
				((System.Windows.Forms.UserControl)page).Dispose();
			pages.Clear();
		}

		public string Caption
		{
			get
			{
				return ddlWizardName + " - [" + connSupport.DataConnection.Name + "]";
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
				changeSequence	= value;
			}
		}

		public IDataConnectionSupport	ConnectionSupport
		{
			get
			{
				return connSupport;
			}
			set
			{
				connSupport			= value;
				schemaType			= connSupport.SchemaType;
				// An undefined schema type is treated as Instance.
				if (schemaType == SchemaType.Undefined)
					schemaType		= SchemaType.Instance;

				// Opened before the generator is created and hooked to it.
				connSupport.Open();
				ddlGenerator		= (IDdlGenerator)connSupport.Factory.CreateObject("DdlGenerator");
				ddlGenerator.ConnectionSupport	= connSupport;
				ddlGenerator.AnalyseDependencies = true;
				ddlGenerator.ObjectProcessed		+= new ObjectProcessedEventHandler(this.ObjectProcessed);
			}
		}

        private string ddlWizardName = SR.DdlWizard_NameText;
        private ArrayList pages = new ArrayList(3);
        private int pageIndex = -1;
        private ArrayList nodesField = new ArrayList();
        private bool first = true;

        public string	Name
		{
			get	{	return ddlWizardName; }
		}

		public ArrayList Nodes
		{
			get			{	return nodesField;			}
		}

		public bool WaitAsyncOperation
		{
			get			{	return waitAsyncOperation;			}
			set			{	waitAsyncOperation = value;			}
		}

		public bool UsePartialDescribe
		{
			get			{	return usePartialDescribe;			}
			set			{	usePartialDescribe = value;			}
		}

		public SchemaType SchemaType
		{
			get {	return schemaType;	}
			set {	schemaType = value;	}
		}

		public string OptionGroupName
		{
			get
			{
				return optionGroupNameField;
			}
		}

		public IOptionGroup OptionGroup
		{
			get
			{
				if (optionGroupField == null)
					optionGroupField = ServiceManager.Options.GetOptionGroup(OptionGroupName);

				return optionGroupField;
			}
			set
			{
				optionGroupField = value;
			}
		}

		public bool NeedShowWizard
		{
			get
			{
				// Several objects, or a non-object node, always show the wizard; a single object
				// shows it only when the ShowDdlOptions option is on.
				return !SingleObjectSelected || (bool)ServiceManager.Options.GetValue(ConfigRes.OptionGroupDdlGlobal, "ShowDdlOptions");
			}
		}

		private bool SingleObjectSelected
		{
			get
			{
				return nodesField.Count == 1 && nodesField[0] is DbObjectNode;
			}
		}

		#region IWizard Members

		/// <summary>
		/// Define o objeto que será apresentado na página inicial, quando ela for visualizada.
		/// </summary>
		/// <param name="node">Nó que disparou o wizard, ou null, caso ninguém tenha definido a WizardNode.</param>
		public void SetInitialNode(INode	node)
		{
			if (node != null && nodesField.Count == 0)
				nodesField.Add(node);
			// In Owner mode, an object owned by someone other than the current database switches
			// to Instance, so it is still found.
			if (schemaType == SchemaType.Owner && node is DbObjectNode)
			{
				IDbObject	obj	= (IDbObject)node.NodeObject;
				if (ConnectionSupport.Database != obj.Owner)
					schemaType	= SchemaType.Instance;
			}
		}


		/// <summary>
		/// Retorna a próxima página do wizard. O acionamento do botão Back não chama este método.
		/// </summary>
		/// <param name="currentPage">Página atual do wizard</param>
		/// <returns>Próxima página que será apresentada no wizard, ou null para abortar o wizard.</returns>
		public IWizardPage GetNextPage(IWizardPage currentPage)
		{
			if (currentPage != null)
			{
				currentPage.SaveState(this);
				if (!ValidateCurrentPage(currentPage))
					return null;
				CheckChangeSequence(currentPage);
			}

			IWizardPage page = null;
			// Pages are created on first visit; returning forward reuses the cached one unless
			// CheckChangeSequence dropped it.
			if (++pageIndex == pages.Count)
			{
				if (currentPage == null)
				{
					if (SingleObjectSelected && !hideOptions)
						page = new DdlOptionsPage();
					else
						page = new DdlObjectPage();
				}
				else if (currentPage is DdlObjectPage)
				{
					if ((bool)ServiceManager.Options.GetValue(ConfigRes.OptionGroupDdlGlobal, "ShowDdlOptions") && !hideOptions)
						page = new DdlOptionsPage();
					else
						page = new DdlProgressPage();
				}
				else if (currentPage is DdlOptionsPage)
					page = new DdlProgressPage();

				if (page != null)
					pages.Add(page);
				else
					pageIndex--;
			}
			else if (pageIndex < pages.Count)
			{
				page = (IWizardPage)pages[pageIndex];
			}
			else
				throw new IndexOutOfRangeException();

			if (page != null)
				page.LoadState(this);
			return page;
		}

		/// <summary>
		/// Retorna a página do wizard que deve ser apresentada quando o botão Back é acionado.
		/// </summary>
		/// <param name="currentPage">Página que tem o botão Back pressionado.</param>
		/// <returns>Página anterior do wizard, ou null caso a página já esteja na inicialização.</returns>
		public IWizardPage GetPrevPage(IWizardPage currentPage)
		{
			if (currentPage != null)
			{
				currentPage.SaveState(this);
				CheckChangeSequence(currentPage);
			}

			IWizardPage page = null;
			if (pageIndex > 0 && pageIndex < pages.Count)
				page = (IWizardPage)pages[--pageIndex];
			else if (pageIndex != 0)
				throw new IndexOutOfRangeException();

			// Este tratamento é necessário caso o save state da DdlOptionsPage faça alguma alteração
			// na coleção de pages.
			if (page == null && currentPage is DdlOptionsPage)
			{
				page = new DdlObjectPage();
				pages.Insert(pageIndex, page);
			}

			if (page != null)
				page.LoadState(this);
			return page;
		}

		/// <summary>
		/// Retorna o estado da UI adequado a página atual do wizard.
		/// </summary>
		/// <param name="currentPage">Página atual do wizard.</param>
		/// <returns>Informações de estado da UI the interface gráfica do wizard.</returns>
		public UISequenceState GetUISequenceState(IWizardPage currentPage)
		{
			UISequenceStep	sequence = UISequenceStep.Interior;
			string			buttonText  = SR.DdlWizard_NextText;
			if (currentPage is DdlObjectPage)
			{
				sequence	= UISequenceStep.First;
				if (first)
				{
					// Always false inside this branch, so Skip is never set here; only the first
					// flag is cleared.
					if (nodesField.Count > 0 && nodesField[0] is DbObjectNode && !(currentPage is DdlObjectPage))
						sequence |= UISequenceStep.Skip;
					first	= false;
				}

				if (!(bool)ServiceManager.Options.GetValue(ConfigRes.OptionGroupDdlGlobal, "ShowDdlOptions") || hideOptions)
				{
					sequence	|= UISequenceStep.BeforeExecute;
					buttonText	= SR.DdlWizard_StartText;
				}
			}
			else if (currentPage is DdlOptionsPage)
			{
				sequence	= UISequenceStep.Interior | UISequenceStep.BeforeExecute;
				if (nodesField.Count == 1 && nodesField[0] is DbObjectNode && 
					(((DbObject)((INode)nodesField[0]).NodeObject).ObjectType == "Database"))
					sequence |= UISequenceStep.First;
				else if (nodesField.Count == 0)
					sequence |= UISequenceStep.RequiredInput;
				buttonText	= SR.DdlWizard_StartText;
			}
			else if (currentPage is DdlProgressPage)
				sequence = UISequenceStep.Progress | UISequenceStep.CanAbort | UISequenceStep.Finish;

			if (waitAsyncOperation)
				sequence |= UISequenceStep.Hold;

			UISequenceState	state;
			state.Step				= sequence;
			state.NextButtonText	= buttonText;
			return state;
		}

		/// <summary>
		/// Avisa o wizard para abortar a operação imediatamente.
		/// </summary>
		public void Abort()
		{
			terminated = true;
			ddlGenerator.Abort();
		}

		/// <summary>
		/// Inicia a execução do Wizard, a partir dos parâmetros que estejam registrados no objeto.
		/// </summary>
		public void Execute()
		{
			ServiceManager.Wait.Start();
			try
			{
				ArrayList	objList	= new ArrayList();
				string		objType, ownerName;
				bool		first;
				int			i;
				IDbObject	obj;

				// Each pass takes the first remaining object's type and owner and moves all
				// matches into one batch, because the generator takes one type and owner per call.
				while (nodesField.Count>0)
				{
					objType					= string.Empty;
					ownerName				= string.Empty;
					first					= true;
					// Vê os objetos que pertencem ao mesmo tipo/owner...
					for (i=0; i<nodesField.Count; i++)
					{
						obj = (((INode)nodesField[i]).NodeObject as IDbObject);
						// A dependency is generated as the object it points to.
						if (obj is DbDependency)
							obj = ((DbDependency)obj).DbObject;
						if (first)
						{
							objType			= obj.ObjectType;
							ownerName		= obj.Owner;
							first			= false;
						}
						if (obj.ObjectType == objType && obj.Owner == ownerName)
						{
							objList.Add(obj);
							// The decrement keeps the loop on the item that moved into this slot.
							nodesField.RemoveAt(i--);
						}
					}
					// ... e os joga na lista. Todos os objetos colocados na lista de objetos
					// precisam ter o mesmo owner e o mesmo tipo, individualmente.
					IDbObject[]	array	= new IDbObject[objList.Count];
					objList.CopyTo(array);
					ddlGenerator.AddObjectInfo(ownerName, objType, array);
					objList.Clear();
				}


				ddlGenerator.SchemaType	= schemaType;
				ddlGenerator.Options	= OptionGroup;
				IDdlCollection	ddlCol	= ddlGenerator.GenerateDDL();

				// Aborted or empty generation writes nothing.
				if (ddlCol == null || terminated)
					return;

				IDocument		document	= null;
				string	script		= ddlCol.Script;
				if ((bool)ServiceManager.Options.GetValue(ConfigRes.OptionGroupDdlGlobal, "AppendDdlToActiveDocument"))
					document = ServiceManager.Documents.ActiveDocument as SqlDocument;

				if (document != null)
				{
					document.Window.ActiveView	= document.Views[ConfigRes.Text];
					// Appending to a non-empty editor adds a "/" separator line so the earlier
					// script stays apart.
					if (!((ITextEditor) document.Window.ActiveView.Control).IsEmpty && script.Length>0)
						script	= System.Environment.NewLine + "/" + System.Environment.NewLine + System.Environment.NewLine + script;
				}
				else
					document					= CreateNewDocument();

				InsertIntoDocument(document, script);
			}
			finally
			{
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

		///<summary>
		///Verifica se a sequência de páginas atuais deve ser alterada, em virtude de algum vínculo que a página
		///cria com as demais.
		///</summary>
		private void CheckChangeSequence(IWizardPage page)
		{
			if (changeSequence)
			{
				int pos			= pages.IndexOf(page);
				pages.RemoveRange(pos+1, pages.Count - pos-1);
				changeSequence	= false;
			}
		}
		private bool ValidateCurrentPage(IWizardPage page)
		{
			return true;
		}

		private IDocument CreateNewDocument()
		{
			IDocument	document		= ServiceManager.Documents.CreateDocument(DocumentUtils.GenerateSqlMoniker(string.Empty, ConfigRes.Text), ServiceManager.Providers[ConnectionSupport.Provider].Guid, ConfigRes.Text, true, null, null);
			ServiceManager.Windows.CreateDocumentWindow(document);
			return document;
		}

		private void InsertIntoDocument(IDocument document, string text)
		{
			ITextEditor		editor			= document.Window.ActiveView.Control as ITextEditor;
			int						line	= editor.GetProperty(TextEditorProperty.Lines);
			editor.Append(text);
			// A single-line editor is taken as empty, so the caret goes to line 0; otherwise it
			// goes to the first appended line.
			if (line == 1)
				line--;
			editor.CaretPosition = new Point(0, line);
			document.Window.Activate();
			document.Modified		= true;
		}

		private void ObjectProcessed(string owner, string name, string type, string action, int current, int processed, int total)
		{
			if (progress != null)
			{
				// Objects with no owner are reported with an empty name, not a bare name.
				string objectName	= owner == string.Empty ? string.Empty : owner + "." + name;
				progress(this, new WizardProgressEventArgs(current, objectName));
			}
		}
	}
}
