using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Holds only a controller reference and an assault event set in the inspector. It has no behaviour
/// of its own.
/// </summary>
public class EnemySpawner : MonoBehaviour {

    public GameController game;
    public UnityEvent assaultEvent;

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }
}
