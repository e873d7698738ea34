/*
 * ICommandBarHost adds to a command bar its BarManager, persisted link layout, link collection and
 * native item, plus command update and invocation, control creation and refresh, and click and
 * pre-popup hooks. ICommandBarItem adds a creation flag, link and item objects, group separation
 * and state updates.
 */
using System;

using DevExpress.XtraBars;

using Devart.SytaTor;

internal interface ICommandBarHost : ICommandBar
{
    BarManager BarManager { get; }

    LinksInfo LinksPersistInfo { get; }

    BarItemLinkCollection BarItemLinks { get; }

    object NativeItem { get; }

    CommandStatus UpdateCommand(ICommandBarControl control);
    CommandStatus InvokeCommand(ICommandBarControl control);
    void CreateControls();
    void UpdateControls();
    void OnItemClicked(ICommandBarItem control);
    void OnBeforePopup(ref bool cancelPopup);

    event EventHandler ItemClicked;
}

internal interface ICommandBarItem : ICommandBarControl
{
    bool IsCreated { get; }

    LinkPersistInfo LinkPersistInfo { get; set; }

    BarItemLink BarItemLink { get; set; }

    BarItem BarItem { get; }

    void SetBeginGroup(bool value);
    void UpdateState(bool byDefault);

    event EventHandler BarItemCreated;
}
