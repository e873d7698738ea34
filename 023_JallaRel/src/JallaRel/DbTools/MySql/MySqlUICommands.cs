/*
 * Declares a sealed class with a public static setup method and a private static event handler,
 * both with empty bodies.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Resources;
using System.CodeDom.Compiler;
using Microsoft.VisualStudio;
using JallaRel.DbTools.Wizards.TableMaintenance;

namespace JallaRel.DbTools.MySql {
    internal sealed class MySqlUICommands {

        public static void SetupUI() {
        }

        private static void CommandHandler(object sender, EventArgs e) {
        }

    }


}
