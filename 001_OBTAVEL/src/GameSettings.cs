using OBTAVEL;

/// <summary>
/// Game settings the levels ask before they speak.
/// </summary>
public static class GameSettings
{
	/// <summary>
	/// Sounds are on while the FX group is not muted, the state AudioToggle's sounds toggle shows.
	/// </summary>
	public static bool IsSoundsEnabled()
	{
		return !AudioController.GetGroup(StreamGroup.FX).IsMuted();
	}
}
