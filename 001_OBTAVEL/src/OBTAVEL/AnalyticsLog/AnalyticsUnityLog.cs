/*
 * Forwards AnalyticsManager events to Unity Analytics custom events. Lifecycle events and events
 * without fields are sent with no parameters. LogScreen is sent with its "message" field moved
 * into a single "screen" parameter. Other events pass their fields through unchanged, and failures
 * from the analytics call are logged.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using OBTAVEL.AnalyticsLog;
using UnityEngine.Analytics;
using OBTAVEL;

namespace OBTAVEL.AnalyticsLog
{
	public static class AnalyticsUnityLog
	{
		[AwakeStatic]
		public static void Subscrbe()
		{
			AwakeStatic.Done(typeof(AnalyticsUnityLog));
			AnalyticsManager.OnLogEvent += Log;
		}

		public static void Log(string _event, Dictionary<string, object> fields)
		{
			Dictionary<string,object> param;

			if(_event == "CloseApplication" || _event == "StartApplication")
			{
				LogEvent(_event);
				return;
			}
			else if(_event == "LogScreen")
			{
                // A LogScreen event with no fields is not sent at all, and one with fields needs a
                // "message" entry.
                if (fields == null || fields.Count == 0) return;
                else
                {
                    param = new Dictionary<string, object>(1);
                    param.Add("screen", fields["message"]);
                }
            }
			else
			{
                if (fields == null || fields.Count == 0)
                {
                    LogEvent(_event);
                    return;
                }
                else param = fields;
			}

			try
            {
                UnityEngine.Analytics.Analytics.CustomEvent(_event, param);
			}
			catch(Exception ex) { Utils.LogException(ex, "Unity analytics"); }
		}

		private static void LogEvent(string _event)
		{
			try
			{
				Analytics.CustomEvent(_event);
			}
			catch(Exception ex) { Utils.LogException(ex, "Unity analytics"); }
		}
	}
}
