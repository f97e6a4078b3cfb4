/*
 * Adapts the InMobi ads API to the mediation layer's AdProviderBase. Init builds the settings from
 * JSON, or from placeholder constants when info.settings equals demo_id. If they pass IsValid, it
 * creates the plugin with the base consent value and schedules OnInitializedDone through
 * DelayedCallHandler. The TrySet*Listener methods then build one agent per ad format from that
 * format's placement ID, so they depend on settings that Init has filled. Each agent wraps one SDK
 * ad object and subscribes to its events, turning them into the base agent's ready, clicked, shown
 * and closed callbacks.
 */
using UnityEngine;
using System;
using OBTAVEL.ADS.Core.Mediation.Common;
using OBTAVEL.ADS.Core.Mediation.Agents;

using InMobiAds.Api;
namespace OBTAVEL.ADS.Core.Mediation
{
	[AdsProviderNet(AdNetwork.InMobi, true)]
	public sealed class InMobiProvider : AdProviderBase
	{
		/// <summary>
		/// Name returned by ToString.
		/// </summary>
		const string network = AdNetwork.InMobi;

		InMobiProvider () : base () 
		{
			
		}

		public static InMobiProvider Create()
		{
			return new InMobiProvider ();
		}

		/// <summary>
		/// JsonUtility fills public fields by name, so these field names must match the keys in the
		/// JSON settings string, and the type must stay Serializable.
		/// </summary>
		[Serializable]
		public class InMobiParams
		{
			public string AccountID = null;
			public string banner_PlacementID = string.Empty;
			public string inter_PlacementID = string.Empty;
			public string reward_PlacementID = string.Empty;

			public InMobiParams()
			{
			}

			public InMobiParams(string AccountID, string banner_PlacementID, string inter_PlacementID, string reward_PlacementID)
			{
				this.AccountID = AccountID;
				this.banner_PlacementID = banner_PlacementID;
				this.inter_PlacementID = inter_PlacementID;
				this.reward_PlacementID = reward_PlacementID;
			}

			/// <summary>
			/// Needs an account ID and at least one placement ID. For example, AccountID "x" with
			/// every placement empty gives false, and Init reports "Empty IDs". A valid object can
			/// still leave some placements empty, and the agent constructor throws for those
			/// formats.
			/// </summary>
			public bool IsValid()
			{
				return !string.IsNullOrEmpty (AccountID) &&
					(!string.IsNullOrEmpty (banner_PlacementID) ||
						!string.IsNullOrEmpty (inter_PlacementID) ||
						!string.IsNullOrEmpty (reward_PlacementID));
			}
		}

		/// <summary>
		/// Placeholder values used in place of parsed JSON when info.settings equals demo_id.
		/// </summary>
		const string demo_app_id = "YOUR_INMOBI_ACCOUNT_ID";
		const string demo_banner_id = "0000000000000";
		const string demo_interstitial_id = "0000000000000";
		const string demo_rewarded_id = "0000000000000";

		/// <summary>
		/// Set by Init and read by the TrySet*Listener methods when they build agents.
		/// </summary>
		InMobiParams settings;

		InMobiPlugin inmobiPlugin;

		public override void Init(MediationInfo info, IAdProviderListener listener, bool children_tagged, bool for_families)
		{
			base.Init (info, listener, children_tagged, for_families);
			settings = (info.settings.Equals (demo_id) ? 
				new InMobiParams (demo_app_id, demo_banner_id, demo_interstitial_id, demo_rewarded_id) 
				: JsonUtility.FromJson<InMobiParams> (info.settings));
			// Guards against FromJson returning null as well as against missing IDs.
			if(settings != null && settings.IsValid())
			{
				inmobiPlugin = new InMobiPlugin(settings.AccountID, consent);
				// Success is reported later through OnInitializedDone, after a delay of 2. Failure
				// is reported at once through OnInitialized(false, ...).
				DelayedCallHandler.DelayedCall(OnInitializedDone,2f,true);
			}
			else
				OnInitialized(false, "Empty IDs");        
		}

