/// <summary>
/// States of a result direction.
/// </summary>
public enum DirectionState
{
    NONE,
    FadeIn,
    Fixed,
    FadeOut
}
