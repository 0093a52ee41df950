/// <summary>
/// Called when the option screen closes; reset is true when the new options must start a new game.
/// </summary>
public delegate void OnExit(bool reset);
