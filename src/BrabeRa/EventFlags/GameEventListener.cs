/*
 * A listener that invokes its Response UnityEvent whenever its GameEvent is raised, whichever
 * event it was.
 */
using UnityEngine;
using UnityEngine.Events;

namespace BrabeRa.EventFlags
{
	public class GameEventListener : GameEventListenerBase
	{
		public UnityEvent Response;

		public override void OnEventRaised(GameEvent gEvent)
		{
			Response.Invoke();
		}
	}
}
