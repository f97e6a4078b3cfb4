using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace OBTAVEL
{
	/// <summary>
	/// Hands the clicks on its object to the actions given to OnClick.
	/// </summary>
	public class PointerClickHandler : MonoBehaviour, IPointerClickHandler
	{
		event Action<PointerEventData> onClick;

		public void OnClick(Action<PointerEventData> action)
		{
			onClick += action;
		}

		public void OnPointerClick(PointerEventData data)
		{
			if (onClick != null) onClick(data);
		}
	}
}
