/*
 * A CCNode that writes setValue into its Flag on begin and exits with Success.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BrabeRa.EventFlags;
using BrabeRa.CC.UtilityNodes;

namespace BrabeRa.CC.UtilityNodes
{
	public class CCNodeSetFlag : CCNode
	{
		public Flag flag;

		public bool setValue;

		protected override void NodeBegin()
		{
			// Setting Value also raises the flag, so its listeners respond before Exit.
			flag.Value = setValue;
			Exit(Status.Success);
		}

		protected override IEnumerator NodeUpdate()
		{
			yield return null;
		}
	}
}
