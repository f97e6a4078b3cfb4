/*
 * Builds the ad providers and one manager per ad type from loaded settings, and routes show, hide,
 * ready and status calls to those managers. StaticAwake reads the remote settings and hands a new
 * instance to AdsInterop. InitAds subscribes EnableAds and loads settings into
 * CreateOrUpdateProviders, which on a reload reuses matching provider objects and rebuilds each
 * manager from the previous one. enabledTypes, set from remote keys, decides which managers
 * GetManager returns. enabled, changed through AdsInterop.OnAdsEnabled, starts or stops the banner
 * and interstitial managers.
 */
using System;
using UnityEngine;
using UnityEngine.Assertions;
using OBTAVEL.ADS.Managers;

namespace OBTAVEL.ADS.Core
{
    sealed class AdsManager : IAdsManager
    {
        /// <summary>
        /// Bits of enabledTypes, one per remotely switchable ad type; ConvertAdType maps Small,
        /// Interstitial and Rewarder to AdType.
        /// </summary>
        [FlagsAttribute]
        enum AdTypeFlags
        {
            none = 0,
            Small = 1,
            Interstitial = 1 << 1,
            Rewarder = 1 << 2,
            Native = 1 << 3
        }
        internal const string log_tag = "@ Ads @ ";
        internal const string error_tag = "@ AdsError @ ";
        internal const float minumum_request_interval = 20;
        
        
        /// <summary>
        /// Key prefix; GetLastInfo appends the ad type name to read the stored info.
        /// </summary>
        internal const string last_info_prefs = "lastadsinfoshowmediation";
        
        /// <summary>
        /// The three use_ad_* flags count as enabled when missing; the two delay keys overwrite the
        /// local settings only when present.
        /// </summary>
        public const string remote_key_rewarded_ad_enabled = "use_ad_rewarded";
        public const string remote_key_interstitial_ad_enabled = "use_ad_interstitial";
        public const string remote_key_banner_ad_enabled = "use_ad_banner";
        public const string remote_key_interstitial_delay = "delay_ad_intertitial";
        public const string remote_key_rewarded_delay = "delay_ad_rewarded";

        static BannerManager banner_manager;
        static InterstitialManager interstitial_manager;
        static RewardedManager rewarded_manager;
        /// <summary>
        /// Set by InitAds and EnableAds; while false, ShowAd refuses every type except rewarded.
        /// </summary>
        static bool enabled;
        /// <summary>
        /// Indexed like settings.providers; slots stay null for networks that were skipped or
        /// failed.
        /// </summary>
        public static ProviderStatus[] all_providers;
        /// <summary>
        /// Starts as none and is filled by UpdateRemoteSettings on awake.
        /// </summary>
        static AdTypeFlags enabledTypes;

        [OBTAVEL.AwakeStaticAttribute(false)]
        public static void StaticAwake()
        {
            OBTAVEL.AwakeStatic.Done(typeof(AdsManager)); // call asap

            // Read once at start, then again on every RemoteSettings.Updated.
            UpdateRemoteSettings();
            RemoteSettings.Updated += UpdateRemoteSettings;            

            // Ads start with the game, switched off while an ads-related product is owned.
            AdsInterop.manager = new AdsManager();
            AdsInterop.InitialiseAds(OBTAVEL.IAP.BillingManagerBase.ShouldCancelAdmob(null));
        }

        static void UpdateRemoteSettings()
        {
            
            UpdateRemoteState(remote_key_rewarded_ad_enabled, AdTypeFlags.Rewarder);
            UpdateRemoteState(remote_key_interstitial_ad_enabled, AdTypeFlags.Interstitial);
            UpdateRemoteState(remote_key_banner_ad_enabled, AdTypeFlags.Small);
            if (RemoteSettings.HasKey(remote_key_interstitial_delay))
            {
                OBTAVELSettings.settings.ads_interstitial_delay =
                    RemoteSettings.GetInt(remote_key_interstitial_delay, (int)OBTAVELSettings.settings.ads_interstitial_delay);
            }
            if (RemoteSettings.HasKey(remote_key_rewarded_delay))
            {
                OBTAVELSettings.settings.ads_rewarded_vidoe_delay =
                    RemoteSettings.GetInt(remote_key_rewarded_delay, (int)OBTAVELSettings.settings.ads_rewarded_vidoe_delay);
            }
        }

