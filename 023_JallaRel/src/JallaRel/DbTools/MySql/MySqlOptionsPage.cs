/*
 * Declares the MySQL options dialog page with its COM GUID; its attribute makes the base page
 * create a MySqlOptionsControl.
 */
using System;
using Microsoft.VisualStudio.Shell;
using System.CodeDom.Compiler;
using System.Resources;
using System.Runtime.InteropServices;

namespace JallaRel.DbTools.MySql {
    [
    Guid("7B6DB3C1-C92D-4d63-BD5B-CFE2E8183FF0"),
    OptionsPageControl(typeof(MySqlOptionsControl))
    ]
    internal class MySqlOptionsPage : JallaRel.DbTools.VsDialogPage {
    }
}
