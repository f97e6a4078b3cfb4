/// <summary>
/// The second loss flag of the pancake transfer stage, beside StolBlinCollider.active: blinsl sets
/// it true on start and shows the lose panel once it is false.
/// </summary>
public static class dropblin
{
    public static bool active;
}
