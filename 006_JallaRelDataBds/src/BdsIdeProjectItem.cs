/*
 * Presents one module of an IDE project as an IIdeProjectItem, holding the owning BdsIdeProject
 * and the module info it was built from. Services are reached by opening the module on each
 * request, with a special path that turns a CodeObject request into the CodeDom of the module's
 * file. Saving goes through the IDE action service, and code generation goes through the project's
 * schema compiler, found via the owning project's GetService. Language and code-file checks rest
 * only on the file extension, and sub-items are always an empty collection.
 */
using System;
using System.Collections;
using System.ComponentModel.Design;
using System.IO;
using System.CodeDom;

using JallaRel.Common.Design;
using Borland.Studio.ToolsAPI;
using Borland.Studio.TypeMappings;

namespace JallaRel.Data.Bds
{
    public class BdsIdeProjectItem : IIdeProjectItem
    {
        private readonly BdsIdeProject project;
        private readonly IOTAModuleInfo ideItem;
        private readonly BdsIdeProjectItemSubitemCollection items = new BdsIdeProjectItemSubitemCollection();

        public BdsIdeProjectItem(BdsIdeProject project, IOTAModuleInfo item)
        {
            if (project == null)
                throw new ArgumentNullException("project");
            if (item == null)
                throw new ArgumentNullException("item");

            this.project = project;
            this.ideItem = item;
        }

        public static BdsIdeProjectItem Create(IDesignerHost designerHost)
        {
            // A null designer host throws here, from BdsIdeProject.Create, before the host is
            // queried for the module.
            BdsIdeProject project = BdsIdeProject.Create(designerHost);

            IOTAModule module = (IOTAModule)designerHost.GetService(typeof(IOTAModule));
            IOTAModuleInfo info = (module == null) ? 
                null : (IOTAModuleInfo)module.GetService(typeof(IOTAModuleInfo));

            if (project != null && info != null)
                return new BdsIdeProjectItem(project, info);

            return null;
        }

        public void SaveIfDirty(string fileName)
        {
            IOTAActionService actionSvc = BorlandIDE.GetService(typeof(IOTAActionService)) as IOTAActionService;
            // Nothing is saved when the IDE offers no action service.
            if (actionSvc != null)
                actionSvc.SaveFile(fileName);
        }

        public void RunCustomTool()
        {
            // BdsIdeProject.GetService returns its wrapped project for this type.
            IOTAProject ideProject = (IOTAProject)project.GetService(typeof(IOTAProject));
            IOTASchemaCompiler compiler = (IOTASchemaCompiler)ideProject.GetService(typeof(IOTASchemaCompiler));

            if (compiler != null)
            {
                compiler.AddSchemaAndGenerate(Path, ideProject);
            }
        }

        public object GetService(Type serviceType)
        {
            // A CodeObject request first asks this same method for the CodeDom provider, which the
            // module supplies. If there is no provider or it has no file, the request falls
            // through and goes to the module unchanged.
            if (serviceType == typeof(CodeObject))
            {
                IOTACodeDomProvider provider = (IOTACodeDomProvider)GetService(typeof(IOTACodeDomProvider));
                if (provider != null && provider.CodeDomFile != null)
                    return provider.CodeDomFile.GetDom();
            }

            // The module is opened on every call, so each service lookup depends on the IDE being
            // able to open the file.
            IOTAModule module = ideItem.OpenModule();
            if (module != null)
                return module.GetService(serviceType);

            return null;
        }

        public bool Equals(IIdeProjectItem other)
        {
            // Items match only when both wrap the same module info object, checked by reference.
            return (other is BdsIdeProjectItem) && ((BdsIdeProjectItem)other).ideItem == ideItem;
        }

        public void RemoveFromProject()
        {
            IOTAProject ideProject = (IOTAProject)project.GetService(typeof(IOTAProject));
            // The file is removed from the wrapped project by its full path.
            if (ideProject != null)
                ideProject.RemoveFile(Path);
        }

        public string Name
        {
            // Only the file-name part of the module name is returned.
            get { return System.IO.Path.GetFileName(ideItem.Name); }
        }

        public string Path
        {
            get { return ideItem.FileName; }
        }

        public DotNetLanguage Language
        {
            get
            {
                // The match is case-sensitive: Form1.pas gives Delphi, while Form1.PAS gives None.
                switch (System.IO.Path.GetExtension(Path))
                {
                    case ".cs":
                        return DotNetLanguage.CSharp;
                    case ".pas":
                        return DotNetLanguage.Delphi;
                }

                return DotNetLanguage.None;
            }
        }

        public BuildAction BuildAction
        {
            get
            {
                return BuildAction.Compile;
            }

            set
            {
            }
        }

        public bool IsCodeFile
        {
            get
            {
                string ext = System.IO.Path.GetExtension(Path);
                return ext == ".cs" || ext == ".pas";
            }
        }

        public string CustomTool
        {
            get
            {
                return String.Empty;
            }
            set
            {
            }
        }

        public string CustomToolNamespace
        {
            get
            {
                return String.Empty;
            }
            set
            {
            }
        }

        public IIdeProject Project
        {
            get { return project; }
        }

        public IIdeProjectItemCollection SubItems
        {
            get { return items; }
        }

        #region BdsIdeProjectItemSubitemCollection Class
        private class BdsIdeProjectItemSubitemCollection : IIdeProjectItemCollection
        {
            #region IIdeProjectItemCollection Members
            public IIdeProjectItem this[int index]
            {
                // The collection is always empty, so any index is out of range.
                get { throw new IndexOutOfRangeException(); }
            }

            public int Count
            {
                get { return 0; }
            }

            public IIdeProjectItem AddFromFile(string fileName)
            {
                throw new Exception("The method or operation is not implemented.");
            }
            #endregion

            #region IEnumerable Members

            public IEnumerator GetEnumerator()
            {
                return new IdeProjectItemEnumerator(this);
            }

            #endregion
        }

        #endregion
    }
}
