/*
 * Shows a single text message on the service canvas, spawning it from the "ServiceMessage"
 * Resources prefab on first use, and hides it immediately or after a delay. If the prefab cannot
 * be loaded, a bare component is added to the service container instead and flagged empty. Show
 * then returns that component, and its setters and Hide do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace OBTAVEL
{
    public class ServiceMessage : AgentObject<ServiceMessage>
    {
		protected const string prefab_path = "ServiceMessage";

		[SerializeField] protected Text message;

		bool is_empty_prefab;

		public static ServiceMessage Show(string message, float duration = 0f)
		{
			if(CheckUIAgent(prefab_path) && !agent.is_empty_prefab)
			{
				agent.gameObject.SetActive(true);
				agent.message.text = message;
				// Cancels any pending delayed hide, so it cannot close the newly shown message.
				agent.CancelInvoke();
				if(duration > 0)
					agent.HideDelay(duration);
			}
			else
			{
                CheckAgent();
                agent.is_empty_prefab = true;
			}
			return agent;
		}

		public static void Hide(float delay = 0f)
		{
			if(agent && !agent.is_empty_prefab)
			{
				if(delay > 0)
					agent.HideDelay(delay);
				else
					agent.HideMessage();
			}
		}

		protected void HideDelay(float delay)
		{
			Invoke("HideMessage", delay);
		}

		public void HideMessage()
		{
			gameObject.SetActive(false);
		}

		#region for different topics
		public ServiceMessage SetPosition(TextAnchor anchor)
		{
			if(is_empty_prefab)
				return this;
			
			// TextAnchor values run in rows of three from upper-left, so x = column * 0.5 and y =
			// 1 - row * 0.5; e.g. MiddleCenter (4) gives (0.5, 0.5) and LowerRight (8) gives (1,
			// 0).
			Vector2 position = new Vector2((int)anchor%3 * 0.5f, 1f - (int)anchor/3 * 0.5f);
			var rectTransform = GetComponent<RectTransform>(); 
			rectTransform.pivot = position;
			rectTransform.anchorMax = position;
			rectTransform.anchorMin = position;
			return this;
		}

		public ServiceMessage SetAlligment(TextAnchor anchor)
		{
            if (!is_empty_prefab)
                message.alignment = anchor;
			return this;
		}

		public ServiceMessage SetMessage(string message)
		{
            if (!is_empty_prefab)
                this.message.text = message;
            return this;
		}
		#endregion
    }
}
