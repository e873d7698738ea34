/*
 * Routes shell command execution and status queries to the program's own commands. Each shell
 * command ID, a group GUID plus a number, is registered with AddCommand and resolved lazily by
 * name and group to an ICommand. Exec and QueryStatus try the primary target, then the secondary
 * target, then the owner of the command's group, and turn the resulting status into shell result
 * codes. Commands bound to combo boxes are handled directly, by exchanging variants with the
 * shell. Exceptions go to the service manager and are reported to the shell as success.
 */
using System;
namespace JallaRel.DbTools.Vs
{
    using System.Collections;
    using System.ComponentModel.Design;
    using System.Runtime.InteropServices;
    using Microsoft.VisualStudio;
    using Microsoft.VisualStudio.OLE.Interop;
    using Ag = System.Runtime.InteropServices.ComTypes;
    using D = System.Diagnostics;
    using Cm = System.ComponentModel;

    using JallaRel.DbTools.Utils;
    using JallaRel.Common;

    /// <summary>
    /// Provides services for registering and executing commands.
    /// </summary>
    internal sealed class VsCommandService : CommandService, IVsCommandService
    {
        // command error codes
        private const int OleCmdErrUnknownGroup = unchecked((int)0x80040104);
        /// <summary>
        /// These two codes answer, respectively, an unregistered command or unknown group, and a
        /// command that no target handled.
        /// </summary>
        private const int OleCmdErrNotSupported = unchecked((int)0x80040100);

        // internal fields
        private DbToolsPackage _package;
        /// <summary>
        /// Maps a CommandID (group GUID and numeric id) to a CommandReference; AddCommand refuses a
        /// second entry with the same key.
        /// </summary>
        private Hashtable _commands;

        #region Constructor
        public VsCommandService(DbToolsPackage pkg)
        {
            _package = pkg;
            _commands = new Hashtable();
        }
        #endregion

        #region Context Registration
        public override ICommandBarContext CreateContext(string name, 
            CommandBarContextCollection collection)
        {
            // Contexts are built as VsContext objects bound to the package.
            return new VsContext(name, collection, _package);
        }
        #endregion

        #region Command Groups
        /// <summary>
        /// The group name is not used: any change asks the shell, through the command bar service,
        /// to re-query every command. The cast throws if that service is not a VsCommandBarService.
        /// </summary>
        public override void UpdateCommandGroup(string commandGroup)
        {
            ((VsCommandBarService)ServiceManager.CommandBars).UpdateCommands();
        }
        #endregion

        // get command by guid and id
        private ICommand GetCommand(ref Guid guid, int id)
        {
            // Returns null both for an ID never passed to AddCommand and for one whose name and
            // group do not resolve to a command yet.
            CommandReference r = (CommandReference)(_commands[new CommandID(guid, id)]);
            if (r == null)
                return null;

            return r.Command;
        }

        #region Command Registration
        public bool AddCommand(Guid groupId, int commandId, string commandName, string commandGroup)
        {
            CommandID key = new CommandID(groupId, commandId);
            // A duplicate ID leaves the first registration in place and returns false.
            if (_commands[key] != null)
                return false;

            _commands.Add(key, new CommandReference(commandName, commandGroup));
            return true;
        }
        #endregion

