using BrabeRa.Dialogue;
using BrabeRa.SOCollection;
using System.Collections.Generic;
using System.IO;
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

	/// <summary>
	/// Reads the tab-separated script at path, a header row naming the DialogueLine fields, into
	/// script.lines. Each line whose setID is filled begins a set that runs up to the next one; each
	/// set becomes a DialogueID named sceneID-setID in collection.
	/// </summary>
	public void ReadScript()
	{
		string[] rows = File.ReadAllLines(path);
		List<string> header = new List<string>(rows[0].Split('\t'));
		script.lines = new List<DialogueLine>();
		collection.Clear();
		DialogueID set = null;

		for(int i = 1 ; i < rows.Length ; i++)
		{
			string[] cells = rows[i].Split('\t');
			System.Func<string, string> cell = field =>
			{
				int c = header.IndexOf(field);
				return c >= 0 && c < cells.Length ? cells[c] : string.Empty;
			};

			DialogueLine line = new DialogueLine();
			line.sceneID = cell("sceneID");
			line.setID = cell("setID");
			int.TryParse(cell("lineID"), out line.lineID);
			line.actions = cell("actions");
			line.character = cell("character");
			line.text = cell("text");
			script.lines.Add(line);

			if(line.setID != string.Empty)
			{
				set = CreateInstance<DialogueID>();
				set.name = set.uniqueID = line.sceneID + "-" + line.setID;
				set.sceneID = line.sceneID;
				set.setID = line.setID;
				set.dialogueManager = this;
				set.firstLine = script.lines.Count - 1;
				collection.Add(set);
			}

			if(set != null)
			{
				set.lines.Add(line);
				set.lastLine = script.lines.Count - 1;
			}
		}
	}
}

}
