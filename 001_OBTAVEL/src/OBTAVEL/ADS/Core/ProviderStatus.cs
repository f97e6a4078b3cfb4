/*
 * Tracks one ad provider's initialization and passes ad requests on to it. Init moves the state
 * from NONE to WAITING and hands this object to the provider as its listener. The provider's
 * OnInitialized callback sets READY or ERROR and stores the agent factory. A 5-second timer turns
 * a state still at WAITING into CANCELED. Managers registered through SubscribeOnInit get
 * CreateListener when the set is flushed, and the set is then cleared. ShowAd and Request forward
 * to the provider, and Request remembers the banner's last position and size change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using OBTAVEL;

namespace OBTAVEL.ADS.Core
{

	internal sealed class ProviderStatus : IAdProviderListener, ILogReceiver
	{
		public readonly IAdProvider provider;
		public readonly MediationInfo info;

		public IAdAgentFactory factory { get; private set; }
		public AdStatus state = AdStatus.NONE;
		public string error_message;
		/// <summary>
		/// Managers waiting for the init outcome; the set is created lazily and set to null once
		/// they have been notified.
		/// </summary>
		private HashSet <AdManagerBase> call_on_init;
		private const float init_time_cancel = 5f;

		public bool banner_size_changed = true; // needed for update some networks
		public AdPosition banner_loaded_position = AdPosition.NONE;

		public ProviderStatus(IAdProvider provider, MediationInfo info)
		{
			this.provider = provider;
			this.info = info;
		}

		public void SubscribeOnInit(AdManagerBase manager)
		{
			if (call_on_init == null) call_on_init = new HashSet<AdManagerBase>();
			call_on_init.Add(manager);
		}

		void ILogReceiver.Log(string message) => AdsManager.Log("Internal\t" + GetName() + message);
		void ILogReceiver.Warning(string message) => AdsManager.LogWarning("Internal\t" + GetName() + message);

		void IAdProviderListener.OnInitialized(bool success, IAdAgentFactory factory, string message)
		{
			// The factory is stored even on failure, but only success with a non-null factory
			// counts as READY. The state is overwritten whatever it was, so a callback that
			// arrives after the time-out replaces CANCELED, while the managers, already flushed,
			// are not called again.
			this.factory = factory;
			var log_key = "Initialization\t" + GetName();
			if (message == null) message = string.Empty;

			if (success && factory != null)
			{
				state = AdStatus.READY;
				AdsManager.Log(log_key + "successed " + message);
				try
				{
					provider.SetConsent(AdsSettings.settings.askConsent);
					provider.SetNativeDebug(OBTAVELSettings.settings.ads_manager_debug);
					if (!string.IsNullOrEmpty(AdsSettings.settings.Location))
						provider.SetLocation(AdsSettings.settings.Location);
				}
				catch (Exception ex) { Utils.LogException(ex, "@ AdsError @ " + GetName() + "set params"); }
			}
			else
			{
				state = AdStatus.ERROR;
				error_message = message;
				AdsManager.LogError(log_key + "failed: " + message);
			}

			NextFrameCall.Add(CallManagersOnInit);
		}

		private void InitCancelByTime()
		{
			if (state == AdStatus.WAITING)
			{
				state = AdStatus.CANCELED;
				error_message = "canceld by time out";
				AdsManager.LogError("Initialization\t" + GetName() + error_message);
				// Unlike the callback path, which waits a frame, the time-out notifies managers
				// immediately.
				CallManagersOnInit();
			}
		}

		private void CallManagersOnInit()
		{
			if (call_on_init == null) return;
			foreach (var manager in call_on_init) manager.CreateListener(this);
			call_on_init = null;
		}

		public void Init()
		{
			if (state == AdStatus.NONE)
			{
				state = AdStatus.WAITING;

				var log_key = "Try init\t" + GetName();
				AdsManager.Log(log_key);

				try
				{
					provider.Init(info, this, AdsSettings.settings.childrenTagged, AdsSettings.settings.forFamilies);
					// The time-out is scheduled only when the provider did not call back
					// synchronously inside Init, because such a callback has already moved the
					// state past WAITING.
					if (state == AdStatus.WAITING) DelayedCallHandler.Invoke(this, InitCancelByTime, init_time_cancel);
				}
				catch (Exception ex)
				{
					Utils.LogException(ex, "@ AdsError @ " + log_key);
					state = AdStatus.ERROR;
					error_message = ex.Message;
					NextFrameCall.Add(CallManagersOnInit);
				}
			}
		}

		public string GetName()
		{
			if (provider == null) return string.Empty;
			// The name ends with a space so callers can append text directly; for example,
			// identifier "abc" gives "[abc] ".
			if (info != null) return "[" + info.identifier + "] ";
			return "[" + provider.GetType().Name + "] ";
		}

		#region Requests. Use AdManager
		public string ShowAd(AdType type)
		{
			string identifier;
			// If info is null, this lookup throws, the ad is not shown and the caller gets
			// "Uncnow".
			try
			{
				identifier = info.identifier;
			}
			catch
			{
				return "Uncnow";
			}
			
			string mediationName;
			try
			{
				mediationName = provider.GetMediationName(type);
			}
			catch
			{
				mediationName = string.Empty;
			}
			
			// это нужно для того чтобы можно было понять из какой
			// сети обваливается приложение
			PlayerPrefs.SetString(AdsManager.last_info_prefs +
				type.ToString(), identifier + " " + mediationName);
			// Save runs before ShowAd, so the record is already on disk when the provider starts
			// showing.
			PlayerPrefs.Save();
			
			provider.ShowAd(type);
			
			return mediationName;
		}

		public string Request(AdType type, AdPosition pos = AdPosition.ANY)
		{
			if (type == AdType.BANNER)
			{
				// обновлять баннер точно нужно только в том случае если поменялась
				// позиция или размер. Если же просто запросили с той же позиции тем же размером
				// то стоит указать re_create=false, чтобы он в некоторх случаях не убрался
				try
				{
					// Example: the first request at TOP after construction passes true, true,
					// because the stored position NONE differs and the size flag starts true. A
					// repeat request at TOP passes false, false.
					return provider.RequestAd(type, pos != banner_loaded_position, banner_size_changed);
				}
				finally
				{
					// This runs even when RequestAd throws, so the next request compares against
					// this position.
					banner_size_changed = false;
					banner_loaded_position = pos;
				}
			}

			// Other ad types always pass true for both flags.
			return provider.RequestAd(type, true, true);
		}
		#endregion
	}

}