        #region IVsCommandService Members
        public int Exec(ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut,
            ICommandTarget commandTarget, ICommandTarget secondaryTarget)
        {
            try
            {
                // An ID this service never registered is reported as an unknown group.
                ICommand cmd = GetCommand(ref pguidCmdGroup, (int)nCmdID);
                if (cmd == null)
                    return OleCmdErrUnknownGroup;

                // ComboBox?
                foreach (ICommandBarControl ctrl in cmd.Controls.Keys)
                    if (ctrl.Type == CommandBarControlType.ComboBox ||
                        ctrl.Type == CommandBarControlType.EditableCombo)
                    {
                        // The first combo-style control bound to the command decides the result;
                        // for such commands, the targets below are skipped entirely.
                        return HandleComboBox(ctrl as ICommandBarComboBox, pvaIn, pvaOut);
                    }

                // other command
                CommandStatus cmdStatus = CommandStatus.Unhandled;
                // With no targets supplied, the service's own InvokeCommand runs, without a prior
                // UpdateCommand check.
                if (commandTarget == null && secondaryTarget == null)
                    cmdStatus = InvokeCommand(cmd);
                else
                {
                    // first try the command target
                    if (commandTarget != null)
                    {
                        // Each target is asked for status first, and it is invoked only when it
                        // reports Supported and the command is enabled. A Supported but disabled
                        // command stops the chain and still returns S_OK without running.
                        cmdStatus = commandTarget.UpdateCommand(cmd);
                        if (cmdStatus == CommandStatus.Supported && cmd.Enabled)
                            cmdStatus = commandTarget.InvokeCommand(cmd);
                    }

                    // then try the secondary target
                    if (cmdStatus != CommandStatus.Supported && secondaryTarget != null)
                    {
                        // Reached only when the primary target was absent or did not report
                        // Supported.
                        cmdStatus = secondaryTarget.UpdateCommand(cmd);
                        if (cmdStatus == CommandStatus.Supported && cmd.Enabled)
                            cmdStatus = secondaryTarget.InvokeCommand(cmd);
                    }

                    // at last, try the specified owner
                    if (cmdStatus != CommandStatus.Supported)
                    {
                        // As a last resort, the target that owns the command's group is tried;
                        // Exec passes true here where QueryStatus passes false.
                        commandTarget = GetTargetByGroup(cmd.Group, true);
                        if (commandTarget != null)
                        {
                            cmdStatus = commandTarget.UpdateCommand(cmd);
                            if (cmdStatus == CommandStatus.Supported && cmd.Enabled)
                                cmdStatus = commandTarget.InvokeCommand(cmd);
                        }
                    }
                }

                // Shell status codes: UnknownGroup maps to unknown group, Unhandled to not
                // supported, and any other status to E_FAIL.
                switch (cmdStatus)
                {
                    case CommandStatus.UnknownGroup:
                        return OleCmdErrUnknownGroup;
                    case CommandStatus.Unhandled:
                        return OleCmdErrNotSupported;
                    case CommandStatus.Supported:
                        return VSConstants.S_OK;

                    default:
                        return VSConstants.E_FAIL;
                }
            }
            catch (Exception e)
            {
                // Any exception is handed to the service manager, and the shell then receives
                // S_OK, as if the command had succeeded.
                ServiceManager.HandleException(this, e);
            }
            return VSConstants.S_OK;
        }

