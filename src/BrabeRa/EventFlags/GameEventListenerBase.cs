/*
 * Base for listeners. A listener is registered with Event while enabled and unregistered when
 * disabled, so Event must be assigned before the component is enabled.
 */
using UnityEngine;

namespace BrabeRa.EventFlags
{
	public abstract class GameEventListenerBase : MonoBehaviour
	{
		public GameEvent Event;

		public abstract void OnEventRaised(GameEvent gEvent);

		private void OnEnable()
		{
			Event.RegisterListener(this);
		}

		private void OnDisable()
		{
			Event.UnregisterListener(this);
		}
	}
}
