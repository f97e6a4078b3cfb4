/*
 * Relays Unity's application pause, focus and quit callbacks to static events. The first time any
 * handler is added, it creates its own component on the service container. Handlers live in
 * SafeEvent lists, so a handler that throws is logged without stopping the others. On quit,
 * PlayerPrefs is saved after the handlers have run.
 */
using UnityEngine;

namespace OBTAVEL
{
	[AddComponentMenu("")]
	public sealed class ApplicationEventAgent : AgentObject<ApplicationEventAgent>
	{
		static SafeEvent<System.Action<bool>> applicationPause;
        public static event System.Action<bool> OnPause 
		{ 
			add 
			{ 
				CheckAgent();
				applicationPause += value;
			}
			remove 
			{
				applicationPause -= value;
			}
		}

		static SafeEvent<System.Action<bool>> applicationFocus;
        public static event System.Action<bool> OnFocus
		{
			add
			{
				CheckAgent();
				applicationFocus += value;
			}
			remove
			{
				applicationFocus -= value;
			}
		}

		static SafeEvent<System.Action> applicationQuit;
        public static event System.Action OnQuit
		{
			add
			{
				CheckAgent();
				applicationQuit += value;
			}
			remove
			{
				applicationQuit -= value;
			}
		}

		// include self object in critical application events for check exist object
        new static void CheckAgent()
		{
			// In the editor outside play mode, subscribing does not create the agent, so editor
			// scripts can subscribe without spawning a component.
			if(!(Application.isEditor && !Application.isPlaying))
				AgentObject<ApplicationEventAgent>.CheckAgent();
		}

		void OnApplicationPause(bool pause)
		{
			if(applicationPause != null)
				applicationPause.Invoke(pause); // call safe event (not need check for null)
		}

		void OnApplicationFocus(bool focus)
		{
			if(applicationFocus != null)
				applicationFocus.Invoke(focus);	
		}

		void OnApplicationQuit()
		{
			if(applicationQuit != null)
				applicationQuit.Invoke();
			
			PlayerPrefs.Save();
		}
	}
}
