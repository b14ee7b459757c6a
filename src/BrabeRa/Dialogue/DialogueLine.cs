/*
 * One row of a dialogue script: its scene and set IDs, its line number, its action text, its
 * speaker and its spoken text.
 */
using UnityEngine;
using TMPro;
using System;

namespace BrabeRa.Dialogue
{
[System.Serializable]
public class DialogueLine
{
	public string sceneID;
	public string setID;
	public int lineID;
	public string actions;
	public string character;
	public string text;
}
}
