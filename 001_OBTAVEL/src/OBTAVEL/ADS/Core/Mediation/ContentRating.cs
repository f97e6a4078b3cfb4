namespace OBTAVEL.ADS.Core.Mediation {

	/// <summary>
	/// Highest content rating asked of the network; None sends no rating.
	/// </summary>
	public enum ContentRating {
		None
	}
}
