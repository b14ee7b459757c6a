/*
 * A CharacterID asset with an hp value. AddFloat adds its int argument to hp, so a negative value
 * lowers it.
 */
using UnityEngine;
using BrabeRa.Dialogue;
using BrabeRa.SOCollection;
using BrabeRa.CC.UtilityNodes;

[CreateAssetMenu()]
public class TestCharacter : CharacterID
{
	public int hp;

	public void AddFloat(int val)
	{
		hp += val;	
	}
}
