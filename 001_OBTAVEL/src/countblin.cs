/// <summary>
/// How many pancakes the transfer stage (blinsl) asks for. The menu resets it to 0; the level that
/// cooks the pancakes sets it before switching to blinsl.
/// </summary>
public static class countblin
{
    public static int count;
}
