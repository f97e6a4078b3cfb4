/*
 * Adapts the Kidoz SDK to AdProviderBase. Kidoz reports everything through static events on the
 * Kidoz class. The constructor subscribes this provider's handlers to those events and makes sure
 * a Kidoz instance exists. The handlers forward each event to whichever agent is stored in the
 * base banner, interstitial or rewarded field. Init checks AppID and Token before calling
 * Kidoz.init, and initialization results arrive later through initSuccess or initError. The agents
 * themselves only make static Kidoz calls.
 */
using UnityEngine;
using System;
using OBTAVEL.ADS.Core.Mediation.Common;
using OBTAVEL.ADS.Core.Mediation.Agents;
using KidozSDK;

namespace OBTAVEL.ADS.Core.Mediation
{
	[AdsProviderNet(AdNetwork.Kidoz, true)]
	public sealed class KidozProvider : AdProviderBase
	{
		/// <summary>
		/// Placeholder credentials used in place of parsed JSON when info.settings equals demo_id.
		/// </summary>
		const string demo_publisher_id = "YOUR_KIDOZ_PUBLISHER_ID";
		const string demo_security_token = "YOUR_KIDOZ_SECURITY_TOKEN";
		const string network = AdNetwork.Kidoz;

		/// <summary>
		/// The handlers are added to static events, so every instance created through Create adds
		/// its own subscriptions.
		/// </summary>
		private KidozProvider () : base ()
		{
			SetListeners();
			Kidoz.SetiOSAppPauseOnBackground(true);
			// Creates the Kidoz instance only when none exists yet.
			if(Kidoz.Instance == null)
				Kidoz.Create();
		}

		public static KidozProvider Create()
		{
			return new KidozProvider ();
		}

		#region Events
		/// <summary>
		/// These helpers skip null agents, so events that arrive before the matching
		/// TrySet*Listener call are dropped.
		/// </summary>
		private static void AdReadyChanged(AdAgent agent, bool ready, string error = "")
		{
			if(agent != null)
				agent.OnAdReadyChanged(ready, error);
		}

		private static void AdShown(InterstitialBaseAgent agent)
		{
			if(agent != null)
				agent.OnAdShown();
		}

		private static void AdClosed(InterstitialBaseAgent agent)
		{
			if(agent != null)
				agent.OnAdClosed();
		}

		/// <summary>
		/// Both banner-content events are only logged and change no readiness state.
		/// </summary>
		private void bannerContentLoaded(string value)
		{
			
			if(listener != null)
				listener.Log ("Deprecated bannerContentLoaded " + value);
		}

		private void bannerContentLoadFailed(string error)
		{
			
			if(listener != null)
				listener.Warning ("Deprecated bannerContentLoadFailed " + error);               
		}

		private void bannerReady(string value)
		{
			
			AdReadyChanged (banner, true);            
		}

		/// <summary>
		/// Also subscribed to bannerNoOffers, so having no offers marks the banner not ready, with
		/// the event text as the error.
		/// </summary>
		private void bannerError(string error)
		{
			AdReadyChanged (banner, false, error);   
		}

		private void interstitialOpen(string value)
		{
			// The `as` cast yields null for an agent of another type, which AdShown then ignores.
			AdShown (interstitial as InterstitialBaseAgent); 
		}

		private void interstitialClose(string value)
		{
			AdClosed (interstitial as InterstitialBaseAgent); 
		}

		private void interstitialReady(string value)
		{
			AdReadyChanged (interstitial, true);           
		}

		private void interstitialOnLoadFail(string error)
		{
			
			AdReadyChanged (interstitial, false, error);               
		}

		private void rewardedOpen(string value)
		{
			
			AdShown (rewarded as InterstitialBaseAgent);                
		}

		private void rewardedClose(string value)
		{
			
			AdClosed (rewarded as InterstitialBaseAgent);                
		}

		/// <summary>
		/// Passes reward completion to the rewarded agent. This runs only when a rewarded agent has
		/// been set.
		/// </summary>
		private void rewardedDone(string value)
		{
			
			if(rewarded != null)
				(rewarded as RewardedAgent).OnAdCompleted();        
		}

		private void rewardedReady(string value)
		{
			
			AdReadyChanged (rewarded, true);                
		}

		private void rewardedOnLoadFail(string error)
		{
			
			AdReadyChanged (rewarded, false, error);                
		}
		#endregion

