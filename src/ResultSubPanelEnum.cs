/// <summary>
/// Indexes of ResultPanel's sub-panels.
/// </summary>
public enum ResultSubPanelEnum
{
    Main = 0,
    Gatya = 1,
    Review = 2,
    ResultDirection = 4
}
