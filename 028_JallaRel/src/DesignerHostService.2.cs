/*
 * Detaches the window-closing handler on unload and adds a reference to the given assembly to the
 * project that owns the current designer's project item, handling ordinary projects and web sites
 * differently.
 */
using System;
using System.Reflection;
using EnvDTE;

internal partial class DesignerHostService : AbstractUiService
{
    public override void Unload()
    {
        ((_dispWindowEvents_Event)m_WindowEvents).WindowClosing -= m_WindowClosingHandler;
        m_WindowClosingHandler = null;
    }

    public override bool AddReference(Assembly assembly)
    {
        ProjectItem item = (ProjectItem)GetDesignerHost().GetService(typeof(ProjectItem));
        if (item != null)
        {
            object projectObject = item.ContainingProject.Object;
            if (projectObject is VSLangProj.VSProject)
            {
                VSLangProj.VSProject vsProject = (VSLangProj.VSProject)projectObject;
                string name = assembly.FullName;
                // Keeps only the simple name before the first comma, so "System.Xml, Version=..."
                // becomes "System.Xml".
                name = name.Substring(0, name.IndexOf(","));
			    vsProject.References.Add(name);
			    return true;

            }
            else if (projectObject is VsWebSite.VSWebSite)
            {
                VsWebSite.VSWebSite vsWebProject = (VsWebSite.VSWebSite)projectObject;
                vsWebProject.References.AddFromGAC(assembly.FullName);
                return true;
            }
        }
        
        // Reached when no project item is available or the project is of neither kind.
        return false;
    }
}