        /// <summary>
        /// A disabled type's manager is disabled before its bit is cleared, because GetManager
        /// returns null once the bit is gone. Turning a type back on only sets the bit; its manager
        /// is not restarted here.
        /// </summary>
        static void UpdateRemoteState(string key, AdTypeFlags type)
        {
            if (RemoteSettings.GetBool(key, true))
            {
                LogWarning("RemoteSettings Enable " + type.ToString());
                enabledTypes |= type;
            }
            else
            {
                LogWarning("RemoteSettings Disable " + type.ToString());
                var manager = GetManager(ConvertAdType(type));
                if (manager != null) manager.OnDisable();
                enabledTypes &= ~type;
            }
        }

        static AdType ConvertAdType(AdTypeFlags type)
        {
            switch (type)
            {
                case AdTypeFlags.Small:
                    return AdType.Banner;
                case AdTypeFlags.Interstitial:
                    return AdType.Interstitial;
                case AdTypeFlags.Rewarder:
                    return AdType.Rewarded;
            }
            // (AdType)255 matches no case in GetManager, so that lookup returns null.
            return (AdType)255;
        }

        /// <summary>
        /// Rewarded is neither stopped nor started here; CreateOrUpdateProviders starts it.
        /// </summary>
        static void EnableAds(bool enabled)
        {
            Log("Enable status: " + enabled);
            AdsManager.enabled = enabled;
            if (enabled)
            {
                if(banner_manager != null && (enabledTypes & AdTypeFlags.Small) == AdTypeFlags.Small) banner_manager.OnEnable();
                if(interstitial_manager != null && (enabledTypes & AdTypeFlags.Interstitial) == AdTypeFlags.Interstitial) interstitial_manager.OnEnable();
            }
            else
            {
                // Hidden first, so a banner loaded later (on a new position) is not put back up.
                if (banner_manager != null) banner_manager.Hide();
                if (banner_manager != null) banner_manager.OnDisable();
                if (interstitial_manager != null) interstitial_manager.OnDisable();
            }
        }

        public static void Log(string message)
        {
            if (OBTAVELSettings.settings.ads_manager_debug)
            {
                Debug.Log(log_tag + message);
            }
        }

        public static void LogWarning(string message)
        {
            Debug.LogWarning(log_tag + message);
        }

        public static void LogError(string message)
        {
            Debug.LogError(error_tag + message);
        }

        /// <summary>
        /// Null when the type's remote bit is off or its manager was never built.
        /// </summary>
        static AdManagerBase GetManager(AdType type)
        {
            switch (type)
            {
                case AdType.Banner:
                    return (enabledTypes & AdTypeFlags.Small) == AdTypeFlags.Small ? banner_manager : null;
                case AdType.Interstitial:
                    return (enabledTypes & AdTypeFlags.Interstitial) == AdTypeFlags.Interstitial ? interstitial_manager : null;
                case AdType.Rewarded:
                    return (enabledTypes & AdTypeFlags.Rewarder) == AdTypeFlags.Rewarder ? rewarded_manager : null;
            }
            return null;
        }

