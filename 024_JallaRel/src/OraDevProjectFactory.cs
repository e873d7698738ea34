/*
 * Creates projects only for paths ending in the .oradev extension, passing itself and the path to
 * an OracleProjectCompiler; the provider Guid is fixed at construction.
 */
using System;
using JallaRel.DbTools;

internal class OraDevProjectFactory : IProjectFactory
{
    private System.Guid m_provider;

    public OraDevProjectFactory(System.Guid provider)
    {
        m_provider = provider;
    }



    #region 属性



    public string Extension
    {
        get
        {
            return ".oradev";
        }
    }



    public string Filter
    {
        get
        {
            // The filter text comes from a resource format string, with the extension as its
            // argument.
            return string.Format(WizardText.a7(), Extension);
        }
    }



    public Guid Provider
    {
        get
        {
            return m_provider;
        }
    }

    #endregion


    #region 成员实现

    public JallaRel.DbTools.IProject CreateProject(string projectPath, bool isNew)
    {
        // The match ignores case, so "Work.ORADEV" passes; any other or missing extension throws
        // InvalidOperationException.
        if (string.Compare(System.IO.Path.GetExtension(projectPath), this.Extension, true) == 0)
            return new OracleProjectCompiler(this, projectPath, isNew);
        else
            throw new InvalidOperationException(ResourceStrings2.pk());
    }
    #endregion
}
