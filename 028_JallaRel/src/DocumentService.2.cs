/*
 * Manages the documents open in the shell: opening through per-provider factories, registering,
 * saving, closing and disposing. Factories are stored under a key made of provider and lowercased
 * extension. TryOpenDocument and CreateDocument both find their factory with that key after asking
 * the provider to create its "Factory" object. Documents get shell hierarchy positions from a
 * DocumentRegistry when no project position exists. Saving and closing go through the window frame
 * and DocData of each DocumentWindow. Closing ends in RemoveDocument, which unlinks the window and
 * disposes the document.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.Win32;

using JallaRel.DbTools;
using JallaRel.DbTools.Vs;

internal class DocumentService : DocumentEventSource, IService
{
	private const uint FrameCloseAutoSave = 0x10100;
	private const uint FrameCloseDontSave = 0x10200;
	private const uint FrameClosePrompt = 0x10400;

	/// <summary>
	/// The two built-in extensions each get a NameGenerator with their own prefix. The leading
	/// character of each extension is cut off to form the key.
	/// </summary>
	public DocumentService(DbToolsPackage package)
	{
		_package = package;
		_hierarchy = new DocumentRegistry(package);
		_docList = new Hashtable();
		_nameGenerators = new Hashtable();
		_nameGenerators.Add(FontColorKeys.FirstDocumentExtension().Substring(1), new NameGenerator(FontColorKeys.FirstDocumentPrefix()));
		_nameGenerators.Add(FontColorKeys.SecondDocumentExtension().Substring(1), new NameGenerator(FontColorKeys.SecondDocumentPrefix()));
		_uiOpen = package.GetService(typeof(SVsUIShellOpenDocument).GUID) as IVsUIShellOpenDocument;
	}
	
	#region Methods
	
	public static bool HasFileName(IDocument document)
	{
		// Returns true only when the document exists and has a non-empty file name.
		if (document != null && document.FileName != null && document.FileName != string.Empty)
		{
			return true;
		}
		
		return false;
	}

	public static bool IsSimpleName(string file)
	{
		// A name ending in ")", such as "Orders (dbo)", is not simple, so no file extension is
		// taken from it. Null counts as simple.
		if (file != null && file.EndsWith(")"))
		{
			return false;
		}
		return true;
	}

	public static string GetMoniker(IDocument document)
	{
		return document == null ? string.Empty : document.Moniker;
	}
	
	public int ResolveHierarchy(IDocument document, out IVsUIHierarchy hier, out uint itemID)
	{
		hier = null;
		// uint.MaxValue is the item id reported when no node is resolved.
		itemID = uint.MaxValue;

		if (document == null)
		{
			return VSConstants.E_INVALIDARG;
		}

		// The registry is initialized before lookup so FindNode searches a ready hierarchy.
		_hierarchy.Initialize(true);
		
		DocumentHierarchy hierarchy = _hierarchy;
		HierarchyNode node = _hierarchy.FindNode(GetMoniker(document));
		if (node == null)
		{
			// The first time a moniker is seen, a node is added that holds the document. Later
			// calls find it and return the same ItemId.
			DocumentNode documentNode = new DocumentNode(GetMoniker(document));
			documentNode.SetDocument(document);
			hierarchy.AddNode(documentNode);
			node = documentNode;
		}
		
		hier = hierarchy;
		itemID = node.ItemId;
		
		return VSConstants.S_OK;
	}

	public int RegisterDocument(IDocument document, IVsHierarchy pHier, uint itemId)
	{
		// Adds a document only once. The hierarchy and item arguments are ignored, and the result
		// is always S_OK.
		if (document != null)
		{
			if (!List.Contains(document))
			{
				List.Add(document);
			}
		}
		return VSConstants.S_OK;

	}
	
	public int RemoveDocument(IDocument document)
	{
		// Order matters: the document is told it is closing, then its window leaves the window
		// list, then the Window link is cleared.
		document.OnClose();
		
		DocumentWindow window = (DocumentWindow)document.Window;
		((WindowList)ServiceManager.Windows).Remove(window);
		
		document.Window = null;
		
		try
		{
			// The document is disposed only if it was registered. Any exception from removal or
			// Dispose is discarded.
			if (List.Contains(document))
			{
				List.Remove(document);
				((IDisposable)document).Dispose();
			}
		}
		catch {	}
		
		return VSConstants.S_OK;
	}
	
	public bool TryOpenDocument(string typeName, Guid providerID, bool checkLocal, IHierarchy hierarchy, INode node, out IDocument document)
	{
		// An already-open document with that name is returned, and no factory is used.
		document = FindDocument(typeName);
		if (document != null)
		{
			return true;
		}
		document = null;
		
		string extension = string.Empty;

		if (IsSimpleName(typeName))
		{
			try
			{
				// Lowercases and strips dots, e.g. "Report.QRY" gives "qry". A null name makes
				// ToLower throw, and the extension falls back to empty.
				extension = Path.GetExtension(typeName).ToLower().Trim('.');
			}
			catch
			{
				extension = string.Empty;
			}
		}
		
		string nameNull = string.Empty;

		if (checkLocal)
		{
			// The "qry" extension picks the query default name. Every other extension picks the
			// general one. Without checkLocal the name stays empty.
			if (extension == "qry")
			{
				nameNull = DocumentKinds.NewDocumentQueryName;
			}
			else
			{
				nameNull = DocumentKinds.NewDocumentName;
			}
		}
		
		try
		{
			// The provider id can be replaced by the one AssureProvider resolves. That resolved
			// id, not the argument, forms the factory key.
			providerID = base.AssureProvider(typeName, checkLocal, providerID);
			ServiceManager.Providers[providerID].CreateObject("Factory");
			
			// The key must match one stored by RegisterDocumentFactory, which lowercases the
			// extension.
			IDocumentFactory factory = _docList[new DocumentFactoryKey(providerID, extension)] as IDocumentFactory;
			if (factory != null)
			{
				try
				{
					document = factory.CreateDocument(typeName, nameNull, checkLocal, hierarchy, node);
				}
				catch (Exception ex)
				{
					// A failing factory is logged and shown to the user. The document stays null,
					// so false is returned.
					ErrorLogger.Error(ex);
					ServiceManager.Messages.ShowError(null, ex);
				}
			}

			if (document == null)
			{
				return false;
			}
		}
		catch (Exception ex)
		{
			// Errors from provider resolution go to the central handler, and the open attempt
			// reports false.
			ServiceManager.HandleException(this, ex);
			return false;
		}
		
		return true;
	}
	
	public void RaiseDocumentClosing(IDocument document)
	{
		CancelDocumentEventArgs e = new CancelDocumentEventArgs(document);
			
		OnDocumentClosing(e);
			
		if (e.Cancel)
		{
			// A cancelled closing event is turned into an exception, so callers must catch it to
			// stop the close.
			throw new OperationAbortedException();
		}
	}

	public override IDocument GetActiveDocument()
	{
		return base.GetActiveDocument();
	}
	
	public override void SetActiveDocument(IDocument document)
	{
		if (document != null)
		{
			DocumentWindow window = (DocumentWindow)document.Window;
			// The frame is shown only when it is not already the active window.
			if (window != null && ServiceManager.Windows.ActiveWindow != window)
			{
				window.WindowFrame.Show();
			}
		}
		
		base.SetActiveDocument(document);
	}
	
	public override bool CloseDocument(IDocument document, SaveChanges save)
	{
		if (document == null)
		{
			return false;
		}
		
		DocumentWindow window = (DocumentWindow)document.Window;
		if (window == null)
		{
			return false;
		}
		
		uint frameFlags;
		switch(save)
        {
        	// AutoSave and DontSave map to their own close flags. Any other SaveChanges value
        	// makes the frame prompt.
        	case SaveChanges.AutoSave:
        		frameFlags = FrameCloseAutoSave;
        		break;
        	case SaveChanges.DontSave:
        		frameFlags = FrameCloseDontSave;
        		break;
            default:
            	frameFlags = FrameClosePrompt;
            	break;
        }
		
		//close document window frame
		int res = window.WindowFrame.CloseFrame(frameFlags);
		
		// Any result other than S_OK, such as a refused prompt, leaves the document registered and
		// open.
		if (res != VSConstants.S_OK)
		{
			return false;
		}
		
		RemoveDocument(document);
		
		return true;
	}

	public override bool CloseDocuments(IList documents, SaveChanges save)
	{
		if (documents == null)
		{
			return false;
		}
		
		// Walks backwards so lower indexes stay valid if closing removes entries from this same
		// list. It stops at the first failure, and documents closed before it stay closed.
		for (int i = documents.Count-1; i >= 0; i--)
		{
			bool res = this.CloseDocument((IDocument)documents[i], save);
			if (!res)
			{
				return res;
			}
		}
		
		return true;
	}
	
	public override bool SaveDocument(IDocument document, bool saveAs, string path)
	{
		if (_package == null || document == null)
		{
			return false;
		}
		
		#region change connection before saving doesn't work for debug session
		
		IDebuggerService debug = ServiceManager.Debugger;
		// Saving an existing document that is being debugged first ends the debug session, but
		// only if the user agrees. Otherwise nothing is saved.
		if (debug.HasDebugSession && debug.IsDocumentDebugging(document.Moniker) && !document.IsNew)
		{
			//ask for termination and stop debugging
			if (ServiceManager.Messages.AskQuestion(null, FontColorKeys.QuestionDebugAndSaveProc()))
			{
				debug.TerminateDebugSession(false);
			}
			else
			{
				return false;
			}
		}
		
		#endregion
		
		// Documents with no file name, or virtual ones saved without Save As, are saved through
		// OnSave. The DocData is then told the save finished, with an empty path.
		if (document.FileName == string.Empty ||
		    (document.Virtual && !saveAs))
		{
			// An unmodified document counts as saved.
			if (!document.Modified)
			{
				return true;
			}
			
			try
			{
				document.OnSave(string.Empty);
				
				if (document.Window != null)
				{
					((IPersistFileFormat)((DocumentWindow)document.Window).DocData).SaveCompleted(string.Empty);
				}
			}
			catch (Exception ex)
			{
				ServiceManager.Output.OutputString("General", ex.Message);
				ServiceManager.Messages.ShowError(null, ex);
				
				return false;
			}
		}
		else //It has a path, so save the "real" way
		{
			DocumentWindow window = (DocumentWindow)document.Window;
			if (window == null)
			{
				return false;
			}

			IVsUIShell uiShell = _package.GetService(typeof(SVsUIShell), typeof(IVsUIShell)) as IVsUIShell;
			if (uiShell == null)
			{
				return false;
			}

			if (document.IsNew)
			{
				// A new document has no file yet, so it always goes through Save As.
				saveAs = true;
			}

			if (!document.Modified && !saveAs)
			{
				return true;
			}

			string oldMoniker = document.Moniker;
			string newMoniker;
			int testValue;

			// A null path falls back to the document's current file name.
			uiShell.SaveDocDataToFile(saveAs?VSSAVEFLAGS.VSSAVE_SaveAs:VSSAVEFLAGS.VSSAVE_Save,
                                window.DocData,
                                path != null ? path : document.FileName,
                                out newMoniker, 
                                out testValue);

			// A nonzero value from the shell is treated as a failed or cancelled save.
			if (testValue != VSConstants.S_OK)
			{
				return false;
			}
			
			if (oldMoniker != newMoniker)
			{
                IVsRunningDocumentTable table = (IVsRunningDocumentTable)_package.GetService(
                		typeof(SVsRunningDocumentTable),
            			typeof(IVsRunningDocumentTable));
			}
		}
		
		return true;
	}

	public bool SaveDocumentAs(IDocument document, string newPath)
	{
		DocumentWindow window = (DocumentWindow)document.Window;
		if (window == null)
		{
			return false;
		}
		
		string path = GetMoniker(document);
		// The old file is dropped from change watching while saving, so the write is not seen as
		// an outside change.
		ServiceManager.FileChange.RemoveFile (path);

		try
		{
			// IsReload stays true after a successful save and is reset only when OnSave throws.
			window.IsReload = true;

			document.OnSave(newPath);
		}
		catch (Exception ex)
		{
			ErrorLogger.Error(ex);
			
			window.IsReload = false;
			return false;
		}
		finally
		{
			// Runs even on failure. It watches the moniker the document has after the attempt,
			// which may be the new path.
			ServiceManager.FileChange.AddFile (GetMoniker(document));
		}

		return true;
	}
	
	public override bool SaveDocuments(IList documents)
	{
		if (documents == null)
		{
			return false;
		}
		
		// Saves in place and never as Save As. It stops at the first document that fails.
		for (int i = documents.Count-1; i >= 0; i--)
		{
			bool res = this.SaveDocument((IDocument)documents[i], false, null);
			if (!res)
			{
				return res;
			}
		}
		
		return true;
	}

	public override void RegisterDocumentFactory(IDocumentFactory factory)
	{
		if (factory!= null)
		{
			// Hashtable.Add throws on a second factory for the same provider and extension. A null
			// factory is ignored.
			_docList.Add(new DocumentFactoryKey(factory.Provider, factory.Extension.ToLower()), factory);
		}
	}
	
	public override IDocument CreateDocument(string name, Guid providerId, string extension, bool checkLocal, IHierarchy hierarchy, INode node)
	{
		IDocument doc = FindDocument(name);
		if (doc == null)
		{
			#region provider
			
			IDatabaseProvider provider = ServiceManager.Providers[providerId];
			if (provider != null)
			{
				// The provider's factory object is created before the lookup, as in
				// TryOpenDocument. A missing provider is skipped.
				provider.CreateObject("Factory");
			}
			
			#endregion
			
			string extensionMine = PathHelper.GetExtension(name).ToLower();
			
			#region new document name
			
			// A "<name>" placeholder is filled only for local documents with an extension.
			if (checkLocal && extensionMine != string.Empty && name.IndexOf("<name>") >= 0)
			{
				NameGenerator generator = (NameGenerator)_nameGenerators[extensionMine];
				if (generator == null)
				{
					// Unknown extensions get a generator whose prefix is the uppercased extension.
					// It is kept, so numbering continues across calls.
					generator = new NameGenerator(extensionMine.ToUpper());
					_nameGenerators.Add(extensionMine, generator);
				}

				string template = name;
				int result;
				uint flags;
				do
				{
					// Each try takes the next number, e.g. prefix "ABC" gives ABC1, then ABC2, and
					// so on.
					name = template.Replace("<name>", generator.NextName());

					//Check for local existence
					IVsRunningDocumentTable dt = (IVsRunningDocumentTable)_package.GetService(
							typeof(SVsRunningDocumentTable),
							typeof(IVsRunningDocumentTable));

					IVsHierarchy newDocHier;
					uint documentID;

					IntPtr pDocData = IntPtr.Zero;
					result = dt.FindAndLockDocument(0, name, out newDocHier, out documentID, out pDocData, out flags);

					if (pDocData != IntPtr.Zero)
					{
						// Released every pass so the loop does not hold running document table
						// references.
						Marshal.Release(pDocData); // Release the reference taken in ::FindAndLockDocument
					}
				}
				while (result < 0 || (flags != 0 && flags != uint.MaxValue));
			}

			#endregion
				
			IDocumentFactory factory = _docList[new DocumentFactoryKey(providerId, extensionMine)] as IDocumentFactory;
			if (factory == null)
			{
				return null;
			}
			
			// The original extension argument is passed to the factory, not the one taken from the
			// name.
			doc = factory.CreateDocument(name, extension, checkLocal, hierarchy, node);
		}
		
		if (doc == null)
		{
			return null;
		}
		
		return doc;
	}

	public override void Unload()
	{
		// Once the package is cleared, SaveDocument returns false.
		_package = null;
		base.Unload();
	}
	
	#endregion
	
	/// <summary>
	/// A value key: Equals and GetHashCode compare provider and extension, so a new key instance
	/// finds a stored factory.
	/// </summary>
	private class DocumentFactoryKey
	{
		public DocumentFactoryKey(Guid providerOWner, string extension)
		{
			_providerOWner = providerOWner;
			_extension = extension;
		}
		
		public Guid GetProvider()
		{
			return _providerOWner;
		}

		public string GetExtension()
		{
			return _extension;
		}

        public override bool Equals(object rhs)
        {
            if (rhs is DocumentFactoryKey 
            	&& ((DocumentFactoryKey)rhs)._providerOWner == _providerOWner 
            	&& ((DocumentFactoryKey)rhs)._extension == _extension)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            // Equal keys XOR the same two hashes, which keeps the hash consistent with Equals.
            return _providerOWner.GetHashCode() ^ _extension.GetHashCode();
        }
        
        public override string ToString()
        {
            // The "B" format writes the provider GUID inside braces.
            return string.Format("{0}:{1}", _providerOWner.ToString("B"), _extension);
        }

		private Guid _providerOWner;
		private string _extension;
	}

	private class NameGenerator
	{
		public NameGenerator(string prefix)
		{
			_prefix = prefix;
			// Numbering starts at 1. The post-increment makes each call return a different number.
			_next = 1;
		}

		public string NextName()
		{
			return string.Format("{0}{1}", _prefix, _next++);
		}

		private string _prefix;
		private int _next;
	}
	
	#region Fields

	private DbToolsPackage _package;
	private DocumentRegistry _hierarchy;
	/// <summary>
	/// Maps DocumentFactoryKey to IDocumentFactory.
	/// </summary>
	private Hashtable _docList;
	/// <summary>
	/// Maps an extension key to the NameGenerator for that extension.
	/// </summary>
	private Hashtable _nameGenerators;
	
	private IVsUIShellOpenDocument _uiOpen;
	
	#endregion
}