		/// <summary>
		/// Kidoz's init callbacks are the only place this provider reports initialization success.
		/// </summary>
		private void onKidozInitSuccess(string value)
		{
			OnInitialized(true, value);
		}

		private void onKidozInitError(string error)
		{
			OnInitialized(false, error);
		}

		/// <summary>
		/// JsonUtility fills these fields by name, so the JSON keys must be AppID and Token.
		/// </summary>
		[Serializable]
		public class KidozParams
		{
			public string AppID;
			public string Token;

			public KidozParams()
			{
			}

			public KidozParams(string AppID, string Token)
			{
				this.AppID = AppID;
				this.Token = Token;
			}

			public bool IsValid()
			{
				return !string.IsNullOrEmpty(AppID) && !string.IsNullOrEmpty(Token);
			}
		}

		public override string ToString()
		{
			return network;
		}

		/// <summary>
		/// Missing or empty credentials are reported synchronously as "Empty params". A successful
		/// Kidoz.init reports through onKidozInitSuccess later.
		/// </summary>
		public override void Init (MediationInfo info, IAdProviderListener listener, bool children_tagged, bool for_families)
		{  
			base.Init(info, listener, children_tagged, for_families);
			KidozParams settings = (info.settings.Equals(demo_id) ? new KidozParams (demo_publisher_id, demo_security_token) : 
				JsonUtility.FromJson<KidozParams> (info.settings));
			if(settings != null && settings.IsValid())
				Kidoz.init(settings.AppID, settings.Token);
			else 						
				OnInitialized(false, "Empty params");			
		}

		public override void SetNativeDebug (bool debug)
		{
			
		}

		protected override void OnConsentUpdated()
		{
			 
		}

		/// <summary>
		/// Returns the same fixed string for every ad type.
		/// </summary>
		public override string GetMediationName (AdType type)
		{
			return "0.8.8.0";
		}

		/// <summary>
		/// The no-offers events share the load-failure handlers, so "no offers" is treated as a
		/// failed load.
		/// </summary>
		private void SetListeners()
		{
			#region Common Listeners        
			Kidoz.initSuccess += onKidozInitSuccess;
			Kidoz.initError += onKidozInitError;
			#endregion

			#region Banner Listeners
			Kidoz.bannerReady += bannerReady;
			Kidoz.bannerError += bannerError;
			Kidoz.bannerNoOffers += bannerError;
			Kidoz.bannerContentLoaded += bannerContentLoaded;
			Kidoz.bannerContentLoadFailed += bannerContentLoadFailed;
			#endregion

			#region Interstitial Listeners
			Kidoz.interstitialOpen += interstitialOpen;
			Kidoz.interstitialClose += interstitialClose;
			Kidoz.interstitialReady += interstitialReady;
			Kidoz.interstitialOnLoadFail += interstitialOnLoadFail;
			Kidoz.interstitialOnNoOffers += interstitialOnLoadFail;
			#endregion

			#region Rewarded Listeners
			Kidoz.onRewardedDone += rewardedDone;
			Kidoz.rewardedOpen += rewardedOpen;
			Kidoz.rewardedClose += rewardedClose;
			Kidoz.rewardedReady += rewardedReady;
			Kidoz.rewardedOnLoadFail += rewardedOnLoadFail;
			Kidoz.rewardedOnNoOffers += rewardedOnLoadFail;
			#endregion
		}

		/// <summary>
		/// Only hides the ad of the given type. Nothing is destroyed.
		/// </summary>
		public override void DisposeAd (AdType type)
		{
			HideAd(type);
		}


		#region Banner Realisation
		/// <summary>
		/// Banner agent driving Kidoz's single static banner. Sizes smaller than supported_size,
		/// and Smart_banner, are rejected.
		/// </summary>
		public sealed class BannerAgent : AdAgent
		{
			private static AdSize supported_size = AdSize.Standard_banner_320x50;

			private bool size_ok;
			private bool banner_visible;

			public BannerAgent(IBannerListener listener) : 
			base(listener)
			{

			}

			public override bool IsAdReady()
			{
				return size_ok && ad_ready;
			}

