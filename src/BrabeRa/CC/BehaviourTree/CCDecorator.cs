using System.Collections;
using UnityEngine;


namespace BrabeRa.CC.BehaviourTree
{
	
	/// <summary>
	/// Class that inherits from CCNode. Has a child node.
	/// </summary>
	public abstract class CCDecorator : CCNode {

		/// <summary>
		/// Child node to decorate.
		/// </summary>
		public CCNode childNode;

		/// <summary>
		/// Function that's called during Node execution.
		/// </summary>
		/// <returns>An IEnumerator object.</returns>
		protected abstract override IEnumerator NodeUpdate();
	}
}
