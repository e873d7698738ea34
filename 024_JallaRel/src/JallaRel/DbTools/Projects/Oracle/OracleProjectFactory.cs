/*
 * Creates Oracle project hierarchies for files with the .oradev extension, and supplies the
 * file-dialog filter and the provider Guid given at construction.
 */
using System;
using System.IO;
using JallaRel.DbTools.Projects;

namespace JallaRel.DbTools.Projects.Oracle
{
  	internal class OracleProjectFactory : IProjectFactory
  	{
    	private Guid _provider;
    	
    	public OracleProjectFactory(Guid provider)
    	{
    		_provider = provider;
    	}
		
		public string Extension
		{
      		get { return ".oradev"; }
    	}
    	
    	public string Filter
    	{
      		get {
        		return String.Format(JallaRel.DbTools.Oracle.OracleSR.ProjectFileFilter, Extension);
      		}
    	}
    	
        public Guid Provider
    	{
      		get { return _provider; }
    	}
    	
    	public IProject CreateProject(string projectPath, bool isNew)
    	{
      		// The extension check ignores case. Any other extension throws
      		// InvalidOperationException rather than returning null.
      		if (String.Compare(Path.GetExtension(projectPath), Extension, true) == 0)
        		return new OracleProjectHierarchy(this, projectPath, isNew);
      		else
        		throw new InvalidOperationException(SR.InvalidProjectType);
    	}
    }
}
