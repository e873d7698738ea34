/*
 * Creates a project for the wizard base. It builds a MyDevProject at the given path plus ".mydev"
 * and passes it to ActionRunner.b. Depending on project.m(), it writes the project's path back
 * through the ref argument or sets it to null.
 */
using System;
using JallaRel.DbTools;
using JallaRel.DbTools.Interfaces;
using JallaRel.DbTools.Vs;
using JallaRel.DbTools.Vs.Common;
using JallaRel.MySql;

namespace JallaRel.DbTools.MySql {
  [System.Runtime.InteropServices.Guid("A97D8D05-7CB3-460a-9A68-C288762E5654")]
  [System.Runtime.InteropServices.ComVisible(true)]
  public class VsMySqlProjectWizard : ProjectWizardBase {
    public VsMySqlProjectWizard() {
    }

    protected override Guid OwnerPackage {
      get { return PackageInfo.c; }
    }

    protected override bool CreateProject(ref string projectPath) {
      MyDevProject project = new MyDevProject(projectPath + ".mydev");

      ActionRunner.b(project);

      // m() is called again for the return value, so the path and the result agree only if m()
      // gives the same answer both times.
      if (project.m())
        projectPath = project.j().ProjectPath;
      else
        projectPath = null;

      return project.m();
    }
  }
}
