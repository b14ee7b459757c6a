using System.Collections;
using BrabeRa.CC.StateMachine;
using UnityEngine;

namespace Examples.BehaviourTree
{
	/// <summary>
	/// A state that stacks the next state on its first run, and exits when it runs again after it.
	/// </summary>
	public class StackingState : CCState
	{
		public CCState next;
		bool stacked;

		protected override IEnumerator NodeUpdate()
		{
			yield return null;
			Debug.Log(name + (stacked ? " exits" : " stacks " + next.name));
			if (stacked)
			{
				stacked = false;
				Exit();
			}
			else
			{
				stacked = true;
				StackState(next);
			}
		}
	}

	/// <summary>
	/// A state that waits one frame, then exits.
	/// </summary>
	public class WaitingState : CCState
	{
		protected override IEnumerator NodeUpdate()
		{
			yield return null;
			Debug.Log(name + " exits");
			Exit();
		}
	}
}
