using UnityEngine;
using UnityEngine.UI;

namespace OBTAVEL
{
	/// <summary>
	/// Base of a button script: hands its Button's clicks to OnButtonClick.
	/// </summary>
	public abstract class ButtonClickHandler : MonoBehaviour
	{
		protected virtual void Awake()
		{
			GetComponent<Button>().onClick.AddListener(OnButtonClick);
		}

		protected abstract void OnButtonClick();
	}
}
