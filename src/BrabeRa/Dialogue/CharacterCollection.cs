/*
 * A creatable asset that specializes SOCollector for CharacterID; DialogueDisplayInfo finds
 * speakers through its GetObject.
 */
using UnityEngine;

namespace BrabeRa.Dialogue
{
    [CreateAssetMenu]
    public class CharacterCollection : SOCollection.SOCollector<CharacterID>
    {

    }
}
