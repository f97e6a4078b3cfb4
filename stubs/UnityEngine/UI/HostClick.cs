// Host API part for uGUI: Click(go) does what a player's tap on that UI object does.
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityHost
{
    public static partial class Host
    {
        // Like Unity's event system, the click goes to the first object, from go up through its
        // parents, that has an active click handler; every handler on that object gets it
        // (a Button fires onClick, a Toggle flips isOn).
        public static void Click(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return;
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                bool handled = false;
                foreach (IPointerClickHandler handler in t.gameObject.GetComponents<IPointerClickHandler>())
                {
                    if (handler is Behaviour b && !b.isActiveAndEnabled) continue;
                    handled = true;
                    handler.OnPointerClick(new PointerEventData(null));
                }
                if (handled) return;
            }
        }
    }
}
