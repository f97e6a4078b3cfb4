/*
 * Watches the device orientation from app start and raises OnOrientationChanged when it switches
 * between portrait and landscape. StartMonitor runs automatically before the first scene loads. It
 * starts only when the screen may autorotate both ways, then records the current orientation and
 * starts a coroutine that checks at the end of each frame. Readings that are neither portrait nor
 * landscape are ignored, so listeners added through AddListener fire only on real
 * portrait/landscape changes.
 */
namespace OBTAVEL.ADS.Core.Mediation.Common {

	using System;
	using System.Collections;
	using UnityEngine;

	public class DeviceOrientationMonitor {
		private enum Orientation {
			Portrait = 0, Landscape = 1, Unknown = 2
		}

		public static event Action OnOrientationChanged;

		private static Orientation saved_orientation;
		private static Coroutine orientation_monitor;
		/// <summary>
		/// Cached result: 0 not yet computed, 1 can rotate, -1 cannot.
		/// </summary>
		private static int is_autorotate_screen = 0;
		private const string tag = "DeviceOrientationMonitor :: ";

		private static bool CanChangeOrientation() {
			if (is_autorotate_screen == 0) {
				is_autorotate_screen =
					((Screen.autorotateToLandscapeLeft || Screen.autorotateToLandscapeRight) && (Screen.autorotateToPortrait || Screen.autorotateToPortraitUpsideDown)) ? 1 : -1;
			}
			return is_autorotate_screen > 0;
		}

		private static Orientation GetCurrentOrientation() {
			DeviceOrientation orientation = Input.deviceOrientation;
			Orientation result = Orientation.Unknown;

			switch (orientation) {
				case DeviceOrientation.Portrait:
				case DeviceOrientation.PortraitUpsideDown:
					result = Orientation.Portrait;
					break;
				case DeviceOrientation.LandscapeLeft:
				case DeviceOrientation.LandscapeRight:
					result = Orientation.Landscape;
					break;
				default:
					break;
			}
			return result;
		}

		private static bool DidOrientationChange() {
			bool result = false;
			var orientation = GetCurrentOrientation();
			// Ignoring Unknown keeps the saved value through face-up or face-down readings:
			// portrait, face up, then landscape reports a single change.
			if (orientation != Orientation.Unknown && orientation != saved_orientation) {
				saved_orientation = orientation;
				result = true;
			}
			return result;
		}

		private static IEnumerator OrientationMonitor() {
			while (true) {
				if (DidOrientationChange()) {
					Debug.Log(tag + "orientation changed");
					OnOrientationChanged?.Invoke();
				}

				yield return new WaitForEndOfFrame();
			}
		}

		[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
		private static void StartMonitor() {
			// The null check stops a second coroutine if this is called again.
			if (CanChangeOrientation() && orientation_monitor == null) {
				Debug.Log(tag + "starting");

				// Seeding avoids a change report on the first check; if the device starts flat the
				// saved value is Unknown, and the first portrait or landscape reading fires once.
				saved_orientation = GetCurrentOrientation();
				orientation_monitor = CoroutineHandler.Start(OrientationMonitor(), false);
			}
			else {
				Debug.Log(tag + "autorotation is not enabled, monitor will not start");
			}
		}

		public static void AddListener(Action callback) {
			OnOrientationChanged += callback;
		}

		public static void RemoveListener(Action callback) {
			OnOrientationChanged -= callback;
		}
	}
}
