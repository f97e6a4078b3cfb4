namespace OBTAVEL.ADS.Core
{
	/// <summary>
	/// The native banner's counterpart of SmallBannerAdLifecycle. The game shows and hides the native
	/// banner itself, so only a forced state is passed on; null hands it back to the game.
	/// </summary>
	public class NativeBannerAdLifecycle
	{
		public void OverrideSettings(bool? visible)
		{
			if (visible == true) AdsInterop.ShowNativeAd();
			else if (visible == false) AdsInterop.HideNativeAd();
		}
	}
}
