/*
 * Static helpers tween Camera.main's orthographic size and position with DOTween.
 * CamStartProperties must run first, because it records the starting size and X/Y position in
 * static fields. The restart overloads tween back to those saved values before tweening to the new
 * target. The other overloads tween the size, a single axis, or both.
 */
using DG.Tweening;
using UnityEngine;

namespace CamProperties
{
    public class CamSize : MonoBehaviour
    {
        public static float CamOrthoSize;
        public static float CamPosX;
        public static float CamPosY;

        public static void CamStartProperties(Camera cam)
        {
            CamOrthoSize = cam.orthographicSize;
            CamPosX = cam.transform.position.x;
            CamPosY = cam.transform.position.y;
        }

        /// <summary>
        /// The type parameter T is not used; only the orthographic size is tweened.
        /// </summary>
        public static void CamProperties<T>(float OrthoSizeCam, float TimeTween) where T : MonoBehaviour
        {
            Camera.main.DOOrthoSize(OrthoSizeCam, TimeTween);
        }
        /// <summary>
        /// A Pos value other than X or Y moves nothing, but the size still tweens.
        /// </summary>
        internal static void CamProperties(float Position, float OrthoSizeCam, Pos Coordinat, float TimeTween = 1)
        {
            if (Coordinat == Pos.X) Camera.main.transform.DOMoveX(Position, TimeTween);
            else if (Coordinat == Pos.Y) Camera.main.transform.DOMoveY(Position, TimeTween);

            Camera.main.DOOrthoSize(OrthoSizeCam, TimeTween);
        }

        public static void CamProperties(float Position, Pos Coordinat, float TimeTween)
        {
            if (Coordinat == Pos.X) Camera.main.transform.DOMoveX(Position, TimeTween);
            else if (Coordinat == Pos.Y) Camera.main.transform.DOMoveY(Position, TimeTween);
        }
        public static void CamProperties(float PosXCam, float PosYCam, float TimeTween, bool restart, float DelayCall)
        {
            // After DelayCall seconds, restart first starts one-second tweens toward the saved
            // X/Y, then tweens toward the given position over TimeTween start at once on the same
            // axes.
            DOVirtual.DelayedCall(DelayCall, () =>
            {
                if (restart)
                {
                    Camera.main.transform.DOMoveX(CamPosX, 1f);
                    Camera.main.transform.DOMoveY(CamPosY, 1f);
                }
                Camera.main.transform.DOMoveX(PosXCam, TimeTween);
                Camera.main.transform.DOMoveY(PosYCam, TimeTween);

            }); 
        }
        /// <summary>
        /// Works like the position overload but also tweens the orthographic size, and restart also
        /// returns the size to the saved value.
        /// </summary>
        public static void CamProperties(float PosXCam, float PosYCam, float OrthoSizeCam, float TimeTween, bool restart = false, float DelayCall = 0)
        {
            DOVirtual.DelayedCall(DelayCall, () =>
            {
                if (restart)
                {
                    Camera.main.DOOrthoSize(CamOrthoSize, 1f);
                    Camera.main.transform.DOMoveX(CamPosX, 1f);
                    Camera.main.transform.DOMoveY(CamPosY, 1f);
                }
                Camera.main.DOOrthoSize(OrthoSizeCam, TimeTween);
                Camera.main.transform.DOMoveX(PosXCam, TimeTween);
                Camera.main.transform.DOMoveY(PosYCam, TimeTween);
            }); 
        }
    }
}
