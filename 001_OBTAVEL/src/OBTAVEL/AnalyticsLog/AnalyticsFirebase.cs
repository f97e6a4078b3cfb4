/*
 * Subscribes to AnalyticsManager.OnLogEvent during static awake and applies length limits to each
 * event. Event names longer than 40 characters are cut, and the three application-level events
 * return early. For each non-null string field value, a trimmed copy cut to 100 characters is
 * made. Exceptions raised inside the try are logged rather than thrown.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using OBTAVEL.AnalyticsLog;
using OBTAVEL;

namespace OBTAVEL.AnalyticsLog
{
	public static class AnalyticsFirebase
	{
		[AwakeStatic(false)]
		public static void Subscribe()
		{
			AwakeStatic.Done(typeof(AnalyticsFirebase));
			AnalyticsManager.OnLogEvent += Log;
		}

		const int param_value_length_limit = 100;
		const int event_param_name_limit = 40;

		public static void Log(string _event, Dictionary<string, object> fields)
		{
			// The cut happens before the try block; for example, a 45-character name keeps its
			// first 40 characters.
			if(_event.Length > event_param_name_limit) // недопустимо большое имя ивента
				_event = _event.Substring(0, event_param_name_limit);

			try
			{
				if ((_event == "CloseApplication" || _event == "StartApplication")
					|| _event == "LogScreen") 
					return;

                if (fields == null || fields.Count == 0) 
                {
                }
                else
                {
                    int counters = 0;
                    foreach (var item in fields) 
                    {
                        // Null values are skipped and not counted.
                        if (item.Value == null) continue;

                        if (item.Value is string)
                        {
                            var val = item.Value.ToString().Trim();
                            if (val.Length > param_value_length_limit)
                                val = val.Substring(0, param_value_length_limit);
                        }   
                        else if(item.Value is int || item.Value is long)
                        {
                        }
                        else if(item.Value is float)
                        {
                        }
                        else if(item.Value is double)
                        {
                        }
                        counters++;
                    }
                }
            }
			catch(Exception ex) { Utils.LogException(ex, "Firebase analytics"); }

		}
	}
}
