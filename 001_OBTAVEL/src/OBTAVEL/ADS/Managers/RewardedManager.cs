/*
 * Ad manager for rewarded ads: it sets up the base for AdType.REWARDED and, after the base handles
 * the shown, completed and closed events, reports each one through AdsInterop.
 */
using OBTAVEL.ADS;
using OBTAVEL.ADS.Core;

namespace OBTAVEL.ADS.Managers
{
	internal sealed class RewardedManager : AdManagerBase
	{
		public RewardedManager(int[] settings, ProviderStatus[] available_providers, RewardedManager source = null)
			: base(AdType.REWARDED, settings, available_providers, 40f, source) { }

		protected override void OnShown(StatusListener handler)
		{
			base.OnShown(handler);
			AdsInterop.RewardedShown();
		}

		protected override void OnCompleted(StatusListener handler)
		{
			base.OnCompleted(handler);
			AdsInterop.RewardedCompleted();
		}

		protected override void OnClosed(StatusListener handler)
		{
			base.OnClosed(handler);
			AdsInterop.RewardedClosed();
		}
	}

}
