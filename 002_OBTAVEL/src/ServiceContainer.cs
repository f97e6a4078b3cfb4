/*
 * Lazily creates one root GameObject that persists across scene loads, plus an overlay canvas
 * under it, and adds components or instantiates prefabs there. Every public member calls
 * CheckContainer or CheckCanvas first. So nothing needs initialising in advance, and a destroyed
 * container or canvas is recreated on its next use.
 */
using UnityEngine;
using UnityEngine.UI;

namespace OBTAVEL
{
    public static class ServiceContainer
    {
        static GameObject container;
        public static GameObject gameObject { get { CheckContainer(); return container; } }

        static RectTransform canvas_container;
        public static RectTransform canvas { get { CheckCanvas(); return canvas_container; } }

        public static T AddComponent<T>() where T : MonoBehaviour
        {
            CheckContainer();
            return container.AddComponent<T>();
        }

        public static T AddComponentUI<T>() where T : MonoBehaviour
        {
            CheckCanvas();
            return canvas_container.gameObject.AddComponent<T>();
        }

        public static GameObject Instantiate(GameObject prefab)
        {
            CheckContainer();
            return Object.Instantiate(prefab, container.transform, false);
        }

        public static GameObject InstantiateUI(GameObject prefab, bool add_beginning = false)
        {
            CheckCanvas();
            var gameObject = Object.Instantiate(prefab, canvas_container.transform, false);
            var rectTransform = gameObject.GetComponent<RectTransform>();
            // Requires both the prefab and its instance to carry a RectTransform; the prefab's
            // anchored position is copied onto the instance after parenting.
            rectTransform.anchoredPosition = prefab.GetComponent<RectTransform>().anchoredPosition;
            if (add_beginning) rectTransform.SetAsFirstSibling();
            return gameObject;
        }

        static void CheckContainer()
        {
            if (!container)
            {
                container = new GameObject("ServiceContainer");
                Object.DontDestroyOnLoad(container);

                // An EventSystem with a forced StandaloneInputModule is created alongside, so UI
                // on the service canvas gets input even in a scene without its own event system.
                var eventSystem = new GameObject("EventSystem", typeof(UnityEngine.EventSystems.EventSystem));
                eventSystem.GetComponent<Transform>().SetParent(container.transform, false);
                eventSystem.AddComponent<UnityEngine.EventSystems.StandaloneInputModule>().forceModuleActive = true; // for working UI fron default scene (like messages or popup)
            }
        }

        static void CheckCanvas()
        {
            CheckContainer();
            if (!canvas_container)
            {
                var canvas = CanvasConstructor.CreateCanvas("ServiceCanvas", RenderMode.ScreenSpaceOverlay, out canvas_container);
                // 32766 is one below the largest Canvas sortingOrder (32767), placing this canvas
                // above overlay canvases with any lower order.
                canvas.sortingOrder = 32766; // techs
                canvas_container.SetParent(container.transform, false);
            }
        }
    }
}
