/*
 * Base for each ad network provider, holding the shared listener, content settings, consent flag
 * and one agent per ad type. Public readiness, request, show and dispose calls are routed by
 * AdType through GetAdAgent to the matching agent field, which subclasses fill in their
 * TrySet*Listener methods. Init must run first to store the listener, and SetConsent stores the
 * flag before calling the subclass hook that applies it to the network.
 */
namespace OBTAVEL.ADS.Core.Mediation.Common {

	using OBTAVEL.ADS.Core.Mediation.Agents;

	public abstract class AdProviderBase : IAdProvider, IAdAgentFactory {
		public const string demo_id = "DEMO";

		protected IAdProviderListener listener;
		protected AdContentSettings ad_content_settings;
		protected bool consent;

		protected AdAgent banner;
		protected AdAgent interstitial;
		protected AdAgent rewarded;

		#region IAdProvider
		/// <summary>
		/// Text form of the consent flag: "true" or "false".
		/// </summary>
		public string GetConsentString() {
			return consent ? "true" : "false";
		}

		public virtual void SetLocation(string country) {
			// not used in current version
		}

		public void SetConsent(bool consent) {
			this.consent = consent;
			OnConsentUpdated();
		}
		#endregion

		#region IAdAgentFactory
		/// <summary>
		/// Unknown types and types whose agent was never set give null, which callers treat as
		/// unsupported.
		/// </summary>
		protected virtual IAdAgent GetAdAgent(AdType type) {
			switch (type) {
				case AdType.Banner: return banner;
				case AdType.Interstitial: return interstitial;
				case AdType.Reward: return rewarded;
				default: return null;
			}
		}
		#endregion

		#region IAdProvider
		public virtual void Init(MediationInfo info, IAdProviderListener listener, bool children_tagged, bool for_families) {
			this.listener = listener;
			ad_content_settings = new AdContentSettings(children_tagged, for_families);
		}

		/// <summary>
		/// The provider passes itself only on success; with no listener nothing is reported.
		/// </summary>
		protected virtual void OnInitialized(bool success, string error = "") {
			if (listener != null)
				listener.OnInitialized(success, success ? this : null, error);
		}

		public virtual void OnInitializedDone() {
			OnInitialized(true);
		}

		/// <summary>
		/// False when the type has no agent, without asking any network.
		/// </summary>
		public virtual bool IsAdReady(AdType type) {
			var ad_agent = GetAdAgent(type);
			return ad_agent != null && ad_agent.IsAdReady();
		}

		/// <summary>
		/// Returns null on success, otherwise an error message; "Ad type not found" when no agent
		/// exists, else whatever the agent's LoadAd returns.
		/// </summary>
		public virtual string RequestAd(AdType type, bool position_changed = true, bool size_changed = true) {
			IAdAgent ad_agent = GetAdAgent(type);

			string error = ad_agent == null ? "Ad type not found" : null;

			if (error == null) {
				error = ad_agent.LoadAd(position_changed, size_changed);
			}

			return error;
		}

		public virtual void ShowAd(AdType type) {
			IAdAgent ad_agent = GetAdAgent(type);
			if (ad_agent != null) {
				ad_agent.ShowAd();
			}
		}

		public virtual void HideAd(AdType type) {
			if (banner != null) {
				banner.HideAd();
			}
		}

		public virtual void DisposeAd(AdType type) {
			IAdAgent ad_agent = GetAdAgent(type);
			if (ad_agent != null) {
				ad_agent.DisposeAd();
			}
		}

		#endregion

		#region Abstract
		protected abstract void OnConsentUpdated();
		public abstract void SetNativeDebug(bool debug);

		public abstract string GetMediationName(AdType type);

		public abstract override string ToString();

		public abstract bool TrySetBannerListener(IBannerListener listener);
		public abstract bool TrySetInterListener(IInterstitialListener listener);
		public abstract bool TrySetRewardedListener(IRewardedListener listener);
		#endregion

	}
}
