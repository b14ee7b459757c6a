/*
 * A listener that, when its Flag is raised, invokes FlagBecomesTrue or FlagBecomesFalse according
 * to the flag's current value.
 */
using UnityEngine;
using UnityEngine.Events;

namespace BrabeRa.EventFlags
{
public class FlagEventListener : GameEventListenerBase
{
	public UnityEvent FlagBecomesTrue;
	public UnityEvent FlagBecomesFalse;
	

	/// <summary>
	/// Makes the same choice directly from a bool, with no event involved.
	/// </summary>
	public void OnFlagChange(bool value)
	{
		if(value)
		{
			FlagBecomesTrue.Invoke();
		}
		else
		{
			FlagBecomesFalse.Invoke();
		}
	}

	public override void OnEventRaised(GameEvent gEvent)
	{
		// Raised events that aren't Flags are ignored.
		Flag f = gEvent as Flag;
		if(f != null)
		{
			if(f)
			{
				FlagBecomesTrue.Invoke();
			}
			else
			{
				FlagBecomesFalse.Invoke();
			}
		}
	}
}
}
