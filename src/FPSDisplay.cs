/// <summary>
/// Holds the id of the running online game.
/// </summary>
public static class FPSDisplay
{
    public static string id;
}
