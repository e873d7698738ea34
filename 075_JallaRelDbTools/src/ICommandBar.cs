/*
 * Declares a command bar: a named set of controls, each bound to an ICommand, which can pop up at
 * a point and raises Popup.
 */
using System;
using System.Drawing;

namespace JallaRel.DbTools
{
	public interface ICommandBar
    {
        string Name
        { get; }

		string DisplayName
		{ get; }

        string Id
        { get; set; }

        CommandBarType Type
        { get; }

        Visibility Visibility
        { get; set; }

        bool Visible
        {get; set;}

        ICommandBarControlCollection Controls
        { get; }

        object AddControl(ICommand command, bool beginGroup);
        ICommandBarControl AddControl(ICommand command, CommandBarControlType type, int position);
        void Delete();
        void RemoveControl(object control);
        void ShowPopup(System.Drawing.Point position, ICommandTarget priorCommandTarget);
        /// <summary>
        /// Takes the control as object, the same type the first AddControl overload returns.
        /// </summary>
        void UpdateControlState(object control, ICommand command);

        event EventHandler Popup;
    }
}
