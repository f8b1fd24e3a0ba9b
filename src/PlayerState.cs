/// <summary>
/// Type of Player.state, saved with the player record; no state is named yet.
/// </summary>
public enum PlayerState { }
