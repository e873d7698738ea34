/*
 * Groups one command's registration data in a value type: an editor Guid, title, caption,
 * location, description and an integer order.
 */
using System;

//**************************************************************************
internal struct CommandRegistration
{
    public Guid EditorId;
    public string Caption;
    public string Title;
    public string Location;
    public int Order;
    public string Description;

    /// <summary>
    /// Arguments come as title before caption and description before order, which differs from the
    /// field order.
    /// </summary>
    public CommandRegistration(Guid editorId, string title, string caption,
        string location, string description, int order)
    {
        EditorId = editorId;
        Caption = caption;
        Title = title;
        Location = location;
        Description = description;
        Order = order;
    }
}
