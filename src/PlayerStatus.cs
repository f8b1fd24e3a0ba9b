/// <summary>
/// hungry while the hunger bar is empty; ResetHunger goes back to normal.
/// </summary>
public enum PlayerStatus { normal, hungry }
