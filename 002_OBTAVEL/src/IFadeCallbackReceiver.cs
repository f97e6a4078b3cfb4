/*
 * Receives two fade notifications: when the screen begins to darken and when it becomes fully
 * visible.
 */
namespace OBTAVEL
{
	public interface IFadeCallbackReceiver 
	{
		void OnScreenBeganToGetDark();
		void OnScreenBecameFullyVisible();
	}
}
