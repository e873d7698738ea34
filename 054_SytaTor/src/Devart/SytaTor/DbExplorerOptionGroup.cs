/*
 * Persisted DbExplorer settings: the column-details flag starts off and both default actions start
 * as "OpenObjectEditor", which the options page compares as exact text.
 */
using JallaRel.DbTools;
using Devart.SytaTor;

namespace Devart.SytaTor
{
    internal sealed class DbExplorerOptionGroup : OptionGroup
    {
        [System.ComponentModel.DefaultValue(false)]
        [PersistentAttribute]
        public bool ShowColumnDetails = false;
        [System.ComponentModel.DefaultValue("OpenObjectEditor")]
        [PersistentAttribute]
        public string TableViewDefaultAction = "OpenObjectEditor";
        [System.ComponentModel.DefaultValue("OpenObjectEditor")]
        [PersistentAttribute]
        public string ProcedureFunctionDefaultAction = "OpenObjectEditor";
    }
}
