/*
 * Persisted document settings, each pairing PersistentAttribute with a DefaultValue equal to its
 * initializer. The output options page reads and writes TextDataViewMode and the three SqlLog
 * flags, of which only the schema object editor log starts on. The pin flags start on and
 * StopOnError starts off.
 */
using Devart.SytaTor;
using JallaRel.DbTools;
using Devart.SytaTor.Utils;

namespace Devart.SytaTor
{
    internal sealed class DocumentOptionGroup : OptionGroup
    {
        [PersistentAttribute]
        [System.ComponentModel.DefaultValue(false)]
        public bool TextDataViewMode = false;
        [System.ComponentModel.DefaultValue(true)]
        [PersistentAttribute]
        public bool PinDocumentByDefault = true;
        [System.ComponentModel.DefaultValue(true)]
        [PersistentAttribute]
        public bool PinDocumentDbSourceObject = true;
        [System.ComponentModel.DefaultValue(false)]
        [PersistentAttribute]
        public bool StopOnError = false;
        [System.ComponentModel.DefaultValue(true)]
        [PersistentAttribute]
        public bool SqlLogSchemaObjectEditor = true;
        [System.ComponentModel.DefaultValue(false)]
        [PersistentAttribute]
        public bool SqlLogSqlDocument = false;
        [System.ComponentModel.DefaultValue(false)]
        [PersistentAttribute]
        public bool SqlLogInternalOperation = false;
    }
}
