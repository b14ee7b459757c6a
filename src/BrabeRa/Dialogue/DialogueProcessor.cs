/*
 * Plays dialogue sets as a coroutine. A set's lines go into dialogueQueue. For each line taken
 * out, the Interpreter first runs the line's bracketed actions against this component. Then comes
 * an optional pause, then the text is shown through the DialogueDisplay, and then the actions of
 * any selected reply run. Actions can clear, refill or reorder the queue, so jumps and branches
 * take effect from the next line. DialogueProcessorBasic provides the public methods that those
 * actions name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BrabeRa.Dialogue;
using BrabeRa.EventFlags;
using BrabeRa.SOCollection;

namespace BrabeRa.Dialogue{
public abstract class DialogueProcessorBase : MonoBehaviour
{

	public DialogueID startingDialogue;
	public DialogueDisplay textDisplayer;
	public bool startOnLoad;
	public CharacterCollection characterCollection;
	public FlagCollection flagCollection;
	
	public List<DialogueLine> dialogueQueue = new List<DialogueLine>();

	protected DialogueManager currentScript;
	protected DialogueID currentDialogue;
	
	protected string currentSceneID;

	protected DialogueDisplayInfo dialogueDisplayInfo;

	/// <summary>
	/// Seconds to wait after the current line's actions. A Pause action sets it, and Process puts
	/// it back to 0 after every line.
	/// </summary>
	protected float pause = 0;

	/// <summary>
	/// Keeps a second Process from starting while one runs. It is set at the start of Process and
	/// cleared only once the queue drains.
	/// </summary>
	private bool isRunning;

	// Use this for initialization
	private void Start()
	{
		if(startOnLoad)
		{
			StartDialogueSet(startingDialogue);
		}
	}

	public void StartDialogueSet(DialogueID setID)
	{
		StartCoroutine(Process(setID));
	}

	public IEnumerator Process(DialogueID setID)
	{
		// A call made while a set is running logs a warning and ends without touching the queue.
		if(isRunning)
		{
			Debug.LogWarning("Trying to start a dialogue while a dialogue is already running! Use EnqueueDialogue to add lines.");
			yield break;
		}
		isRunning = true;
		currentDialogue = setID;
		currentSceneID = setID.sceneID;
		currentScript = setID.dialogueManager;
		// The whole set is queued before the first line plays, so actions on any line can change
		// what follows.
		foreach(var line in setID.lines)
		{
			dialogueQueue.Enqueue(line);
		}

		textDisplayer.ShowDialogueBox(true);
		
		while(dialogueQueue.Count > 0)
		{
			var line = dialogueQueue.Dequeue();			

			// A new display info is built for each line, so Enter, Exit and Replies actions only
			// shape the current line.
			dialogueDisplayInfo = new DialogueDisplayInfo(line, characterCollection);

			// A line that carries a setID starts a set, and currentDialogue follows it. That way,
			// later jumps resolve set names through GetSet on that set.
			if(line.setID != string.Empty)
			{
				currentDialogue = currentDialogue.GetSet(line.setID);
				if(!currentDialogue)
				{
					Debug.Log("Null dialogue set: " + line.setID + ". Check source formatting.");
				}
			}

			// Actions run before the text, so a Pause delays the text, and Replies builds its
			// options from the queue as it stands at this point.
			Interpreter.Run(this, line.actions);			

			if(pause > 0)
			{
				yield return new WaitForSeconds(pause);
			}
			pause = 0;

			// Lines with empty text still run their actions but show nothing.
			if(line.text != string.Empty)
			{
				yield return textDisplayer.DisplayText(dialogueDisplayInfo);
				yield return null;
			}



			// The reply's actions run after the text, so a chosen reply can jump to another set.
			// When Replies is null, this step is skipped.
			if(dialogueDisplayInfo.Replies != null && dialogueDisplayInfo.Replies.hasReply)
			{
				Interpreter.Run(this, dialogueDisplayInfo.Replies.selectedReply.actions);
				yield return null;
			}

		}

		// This is reached only when the queue is empty. That happens when the lines run out or
		// when a jump finds no set.
		textDisplayer.ShowDialogueBox(false);
		textDisplayer.EndSet();
		Debug.Log("Done with dialogue");
		isRunning = false;
	}

	/// <summary>
	/// Adds lines without starting a coroutine. If no Process is running, they wait in the queue
	/// until one does.
	/// </summary>
	public void EnqueueDialogue(DialogueID setID)
	{
		foreach(var line in setID.lines)
		{
			dialogueQueue.Enqueue(line);
		}	
	}

	/// <summary>
	/// Drops every pending line. A line of -1 queues the whole set; any other value queues only
	/// that one line. A missing set queues nothing, so the dialogue ends.
	/// </summary>
	protected void JumpToDialogue(string set, int line = -1)
	{
		dialogueQueue.Clear();

		DialogueID newSet = currentDialogue.GetSet(set);
		
		if(!newSet)
		{
			Debug.Log("Dialogue set " + set + " not found!");
			return;
		}

		if(line != -1)
		{
			dialogueQueue.Enqueue(newSet.lines[line]);
		}
		else
		{
			foreach(var l in newSet.lines)
			{
				dialogueQueue.Enqueue(l);
			}
		}
	}

}

/// <summary>
/// Each public method here is an action that the Interpreter can call from a line's actions text,
/// with the first letter of the name in either case. For example, pause[2] calls Pause(2), and
/// goto[intro] calls Goto with line -1.
/// </summary>
public class DialogueProcessorBasic : DialogueProcessorBase
{
	public virtual void Goto(string setID, int line = -1)
	{
		JumpToDialogue(setID, line);
	}

	public virtual void Replies(int num)
	{
		// Gives the current line reply options built from the queue and num. Process runs the
		// selected reply's actions after the text.
		dialogueDisplayInfo.Replies = new DialogueDisplayInfo.ReplyOptions(this.dialogueQueue , num);
	}

	public virtual void Random()
	{
		dialogueQueue.Shuffle();
	}

	public virtual void Pause(float seconds)
	{
		pause = seconds;
	}

	public virtual void DebugMessage(string message)
	{
		Debug.Log(message);
	}

	public virtual void Flag(string flagName, bool value = true)
	{
		flagCollection.SetFlag(flagName, value);
	}

	public virtual void Unflag(string flagName)
	{
		flagCollection.SetFlag(flagName, false);
	}

	/// <summary>
	/// Jumps to the whole set jumpTo only when the named flag is true. An unknown flag reads as
	/// false.
	/// </summary>
	public virtual void If(string flagName, string jumpTo)
	{
		if(flagCollection.GetFlag(flagName))
		{
			Goto(jumpTo);
		}
	}

	public virtual void Enter(string character)
	{
		// The character is looked up by name in characterCollection and added to this line's
		// entering list.
		dialogueDisplayInfo.entering.Add(characterCollection.GetObject(character));
	}

	public virtual void Exit(string character)
	{
		dialogueDisplayInfo.exiting.Add(characterCollection.GetObject(character));	
	}

	public virtual void Animation(string animation)
	{
		// Skipped when the line has no speaker.
		if(dialogueDisplayInfo.Speaker != null)
		{
			dialogueDisplayInfo.Speaker.TriggerAnimation(animation);
		}
	}

	public virtual void Emote(string emote)
	{
		if(dialogueDisplayInfo.Speaker != null)
		{
			dialogueDisplayInfo.Speaker.Emote(emote);
		}
	}
}

}
