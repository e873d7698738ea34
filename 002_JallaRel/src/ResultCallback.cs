/// <summary>
/// Callback signature receiving a ListenSocket together with a result of type fr and a state of
/// type mi.
/// </summary>
internal delegate void ResultCallback(ListenSocket socket, fr result, mi state);
