/*
 * Holds mostly empty editor classes and one handler that, on an OLE DB error, switches the given
 * form to its SQL frame and focuses that frame's SQL control.
 */
namespace JallaRel.SDac.Design.Units
{
    using JallaRel.Dac.Design;
    using JallaRel.Sdac;

    public sealed class MSSQLEditor
    {
        public static void DoError(TDASQLEditorForm Sender, EOLEDBError E)
        {
            // The frame is activated first so that focus then lands on a control within the active
            // frame.
            Sender.ActivateFrame(Sender.SQLFrame);
            Sender.ActiveControl = Sender.SQLFrame.meSQL;
        }
    }

    public sealed class MSQueryEditor
    {
    }

    public sealed class MSStoredProcEditor
    {
    }

    public sealed class MSUpdateSQLEditor
    {
    }

    public sealed class MSNamesEditor
    {
    }

    public sealed class MSCompactConnectionEditor
    {
    }
}

namespace JallaRel.Sdac.Design.Units
{
    public sealed class MSDumpEditor
    {
    }
}
