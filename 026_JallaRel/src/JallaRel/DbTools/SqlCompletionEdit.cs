/*
 * Editor part of the SQL completion popup: it is 420 pixels wide and also counts the controls
 * inside the owning SqlCompletionBox's popup as its own.
 */
using System;
using VelneNo.Editor;
using JallaRel.Sql;

namespace JallaRel.DbTools
{
    internal class SqlCompletionEdit : CodeCompletionEdit
    {
        SqlCompletionBox sqlWindow = null;

        public SqlCompletionEdit(SyntaxEdit owner, CodeCompletionWindow parent)
            : base(owner, parent)
        {
            // Null when the parent is not a SqlCompletionBox; ContainsControl then uses only the
            // base check.
            sqlWindow = parent as SqlCompletionBox;
            Width = 420;
        }

        protected internal override bool ContainsControl(System.Windows.Forms.Control control)
        {
            return base.ContainsControl(control) || (sqlWindow != null && sqlWindow.PopupControl.Contains(control));
        }
    }
}
