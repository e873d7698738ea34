/*
 * Ties a hierarchy node to a parsed INode and an open IDocument, and saves that document through
 * the document service. Save refuses while the root project is deploying if the document has an
 * Item, and shows an error instead. Otherwise it saves, as Save As when the flags ask for it. A
 * new document gets a path in the root moniker's directory under its own name; an existing one
 * passes null.
 */
using System.IO;
using Microsoft.VisualStudio.Shell.Interop;
using JallaRel.DbTools.Writer;
using JallaRel.DbTools;
using JallaRel.DbTools.Parser;
using System.Windows.Forms;

namespace JallaRel.DbTools.Vs
{
	public class VsProjectItem : VsHierarchyNode
	{
		INode fNode;
		IDocument fDocument;

		public VsProjectItem(INode node)
		{
			fNode = node;
		}

        public INode Node
		{
			get { return fNode; }
            set { fNode = value; }
		}

		public IDocument Document
		{
			get { return fDocument; }
			set { fDocument = value; }
		}

		public override bool Save(VSSAVEFLAGS saveFlags)
		{
			if (fDocument != null)
			{
                // Root must be a VsDatabaseProject here, or the cast throws InvalidCastException.
                if (((VsDatabaseProject)Root).NativeProject.IsDeploying && fDocument.Item != null)
                {
                    ServiceManager.Messages.ShowError(null,
                        SR.AvoidSaveDuringDeploy);
                    return false;
                }

				string moniker = fDocument.Moniker;
				bool saved = ServiceManager.Documents.SaveDocument(fDocument, saveFlags == VSSAVEFLAGS.VSSAVE_SaveAs,
					fDocument.IsNew ? Path.Combine(Path.GetDirectoryName(Root.Moniker), fDocument.Name) : null);
                return saved;
			}
			return false;
		}
	}
}
