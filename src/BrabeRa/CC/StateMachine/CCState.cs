using UnityEngine;
using System.Collections;

namespace BrabeRa.CC.StateMachine
{

	/// <summary>
	/// Class that inherits from CCNode. Used with CCStateMachine classes.
	/// </summary>
	public abstract class CCState : CCNode {

		/// <summary>
		/// Reference to the State Machine controlling this state.
		/// </summary>
		[HideInInspector]
		public CCStateMachine fsmController;

		/// <summary>
		/// Function that's called during Node execution.
		/// </summary>
		/// <returns>An IEnumerator object.</returns>
		protected abstract override IEnumerator NodeUpdate();

		/// <summary>
		/// Removes current state from stack, adds new state to stack.
		/// </summary>
		/// <param name="state">New state to put on top of stack.</param>
		protected void SwitchState(CCState state) {
			//  Check to see if fsmController is there.
			//  If so, remove current state and add new one.
			//  Else give error.
			if (fsmController != null) {
				// Removal happens before the push so the new state ends up on top and this one is
				// gone.
				fsmController.RemoveState (this);
				fsmController.PushState (state);
			} else {
				Debug.LogError("Can't use SwitchState() in a state that's not on the stack.");
			}


			//  Set status to inactive.
			status = Status.Inactive;
		}

		/// <summary>
		/// Adds new state to the stack, doesn't remove current state.
		/// </summary>
		/// <param name="state">New state to add in on top of stack.</param>
		protected void StackState(CCState state) {
			//  Check to see if fsmController is there.
			//  If so, add new state to stack.
			//  Else give error.
			if (fsmController != null) {
				fsmController.PushState (state);
			} else {
				Debug.LogError("Can't use StackState() in a state that's not on the stack.");
			}


			//  Set status to queued.
			status = Status.Queued;
		}

		/// <summary>
		/// Sealed so every state exit also takes it off the stack; the default Inactive status ends
		/// the state's loop.
		/// </summary>
		protected sealed override void Exit (Status status = Status.Inactive)
		{
            // remove from state machine
            if (fsmController != null) {
                fsmController.RemoveState(this);
            }

			base.Exit (status);
		}
	}
}
