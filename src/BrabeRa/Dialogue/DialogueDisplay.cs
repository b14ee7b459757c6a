/*
 * Shows dialogue lines in legacy Text and TextMeshPro fields, fires per-character enter, exit and
 * talking events, and waits for the player before returning. DisplayText lays out a line, then
 * waits either for a reply choice or for the continue input. Reply buttons from DisplayChoices
 * call ReplyOptions.SetSelection, which sets the hasReply flag that DisplayText polls.
 * lastCharacter carries over between calls, so talking events fire only when the speaker changes,
 * until EndSet clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

namespace BrabeRa.Dialogue
{
	public class DialogueDisplay : MonoBehaviour
	{
		public bool isWaiting;
		public UnityEvent OnWaitForInput;
		public string continueButton = "Jump";

        [System.Serializable]
        public class CharacterEvent
        {
            public CharacterID character;
            public UnityEvent EnterEvent;
            public UnityEvent ExitEvent;
            public UnityEvent StartTalkingEvent;
            public UnityEvent StopTalkingEvent;
        }

        /// <summary>
        /// Speaker of the previous line; the next line's speaker is compared with it so talking
        /// events fire only on a change of speaker.
        /// </summary>
        CharacterID lastCharacter;

        public GameObject dialogueBox;

		public Text textObject;
		public TextMeshProUGUI textObjectTMP;
        public Text nameObject;
		public TextMeshProUGUI nameObjectTMP;

		public Button buttonPrefab;
		public Transform buttonPanel;
		public List<CharacterEvent> characterEvents;


		private void Start()
		{
			buttonPanel.gameObject.SetActive(false);
		}

		public virtual IEnumerator DisplayText(string text)
		{

			// Writes only to the legacy Text field and returns at once, with no wait for input.
			textObject.text = text;

			yield break;

        }

		public virtual IEnumerator DisplayText (DialogueDisplayInfo displayInfo)
		{

            foreach(CharacterID cid in displayInfo.entering)
            {
                CharacterEvent c = characterEvents.Find(C=>C.character == cid);
                if(c != null)
                {
                    c.EnterEvent.Invoke();
                }
            }

            //  Show Speaker name
            if (displayInfo.Speaker != null)
            {

                // Example: lines by A, then A, then B fire StartTalking for A, then nothing, then
                // StartTalking for B and StopTalking for A.
                foreach (CharacterEvent C in characterEvents)
                {
                    if (C.character == displayInfo.Speaker && displayInfo.Speaker != lastCharacter)
                    {
                        C.StartTalkingEvent.Invoke();
                    }
                    else if (displayInfo.Speaker != lastCharacter && C.character == lastCharacter)
                    {
                        C.StopTalkingEvent.Invoke();
                    }
                    
                }

                lastCharacter = displayInfo.Speaker;

                if (nameObject != null)
				{
					nameObject.text = displayInfo.Speaker.displayName;
				}
				if (nameObjectTMP != null)
				{
					nameObjectTMP.text = displayInfo.Speaker.displayName;
				}
			}

			//  Show dialogue
			if ( textObject != null )
			{
				textObject.text = displayInfo.Line;
			}
			if ( textObjectTMP != null )
			{
				textObjectTMP.text = displayInfo.Line;
			}

			//  Logic for replies vs. no replies
			if (displayInfo.Replies != null && displayInfo.Replies.replies.Count > 1)
			{
				// Buttons appear only for two or more replies; a single reply or none goes to the
				// continue-input wait instead.
				buttonPanel.gameObject.SetActive(true);
				var buttonList = DisplayChoices(displayInfo.Replies);
				
				// A reply button sets this through ReplyOptions.SetSelection; the flag is checked
				// once per frame.
				while (!displayInfo.Replies.hasReply)
				{
					yield return null;
				}
				
				//  Clean-up code
				for (int i = 0; i < buttonList.Count; ++i)
				{
					Destroy (buttonList[i].gameObject);
				}
				
				buttonPanel.gameObject.SetActive(false);
				
			}
			else
			{
				isWaiting = true;
				OnWaitForInput.Invoke();
				// Ends in the frame the continue button goes down, or once EndWaiting clears
				// isWaiting.
				while (isWaiting && !Input.GetButtonDown(continueButton))
					yield return null;
			}

            foreach(CharacterID cid in displayInfo.exiting)
            {
                CharacterEvent c = characterEvents.Find(C => C.character == cid);
                if (c != null)
                {
                    c.ExitEvent.Invoke();
                }
            }

            //  Clean-up code
			if (textObject != null){
				textObject.text = string.Empty;
			}
			if (textObjectTMP != null){
				textObjectTMP.text = string.Empty;
			}
			// Name fields are cleared only when this line had a speaker, which is also the only
			// case in which they were set.
			if (displayInfo.Speaker != null)
			{
				if (nameObject != null)
				{
					nameObject.text = string.Empty;
				}
				if (nameObjectTMP != null)
				{
					nameObjectTMP.text = string.Empty;
				}

			}

        }

        /// <summary>
        /// Fires every character's exit event and forgets the last speaker, so the next line's
        /// speaker gets a new StartTalking event.
        /// </summary>
        public void EndSet()
        {
            foreach(CharacterEvent ce in characterEvents)
            {
                ce.ExitEvent.Invoke();
            }
            lastCharacter = null;
        }

		public void EndWaiting()
		{
            Debug.Log("Done wait");
			isWaiting = false;
		}

		public virtual List<Button> DisplayChoices(DialogueDisplayInfo.ReplyOptions replies)
		{
			List<Button> buttons = new List<Button>();

			foreach(DialogueDisplayInfo.ReplyOptions.Reply r in replies.replies)
			{
				Button b = Instantiate(buttonPrefab);
				// Each button goes under buttonPanel; DisplayText destroys the returned buttons
				// after a reply is chosen.
				b.transform.SetParent(buttonPanel);

				var t = b.GetComponentInChildren<Text> ();
				if (t != null) 
				{
					t.text = r.line.text;
				}

				var tmp = b.GetComponentInChildren<TextMeshProUGUI>();
				if (tmp != null)
				{
					tmp.text = r.line.text;
				}

				b.onClick.AddListener(r.SetAsSelection);

				buttons.Add(b);
			}

			return buttons;
		}

		public void ShowDialogueBox(bool show)
		{
			dialogueBox.SetActive(show);
		}
	}
}
