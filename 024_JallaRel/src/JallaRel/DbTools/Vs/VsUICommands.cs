/*
 * Declares VsUICommands, whose only method SetupUI has an empty body, so calling it changes
 * nothing.
 */
using System.ComponentModel.Design;
using Microsoft.VisualStudio.Shell.Interop;
using System.Windows;
using Microsoft.VisualStudio;
using JallaRel.Common;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;

namespace JallaRel.DbTools.Vs
{
    internal sealed class VsUICommands
    {
        public static void SetupUI()
        {
        }
    }
}
