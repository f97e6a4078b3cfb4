/*
 * Validates named analytics events, can echo them to the Unity log, and forwards them to
 * subscribers of OnLogEvent, but only on mobile platforms. Every Log overload ends in Log(string,
 * Dictionary). That method rejects names outside 1..40 characters before doing anything else. The
 * static constructor runs the first time the class is used: it subscribes to scene changes and
 * hands LogStartApplication to NextFrameCall.Add. ConvertFieldsToString and ConvertStringToFieldss
 * translate between the field dictionary and a "key:value;key:value" text form, used by the debug
 * log and the obsolete string API.
 */
using UnityEngine.SceneManagement;
using System.Text;
using System.Collections.Generic;

namespace OBTAVEL
{
    /// <summary>
    /// Analytics manager class, uses for event logging.
    /// </summary>
	public static class AnalyticsManager
    {
        public const char field_separator = ';';
        public const char value_separator = ':';
        public const int event_name_limit = 40;
        public const string default_field_name = "message";

        private const string log_tag = "AnalyticsManager :: ";

        /// <summary>
        /// When above zero, OnActiveSceneChanged appends it to the scene name, e.g. scene "Menu"
        /// with game_mode 2 logs "Menu_2"; zero or a negative value leaves the name bare.
        /// </summary>
        public static int game_mode = 0;

        public delegate void EventHandler(string event_name, Dictionary<string, object> fields);
        /// <summary>
        /// Raised only from Log, and only when Application.isMobilePlatform is true, so editor and
        /// desktop runs never reach subscribers; the fields passed may be null.
        /// </summary>
        public static event EventHandler OnLogEvent;

        // static constructors are calls iteratively on class load
        static AnalyticsManager()
        {
            // This subscription is made once per class load, so scene changes are logged only
            // after something has first touched AnalyticsManager.
            SceneManager.activeSceneChanged += OnActiveSceneChanged;
            NextFrameCall.Add(LogStartApplication);
        }

        #region Obsolete support
        /// <summary>
        /// Log event with message by enum key.
        /// </summary>
        /// <param name="_event"> Event key</param>
        /// <param name="_message"> Additional event data</param>
        [System.Obsolete("Recomended use Log() instead.")]
        public static void LogEvent(System.Enum _event, string _message = "")
        {
            LogEvent(_event.ToString(), _message);
        }

        /// <summary>
        /// Log event with message by string name.
        /// </summary>
        /// <param name="_event"> Event name</param>
        /// <param name="_message"> Additional event data</param>
        [System.Obsolete("Recomended use Log() instead.")]
        public static void LogEvent(string _event, string _message = "")
        {
            if (string.IsNullOrEmpty(_message))
            {
                // The cast selects the dictionary overload; an empty message sends no fields at
                // all rather than an empty dictionary.
                Log(_event, (Dictionary<string, object>)null);
                return;
            }
            // A non-empty message is parsed into typed fields, e.g. "level:3;name:bob" becomes
            // level = 3f and name = "bob".
            Log(_event, ConvertStringToFieldss(_message));
        }
        #endregion

        public static void Log(System.Enum event_name, string value)
        {
            // Plain string values are stored under the "message" key.
            Log(event_name.ToString(), default_field_name, value);
        }

        public static void Log(string event_name, string value)
        {
            Log(event_name, default_field_name, value);
        }

        public static void Log(System.Enum event_name, string field_name, object value)
        {
            string event_name_str = event_name.ToString();
            Dictionary<string, System.Object> fields = new Dictionary<string, System.Object>();
            fields.Add(field_name, value);
            Log(event_name_str, fields);
        }

        public static void Log(string event_name, string field_name, object value)
        {
            string event_name_str = event_name;
            Dictionary<string, System.Object> fields = new Dictionary<string, System.Object>();
            fields.Add(field_name, value);
            Log(event_name_str, fields);
        }

        /// <summary>
        /// Log event with message by string name.
        /// </summary>
        /// <param name="event_name"> Event name</param>
        /// <param name="fields"> Additional event data</param>
        public static void Log(string event_name, Dictionary<string, System.Object> fields)
        {
            // The length check comes first, so a name of 41 or more characters is neither echoed
            // nor forwarded.
            if (string.IsNullOrEmpty(event_name) || event_name.Length > event_name_limit)
            {
                UnityEngine.Debug.LogError("AnalyticsManager :: Event argument length must be 1 .. " + event_name_limit + " characters!");
                return;
            }

            // The debug echo does not depend on the platform, so in the editor it is the only
            // visible trace of an event.
            if (OBTAVELSettings.settings.analytics_manager_debug)
            {
                UnityEngine.Debug.Log(log_tag + event_name + " " + ConvertFieldsToString(fields));
            }

            if (UnityEngine.Application.isMobilePlatform && OnLogEvent != null)
            {
                OnLogEvent.Invoke(event_name, fields);
            }
        }

        public static string ConvertFieldsToString(Dictionary<string, System.Object> fields)
        {
            if (fields == null) return string.Empty;

            System.Text.StringBuilder result = new System.Text.StringBuilder();
            int i = 0;
            foreach (var field in fields)
            {
                // The separator is written before every field except the first, so {a:1, b:x}
                // becomes "a:1;b:x"; the order follows the dictionary's enumeration.
                if (i > 0)
                {
                    result.Append(field_separator);
                }
                result.Append(field.Key).Append(value_separator).Append(field.Value);
                i++;
            }
            return result.ToString();
        }

        public static Dictionary<string, object> ConvertStringToFieldss(string message)
        {
            // RemoveEmptyEntries drops doubled or trailing separators, so ";a:1;;" yields a single
            // field.
            string[] fields = message.Split(new char[] { field_separator }, System.StringSplitOptions.RemoveEmptyEntries);
            var result = new Dictionary<string, object>(fields.Length);
            for (int i = 0; i < fields.Length; i++)
            {
                // Parts after kv[1] are ignored, so "t:1:2" keeps only "1". An entry like ":x"
                // collapses to one part and is treated as a bare value.
                var kv = fields[i].Split(new char[] { value_separator }, System.StringSplitOptions.RemoveEmptyEntries);
                // A bare value with no key goes under default_field_name, and a later bare value
                // is joined to it with field_separator; repeated keys throw, since Add rejects them.
                if (kv.Length == 1)
                {
                    object earlier;
                    result[default_field_name] = result.TryGetValue(default_field_name, out earlier) ? earlier.ToString() + field_separator + kv[0] : kv[0];
                    continue;
                }

                float val_float;
                // Float is tried first, so integer text such as "5" is stored as the float 5.
                // Parsing uses the current culture, and text it rejects falls through to the later
                // branches.
                if (float.TryParse(kv[1], out val_float))
                {
                    result.Add(kv[0], val_float);
                    continue;
                }

                int val_int;
                if (int.TryParse(kv[1], out val_int))
                {
                    result.Add(kv[0], val_int);
                    continue;
                }

                // Anything that is not numeric stays a string.
                result.Add(kv[0], kv[1]);
            }
            return result;
        }

        private static void LogStartApplication()
        {
            // Null fields: the event carries only its name.
            Log(AnalyticsEvents.StartApplication.ToString(), (Dictionary<string, object>)null);
        }

        /// <summary>
        /// Only the incoming scene is used; the outgoing one is ignored.
        /// </summary>
        static void OnActiveSceneChanged(Scene current, Scene next)
        {
            var log = next.name;
            if (game_mode > 0)
            {
                log += "_" + game_mode;
            }

            // This goes through the string-value overload, so the scene name is stored under
            // "message".
            Log(AnalyticsEvents.LogScreen, log);
        }
    }
}
