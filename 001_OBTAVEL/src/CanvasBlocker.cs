using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace OBTAVEL
{
    /// <summary>
    /// A full-screen UI object behind a popup: a tap on it (outside the popup) raises OnClick.
    /// </summary>
    public class CanvasBlocker : MonoBehaviour, IPointerClickHandler
    {
        public static event Action OnClick;

        public void OnPointerClick(PointerEventData eventData)
        {
            if (OnClick != null)
                OnClick();
        }
    }
}
