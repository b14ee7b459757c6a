using System.Collections;
using System.Collections.Generic;


namespace BrabeRa.CC.BehaviourTree
{
	/// <summary>
	/// Class that inherits from CCComposite. Runs all child nodes in order till it returns a failure.
	/// </summary>
	public class CCSequence : CCComposite {

		/// <summary>
		/// Enum that determins the order in which the child nodes are run in.
		/// </summary>
		public enum SequenceOrder {FirstToLast, Random}
		public SequenceOrder sequenceOrder;

		/// <summary>
		/// Function that's called during Node execution. Runs all child nodes in order till it returns a failure, then exits.
		/// </summary>
		/// <returns>An IEnumerator object.</returns>
		protected override IEnumerator NodeUpdate() {
			// Copies the list so shuffling never reorders the inspector's childNodes.
			List<CCNode> list = new List<CCNode>(childNodes);

			if (sequenceOrder == SequenceOrder.Random) {
				// A fresh shuffle happens on every pass of NodeUpdate, so each run can pick a
				// different order.
				list.Shuffle();
			}

			
			//  For each node in list
			foreach (CCNode node in list) {
				//  Yield to that node
				yield return YieldTo (node);
				//  If said node returned failure,
				//      Exit with failure
				if (node.status == Status.Failure) {
					// The first failure ends the sequence; an empty child list exits with Success.
					Exit (Status.Failure);
					yield break;
				}
			}

			//  If all child nodes return Success,
			//  Exit with Success
			Exit ();
		}
	}
}
