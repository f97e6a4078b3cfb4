using OBTAVEL.SceneManagement;

namespace OBTAVEL.ADS.Core
{
	/// <summary>
	/// Scene rules of the small banner, applied on every fade: shown on the scenes IsVisibleOnScene
	/// allows, at the position GetPositionOnScene gives (Keep leaves it where it is), hidden on the
	/// others. OverrideSettings forces it shown or hidden until it is given null. GetSize and
	/// GetPosition answer the banner's current size and position.
	/// </summary>
	public class SmallBannerAdLifecycle : IFadeCallbackReceiver
	{
		AdPosition position = AdPosition.Bottom;
		AdSize size = AdSize.Standard_banner_320x50;
		bool? override_visible;

		public SmallBannerAdLifecycle()
		{
			AdsInterop.OnRefreshBannerAd += OnRefreshBannerAd;
		}

		protected virtual bool IsVisibleOnScene(string scene_name)
		{
			return true;
		}

		protected virtual AdPosition GetPositionOnScene(string scene_name)
		{
			return AdPosition.Bottom;
		}

		public AdSize GetSize()
		{
			return size;
		}

		public AdPosition GetPosition()
		{
			return position;
		}

		public void OverrideSettings(bool? visible)
		{
			override_visible = visible;
			Apply(SceneLoaderBase.GetCurrentSceneName());
		}

		// The rules of the scene being loaded apply as the screen darkens, before its Start, so that
		// the scene's own banner calls stand.
		void IFadeCallbackReceiver.OnScreenBeganToGetDark()
		{
			Apply(SceneLoaderBase.GetTargetSceneName());
		}

		void IFadeCallbackReceiver.OnScreenBecameFullyVisible()
		{
		}

		void Apply(string scene_name)
		{
			if (override_visible ?? IsVisibleOnScene(scene_name))
			{
				AdsInterop.RefreshBannerAd(GetPositionOnScene(scene_name), size);
				AdsInterop.ShowBannerAd();
			}
			else
				AdsInterop.HideBannerAd();
		}

		void OnRefreshBannerAd(AdPosition ad_pos, AdSize ad_size)
		{
			if (ad_pos != AdPosition.Keep) position = ad_pos;
			if (ad_size != null) size = ad_size;
		}
	}
}
