/*
 * Opens a hidden, password-gated debug screen after a burst of clicks on the object carrying this
 * component. Clicks are counted in clicksInRow. The first click of a burst schedules
 * ClearCountClicks eight seconds later, so the count restarts if the burst is too slow. Once
 * enough clicks arrive, ShowAccessWindow creates an empty scene and unloads the current one.
 * Outside the editor it then shows an AccessWindow whose success callback is ShowWindow, and
 * ShowWindow builds the HiddenWindow with the unloaded scene's name so it can return there.
 */
using OBTAVEL.ADS;
using OBTAVEL.ADS.Core;
using OBTAVEL.Audio;
using OBTAVEL.IAP;
using OBTAVEL.SceneManagement;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace OBTAVEL
{
    [DisallowMultipleComponent]
    [AddComponentMenu("Miscellaneous/Hidden Information", 1000)]
    public partial class HiddenInformation : MonoBehaviour, IPointerClickHandler
    {
        private const string sceneName = "HiddenInfo";
        /// <summary>
        /// AccessWindow compares this exactly against the typed text, and that input field only
        /// accepts integer digits.
        /// </summary>
        private const string passValue = "1606";
        /// <summary>
        /// When active is false, clicks are ignored, so the counter neither grows nor schedules a
        /// reset.
        /// </summary>
        [Header("Information will be show after 7 pointer clicks. Password: 1606")]
        public bool active = true;

        private int clicksInRow;
        /// <summary>
        /// The window opens only when clicksInRow exceeds this value, so the eighth click of a
        /// burst triggers it.
        /// </summary>
        private const int required_clicks = 7;

        /// <summary>
        /// Routes mouse clicks on a collider through the same counting path as UI pointer clicks;
        /// the event data is never read.
        /// </summary>
        public void OnMouseDown()
        {
            OnPointerClick();
        }
        public void OnPointerClick(PointerEventData data = null)
        {
            if (!active)
            {
                return;
            }
            if (clicksInRow == 0)
            {
                // Only the first click of a burst starts the eight-second reset, so later clicks
                // don't push the deadline back.
                DelayedCallHandler.Invoke(this, ClearCountClicks, 8f);
            }
            clicksInRow++;
            if (clicksInRow > required_clicks)
            {
                // The count is cleared at once, so any further click starts a fresh burst.
                CancelInvoke();
                clicksInRow = 0;
                ShowAccessWindow();
            }
        }
        public static void ShowAccessWindow()
        {
            SceneManager.CreateScene(sceneName);

            ServiceFade.FadeScreen(1f, 0f);
            ServiceFade.ShowLoadingUI();

            // The name is captured before unloading so both windows can switch back to this scene
            // later.
            string m_lastSceneName = SceneLoaderBase.GetCurrentSceneName();
            SceneManager.UnloadScene(m_lastSceneName);
            // In the editor the password step is skipped and the debug window opens straight away.
            if (Application.isEditor)
            {
                ShowWindow(m_lastSceneName);
            }
            else
            {
                new AccessWindow(passValue, ShowWindow, m_lastSceneName);
                // While the password prompt is up, banners get OverrideSettings(false); ShowWindow
                // later passes null instead.
                SmallBannerAdLifecycle small = ManagerGoogle.small_banner_lifecycle;
                if (small != null)
                {
                    small.OverrideSettings(false);
                }
                NativeBannerAdLifecycle native = ManagerGoogle.native_banner_lifecycle;
                if (native != null)
                {
                    native.OverrideSettings(false);
                }
                ServiceFade.HideLoadingUI();
                ServiceFade.FadeScreen(0f, 0.5f);
            }
        }
        public static void ShowWindow(string backToSceneName)
        {
            new HiddenWindow(backToSceneName);
            SmallBannerAdLifecycle small = ManagerGoogle.small_banner_lifecycle;
            if (small != null)
            {
                small.OverrideSettings(null);
            }
            NativeBannerAdLifecycle native = ManagerGoogle.native_banner_lifecycle;
            if (native != null)
            {
                native.OverrideSettings(null);
            }
            ServiceFade.FadeScreen(0f, 0.5f);
        }
        private void ClearCountClicks()
        {
            clicksInRow = 0;
        }
    }
}
