using System.Collections;
using UnityEngine;


namespace BrabeRa.CC.BehaviourTree
{
	/// <summary>
	/// Class that inherits from CCDecorator. Loops a child node.
	/// </summary>
	public class CCRepeater : CCDecorator {

		/// <summary>
		/// True if you'd like to start the repater on Load.
		/// </summary>
		public bool startOnLoad;

		/// <summary>
		/// Enum of repeater types. Alwasy = loop forever,
		/// NumberOfTimes = loop a specified number of times,
		/// UntilFailure = loop until child node returns Failure,
		///	UntilStopped = don't exit node and StopRepeater() to stop it.
		///	</summary>
		public enum RepeaterType{Always, NumberOfTimes, UntilFailure, UntilStopped}
		/// <summary>
		/// Always has no case below, so the node never exits and loops its child indefinitely.
		/// </summary>
		public RepeaterType repeaterType;

		/// <summary>
		/// The amount of times to repeat the node. Used only if repeaterType is NumberOfTimes.
		/// </summary>
		[Tooltip("Used only if repeater type is set to NumberOfTimes")]
		public int repeatTimes;

		/// <summary>
		/// Counter to count the number of times child node was run.
		/// </summary>
		int count;


		/// <summary>
		/// Bool to determine when to loop. Used only if repeater type is set to UntilStopped.
		/// </summary>
		bool runWhile = true;

		/// <summary>
		/// Function that's called on Node Begin. Sets the counter to 0.
		/// </summary>
		protected override void NodeBegin() {
			// Reset on every NodeCoroutine start, so count restarts when the repeater is run
			// again.
			count = 0;
		}


		void Start() {
			//  If start on load, start repeater
			if (startOnLoad) {
				// Runs the repeater as its own root coroutine rather than under a parent node.
				StartRepeater ();
			}
		}

		/// <summary>
		/// Call to start repeater. Called in start if start on load.
		/// </summary>
		void StartRepeater () {
			//  Start yielding on node coroutine
			StartCoroutine (NodeCoroutine ());
		}

		/// <summary>
		/// Call to stop repeater if type is set to UntilStopped.
		/// </summary>
		/// <param name="success">Exit with success or failure?</param>
		void StopRepeater(bool success) {
			// Setting a final status here also ends NodeCoroutine's loop directly, before runWhile
			// is next read.
			status = success ? Status.Success : Status.Failure;
			runWhile = false;
		}

		/// <summary>
		/// Function that's called during Node execution.
		/// </summary>
		/// <returns>An IEnumerator object.</returns>
		protected override IEnumerator NodeUpdate() {
			//  Yield to child node
			yield return YieldTo (childNode);

			// Counts completed child runs; with repeatTimes 3 the repeater exits after the third
			// run, and a value of 0 or less still runs the child once.
			count++;

			//  Determine repeater type
			switch (repeaterType) {

			case RepeaterType.NumberOfTimes:
				if (count >= repeatTimes) {
					// Passes on the last child run's status, so a final failure makes the repeater
					// fail.
					Exit (childNode.status);
				}
				break;

			case RepeaterType.UntilFailure:
				if (childNode.status == Status.Failure) {
					Exit (childNode.status);
				}
				break;

			case RepeaterType.UntilStopped:
				if (!runWhile) {
					// Reached only if status is still Running or Paused; Exit then warns and the
					// loop continues.
					Exit (status);
				}
				break;
			}




		}
	}
}
