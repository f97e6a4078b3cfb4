/*
 * A link view that is shown or hidden by a flag and reports whether it is static.
 */
using UnityEngine;
using UnityEngine.UI;

namespace OBTAVEL
{
	public interface IExternalLinkView
	{
		bool IsStatic { get; }

		void Show(bool param);
	}
}