		/// <summary>
		/// Can only switch logging on: passing false, or calling this before a successful Init,
		/// changes nothing.
		/// </summary>
		public override void SetNativeDebug(bool debug)
		{
			if(debug && inmobiPlugin != null)
				inmobiPlugin.SetLogLevel("DEBUG");
		}

		/// <summary>
		/// Consent reaches the plugin only when Init constructs it, so later consent changes are
		/// not forwarded.
		/// </summary>
		protected override void OnConsentUpdated()
		{

		}

		public override string ToString()
		{
			return network;
		}

		/// <summary>
		/// Returns the same fixed string for every ad type.
		/// </summary>
		public override string GetMediationName(AdType type)
		{
			return "7.1.1";
		}

		/// <summary>
		/// Shared base for all three InMobi agents. It validates the placement ID and reports load
		/// failures.
		/// </summary>
		private abstract class InMobiAgent : AdAgent
		{
			protected string placementId;

			public InMobiAgent(string placement, IBannerListener listener) :
			base(listener)
			{
				// Null or empty placements throw. Every character must then pass char.IsNumber, so
				// "123a" throws ArgumentException while "123" is accepted.
				if(string.IsNullOrEmpty(placement))
					throw new ArgumentNullException("Empty placement");

				for(int i = 0; i < placement.Length; ++i)
				{
					if(!char.IsNumber(placement, i))
						throw new ArgumentException("Letters are not supported");
				}
				placementId = placement.Trim();

			}

			/// <summary>
			/// A load failure marks the agent not ready and passes the SDK error text along.
			/// </summary>
			public virtual void HandleAdLoadFailed(System.Object sender, AdLoadFailedEventArgs args)
			{
				OnAdReadyChanged(false, args.Error);
			}
		}

		private sealed class BannerAgent : InMobiAgent
		{
			private BannerAd bannerAd;
			public BannerAgent(string placement, IBannerListener listener) :
			base(placement, listener)
			{

			}

			/// <summary>
			/// Destroys any previous banner before making a new one. If the listener's size is
			/// null, no banner is created and "SizeError" is returned. Otherwise it returns null
			/// after starting the load.
			/// </summary>
			public override string LoadAd(bool position_changed, bool size_changed)
			{
				DisposeAd();
				base.LoadAd(position_changed, size_changed);
				int adSize_h = 0;
				int adSize_w = 0;
				bool size_ok = ConvertAdSize(listener.GetSize(), ref adSize_w, ref adSize_h);
				if(size_ok)
				{
					bannerAd = new BannerAd(placementId, adSize_w, adSize_h, (int) ConvertAdPosition(listener.GetPosition()));

					// Subscribe for ad events.
					#region Subscribe Banner Events
					bannerAd.OnAdLoadSucceeded += OnAdLoaded;
					bannerAd.OnAdLoadFailed += HandleAdLoadFailed;
					bannerAd.OnUserLeftApplication += OnAdClicked;

					#endregion

					// Load the ad
					bannerAd.LoadAd();

					// Hides the banner right after requesting it, so it stays invisible until
					// ShowAd is called.
					bannerAd.HideAd();
					return null;
				}
				return "SizeError";


			}

			/// <summary>
			/// Clears the ready and loading flags only when a banner object exists.
			/// </summary>
			public override void DisposeAd()
			{
				if(bannerAd != null)
				{
					bannerAd.DestroyAd();
					ad_ready = false;
					ad_loading = false;
				}
			}

			public override void ShowAd()
			{
				if (bannerAd != null)
					bannerAd.ShowAd();                        
			}

			public override void HideAd()
			{
				if (bannerAd != null)
					bannerAd.HideAd();                      
			}

			/// <summary>
			/// Copies width and height from the listener's size. A null size leaves both at 0 and
			/// returns false.
			/// </summary>
			private bool ConvertAdSize(AdSize size, ref int w, ref int h)
			{
				bool ok = false;

				if(size != null)
				{
					w = size.w;
					h = size.h;
					return true;
				}
				return ok;
			}

