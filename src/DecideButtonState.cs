/// <summary>
/// States of the bike and rider decide button.
/// </summary>
public enum DecideButtonState
{
    LockedCanBuy,
    LockedCannnotBuy,
    Unlocked,
    Decided
}
