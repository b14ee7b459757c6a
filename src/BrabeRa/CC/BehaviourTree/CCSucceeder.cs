using System.Collections;
using UnityEngine;


namespace BrabeRa.CC.BehaviourTree
{
	/// <summary>
	/// Class that inherits from CCDecorator. Forces child node to return success.
	/// </summary>
	public class CCSucceeder : CCDecorator {

		/// <summary>
		/// Function that's called during Node execution.
		/// </summary>
		/// <returns>An IEnumerator object.</returns>
		protected override IEnumerator NodeUpdate() {
			//  Yield to child node
			yield return YieldTo(childNode);

			//  Exit with success
			Exit (Status.Success);

		}
	}
}
