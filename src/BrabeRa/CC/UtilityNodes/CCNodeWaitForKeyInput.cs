/*
 * Stays running and rechecks once per frame until keyCode is pressed down, then succeeds.
 */
using System.Collections;
using UnityEngine;

namespace BrabeRa.CC.UtilityNodes
{
	public class CCNodeWaitForKeyInput : CCNode 
	{
		public KeyCode keyCode;

		protected override IEnumerator NodeUpdate() {

			if (Input.GetKeyDown(keyCode)) {
				Exit( Status.Success );
			}


			yield return null;
		}
	}
}
