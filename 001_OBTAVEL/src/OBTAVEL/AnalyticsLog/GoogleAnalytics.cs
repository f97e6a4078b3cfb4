/*
 * Sends analytics hits to Google Analytics as HTTP GET requests. StaticAwake builds the shared URL
 * pieces once (language, screen size, app name, tracking id, client id and version) and subscribes
 * Log to AnalyticsManager.OnLogEvent. LogScreen, LogEvent and LogError then join those pieces with
 * hit-specific parameters and start the Process coroutine, which only logs a failed request. Log
 * sends LogScreen events as screen views and everything else as events.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace OBTAVEL.AnalyticsLog
{
	public static class GoogleAnalytics
	{
		/// <summary>
		/// Used when the settings hold no analytics id.
		/// </summary>
		private const string DefaultID= "UA-00000000-0";

		private const string urlEndInfo = "&qt=2500&z=185";

		private static string AppVersion;
		private static string clientID;
		private static string urlPrefix;
		private static string urlClienInfo;

		[AwakeStatic]
		public static void StaticAwake()
		{
			AwakeStatic.Done(typeof(GoogleAnalytics));
			var id = GetAnalyticsID();
			if (OBTAVELSettings.settings.analytics_manager_debug)
				Debug.Log("GoogleAnalytics: started with id=" + id);
			var appName = ConstSettings.GetApplicationAlias();

			AppVersion = Application.version;

			clientID = WWW.EscapeURL(Utils.GetUID());
			// Example: on Android, with alias "Game" and version "1.0", this gives "a_Game_1.0"
			// before escaping.
			AppVersion = GetPlatform() + appName + "_" + AppVersion;
			appName = WWW.EscapeURL(appName);
			AppVersion = WWW.EscapeURL(AppVersion);
			urlPrefix = "http://www.google-analytics.com/collect?v=1&ul=" + Application.systemLanguage.ToString().ToLower();
			// Screen size is read once here, so every later hit carries the size from startup.
			urlClienInfo = "&sr=" + Screen.width + "x" + Screen.height + "&an=" + appName + "&tid=" + WWW.EscapeURL(id) + "&aid=" + appName + "&cid=" + clientID + "&_u=.sB" + "&av=" + AppVersion + "&_v=ma1b3";

			AnalyticsManager.OnLogEvent += Log;
		}	

		private static string GetAnalyticsID()
		{
			var settID = OBTAVELSettings.settings.analytics_id;
			if (string.IsNullOrEmpty(settID))
				settID = DefaultID;

			return settID.Trim();
		}		

		private static string GetPlatform()
		{
			var platform = string.Empty;
			switch (Application.platform)
            {
				case RuntimePlatform.OSXEditor:
				case RuntimePlatform.WindowsEditor:
						platform = "editor";
						break;
				case RuntimePlatform.WebGLPlayer:
						platform = "web";
						break;
				case RuntimePlatform.WSAPlayerX86:
				case RuntimePlatform.WSAPlayerX64:
				case RuntimePlatform.WSAPlayerARM:
					platform = "w";
						break;
				case RuntimePlatform.OSXPlayer:
				case RuntimePlatform.WindowsPlayer:
				case RuntimePlatform.LinuxPlayer:
						platform = "PC";
						break;
				case RuntimePlatform.IPhonePlayer:
						platform = "i";
						break;
				case RuntimePlatform.Android:
						platform = "a";
						break;
				default:
						break;
            }
			// The underscore is added only for known platforms, so unknown platforms add nothing
			// to the version string.
			if(!string.IsNullOrEmpty(platform)) platform += "_";

			return platform;
		}

		#region public func
		public static void LogScreen(string title)
		{
			// This relies on StaticAwake having set AppVersion and the URL parts. The screen name
			// is prefixed with the version, giving for example "a_Game_1.0_Menu".
			title = AppVersion + "_" + title;
			title = WWW.EscapeURL(title);
			var url = urlPrefix + "&t=appview" + urlClienInfo + "&cd=" + title + urlEndInfo;

			CoroutineHandler.Start(Process(url));
		}

		public static void LogEvent(string titleCat, string titleAction, string titleLabel = "", int value = 0)
		{
			titleCat = WWW.EscapeURL(titleCat);
			titleAction = WWW.EscapeURL(titleAction);
			// Only the literal "CLIENT_ID" label is replaced, with the already escaped client id.
			// Other labels are escaped like the category and action.
			titleLabel = titleLabel == "CLIENT_ID" ?
				clientID : WWW.EscapeURL(titleLabel);

			var url = urlPrefix + "&t=event" + urlClienInfo + "&ec=" + titleCat + "&ea=" + titleAction + "&ev=" + value + "&el=" + titleLabel + urlEndInfo;
			CoroutineHandler.Start(Process(url));
		}

		public static void LogError(string description, bool isFatal)
		{
			description = WWW.EscapeURL(description);
			// exf is "1" for fatal errors and "0" otherwise.
			var url = urlPrefix + "&t=exception" + urlClienInfo + "&exd=" + description + "&exf=" + (!isFatal ? "0" : "1") + urlEndInfo;
			CoroutineHandler.Start(Process(url));
		}

		#endregion
		static IEnumerator Process(string url)
		{
			// The request is disposed once it finishes; an error is only written to the Unity log
			// and is not retried.
			using (WWW www = new WWW(url))
			{
				yield return www;

				if (!string.IsNullOrEmpty(www.error))
                {
                    Debug.LogError("GoogleAnalytics: error sending event - " + www.error);
				}
			}
		}

		public static void Log(string _event, Dictionary<string, object> fields)
		{
			string titleCat, titleAction, titleLabel = string.Empty;
			int val = 0;

			// Lifecycle events become events whose category and action are both the event name,
			// with an empty label and value 0. LogScreen needs a "message" entry and is skipped
			// when fields are empty.
			if ((_event == "CloseApplication" || _event == "StartApplication")
				|| _event == "LogScreen") 
			{
                if(_event == "LogScreen")
                {
                    if (fields != null && fields.Count > 0)
                    {
                        LogScreen(fields["message"].ToString());
                    }
                }
                else
                {
                    titleCat = titleAction = _event.ToString();
                    LogEvent(titleCat, titleAction, titleLabel, val);
                }

				return;
			}

			// Other events without fields are dropped; otherwise the whole field set is turned
			// into the action text by AnalyticsManager.ConvertFieldsToString.
			if (fields == null || fields.Count == 0) return;

			titleCat = _event.ToString();
			titleAction = AnalyticsManager.ConvertFieldsToString(fields);

			LogEvent(titleCat, titleAction, titleLabel, val);
		}

	}
}