			/// <summary>
			/// Every banner is anchored top or bottom. Left and BottomHorizontal map to BottomLeft,
			/// and any unlisted value falls back to BottomCenter.
			/// </summary>
			private static InMobiAdPosition ConvertAdPosition(AdPosition pos)
			{
				InMobiAdPosition ad_pos = InMobiAdPosition.BottomCenter;
				switch(pos)
				{
				case AdPosition.Top:
					ad_pos = InMobiAdPosition.TopCenter;
					break;
				case AdPosition.Top_Left:
					ad_pos = InMobiAdPosition.TopLeft;
					break;
				case AdPosition.Top_Right:
					ad_pos = InMobiAdPosition.TopRight;
					break;
				case AdPosition.Bottom:
				case AdPosition.BottomVerticalRight:
					ad_pos = InMobiAdPosition.BottomCenter;
					break;
				case AdPosition.BottomHorizontal:
				case AdPosition.Left:
					ad_pos = InMobiAdPosition.BottomLeft;
					break;
				case AdPosition.BottomHorizontalRight:
				case AdPosition.Right:
					ad_pos = InMobiAdPosition.BottomRight;
					break;
				}
				return ad_pos;
			}
		}

		/// <summary>
		/// Base for interstitial and rewarded agents. Hiding is a no-op, and a close is reported
		/// only for an ad this agent started showing.
		/// </summary>
		private abstract class FullScreenAgent : InMobiAgent
		{
			/// <summary>
			/// Set by ShowAd and cleared by OnAdClosed.
			/// </summary>
			private bool is_showing = false;

			public FullScreenAgent(string placement, IInterstitialListener listener) :
			base(placement, listener)
			{

			}

			/// <summary>
			/// Acts only while is_showing is set, so a dismissal with no prior show, or a second
			/// close event, never reaches the listener. The default arguments let it be called with
			/// no arguments.
			/// </summary>
			public void OnAdClosed(System.Object sender = null, EventArgs arg = null)
			{
				if(is_showing)
				{
					is_showing = false;
					ad_ready = false;
					(listener as IInterstitialListener).OnClosed();
				}
			}

			public void OnAdShown(System.Object sender = null, EventArgs arg = null)
			{
				(listener as IInterstitialListener).OnShown();
			}

			/// <summary>
			/// Subclasses call this before the SDK Show call, so the flag is already set when the
			/// dismissed event arrives.
			/// </summary>
			public override void ShowAd()
			{
				is_showing = true;
			}

			public override void DisposeAd()
			{

			}

			/// <summary>
			/// Only logs. Readiness comes from OnAdLoadSucceeded and isReady.
			/// </summary>
			public virtual void HandleAdReceived(System.Object sender, EventArgs args)
			{
				MonoBehaviour.print("HandleAdReceived event received");
			}

			/// <summary>
			/// A display failure is treated as a close, so the listener still gets OnClosed and
			/// ad_ready is cleared.
			/// </summary>
			public virtual void HandleAdDisplayFailed(System.Object sender, EventArgs args)
			{
				Debug.LogError("@ Ads @ Facebook HandleAdDisplayFailed event received");
				OnAdClosed();
			}

			public override sealed void HideAd()
			{
			}
		}

		#region Realisation

		private sealed class InterstitialAgent : FullScreenAgent
		{
			private InterstitialAd interstitialAd;
			public InterstitialAgent(string placement, IInterstitialListener listener) :
			base(placement, listener)
			{
				
			}

