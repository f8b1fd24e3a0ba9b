/// <summary>
/// Enemy states; a new Enemy starts idle.
/// </summary>
public enum State { idle, wandering, chasing, attacking, falling, dead }
