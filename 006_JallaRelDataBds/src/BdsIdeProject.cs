/*
 * Wraps an IDE project object behind the IIdeProject contract. Instances come from the active
 * project or from a designer host's services, and the name and folder come from the project file
 * path. References go through the project's .NET project service; when that service is absent, the
 * reference methods do nothing or return an empty array. The nested collection exposes the
 * project's modules by index and wraps each one in a new BdsIdeProjectItem on every access.
 * GetService returns the wrapped project itself for IOTAProject, which is how item code reaches
 * it.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel.Design;

using JallaRel.Common.Design;
using Borland.Studio.ToolsAPI;
using Borland.Studio.TypeMappings;


namespace JallaRel.Data.Bds
{
    public class BdsIdeProject : IIdeProject
    {
        private readonly IOTAProject ideProject;
        private readonly BdsIdeProjectItemsCollection items;

        public BdsIdeProject(IOTAProject ideProject)
        {
            if (ideProject == null)
                throw new ArgumentNullException("ideProject");

            this.ideProject = ideProject;
            this.items = new BdsIdeProjectItemsCollection(this);
        }

        /// <summary>
        /// Returns null when the IDE has no module service or no project is active.
        /// </summary>
        public static BdsIdeProject Create()
        {
            IOTAModuleServices moduleServices =
                (IOTAModuleServices)BorlandIDE.GetService(typeof(IOTAModuleServices));

            if (moduleServices != null && moduleServices.ActiveProject != null)
                return new BdsIdeProject(moduleServices.ActiveProject);

            return null;
        }

        public static BdsIdeProject Create(IDesignerHost designerHost)
        {
            if (designerHost == null)
                throw new ArgumentNullException("designerHost");

            // Only the designer host's own services are consulted; returns null when the host
            // offers no project.
            IOTAProject project = (IOTAProject)designerHost.GetService(typeof(IOTAProject));
            if (project != null)
                return new BdsIdeProject(project);

            return null;
        }

#region IIdeProject Interface
        public string Name
        {
            get
            {
                // For a file name such as C:\Src\App.proj, Name gives App.proj and Path gives
                // C:\Src.
                return System.IO.Path.GetFileName(ideProject.FileName);
            }
        }

        public string Path
        {
            get
            {
                return System.IO.Path.GetDirectoryName(ideProject.FileName);
            }
        }

        public void AddReference(string assemblyName)
        {
            IOTADotNetProject netProject = (IOTADotNetProject)ideProject.GetService(typeof(IOTADotNetProject));
            if (netProject != null)
            {
                string assemblyLocation = null;
                try
                {
                    // Loads the assembly by name to learn its file location. A name that cannot be
                    // found leaves the project unchanged; otherwise the first module's full path
                    // becomes the file to reference.
                    Assembly assembly = Assembly.Load(assemblyName);
                    if (assembly.GetModules().Length > 0)
                        assemblyLocation = assembly.GetModules()[0].FullyQualifiedName;
                    else
                        return;
                }
                catch (FileNotFoundException)
                {
                    return;
                }

                for (int i = 0; i < netProject.References.Count; i++)
                {
                    IOTAReference reference = netProject.References[i];
                    // Comparing exact, case-sensitive paths against the existing references keeps
                    // the same file from being added twice.
                    if (reference.Path == assemblyLocation)
                        return;
                }

                netProject.References.AddReference(assemblyLocation);
            }
        }

        public string[] GetReferencedAssembliesPaths()
        {
            IOTADotNetProject netProject = (IOTADotNetProject)ideProject.GetService(typeof(IOTADotNetProject));
            if (netProject != null)
            {
                string[] result = new string[netProject.References.Count];
                for (int i = 0; i < netProject.References.Count; i++)
                {
                    IOTAReference reference = netProject.References[i];
                    result[i] = reference.Path;
                }

                return result;
            }

            // Returns an empty array, never null, when the project has no .NET project service.
            return new string[0];
        }

        public DotNetLanguage Language
        {
            get
            {
                // Decided by the prefix of the IDE personality string; anything not starting with
                // Delphi or CSharp gives None.
                if (ideProject.Personality.StartsWith("Delphi"))
                    return DotNetLanguage.Delphi;
                else if (ideProject.Personality.StartsWith("CSharp"))
                    return DotNetLanguage.CSharp;

                return DotNetLanguage.None;
            }
        }

        public String DefaultNamespace
        {
            get
            {
                // An unset option yields an empty string rather than null.
                object val = ideProject.ProjectOptions.GetOptionValue("DefaultNamespace");
                if(val != null)
                    return val.ToString();

                return String.Empty;
            }
        }

        public IIdeProjectItemCollection Items
        {
            get { return items; }
        }
#endregion

#region IServiceProvider Members
        public object GetService(Type serviceType)
        {
            // Item code asks for IOTAProject to reach the wrapped object, so this case must stay
            // ahead of the delegation below.
            if (serviceType == typeof(IOTAProject))
                return ideProject;

            return ideProject.GetService(serviceType);
        }
#endregion

#region BdsIdeProjectItemsCollection Class
        private class BdsIdeProjectItemsCollection : IIdeProjectItemCollection
        {
            private readonly BdsIdeProject project;

            public BdsIdeProjectItemsCollection(BdsIdeProject project)
            {
                this.project = project;
            }

            #region IIdeProjectItemCollection Members

            public IIdeProjectItem this[int index]
            {
                get
                {
                    // With ModuleCount 3, indices 0 to 2 are valid and 3 throws.
                    if (index >= project.ideProject.ModuleCount ||
                        index < 0)
                        throw new IndexOutOfRangeException();

                    return new BdsIdeProjectItem(project, project.ideProject.GetModuleInfo(index));
                }
            }

            public int Count
            {
                get
                {
                    return project.ideProject.ModuleCount;
                }
            }

            public IIdeProjectItem AddFromFile(string fileName)
            {
                project.ideProject.AddFile(fileName);
                // The new module is found again by exact file name; if the IDE stores the path in
                // another form, null is returned even though the file was added.
                for (int i = 0; i < project.ideProject.ModuleCount; i++)
                {
                    if (project.ideProject.GetModuleFileName(i) == fileName)
                        return new BdsIdeProjectItem(project, project.ideProject.GetModuleInfo(i));
                }

                return null;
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
