using UnityEngine;
using System.Collections;
using System.Collections.Generic;


namespace BrabeRa.CC.StateMachine
{
	/// <summary>
	/// Class that inherits from CCNode.
	/// </summary>
	public class CCStateMachine : CCNode {

		/// <summary>
		/// True if state machine is to start on load.
		/// </summary>
		public bool startOnLoad = true;

		/// <summary>
		/// Initial state of the state machine.
		/// </summary>
		public CCState initialState;

		/// <summary>
		/// List that acts as stack as stack of states.
		/// </summary>
		public List<CCState> stateStack = new List<CCState>();
		


		void Start () {
			//  If start on load, start state machine.
			if (startOnLoad) {
				StartFSM ();
			}
		}

		/// <summary>
		/// Call to start state machine. Called in start if start on load.
		/// </summary>
		/// <param name="initState">Initial state to use instead of initialState specified in inspector.</param>
		public void StartFSM(CCState initState = null) {

			//  Check if fsm is already running.
			//  If not, add any states specified then start on last one.
			if (status == Status.Running || status == Status.Paused ) {
				// Guards against starting a second NodeCoroutine on the same machine.
				Debug.LogWarning("Attempting to start a state machine that's already running.");
				return;
			}

			if (initState != null) {
				// A state passed in goes on top even if others are already stacked, so it runs
				// first.
				PushState(initState);
			}


			//  If there's no states in the state machine
			//  check if there is an initial state specified.
			//  If so, push it onto state stack, otherwise return.
			if (stateStack.Count == 0) {
				// The inspector initialState is used only when the stack is empty, so a non-empty
				// stack keeps its states.
				if (initialState != null) {
					PushState (initialState);
				} else {
					Debug.LogWarning("Attempting to start a state machine with no states.");
					return;
				}
			}


			//  Start on last state in stack.
			StartCoroutine (NodeCoroutine ());

		}

		/// <summary>
		/// Function that's called during Node execution.
		/// </summary>
		/// <returns>An IEnumerator object.</returns>
		protected override IEnumerator NodeUpdate() {
			// Set yield status to paused, since StartFSM simply starts the coroutine.
			status = Status.Paused;

			// Runs whatever is on top until the stack is empty; a state that ends without leaving
			// the stack is peeked and run again.
			while (stateStack.Count > 0) {
				
				//  Peek at top of the stack.
				CCState currentState = stateStack.Peek ();

				//  Set the state's controller
				currentState.fsmController = this;

				//  Yield to that state
				yield return currentState.NodeCoroutine ();
			}

			//  Exit with success if there's no more states
			Exit ();
		}

		/// <summary>
		/// Call to add a state to the stack.
		/// </summary>
		/// <param name="state">State to add.</param>
		public void PushState(CCState state) {
			//  If somehow we got in a null state, give warning
			if (state == null) {
				// A null state is skipped with a log so the stack never holds null entries.
				Debug.Log ("Can't push null State");
				return;
			}

			//  Push state onto stack and set status to queued.
			stateStack.Push (state);
			// Queued marks a state that is stacked but not yet running.
			state.status = Status.Queued;
		}

		/// <summary>
		/// Call to remove a state from the stack.
		/// </summary>
		/// <param name="state">State to remove.</param>
		public void RemoveState(CCState state) {
			// Removes the last occurrence, so a state stacked more than once leaves its older
			// entries in place.
			stateStack.RemoveLast (state);
		}

		/// <summary>
		/// Call to return the last state on the stack while keeping it on the stack.
		/// </summary>
		/// <returns>Top state</returns>
		public CCState PeekState() {
			// Peek on an empty stack is not guarded here.
			return stateStack.Peek ();
		}

		/// <summary>
		/// Call to return the last state on the stack while keeping it on the stack.
		/// </summary>
		/// <returns>Top state</returns>
		public CCState GetCurrentState() {
			return stateStack.Peek ();
		}

		/// <summary>
		/// Call to check if state is in the stack.
		/// </summary>
		/// <param name="state">State to check in the stack.</param>
		/// <returns>Returns whether state's present or not.</returns>
		public bool IsInStack(CCState state) {
			return stateStack.Contains (state);
		}

		/// <summary>
		/// Call to clear the state stack.
		/// </summary>
		public void ClearStack() {
			stateStack.Clear ();
		}
	}
}
