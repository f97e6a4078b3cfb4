namespace OBTAVEL.ADS.Core
{
	/// <summary>
	/// Current ad instance status.
	/// </summary>
	public enum AdStatus : byte
	{
		/// <summary>
		/// Values are stored as byte; add new ones at the end so existing numbers stay the same.
		/// </summary>
		Idle,
		/// <summary>
		/// Not ready, wait for adapter request.
		/// </summary>
		Loading,
		/// <summary>
		/// Not ready for too long.
		/// </summary>
		Timeout,
		Error,
		Pending,
		/// <summary>
		/// Hard error, cancelling initialization
		/// </summary>
		InitFailed,
		NotSupportedType,
		Ignored,
		Skiped,
		FirstStart
	}
}
