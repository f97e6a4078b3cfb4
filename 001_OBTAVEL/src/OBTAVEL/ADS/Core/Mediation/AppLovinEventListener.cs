/*
 * Receives SDK event strings on a GameObject and routes each one to the AppLovinProvider callback
 * for its zone, choosing the callback by keywords in the string.
 */
using UnityEngine;

namespace OBTAVEL.ADS.Core.Mediation {

    [AddComponentMenu("")]
    public class AppLovinEventListener : MonoBehaviour {

        public void onAppLovinEventReceived(string ev) {
            Debug.Log("[AppLovinUnity] Event Received: " + ev);
            // The zone ID is the text after the last '|', e.g. "X|z1" gives "z1"; with no '|',
            // LastIndexOf gives -1 and the whole string is used.
            int startOfZoneId = ev.LastIndexOf('|') + 1;
            var zoneID = startOfZoneId <= ev.Length ? ev.Substring(startOfZoneId) : string.Empty;
            if (ev.Contains("DISPLAYED")) {
                AppLovinProvider.OnAdShown(zoneID);
            }
            else if (ev.Contains("HIDDEN")) {
                AppLovinProvider.OnAdClosed(zoneID);
            }
            else if (ev.Contains("LOAD")) {
                // Any event containing LOAD reaches this branch, and one that also contains FAIL
                // reports not ready.
                bool adIsReady = !ev.Contains("FAIL");
                AppLovinProvider.OnAdReadyChanged(zoneID,adIsReady);
            }
            else if (ev.Contains("APPROVED")) {
                AppLovinProvider.OnAdCompleted(zoneID);
            }
            else if (ev.Contains("CLICKED")) {
                AppLovinProvider.OnAdClicked(zoneID);
            }
            else if (ev.Contains("DISPLAYFAILED")) {
                AppLovinProvider.OnAdClosed(zoneID);
            }
        }
    }
}
