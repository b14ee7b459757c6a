/*
 * A CCNode that decides at once on begin: it succeeds when its Flag is true and fails otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BrabeRa.EventFlags;
using BrabeRa.CC.UtilityNodes;

namespace BrabeRa.CC.UtilityNodes
{
	public class CCNodeTestFlag : CCNode
	{
		public Flag flag;

		protected override void NodeBegin()
		{
			// The implicit bool conversion reads the flag's runtime value.
			Exit(flag ? Status.Success : Status.Failure);
		}

		protected override IEnumerator NodeUpdate()
		{
			yield return null;
		}
	}
}
