/*
 * Declares ParseTaskCompleteHandler, the sender-plus-arguments delegate for parse-task completion
 * events; each handler receives a ParseTaskCompleteArgs instance.
 */
using System;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel.Design;
using Microsoft.VisualStudio.OLE.Interop;
using JallaRel.DbTools;
using JallaRel.DbTools.Base;
using JallaRel.DbTools.Vs;
using JallaRel.DbTools.Projects;
using JallaRel.ComponentModel.Design;
using IServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace JallaRel.DbTools.Projects
{
	public delegate void ParseTaskCompleteHandler(object sender, ParseTaskCompleteArgs e);
}
