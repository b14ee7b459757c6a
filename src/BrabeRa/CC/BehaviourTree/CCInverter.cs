using System.Collections;
using UnityEngine;


namespace BrabeRa.CC.BehaviourTree
{
	
	/// <summary>
	/// Class that inherits from CCDecorator. Inverts child node's status.
	/// </summary>
	public class CCInverter : CCDecorator {

		/// <summary>
		/// Function that's called during Node execution.
		/// </summary>
		/// <returns>An IEnumerator object.</returns>
		protected override IEnumerator NodeUpdate() {
			//  Yield to child node
			yield return YieldTo (childNode);

			// Exit with invered status
			Exit (childNode.status == Status.Success ? Status.Failure : Status.Success);

		}
	}
}
