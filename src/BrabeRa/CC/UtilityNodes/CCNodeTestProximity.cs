/*
 * Succeeds when the two transforms are within distance of each other and fails otherwise, deciding
 * on its first update.
 */
using System.Collections;
using UnityEngine;

namespace BrabeRa.CC.UtilityNodes
{
	public class CCNodeTestProximity : CCNode 
	{
		public Transform object1;
		public Transform object2;
		public float distance;

		protected override IEnumerator NodeUpdate() {
			Exit( Vector3.Distance(object1.position, object2.position) <= distance ? Status.Success : Status.Failure );

			yield return null;
		}
	}
}
