/*
 * Holds fixed paths and URLs and builds store links. GetApplicationAlias picks the iOS alias from
 * settings or the bundle identifier, GetMarketURL turns an alias into a platform store link, and
 * GetUTMLink appends percent-encoded referrer parameters to that link. GetVersionNumber squeezes a
 * version string into one number. GetStorageIconPath returns where a promo icon for an alias is
 * stored, creating the folder if needed.
 */
using UnityEngine;
using System;
using System.Text;
using System.IO;

using OBTAVEL.ADS;

#pragma warning disable 0649, 0168

namespace OBTAVEL
{
	public static class ConstSettings
	{
		/// <summary>
		/// Test prototype LIB version.
		/// </summary>
		public const string prototypeVersion = "5.2.6";

		/// <summary>
		/// Path to game C# scripts (auto creating)
		/// </summary>
		public const string customScriptsPath = "Assets/Game/Scripts/CustomSettings";

		/// <summary>
		/// Path to game prefabs (auto creating)
		/// </summary>
		public const string customPrefabsResesPath = "Assets/Game/Prefabs/CusomPrototype/Resources";

		/// <summary>
		/// Path to obsolete support scripts
		/// </summary>
		public const string obsoleteSupportPath = "Assets/Game/Scripts/ObsoleteSupport";

		/// <summary>
		/// Path to OBTAVEL lib folder.
		/// </summary>
		public const string coreFolderPath = "Assets/OBTAVEL/Core";

		/// <summary>
		/// Store Reserved words
		/// </summary>
		public const string selfOpenCompany = "OpenSelf";
		public const string cacheIconsFolder = "OBTAVELPromo";
		public const string obtavelDataURL = "https://content.example/";
		public const string obtavelDataFolderURL = "https://content.example/OBTAVELData/";
		public const string soundsInResourcesAssetPath = "Assets/Resources/Sounds";

		/// <summary>
		/// Get the application alias.
		/// 
		/// Recommended usage OBTAVELSettings.settings.application_alias instead.
		/// </summary>
		public static string GetApplicationAlias()
		{
			// The choice follows Utils.GetTargetPlatform, while GetMarketURL switches on
			// Application.platform, so the two checks need not agree.
			var target = Utils.GetTargetPlatform();
			if(target == RuntimePlatform.IPhonePlayer)
				return OBTAVELSettings.settings.ios_app_alias;
			return Application.identifier;
		}

		public static string GetApplicationMarketURL()
		{
			return GetUTMLink(GetApplicationAlias(), selfOpenCompany, "obtavel_referral", AdType.None, null, true);
		}

		/// <summary>
		/// Gets the market url of the app "app_alias". Make "http://play.google.com" or "itms-apps://itunes...." app link
		/// 
		/// GetMarketURL(GetAppliocationAlias()) may be RateUsButton URL.
		/// </summary>
		public static string GetMarketURL(string app_alias)
		{
            // An alias shorter than two characters produces an error log and an empty string.
            if (app_alias.Length < 2)
            {
				Debug.LogError("ConstSettings: GetApplicationMarketURL( app_alias ) is empty");
                return string.Empty;
            }

			string market_url = null;
			switch (Application.platform)
			{
				case RuntimePlatform.Android:
				case RuntimePlatform.WindowsEditor:
				default:
					market_url = "market://details?id=" + app_alias;
					break;
				case RuntimePlatform.IPhonePlayer:
					market_url = OBTAVELSettings.settings.itunes_app_url + app_alias;
					break;
				case RuntimePlatform.OSXPlayer:
				case RuntimePlatform.WindowsPlayer:
					market_url = string.Empty;
					break;
			}
			return market_url;
		}

		public static string GetUTMLink(string app_alias, string utm_source, string utm_medium, AdType utm_content = AdType.None, string utm_campaign = null, bool self_refferel = false)
		{
			string output = GetMarketURL(app_alias);

			if(string.IsNullOrEmpty(output) || string.IsNullOrEmpty(utm_source))
				return output;
			
			StringBuilder builder = new StringBuilder(output);	
			// All parameters live inside the single referrer value, so their = and & are written
			// as %3D and %26. E.g. source "OpenSelf", medium "obtavel_referral" and a self
			// referral give "&referrer=utm_source%3DOpenSelf%26utm_medium%3Dobtavel_referral".
			builder.Append("&referrer=utm_source%3D").Append(utm_source);
			if(!string.IsNullOrEmpty(utm_medium))
				builder.Append("%26utm_medium%3D").Append(utm_medium);
			// utm_term names this app and is left out for self referrals, where the link already
			// points at this app's alias.
			if(!self_refferel)
				builder.Append("%26utm_term%3D").Append(GetApplicationAlias());
			if(utm_content != AdType.None)
				builder.Append("%26utm_content%3D").Append(utm_content.ToString());
			if(!string.IsNullOrEmpty(utm_campaign))
				builder.Append("%26utm_campaign%3D").Append(utm_campaign);

			return builder.ToString();
		}

		public static uint GetVersionNumber()
		{
			return GetVersionNumber(Application.version);
		}

		public static uint GetVersionNumber(string version_str)
		{
			if(string.IsNullOrEmpty(version_str))
				return 1;

			string storestr = string.Empty;
			// Every digit is kept and everything else dropped, so "1.2.10" becomes 1210 and "2.0"
			// becomes 20. A string with no digits, or a value too large for uint, falls back to 1.
			for(int i = 0; i < version_str.Length; ++i)
			{
				if(char.IsDigit(version_str[i]))
					storestr += version_str[i].ToString();
			}
			uint result;
			if(uint.TryParse(storestr, out result))
				return result;
			return 1;
		}

		public static string GetStorageIconPath(string alias)
		{
			// Returns null when the folder cannot be created, so callers must handle a null path.
			string targetDir = Application.persistentDataPath + "/OBTAVELPromo/";
			if(!Directory.Exists(targetDir))
			{
                try
                {
                    Directory.CreateDirectory(targetDir);
                }
                catch (Exception exp)
                {
					Utils.LogException(exp, "Create storage icon");
                    return null;
                }
			}

			// Only the text before the first '/' of the alias names the file, e.g.
			// "com.x.game/extra" gives ".../OBTAVELPromo/com.x.game.png".
			return targetDir + alias.Split('/')[0] + ".png";
		}
	}
}
