namespace CamProperties
{
    /// <summary>
    /// The axis CamSize moves the camera along.
    /// </summary>
    public enum Pos
    {
        X,
        Y
    }
}
