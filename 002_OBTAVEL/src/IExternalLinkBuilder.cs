/*
 * An interface for objects that create and later destroy an external link.
 */
using UnityEngine;

namespace OBTAVEL
{
    public interface IExternalLinkBuilder
	{
		void CreateLink();
		void DestroyLink();
	}
}
