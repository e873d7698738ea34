/*
 * Declares the shell's callback signatures: index tests, pane and command actions with argument
 * arrays, window activation, a WndProc hook that can consume a message, owner drawing of
 * ActionListBox items, contents updates and status text lookup by index.
 */
using System.Windows.Forms;

using Devart.SytaTor;

internal delegate bool IndexPredicate(int index);

internal delegate void PaneActionHandler(PaneAction action, string paneName, object[] args);

internal delegate void WindowActivationHandler(IWindow window, bool activate);

internal delegate bool WndProcHandler(ref Message m);

internal delegate void CommandActionHandler(ActionKind action, params object[] args);

internal delegate bool ItemDrawHandler(ActionListBox listBox, DrawItemEventArgs e, ref bool doNotDrawBackground);

internal delegate void ContentsUpdatedHandler(object sender, SummaryEventArgs e);

internal delegate void ItemTextHandler(int index, ref string text);
