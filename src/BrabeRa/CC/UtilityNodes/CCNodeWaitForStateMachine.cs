/*
 * Starts a state machine, optionally with a given first state, and succeeds once that machine is
 * no longer running or paused.
 */
using System.Collections;
using BrabeRa.CC.StateMachine;
using UnityEngine;

namespace BrabeRa.CC.UtilityNodes
{
	public class CCNodeWaitForStateMachine : CCNode 
	{
		public CCStateMachine stateMachine;
		[Tooltip("Leave empty to use the State Machine's Initial State.")]
		public CCState initialState;

		protected override IEnumerator NodeUpdate() {

			// A null initialState makes StartFSM fall back to the machine's own initialState; an
			// already running machine only logs a warning, and this node waits for that run.
			stateMachine.StartFSM( initialState );
			yield return WaitFor( stateMachine );

			Exit();
		}					
	}
}
