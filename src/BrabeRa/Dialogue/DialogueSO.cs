using BrabeRa.Dialogue;
using BrabeRa.SOCollection;
using System.Collections.Generic;
using UnityEngine;

namespace BrabeRa.Dialogue
{
[System.Serializable]
public class DialogueScript 
{
	public List<DialogueLine> lines;
}

[CreateAssetMenu()]
public class DialogueManager : SOCollector<DialogueID>
{ 
	public string path;
	public DialogueScript script;
}

}
