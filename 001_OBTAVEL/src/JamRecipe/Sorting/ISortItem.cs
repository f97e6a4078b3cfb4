namespace JamRecipe.Sorting
{
    /// <summary>
    /// Something on the dish the player can tap: a fruit goes to the jar, junk only gets a remark.
    /// </summary>
    public interface ISortItem
    {
        void OnTap();
    }
}
