/*
 * Holds one line for display: its text, the speaker looked up by name, optional reply choices, and
 * the characters entering or exiting. ReplyOptions wraps lines as Reply objects, and
 * SetAsSelection reports back through SetSelection, which records the chosen line and sets
 * hasReply.
 */
using System;
using System.Collections.Generic;

namespace BrabeRa.Dialogue
{
	public class DialogueDisplayInfo
	{
		public DialogueDisplayInfo (DialogueLine dialogue, CharacterCollection characterCollection)
		{
			Line = dialogue.text;
			// Speaker stays null when the line names no character.
			if (dialogue.character != string.Empty)
			{
				Speaker = characterCollection.GetObject(dialogue.character);
			}
			Replies = null;
            entering = new List<CharacterID>();
            exiting = new List<CharacterID>();
		}

		public string Line {get; set;}
		public CharacterID Speaker {get; set;}
		public ReplyOptions Replies {get; set;}
        public List<CharacterID> entering;
        public List<CharacterID> exiting;

		public class ReplyOptions
		{
			public List<Reply> replies;
			public DialogueLine selectedReply;
			public bool hasReply;

			public ReplyOptions(List<DialogueLine> queue, int num)
			{
				replies = new List<Reply>();
				
				// Makes at most num replies and fewer if queue runs out: num 3 with two queued
				// lines gives two replies.
				for (int i = 0; i < num; i++)
				{
					if (queue.Count > 0)
					{
						var line = queue.Dequeue();

						replies.Add( new Reply(line, SetSelection) );
					}
				}
			}

			public void SetSelection(DialogueLine line)
			{
				selectedReply = line;	
				hasReply = true;
			}

			public class Reply
			{
				public DialogueLine line;
				Action<DialogueLine> OnSelection;

				public Reply(DialogueLine line, Action<DialogueLine> del)
				{
					this.line = line;
					OnSelection = del;
				}

				public void SetAsSelection()
				{
					OnSelection(line);
				}
			}
		}
	}
}
