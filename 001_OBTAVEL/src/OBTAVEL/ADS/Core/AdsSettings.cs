/*
 * Keeps the active AdsSettingsData in the static settings property and refreshes it. The static
 * constructor loads the platform's asset from Resources and creates it from the project settings
 * when it is missing. Load hands a result to a callback: a dummy set in the Editor, the local
 * settings on players other than Android, and on Android a cached server reply or else data from a
 * polling coroutine. Remote data is merged with the local settings through Overwrite before it
 * replaces settings. FindCreateProviders binds each configured MediationInfo to a factory method
 * found by reflection on IAdProvider types marked with AdsProviderNetAttribute.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.Networking;

namespace OBTAVEL.ADS.Core
{
    public class AdsSettings
    {
        const string resources_main_path = "AdsSettings";
        const string time_stamp_remote_update_prefs = "adsremotelasttime";
        const string remote_file_name = "AdsRemoteOrder";

        public static AdsSettingsData settings { get; private set; }

        static AdsSettings()
        {
            var platform = Utils.GetTargetPlatform();
            // In the Editor both platform assets are prepared, so each is created if missing, but
            // only the one matching the target platform becomes active; any other target gets an
            // instance with no providers.
            if (Application.isEditor)
            {
                var dataiOS = PrepareDataForPlatform(RuntimePlatform.IPhonePlayer);
                var dataAndroid = PrepareDataForPlatform(RuntimePlatform.Android);
                if (platform == RuntimePlatform.Android)
                    settings = dataAndroid;
                else if (platform == RuntimePlatform.IPhonePlayer)
                    settings = dataiOS;
                else
                {
                    settings = ScriptableObject.CreateInstance<AdsSettingsData>();
                    settings.providers = new MediationInfo[] { };
                }
            }
            else
                settings = PrepareDataForPlatform(platform);

        }

        /// <summary>
        /// The resource name is "AdsSettings" plus the platform suffix, e.g. "AdsSettingsAndroid".
        /// When it is missing, an asset of that name is created under Assets/Resources and filled
        /// from OBTAVELSettings, and it is returned whether or not that fill found provider
        /// settings.
        /// </summary>
        static private AdsSettingsData PrepareDataForPlatform(RuntimePlatform platform)
        {
            var platfomPsotfix = GetPlatformName(platform);
            var res = Resources.Load<AdsSettingsData>(resources_main_path + platfomPsotfix);
            if (!res)
            {
                res = Utils.CreateScriptableAsset<AdsSettingsData>("Assets/Resources/" + resources_main_path + platfomPsotfix + ".asset");
                res.OverwriteFromOBTAVELSettings(platform);
            }
            return res;
        }

        internal static string GetPlatformName(RuntimePlatform platform)
        {
            if (platform == RuntimePlatform.Android)
                return "Android";
            else if (platform == RuntimePlatform.IPhonePlayer)
                return "IOS";
            else if (platform == RuntimePlatform.OSXEditor)
                return "OSX";
            else if (platform == RuntimePlatform.WindowsEditor)
                return "Windows";
            return string.Empty;
        }

        /// <summary>
        /// One Dummy provider; all three orders share a single array instance, so changing one
        /// changes the others.
        /// </summary>
        public static AdsSettingsData CreateForEditor()
        {
            var result = ScriptableObject.CreateInstance<AdsSettingsData>();
            result.providers = new MediationInfo[] { new MediationInfo(Mediation.AdNetwork.Dummy) };
            result.Banner = result.Interstitial = result.Rewarded = new int[] { 1, 0 };

            return result;
        }

        //-----------------------------------------------------------------------------
        #region Providers
        public static void FindCreateProviders(MediationInfo[] providers, Func<IAdProvider>[] result, bool[] singleton)
        {
            FindCreateProviders(typeof(AdsSettings).Assembly, providers, result, singleton);
        }

        /// <summary>
        /// result and singleton are indexed like providers and must be at least as long. For every
        /// type that carries the attribute and implements IAdProvider, the public static method
        /// named by AdsProviderNetAttribute.method is bound once and stored at every slot whose
        /// provider has the attribute's network, so Admob High and Admob Mid share one delegate.
        /// Slots that no type matches keep their value, and a later type for the same network
        /// overwrites an earlier one.
        /// </summary>
        public static void FindCreateProviders(Assembly assembly, MediationInfo[] providers, Func<IAdProvider>[] result, bool[] singleton)
        {
            if (result == null || providers == null || singleton == null || providers.Length == 0)
            {
                AdsManager.LogWarning("Find Providers skiped with empty arguments");
                return;
            }

            var attr_type = typeof(AdsProviderNetAttribute);
            var interface_type = typeof(IAdProvider);
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (Exception e)
            {
                OBTAVEL.Utils.LogException(e, "@ AdsError @  GetTypes()");
                // If the assembly's types cannot be listed, no slot is filled.
                return;
            }

            for (int i = 0; i < types.Length; i++)
            {
                try
                {
                    object[] attrs = types[i].GetCustomAttributes(attr_type, false);
                    if (attrs.Length > 0 && interface_type.IsAssignableFrom(types[i]))
                    {
                        var attr = attrs[0] as AdsProviderNetAttribute;
                        Func<IAdProvider> creator = null;
                        var net = attr.network;
                        for (int j = 0; j < providers.Length; j++)
                        {
                            if (providers[j] != null && providers[j].net == net)
                            {
                                if (creator == null)
                                {
                                    try
                                    {
                                        var info = types[i].GetMethod(AdsProviderNetAttribute.method, BindingFlags.Public | BindingFlags.Static);
                                        // A missing or unbindable method leaves this type's
                                        // remaining matches unset.
                                        if (info == null)
                                            break;
                                        creator = Delegate.CreateDelegate(typeof(Func<IAdProvider>), info, true) as Func<IAdProvider>;
                                    }
                                    catch (Exception e)
                                    {
                                        OBTAVEL.Utils.LogException(e, "@ AdsError @  of type " + types[i].FullName);
                                    }
                                    if (creator == null)
                                        break;
                                }

                                result[j] = creator;
                                singleton[j] = attr.singleton;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // A failure on one type is logged, and the scan goes on with the next type.
                    OBTAVEL.Utils.LogException(e, "@ AdsError @ index = " + i);
                }
            }
        }
        #endregion


        /// <summary>
        /// complete runs synchronously except on the Android download path, where it can run twice:
        /// once with the local settings after the first failed attempt, then again with the merged
        /// remote result.
        /// </summary>
        public static void Load(Action<AdsSettingsData> complete)
        {
            if (Application.isEditor)
            {
                AdsManager.Log("AdsRemoteSettings loaded for Editor");
                complete.Invoke(CreateForEditor());
            }
            else
            {
                var platform = Application.platform;
                if (platform == RuntimePlatform.Android)
                {
                    var result = ScriptableObject.CreateInstance<AdsSettingsData>();
                    var cachePath = Path.Combine(Application.temporaryCachePath, remote_file_name);
                    // The cache is used only when the file exists and HasTimePassed reports false
                    // for one hour on the stamp that LoadRemoteAction sets after each accepted
                    // download.
                    if (File.Exists(cachePath) && !OBTAVEL.Utils.HasTimePassed(time_stamp_remote_update_prefs, TimeSpan.FromHours(1)))
                    {
                        string jsonData = null;
                        try
                        {
                            jsonData = File.ReadAllText(cachePath);
                        }
                        catch (Exception e)
                        {
                            OBTAVEL.Utils.LogException(e, "@ AdsError @ ");
                        }
                        // A failed read leaves jsonData null, which Overwrite rejects, so control
                        // falls through to the download.
                        if (result.Overwrite(jsonData))
                        {
                            AdsManager.Log("AdsRemoteSettings loaded from cache");
                            // Gaps in the cached data are filled from the local settings before it
                            // becomes the active settings.
                            result.Overwrite(settings);
                            settings = result;
                            complete.Invoke(result);
                            return;
                        }
                    }
                    CoroutineHandler.Start(LoadRemoteAction(complete, result));
                }
                else
                    complete.Invoke(settings);
            }
        }        

        /// <summary>
        /// The platform code is "0" for Android, "1" for iPhone and "9" otherwise. The hash
        /// parameter is the MD5 of bundle id, platform code and a fixed suffix, and country is
        /// added only for a non-empty location. An empty bundle id throws, which LoadRemoteAction
        /// turns into a fallback to the local settings.
        /// </summary>
        public static string GetRemoteUrl(string location, RuntimePlatform platform)
        {
            string url_platform = platform == RuntimePlatform.Android ? "0" : platform == RuntimePlatform.IPhonePlayer ? "1" : "9";
			string bundle_id = "wtf";
			if (string.IsNullOrEmpty(bundle_id))
				throw new KeyNotFoundException("Alias");

			string result = "https://promo.example/Scr/getmediationrules.php?platform=" + url_platform + "&bundle="+WWW.EscapeURL(bundle_id) + "&hash=" + Utils.Md5Sum(bundle_id + url_platform + "MEDIATION_HASH_SALT");
            if (!string.IsNullOrEmpty(location))
            {
                result += "&country=" + location;
            }
            return result;
        }

        /// <summary>
        /// Polls until the server returns text that Overwrite accepts. It waits while the network
        /// is unreachable, sends a GET, and after an error, an empty body or an unparseable body it
        /// retries every 20 seconds.
        /// </summary>
        static IEnumerator LoadRemoteAction(Action<AdsSettingsData> complete, AdsSettingsData result)
        {
            string urlGetContent;
            try
            {
                urlGetContent = GetRemoteUrl(null, Application.platform);
            }
             catch(Exception e) {
				Utils.LogException(e, "Load remote skipped");
				settings.Overwrite(settings);
				complete.Invoke(settings);
				yield break;
			}

            // Makes sure the caller gets the local settings once, after the first failed attempt,
            // and is not called again on later failures.
            bool activeLocal = false;
            AdsManager.Log("LoadRemote:" + urlGetContent);
            string jsonData = null;
            while (true)
            {
                while (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    yield return null;
                }

                using (UnityWebRequest loader = UnityWebRequest.Get(urlGetContent))
                {
                    yield return loader.SendWebRequest();
                    while (!loader.isDone)
                    {
                        yield return null;
                    }
                    if (loader.isHttpError || loader.isNetworkError)
                    {
                        AdsManager.LogError("AdsRemoteSettings load failed with error: " + loader.error + " |Core:" + loader.responseCode);
                    }
                    else
                    {
                        jsonData = loader.downloadHandler.text.Trim();
                    }
                }


                // On success the body is written to the cache on the next frame and the time stamp
                // is set; this is the stamp that Load checks before trusting the cache.
                if (string.IsNullOrEmpty(jsonData))
                    AdsManager.LogError("AdsRemoteSettings downloaded empty data");
                else if (result.Overwrite(jsonData))
                {
                    NextFrameCall.Add(()=> { SaveRemoteToCache(jsonData); });
                    Utils.SetCurrentTimeToPref(time_stamp_remote_update_prefs);
                    if (!string.IsNullOrEmpty(result.Location))
                        AnalyticsManager.Log("OBTAVEL_AdEvent", "locality", result.Location);
                    break;
                }

                if (!activeLocal)
                {
                    activeLocal = true;
                    settings.Overwrite(settings);
                    complete.Invoke(settings);
                }

                yield return new WaitForSeconds(20);
            }
            // Gaps are filled from the local settings before the swap.
            result.Overwrite(settings);
            settings = result;
            AdsManager.Log("AdsRemoteSettings loaded new version");
            complete.Invoke(result);
        }

        /// <summary>
        /// Write errors are logged, not thrown.
        /// </summary>
        public static void SaveRemoteToCache(string json_data)
        {
            try
            {
                var cachePath = Path.Combine(Application.temporaryCachePath, remote_file_name);
                File.WriteAllText(cachePath, json_data);
            }
            catch (Exception e)
            {
                OBTAVEL.Utils.LogException(e, "@ AdsError @ ");
            }
        }
    }
}