			public override string LoadAd(bool position_changed, bool size_changed)
			{
				var size = listener.GetSize ();
				// For example, a requested size narrower or shorter than supported_size returns
				// "NotSupportedSize" and hides a visible banner. IsAdReady then stays false until
				// a later call passes this check.
				if(size.Equals(AdSize.Smart_banner) || size.h < supported_size.h || size.w < supported_size.w)
				{
					size_ok = false;
					DisposeAd ();
					return "NotSupportedSize";
				}
				else
					size_ok = true;

				// Positions not listed fall back to BOTTOM. Left and BottomHorizontal map to
				// BOTTOM_LEFT.
				Kidoz.BANNER_POSITION kidozGravity;
				switch(listener.GetPosition())
				{
					case AdPosition.Top:
						kidozGravity = Kidoz.BANNER_POSITION.TOP;
					break;
					case AdPosition.Top_Left:
						kidozGravity = Kidoz.BANNER_POSITION.TOP_LEFT;
					break;
					case AdPosition.Top_Right:
						kidozGravity = Kidoz.BANNER_POSITION.TOP_RIGHT;
					break;
					case AdPosition.Bottom:
					case AdPosition.BottomVerticalRight:
						kidozGravity = Kidoz.BANNER_POSITION.BOTTOM;
					break;
					case AdPosition.BottomHorizontal:
					case AdPosition.Left:
						kidozGravity = Kidoz.BANNER_POSITION.BOTTOM_LEFT;
					break;
					case AdPosition.BottomHorizontalRight:
					case AdPosition.Right:
						kidozGravity = Kidoz.BANNER_POSITION.BOTTOM_RIGHT;
					break;
					default:
						kidozGravity = Kidoz.BANNER_POSITION.BOTTOM;
					break;

				}
				// Requests a banner only when none is ready or loading. Otherwise it just moves
				// the existing banner and, if it is loaded, reports ready again, so a position
				// change does not reload.
				if(!IsAdReady() && !ad_loading)
				{
					base.LoadAd(position_changed, size_changed);                   
					Kidoz.loadBanner(false, kidozGravity);
				}
				else
				{
					Kidoz.setBannerPosition(kidozGravity);				
					if(IsAdReady() && !ad_loading)
						OnAdReadyChanged(true);
				}
				return null;
			}

			public override void ShowAd()
			{
				Kidoz.showBanner();
				// Tracked so that DisposeAd hides the banner only when it was shown.
				banner_visible = true;
			}

			public override void HideAd()
			{
				banner_visible = false;
				Kidoz.hideBanner();
			}

			public override void DisposeAd()
			{
				if(banner_visible)
					HideAd();
			}


		}
		#endregion

		#region Interstitial Realisation
		public sealed class InterstitialAgent : InterstitialBaseAgent
		{
			public InterstitialAgent(IInterstitialListener listener) : 
			base(listener)
			{

			}

			/// <summary>
			/// Readiness is polled from the SDK, not from ad_ready.
			/// </summary>
			public override bool IsAdReady()
			{
				return Kidoz.getIsInterstitialLoaded();
			}

			public override void DisposeAd()
			{

			} 

			/// <summary>
			/// While ad_loading is set, repeated calls return null without sending another load
			/// request.
			/// </summary>
			public override string LoadAd(bool position_changed, bool size_changed)
			{
				if(!ad_loading)
				{
					base.LoadAd(position_changed, size_changed);
					Kidoz.loadInterstitialAd(false);
				}

				return null;
			}

			/// <summary>
			/// Calls the SDK with no readiness check. Shown and closed callbacks come back through
			/// the static Kidoz events.
			/// </summary>
			public override void ShowAd()
			{
				Kidoz.showInterstitial();
			}
		}

		public sealed class RewardedAgent : RewardedBaseAgent
		{
			public RewardedAgent(IRewardedListener listener) : 
			base(listener)
			{

			}

			public override bool IsAdReady()
			{
				return Kidoz.getIsRewardedLoaded();
			}

			public override void DisposeAd()
			{

			} 

			public override string LoadAd(bool position_changed, bool size_changed)
			{
				if(!ad_loading)
				{
					base.LoadAd(position_changed, size_changed);
					Kidoz.loadRewardedAd(false);
				}

				return null;
			}

			public override void ShowAd()
			{
				Kidoz.showRewarded();
			}
		}

		/// <summary>
		/// Stores the agent in the base field that the static event handlers read. It always
		/// returns true.
		/// </summary>
		public override bool TrySetBannerListener(IBannerListener listener)
		{			
			banner = new BannerAgent(listener);
			return true;
		}

		public override bool TrySetInterListener(IInterstitialListener listener)
		{			
			interstitial = new InterstitialAgent(listener);
			return true;
		}

		public override bool TrySetRewardedListener(IRewardedListener listener)
		{			
			rewarded = new RewardedAgent(listener);
			return true;
		}
		#endregion
	}
}
