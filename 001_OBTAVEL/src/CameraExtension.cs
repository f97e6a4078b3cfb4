/*
 * Extension methods on Camera tween its orthographic size and position with DOTween. The start
 * values live in static fields shared by every camera. CamStartProperties must be called before
 * ToStartPosition, which tweens back to the saved size and X/Y. The Move methods tween the size
 * plus one axis.
 */
using DG.Tweening;
using UnityEngine;

public static class CameraExtension 
{
    public static float orthoSize;
    public static Vector2 cameraPosition;

    public static void CamStartProperties(this Camera camera)
    {
        orthoSize = camera.orthographicSize;
        cameraPosition = new Vector2(camera.transform.position.x, camera.transform.position.y); 
    }

    public static void ToStartPosition(this Camera camera, float timeTween = 1)
    {
        camera.DOOrthoSize(orthoSize, timeTween);
        camera.transform.DOMoveX(cameraPosition.x, timeTween);
        camera.transform.DOMoveY(cameraPosition.y, timeTween);
    }

    /// <summary>
    /// The orthoSize parameter hides the static field, so the saved start size stays unchanged.
    /// </summary>
    public static void CamMoveX(this Camera camera, float x, float orthoSize, float timeTween = 1)
    {
        camera.DOOrthoSize(orthoSize, timeTween);
        camera.transform.DOMoveX(x, timeTween);
    }

    public static void CamMoveY(this Camera camera, float y, float orthoSize, float timeTween)
    {
        camera.DOOrthoSize(orthoSize, timeTween);
        camera.transform.DOMoveY(y, timeTween);
    }

    public static void CamProperties(this Camera camera, float x, float y, float orthoSize, float timeTween = 1)
    {
          camera.DOOrthoSize(orthoSize, timeTween);
          camera.transform.DOMoveX(x, timeTween);
          camera.transform.DOMoveY(y, timeTween);
    }
}