        /// <summary>
        /// Rebuilds all_providers in settings order. A network equal to a previous provider's info
        /// keeps that object, with new settings text if any, so its native state and the managers'
        /// listeners carry over. Otherwise creators are looked up and called, and singletons that
        /// already exist are skipped. Each manager is then rebuilt from the old one.
        /// </summary>
        void CreateOrUpdateProviders(AdsSettingsData settings)
        {
            if (!settings)
            {
                // Missing settings abort with an exception before all_providers is replaced.
                throw new System.ArgumentNullException("Settings", error_tag + "initialization canceled!");
            }
            var networks = settings.providers;
            int networks_count = networks.Length;
            Func<IAdProvider>[] creators = null;
            bool[] singleton = null;

            var prev_providers = all_providers;
            all_providers = new ProviderStatus[networks_count];
            for (int index = 0; index < networks_count; ++index)
            {
                MediationInfo network = networks[index];
                if (network == null) continue;
             
                if (prev_providers != null)
                {
                    foreach (ProviderStatus prev_provider in prev_providers)
                    {
                        if (prev_provider == null) continue;
                        if (network.Equals(prev_provider.info))
                        {
                            string new_settings = network.settings; 
                            if (!string.IsNullOrEmpty(new_settings))
                                prev_provider.info.settings = new_settings;

                            all_providers[index] = prev_provider;
                            break;
                        }
                    }
                }

                // A network with null settings gets no new provider.
                if (all_providers[index] == null && network.settings != null) // create new one
                {
                    // The creator lookup over all networks runs once, and only when a new provider
                    // is needed.
                    if(creators == null)
                    {
                        creators = new Func<IAdProvider>[networks_count];
                        singleton = new bool[networks_count];
                        AdsSettings.FindCreateProviders(networks, creators, singleton);
                    }
                    if(creators[index] == null)
                    {
                        Log("Initialization [" + network.identifier + "] provider class or method Create() are not found");
                    }
                    else // get network object
                    {
                        // A singleton is skipped if an earlier entry in this list or any previous
                        // provider has the same net; passing index limits the first search to
                        // entries before this one.
                        if (singleton[index] && (HasNetwork(all_providers, network, index) || HasNetwork(prev_providers, network)) )
                        {
                            Log("Initialization [" + network.identifier + "] singleton and already exist");
                            continue;
                        }

                        try
                        {
                            var provider = creators[index].Invoke();
                            if (provider == null)
                            {
                                Log("Initialization [" + network.identifier + "] Create() returned null");
                            }
                            else
                            {
                                all_providers[index] = new ProviderStatus(provider, network);
                            }
                            
                        }
                        catch (Exception e)
                        {
                            // A failed creation leaves this slot null; the other networks go on.
                            Utils.LogException(e, error_tag + "Initialization [" + network.identifier + "] canceled");
                        }
                    }
                }
            }

            // managers
            var banner_settings = settings.Banner;
            if (banner_settings != null || banner_manager != null && banner_settings?.Length > 0) // create or update
            {
                // The old manager is passed in so listeners and the active ad carry over and its
                // polling stops.
                banner_manager = new BannerManager(banner_settings, all_providers, banner_manager);
            }
            var interstitial_settings = settings.Interstitial;
            if (interstitial_settings != null || interstitial_settings != null && interstitial_settings.Length > 0)
            {
                interstitial_manager = new InterstitialManager(interstitial_settings, all_providers, interstitial_manager);
            }
            var rewarded_settings = settings.Rewarded;
            if (rewarded_settings != null || rewarded_settings != null && rewarded_settings.Length > 0)
            {
                rewarded_manager = new RewardedManager(rewarded_settings, all_providers, rewarded_manager);
            }

            // When ads are on, the rebuilt banner and interstitial managers are started again.
            if (enabled)
            {
                EnableAds(true);
            }

            // Rewarded starts whenever its remote bit is set, whether or not ads are enabled.
            if (rewarded_manager != null && (enabledTypes & AdTypeFlags.Rewarder) == AdTypeFlags.Rewarder)
            {
                rewarded_manager.OnEnable();
            }
        }