        public int QueryStatus(
            ref Guid pguidCmdGroup, 
            uint cCmds, 
            OLECMD[] prgCmds, 
            IntPtr pCmdText, 
            ICommandTarget commandTarget,
            ICommandTarget secondaryTarget)
        {
            try
            {
                // Only single-command queries are answered; a batch of several commands gets
                // E_INVALIDARG.
                if (cCmds != 1)
                    return VSConstants.E_INVALIDARG;

                ICommand cmd = GetCommand(ref pguidCmdGroup, (int)prgCmds[0].cmdID);
                if (cmd == null)
                    return OleCmdErrUnknownGroup;

                CommandStatus cmdStatus = CommandStatus.Unhandled;
                // Same target order as Exec, but only UpdateCommand is called; nothing is invoked
                // during a status query.
                if (commandTarget == null && secondaryTarget == null)
                    cmdStatus = UpdateCommand(cmd);
                else
                {
                    // first try the command target
                    if (commandTarget != null)
                        cmdStatus = commandTarget.UpdateCommand(cmd);

                    // then try the secondary target
                    if (cmdStatus != CommandStatus.Supported && secondaryTarget != null)
                        cmdStatus = secondaryTarget.UpdateCommand(cmd);

                    // at last, try the specified owner
                    if (cmdStatus != CommandStatus.Supported)
                    {
                        commandTarget = GetTargetByGroup(cmd.Group, false);
                        if (commandTarget != null)
                            cmdStatus = commandTarget.UpdateCommand(cmd);
                    }
                }

                // Only Supported falls through to fill in the flags; every other status returns
                // before prgCmds is written.
                switch (cmdStatus)
                {
                    case CommandStatus.UnknownGroup:
                        return OleCmdErrUnknownGroup;
                    case CommandStatus.Unhandled:
                        return OleCmdErrNotSupported;
                    case CommandStatus.Supported:
                        break;
                    default:
                        return VSConstants.E_FAIL;
                }

                // query status
                prgCmds[0].cmdf = (uint)OLECMDF.OLECMDF_SUPPORTED;
                // SUPPORTED is always set, and the enabled, checked and hidden states add ENABLED,
                // LATCHED and INVISIBLE. For example, an enabled, unchecked, visible command gets
                // SUPPORTED | ENABLED.
                if (cmd.Enabled)
                    prgCmds[0].cmdf |= (uint)OLECMDF.OLECMDF_ENABLED;
                if (cmd.Checked)
                    prgCmds[0].cmdf |= (uint)OLECMDF.OLECMDF_LATCHED;
                if (!cmd.Visible)
                    prgCmds[0].cmdf |= (uint)OLECMDF.OLECMDF_INVISIBLE;

                // command text
                if (pCmdText != IntPtr.Zero)
                {
                    OLECMDTEXT cmdt = (OLECMDTEXT)Marshal.PtrToStructure(pCmdText, typeof(OLECMDTEXT));
                    // Text is written only when the shell asks for the command name; status-text
                    // requests and commands without text leave the buffer untouched.
                    if (cmdt.cmdtextf == (uint)OLECMDTEXTF.OLECMDTEXTF_NAME && cmd.Text != null)
                    {
                        string sCmdText = cmd.Text;
                        // One slot of cwBuf is kept for the terminating null. For example, cwBuf
                        // 10 with a 13-character text gives cc 9: nine characters plus a null, and
                        // cwActual 10. A text of three characters gives cc 3 and cwActual 4.
                        int cc = (int)cmdt.cwBuf - 1;
                        if (sCmdText.Length < cc)
                            cc = sCmdText.Length;

                        // An empty text, or a buffer of one slot or fewer, writes nothing, not
                        // even cwActual.
                        if (cc > 0)
                        {
                            // Fields are written straight into the caller's memory at the offsets
                            // Marshal.OffsetOf gives, because the copy read by PtrToStructure is
                            // never sent back.
                            Marshal.WriteInt32(pCmdText, (int)Marshal.OffsetOf(typeof(OLECMDTEXT), "cwActual"), cc + 1);
                            // The text is copied into a temporary BSTR and read back one UTF-16
                            // unit (two bytes) at a time; after the terminating zero is written,
                            // the BSTR is freed.
                            IntPtr pStr = Marshal.StringToBSTR(sCmdText);
                            for (int i = 0; i < cc; i++)
                                Marshal.WriteInt16(
                                    pCmdText, (int)Marshal.OffsetOf(typeof(OLECMDTEXT), "rgwz") + i * 2,
                                    Marshal.ReadInt16(pStr, i * 2));
                            Marshal.WriteInt16(
                                pCmdText, (int)Marshal.OffsetOf(typeof(OLECMDTEXT), "rgwz") + cc * 2, 0);
                            Marshal.FreeBSTR(pStr);
                        }
                    }
                }

                return VSConstants.S_OK;
            }
            catch(Exception e)
            {
                ServiceManager.HandleException(this, e);
            }
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Exchanges combo box state with the shell through VARIANT pointers: a non-null pvaIn sets
        /// the combo from the shell, otherwise pvaOut receives data. With no combo, or with both
        /// pointers null, it returns E_INVALIDARG; variant types not handled below still return
        /// S_OK.
        /// </summary>
        private static int HandleComboBox(
            ICommandBarComboBox comboBox, 
            IntPtr pvaIn,
            IntPtr pvaOut)
        {
            if (comboBox == null || pvaIn == IntPtr.Zero && pvaOut == IntPtr.Zero)
                return VSConstants.E_INVALIDARG;

            if (pvaIn != IntPtr.Zero)
            {
                // get input
                RemoteVariant vIn = (RemoteVariant)Marshal.PtrToStructure(pvaIn, typeof(RemoteVariant));
                // A string selects the first item equal to it, compared with case-sensitive ==; if
                // none matches, the string becomes the combo's free text. VT_I2 or VT_I4 input is
                // used directly as the selected index. In each case OnItemChanged is called so
                // listeners see the change.
                if (vIn.vt == (int)VarEnum.VT_BSTR)
                {
                    // get the text
                    string text = Marshal.PtrToStringBSTR(new IntPtr(vIn.lVal));

                    // get selected index by text
                    int index;
                    int count = comboBox.ItemCount;
                    for (index = 0; index < count; index++)
                    {
                        if (comboBox[index] == text)
                        {
                            comboBox.SelectedIndex = index;
                            ((VsComboBox)comboBox).OnItemChanged();
                            break;
                        }
                    }

                    // set default text to control
                    if (index == count)
                    {
                        // index equals count only when the loop finished without a match.
                        comboBox.Text = text;
                        ((VsComboBox)comboBox).OnItemChanged();
                    }
                }
                else if (vIn.vt == (int)VarEnum.VT_I2 || vIn.vt == (int)VarEnum.VT_I4)
                {
                    // set the selected index
                    comboBox.SelectedIndex = vIn.lVal;
                    ((VsComboBox)comboBox).OnItemChanged();
                }
            }
            else
            {
                // get current output
                RemoteVariant vOut = (RemoteVariant)Marshal.PtrToStructure(pvaOut, typeof(RemoteVariant));
                // The type the caller placed in pvaOut chooses the reply: VT_ARRAY asks for the
                // item list, VT_BSTR for the current text.
                if (vOut.vt == (int)VarEnum.VT_ARRAY)
                {
                    // return combo box items
                    IntPtr pSafeArray = IntPtr.Zero;
                    IntPtr[] ppArray = new IntPtr[1];
                    int count = comboBox.ItemCount;

                    // create safe array
                    SafeArrayBound bound;
                    // A one-dimensional, zero-based array with one BSTR slot per item. The bound
                    // block is needed only during SafeArrayCreate and is freed right after.
                    bound.cElements = count;
                    bound.lLbound = 0;
                    IntPtr pBound = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(SafeArrayBound)));
                    Marshal.StructureToPtr(bound, pBound, true);
                    pSafeArray = SafeArrayDescriptor.SafeArrayCreate((int)VarEnum.VT_BSTR, 1, pBound);
                    Marshal.FreeHGlobal(pBound);

                    // fill array with combo items
                    int elemSize = SafeArrayDescriptor.SafeArrayGetElemsize(pSafeArray);
                    // SafeArrayAccessData locks the array and puts its data address in ppArray[0].
                    // Item i is written at that address plus i times the element size, for example
                    // item 2 at offset 8 when elements are 4 bytes. SafeArrayUnaccessData unlocks
                    // the array after filling.
                    SafeArrayDescriptor.SafeArrayAccessData(pSafeArray, ppArray);
                    for (int i = 0; i < count; i++)
                    {
                        Marshal.WriteIntPtr(new IntPtr((int)ppArray[0] + i * elemSize),
                            Marshal.StringToBSTR(comboBox[i]));
                    }
                    SafeArrayDescriptor.SafeArrayUnaccessData(pSafeArray);

                    // set output
                    vOut.vt = (int)(VarEnum.VT_ARRAY | VarEnum.VT_BSTR);
                    // The variant now carries VT_ARRAY | VT_BSTR and the array pointer; the array
                    // and its strings are not freed here but are passed out through pvaOut.
                    vOut.lVal = (int)pSafeArray;
                    Marshal.StructureToPtr(vOut, pvaOut, true);
                }
                else if (vOut.vt == (int)VarEnum.VT_BSTR)
                {
                    // return combo box text
                    vOut.vt = (int)VarEnum.VT_BSTR;
                    // The new BSTR is handed out through pvaOut and not freed here.
                    vOut.lVal = (int)Marshal.StringToBSTR(comboBox.Text);
                    Marshal.StructureToPtr(vOut, pvaOut, true);
                }
            }

            return VSConstants.S_OK;
        }
        #endregion

        /// <summary>
        /// Holds a command's name and group until the command is first needed; Command looks it up
        /// then and caches it once found. A failed lookup is not cached, so later reads try again.
        /// </summary>
        private class CommandReference
        {
            private string _commandName;
            private string _commandGroup;
            private ICommand _command;

            public CommandReference(string name, string group)
            {
                _commandName = name;
                _commandGroup = group;
            }

            public ICommand Command
            {
                get
                {
                    if (_command == null)
                        _command = 
                            ServiceManager.Commands.FindCommand(_commandName, _commandGroup);
                    return _command;
                }
            }
        }
    }
}
