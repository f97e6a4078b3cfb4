using UnityEngine;
using UnityEngine.UI;

namespace OBTAVEL
{
	/// <summary>
	/// Base of a settings toggle: hands its Toggle's value changes to OnValueChanged.
	/// </summary>
	public abstract class ToggleButton : MonoBehaviour
	{
		Toggle toggle;

		protected virtual void Awake()
		{
			toggle = GetComponent<Toggle>();
			toggle.onValueChanged.AddListener(OnValueChanged);
		}

		/// <summary>
		/// Sets the toggle; like a tap, this raises OnValueChanged when the value changes.
		/// </summary>
		protected void SetToggle(bool value)
		{
			toggle.isOn = value;
		}

		protected abstract void OnValueChanged(bool param);
	}
}
