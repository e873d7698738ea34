/*
 * Two delegates for the Oracle debugging service: an execution-finished event handler carrying
 * TargetEventArgs and a parameterless invoker for showing parameters.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Base;
using IServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace JallaRel.DbTools.Debugging.Oracle
{
    public delegate void ExecutionFinishedEventHandler(object sender, TargetEventArgs e);
    public delegate void ShowParametersInvoker();

}
