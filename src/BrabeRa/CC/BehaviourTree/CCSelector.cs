using System.Collections;

namespace BrabeRa.CC.BehaviourTree
{
	/// <summary>
	/// Class that inherits from CCComposite. Runs all child nodes in order till it returns a Success.
	/// </summary>
	public class CCSelector : CCComposite {

		/// <summary>
		/// Function that's called during Node execution. Runs all child nodes in order till it returns a Success, then exits.
		/// </summary>
		/// <returns>An IEnumerator object.</returns>
		protected override IEnumerator NodeUpdate() {
			//  For each node in list
			foreach (CCNode node in childNodes) {
				//  Yield to that node
				yield return YieldTo (node);
				//  If said node returned Success,
				//      Exit with success
				if (node.status == Status.Success	) {
					// Stops at the first success, so later children are never run; an empty child
					// list exits with Failure.
					Exit ();
					yield break;
				}
			}

			// if all child nodes return Failure,
			//  Exit with failure
			Exit (Status.Failure);
		}
	}
}
