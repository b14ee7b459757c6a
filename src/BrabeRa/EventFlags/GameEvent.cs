/*
 * An event stored as an asset. Listeners register with it, and Raise calls each listener's
 * OnEventRaised with this event as the argument.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace BrabeRa.EventFlags
{
	[CreateAssetMenu()]
	public class GameEvent : ScriptableObject
	{
		protected List<GameEventListenerBase> listeners = new List<GameEventListenerBase>();

		public void Raise()
		{
			// Walking backwards lets a listener unregister itself during its response without the
			// next listener being skipped.
			for(int i = listeners.Count - 1 ; i >= 0 ; i--)
			{
				listeners[i].OnEventRaised(this);
			}
		}

		public void RegisterListener(GameEventListenerBase listener)
		{
			listeners.Add(listener);
		}
		
		public void UnregisterListener(GameEventListenerBase listener)
		{
			listeners.Remove(listener);
		}
 	}
}
