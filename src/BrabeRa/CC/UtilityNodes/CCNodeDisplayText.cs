/*
 * A CCNode that finds a Text among its children when textComponent is unassigned. Its update exits
 * with Success straight away.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BrabeRa.CC.UtilityNodes;
using BrabeRa.Dialogue;

namespace BrabeRa.CC.UtilityNodes
{
public class CCNodeDisplayText : CCNode
{
	public Text textComponent;
	public DialogueID textSet;

	// Use this for initialization
	void Start()
	{
		// It only searches when no Text was assigned in the inspector.
		if(textComponent == null)
		{
			textComponent = GetComponentInChildren<Text>();
		}
	}

	protected override IEnumerator NodeUpdate()
	{
		Exit(Status.Success);
		yield return null;
	}
}
}
