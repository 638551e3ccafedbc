/// <summary>
/// Three game states, ready, playering and over; ready is default.
/// </summary>
public enum gameStates
{
    ready,
    playering,
    over
}
