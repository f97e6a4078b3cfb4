/*
 * An interface for views that are told when their visibility changes.
 */
namespace OBTAVEL
{
	public interface IOrderedView
	{
		void OnVisibilityChanged(bool visible);
	}
}
