/// <summary>
/// Callback receiving the sender and name-validation event data for an action.
/// </summary>
internal delegate void UserActionHandler(object sender, NameValidatingEventArgs e);