			/// <summary>
			/// Each call creates a fresh InterstitialAd and subscribes to its events. The SDK load
			/// is deferred through DelayedCallHandler with a delay of 1, and null is returned at
			/// once.
			/// </summary>
			public override string LoadAd(bool position_changed, bool size_changed)
			{

				// Create an interstitial.
				interstitialAd = new InterstitialAd(placementId);

				#region Subscribe Interstitial Events
				interstitialAd.OnAdLoadSucceeded += OnAdLoaded;
				interstitialAd.OnAdLoadFailed += HandleAdLoadFailed;
				interstitialAd.OnAdDismissed += OnAdClosed;
				interstitialAd.OnUserLeftApplication += OnAdClicked;
				interstitialAd.OnAdReceived += HandleAdReceived;
				interstitialAd.OnAdDisplayFailed += HandleAdDisplayFailed;
				interstitialAd.OnAdWillDisplay += OnAdShown;
				#endregion

				// Load the ad
				DelayedCallHandler.DelayedCall(interstitialAd.LoadAd, 1f, true);
				return null;
			}

			/// <summary>
			/// Readiness is read from the SDK object rather than from ad_ready.
			/// </summary>
			public override bool IsAdReady()
			{
				return interstitialAd != null && interstitialAd.isReady();
			}

			/// <summary>
			/// Does nothing when no ad is ready, so no shown or closed callbacks follow.
			/// </summary>
			public override void ShowAd()
			{
				if(IsAdReady())
				{
					base.ShowAd();
					interstitialAd.Show();
				}
			}
		}

		private sealed class RewardedAgent : FullScreenAgent
		{
			private RewardedVideoAd rewardedVideoAd;
			public RewardedAgent(string placement, IRewardedListener listener) :
			base(placement, listener)
			{

			}

			/// <summary>
			/// Turns InMobi's reward-action event into the listener's OnCompleted.
			/// </summary>
			public void OnAdCompleted(System.Object sender, AdRewardActionCompletedEventArgs args)
			{
				(listener as IRewardedListener).OnCompleted();
			}

			/// <summary>
			/// Same flow as the interstitial agent, with an extra subscription for the
			/// reward-completed event.
			/// </summary>
			public override string LoadAd(bool position_changed, bool size_changed)
			{

				#region RewardedVideoAd

				// Create a RewardedVideoAd.
				rewardedVideoAd = new RewardedVideoAd(placementId);

				#region Subscribe Rewarded Events
				rewardedVideoAd.OnAdLoadSucceeded += OnAdLoaded;
				rewardedVideoAd.OnAdLoadFailed += HandleAdLoadFailed;
				rewardedVideoAd.OnAdDismissed += OnAdClosed;
				rewardedVideoAd.OnUserLeftApplication += OnAdClicked;
				rewardedVideoAd.OnAdReceived += HandleAdReceived;
				rewardedVideoAd.OnAdDisplayFailed += HandleAdDisplayFailed;
				rewardedVideoAd.OnAdWillDisplay += OnAdShown;
				rewardedVideoAd.OnAdRewardActionCompleted += OnAdCompleted;

				#endregion

				// Load the ad
				DelayedCallHandler.DelayedCall(rewardedVideoAd.LoadAd, 1f, true);

				#endregion

				return null;
			}

			public override bool IsAdReady()
			{
				return rewardedVideoAd != null && rewardedVideoAd.isReady();
			}

			public override void ShowAd()
			{
				// shows the rewarded video
				if(IsAdReady())
				{
					base.ShowAd();
					rewardedVideoAd.Show();
				}
			}
		}

		/// <summary>
		/// Builds the agent from the placement saved by Init. Construction throws if that placement
		/// is empty or non-numeric, and otherwise the method returns true.
		/// </summary>
		public override bool TrySetBannerListener(IBannerListener listener)
		{
			banner = new BannerAgent(settings.banner_PlacementID, listener);
			return true;
		}

		public override bool TrySetInterListener(IInterstitialListener listener)
		{
			interstitial = new InterstitialAgent(settings.inter_PlacementID, listener);
			return true;
		}

		public override bool TrySetRewardedListener(IRewardedListener listener)
		{
			rewarded = new RewardedAgent(settings.reward_PlacementID, listener);
			return true;
		}

		#endregion
	}
}
