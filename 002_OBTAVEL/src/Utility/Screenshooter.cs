/*
 * Takes screenshots on hotkeys registered with KeyListener. The resized hotkey starts a coroutine
 * that walks resolutions: for each entry it switches the window size, waits for a frame end, and
 * saves a PNG at that entry's scale, then restores the starting size. OnScreenShutter gets true
 * before the captures and false after. The plain hotkey saves one shot at the current size.
 * InitKeys must run first, because it reads the hotkey and aspect locking from OBTAVELSettings.
 */
using System.Collections;
using UnityEngine;
using System;

namespace OBTAVEL.Utility
{
	#region data class
	[Serializable]
	public struct ScreenResolution {
		public int width;
		public int height;
		public int scale;

		public ScreenResolution(int width, int height, int scale) {
			this.width = width;
			this.height = height;
			this.scale = scale;
		}

		/// <summary>
		/// Portrait swaps the pair, and both sides are multiplied by scale. For example, (1104,
		/// 621, 2) gives (2208x1242) in landscape and (1242x2208) in portrait.
		/// </summary>
		public string ToString(bool isHorizontal) {
			if(isHorizontal)
			return string.Format("({0}x{1})", width * scale, height * scale);
			else return string.Format("({0}x{1})", height * scale, width * scale);
		}

		/// <summary>
		/// With lock_aspects, an entry is refused when its width/height is more than .1 away from
		/// the screen aspect. For example, on a 1280x720 screen (1.78), a 1366x1024 entry (1.33)
		/// returns false and nothing is changed.
		/// </summary>
		public bool SetScreen(float screenAspect, bool isHorizontal, bool lock_aspects) {
			int w = isHorizontal ? width : height;
			int h = isHorizontal ? height : width;

			if (lock_aspects) {
				float checkAspect = (float)w / h;
				if (Math.Abs(checkAspect - screenAspect) > .1f) {
					Debug.LogWarning(String.Format("The current aspect ratio[{0}] is too different from the required ({1}x{2})[{3}]", screenAspect, w, h, checkAspect));
					return false;
				}
			}
			Screen.SetResolution(w, h, false);
			return true;
		} 
	}
	#endregion

	/// <summary>
	/// This class provides functionality to take screen  shortoff the current game-screen.
	/// </summary>
	public class ScreenShootTaker
	{
		public const string editorHotkeyPref = "ScreenShotDefaultKey";

		public ScreenResolution[] resolutions = new[] {
		new ScreenResolution(1280, 720, 1),
		new ScreenResolution(1104, 621, 2),
		new ScreenResolution(1366, 1024, 2),
		new ScreenResolution(1344, 621, 2),
	};

		public System.Action<bool> OnScreenShutter;

		bool lockingAspects;
		KeyCode resizedCaptureHotkey;
		KeyCode defaultCaptureHotkey;

		public void InitKeys(KeyCode notResizedCapture = KeyCode.None) {
			resizedCaptureHotkey = OBTAVELSettings.settings.resized_capture_hotkey;
			KeyListener.AddKey(resizedCaptureHotkey, TakeScreenShot);

			lockingAspects = OBTAVELSettings.settings.locking_capture_aspects;

			if (notResizedCapture != KeyCode.None) {
				defaultCaptureHotkey = notResizedCapture;
				KeyListener.AddKey(notResizedCapture, TakeDefaultCreenShot);
			}
		}

		/// <summary>
		/// This flag blocks a second resized capture while one is running; only the end of
		/// ScreenCaptureAction sets it back.
		/// </summary>
		bool canGetShot = true;

		public void TakeScreenShot(KeyCode key) {
			if (key != resizedCaptureHotkey || !canGetShot)
				return;
			canGetShot = false;
			CoroutineHandler.Start(ScreenCaptureAction(), false);
		}

		void TakeDefaultCreenShot(KeyCode key) {
			if(key == defaultCaptureHotkey) {
				string takenShotName = "Sccreenshot_" + DateTime.Now.ToString("HH-mm-ss");
				Debug.Log("Screen shot taken: " + takenShotName);
				string name = takenShotName + string.Format("({0}x{1})", Screen.width, Screen.height) + ".png";
				ApplyScreenshot(name, 1);
			}
		}

		IEnumerator ScreenCaptureAction() {
			string takenShotName = "Sccreenshot_" + DateTime.Now.ToString("HH-mm-ss");
			Debug.Log("Screen shot taken: " + takenShotName);

			if (OnScreenShutter != null)
				OnScreenShutter(true);

			//check the screen
			ScreenResolution defaultResolution = new ScreenResolution(Screen.width, Screen.height, 1);
			// The starting size is saved before any resolution change so it can be restored after
			// the loop; an aspect above 1 counts as landscape.
			float defaultAspect = (float)Screen.width / Screen.height;
			bool isHorizontal = defaultAspect > 1f;

			yield return new WaitForEndOfFrame();

			//capture shot in all resolutions
			for (int i = 0; i < resolutions.Length; i++) {
				if (resolutions[i].SetScreen(defaultAspect, isHorizontal, lockingAspects)) {

					string resolshot = takenShotName + resolutions[i].ToString(isHorizontal) + ".png";
					// A frame end passes after each SetResolution before capturing, and another
					// after the capture before the next size is set.
					yield return new WaitForEndOfFrame();
					ApplyScreenshot(resolshot, resolutions[i].scale);
					yield return new WaitForEndOfFrame();
				}
			}
			Screen.SetResolution(defaultResolution.width, defaultResolution.height, false);
			if (OnScreenShutter != null)
				OnScreenShutter(false);
			canGetShot = true;
		}

		void ApplyScreenshot(string name, int scale) {
			ScreenCapture.CaptureScreenshot(name, scale);
		}
	}
}