        /// <summary>
        /// Finds same network in container
        /// </summary>
        /// <param name="container">container for search</param>
        /// <param name="network">search pattern</param>
        /// <param name="lastIndex">can be negative, else end of container</param>
        /// <returns>true, if found some network from container in network[0; lastIndex-1]</returns>
        static bool HasNetwork(ProviderStatus[] container, MediationInfo network, int lastIndex = -1)
        {
            // Compares by net value only, searching backward from lastIndex - 1 to 0.
            if (container == null) return false;
            if (lastIndex < 0) lastIndex = container.Length;

            for (int i = lastIndex - 1; i >= 0; --i)
            {
                ProviderStatus provider = container[i];
                if (provider != null && provider.info != null && provider.info.net == network.net)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Passes a non-empty location to every provider; one that throws does not stop the rest.
        /// </summary>
        static void SetLocation(string location)
        {
            if (!string.IsNullOrEmpty(location) && all_providers != null)
            {
                for (int i = 0; i < all_providers.Length; ++i)
                {
                    ProviderStatus prov = all_providers[i];
                    try
                    {
                        if (prov != null)
                        {
                            prov.provider.SetLocation(location);
                        }
                    }
                    catch (Exception e)
                    {
                        Utils.LogException(e, error_tag);
                    }
                }
            }
        }

        /// <summary>
        /// Provider setup happens in the AdsSettings.Load callback, not during this call.
        /// </summary>
        public void InitAds(bool ads_enabled)
        {
            enabled = ads_enabled;
            AdsInterop.OnAdsEnabled += EnableAds;
            AdsSettings.Load(CreateOrUpdateProviders);
        }

        /// <summary>
        /// Stores the choice in AdsSettings.settings, and passes it only to providers whose state
        /// is Idle.
        /// </summary>
        public void SetConsent(bool consent)
        {
            try
            {
                AdsSettings.settings.askConsent = consent;
            }
            catch (Exception e)
            {
                Utils.LogException(e, error_tag);
            }
            for (int i = 0; all_providers != null && i < all_providers.Length; ++i)
            {
                try
                {
                    ProviderStatus prov = all_providers[i];
                    if (prov != null && prov.state == AdStatus.Idle)
                    {
                        prov.provider.SetConsent(consent);
                    }
                }
                catch (Exception e)
                {
                    Utils.LogException(e, error_tag);
                }
            }
        }

        /// <summary>
        /// Only providers whose state is Idle receive the debug flag.
        /// </summary>
        public void SetDebugMode(bool debug)
        {
            for (int i = 0; all_providers != null && i < all_providers.Length; ++i)
            {
                try
                {
                    ProviderStatus prov = all_providers[i];
                    if (prov != null && prov.state == AdStatus.Idle)
                    {
                        prov.provider.SetNativeDebug(debug);
                    }
                }
                catch (Exception e)
                {
                    Utils.LogException(e, error_tag);
                }
            }
        }

        public bool ShowAd(AdType type)
        {
            // While ads are off only rewarded video, which the player asks for, is shown.
            if (!enabled && type != AdType.Rewarded) return false;
            AdManagerBase manager = GetManager(type);
            if(manager != null)
            {
                return manager.Show();
            }
            return false;
        }

        public bool HideAd(AdType type)
        {
            AdManagerBase manager = GetManager(type);
            if (manager != null)
            {
                return manager.Hide();
            }
            return false;
        }

        public bool IsAdLoaded(AdType type)
        {
            AdManagerBase manager = GetManager(type);
            if (manager != null)
            {
                return manager.IsReady();
            }
            return false;
        }

        /// <summary>
        /// With an ad on screen, returns identifier(mediation name). With none, returns the string
        /// stored in PlayerPrefs under the prefix plus type name. For a type that is switched off,
        /// returns ().
        /// </summary>
        public string GetLastInfo(AdType type)
        {
            // identifier(ad mediation name)
            string identifier = string.Empty;
            string mediation_name = string.Empty;
            var manager = GetManager(type);
            if(manager != null)
            {
                if(manager.active_index > -1)
                {
                    identifier = manager[manager.active_index].info.identifier;
                    mediation_name = manager.last_mediation_name;
                }
                else
                {
                    return PlayerPrefs.GetString(last_info_prefs + type.ToString());
                }
            }

            // Names over 12 characters keep only the part after the last dot; with no dot,
            // LastIndexOf gives -1 and the whole name stays.
            if (mediation_name.Length > 12) mediation_name = mediation_name.Substring(mediation_name.LastIndexOf('.')+1);
            return identifier + "(" + mediation_name + ")";
        }


        /// <summary>
        /// An empty array stands for a type that is off or has no manager.
        /// </summary>
        public IAdStatus[] GetStatus(AdType type)
        {
            AdManagerBase manager = GetManager(type);
            if(manager == null)
            {
                return new IAdStatus[0];
            }
            return manager.GetStatus();
        }
    }
}
