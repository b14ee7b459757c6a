/*
 * Asset holding a set of dialogue lines under an ID, along with scene, set, manager and line-range
 * data hidden from the inspector.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BrabeRa.Dialogue
{
    public class DialogueID : ScriptableObject
    {
        public string uniqueID;
        [HideInInspector]
        public string sceneID;
        [HideInInspector]
        public string setID;
        [HideInInspector]
        public DialogueManager dialogueManager;
        [HideInInspector]
        public int firstLine;
        [HideInInspector]
        public int lastLine;

        public List<DialogueLine> lines = new List<DialogueLine>();

        public DialogueID GetSet(string setName)
        {

            // The local uniqueID hides the field. Example: sceneID "Town" and setName "Intro" find
            // the manager's entry whose uniqueID is "Town-Intro".
            string uniqueID = sceneID + "-" + setName;
            return dialogueManager.collection.Find(F => F.uniqueID == uniqueID);
        }
    }
}
