/*
 * Character asset with a display name, portraits indexed by emotion, a prefab to spawn and an
 * optional animator to trigger. Emote sets a runtime emotion by name, and GetPortrait maps that
 * emotion to a portrait.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BrabeRa.Dialogue
{
    [CreateAssetMenu]
    public class CharacterID : ScriptableObject, ISerializationCallbackReceiver
    {
        //  Character stuff
        public string displayName;
        public enum Emotes { normal, happy, anger, confused }
        [SerializeField]
        Emotes startingEmotion;
        /// <summary>
        /// Not serialized; OnAfterDeserialize resets it from startingEmotion, so an emotion set at
        /// runtime is not saved in the asset.
        /// </summary>
        Emotes runtimeEmotion;
        public List<Sprite> portraits = new List<Sprite>();
        public GameObject characterPrefab;
        public Animator animator;

        public CharacterID GetCharacterID()
        {
            return this;
        }

        public GameObject SpawnCharacter(Transform spawnTransform)
        {
            return Instantiate(characterPrefab, spawnTransform.position, spawnTransform.rotation);
        }

        public void TriggerAnimation(string animation)
        {
            if (animator != null)
                animator.SetTrigger(animation);
        }

        public void Emote(string emotion)
        {
            try
            {
                // Enum.Parse is case-sensitive here, so "Happy" fails, logs a message, and leaves
                // the current emotion unchanged.
                runtimeEmotion = (Emotes)System.Enum.Parse(typeof(Emotes), emotion);
            }
            catch
            {
                Debug.Log("Emote: " + emotion + " not found");
            }
        }

        public Sprite GetPortrait()
        {
            // Enum order is the list index: normal 0, happy 1, anger 2, confused 3, so anger needs
            // at least three portraits.
            int i = (int)runtimeEmotion;

            if(i < portraits.Count)
            {
                return portraits[i];
            }

            Debug.Log("Character portrait not found.");
            return null;

        }

        public void OnAfterDeserialize()
        {
            runtimeEmotion = startingEmotion;
        }

        public void OnBeforeSerialize()
        {
            
        }
    }
}
