using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BrabeRa.CC.BehaviourTree
{
	/// <summary>
	/// Class that inherits from CCNode. Has a list of child nodes.
	/// </summary>
	public abstract class CCComposite : CCNode {

		/// <summary>
		/// List of child nodes.
		/// </summary>
		public List<CCNode> childNodes;

		/// <summary>
		/// Function that's called during Node execution.
		/// </summary>
		/// <returns>An IEnumerator object.</returns>
		protected abstract override IEnumerator NodeUpdate();
	}
}
