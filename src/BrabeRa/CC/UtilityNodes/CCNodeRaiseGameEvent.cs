/*
 * A CCNode that raises its GameEvent as soon as it begins, then exits with Success. Its update
 * only yields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BrabeRa.CC.UtilityNodes;
using BrabeRa.EventFlags;

namespace BrabeRa.CC.UtilityNodes
{
	public class CCNodeRaiseGameEvent : CCNode
	{
		public GameEvent gameEvent;

		protected override void NodeBegin()
		{
			// Raise calls each listener directly, so every response runs before Exit reports
			// Success.
			gameEvent.Raise();
			Exit(Status.Success);
		}

		protected override IEnumerator NodeUpdate()
		{
			yield return null;
		}
	}
}
