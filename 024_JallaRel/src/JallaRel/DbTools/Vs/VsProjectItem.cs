using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using JallaRel.DbTools;

namespace JallaRel.DbTools.Vs {
  public class VsProjectItem : VsHierarchyNode {
    private INode _node;
    private IDocument _document;

    public VsProjectItem(INode node) {
      _node = node;
    }

    public INode Node {
      get { return _node; }
      set { _node = value; }
    }

    public IDocument Document {
      get { return _document; }
      set { _document = value; }
    }

    public override bool Save(VSSAVEFLAGS saveFlags) {
      if (_document != null) {
        if (((VsDatabaseProject)Root).NativeProject.IsDeploying) {
          if (_document.Item != null) {
            ServiceManager.Messages.ShowError(null,
                ResourceStrings2.agh());
            return false;
          }
        }
        string moniker = _document.Moniker;
        bool result = ServiceManager.Documents.SaveDocument(
          _document,
          saveFlags == VSSAVEFLAGS.VSSAVE_SaveAs,
          _document.IsNew ?
            System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Root.Moniker), _document.Name) : null);
        return result;
      } else
        return false;
    }
  }
}
