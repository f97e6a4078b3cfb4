/// <summary>
/// Syrup permission for Drawline: Drawline draws only while razreshitnalivat is true, and stolblin
/// clears it when the syrup step ends.
/// </summary>
public static class GetColor
{
    public static bool razreshitnalivat;
}
