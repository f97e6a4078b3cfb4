using System;

namespace OBTAVEL
{
	[Serializable]
	public enum TextFormat : byte
	{
		/// <summary>
		/// Stored as byte; keep numbers fixed, including the Obsolete slot 3.
		/// </summary>
		none = 0,
		JsonSingleRoot = 1,
		XmlSingleRoot = 2,
		Obsolete = 3,
		JsonSeveralRoot = 4,
		XmlSeveralRoot = 5,
		Auto = 6, // format taken from the content; LoadableLangText rejects it
	}
}
