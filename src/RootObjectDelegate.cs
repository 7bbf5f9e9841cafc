/// <summary>
/// Handler of every message the game server sends, as AsynchronousClient parses it.
/// </summary>
public delegate void RootObjectDelegate(AsynchronousClient.RootObject rootObject);
