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
		FirstStart,
		/// <summary>
		/// Nothing started yet: a provider before Init, a listener before it is bound.
		/// </summary>
		Unknown,
		// Listener states the debug window greys out.
		CLOSED,
		LEFT_APPLICATION,
		OPENING,
		INVALID_REQUEST,

		// The same states under the other names the files use.
		NONE = Unknown, Unavailible = Unknown,
		Ready = Idle, READY = Idle,
		WAITING = Loading,
		Disabled = Timeout, CANCELED = Timeout,
		Failure = Error, ERROR = Error,
		ListenerFailure = NotSupportedType,
		Suspended = Skiped,
		Inited = FirstStart, FullUpdate = FirstStart,
		NotReady = Pending
	}
}
