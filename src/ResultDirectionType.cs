/// <summary>
/// The result directions, indexes of ResultDirection's array.
/// </summary>
public enum ResultDirectionType
{
    Gareki,
    Achieve,
    BestScore
}
