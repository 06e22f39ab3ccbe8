/// <summary>
/// What the player's hands are doing; idle is the default.
/// </summary>
public enum State
{
    idle,
    axe,
    build,
    destroy,
    pick
}
