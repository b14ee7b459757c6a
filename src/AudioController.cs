using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Three stacked music layers. Low keeps playing, and med and high fade in and out on top of it.
/// </summary>
public class AudioController : MonoBehaviour {

    public AudioSource musicLow;
    public AudioSource musicMed;
    public AudioSource musicHigh;
    public float transitionTime = 1f;

    /// <summary>
    /// Only the low layer is audible at start.
    /// </summary>
    private void Start() {
        musicMed.volume = 0;
        musicHigh.volume = 0;
    }

    private void Update() {

    }

    public void SetMusicLow() {
        StartCoroutine( FadeMusicDown( musicMed) );
        StartCoroutine( FadeMusicDown( musicHigh ) );
    }

    public void SetMusicMed() {
        StartCoroutine( FadeMusicUp( musicMed ) );
        StartCoroutine( FadeMusicDown( musicHigh ) );
    }

    public void SetMusicHigh() {
        StartCoroutine( FadeMusicUp( musicMed ) );
        StartCoroutine( FadeMusicUp( musicHigh ) );
    }

    public IEnumerator FadeMusicUp( AudioSource audioSource ) {
        // Fades from 0 to 0.75 over transitionTime. The check is against 1, so calling this on a
        // layer already at 0.75 restarts the fade from 0.
        if( audioSource.volume < 1 ) {
            float t = 0;
            while( t < transitionTime ) {
                audioSource.volume = Mathf.Lerp( 0, 0.75f, t / transitionTime );
                t += Time.deltaTime;
                yield return null;
            }
            audioSource.volume = 0.75f;
        }
    }

    public IEnumerator FadeMusicDown( AudioSource audioSource ) {
        // The lerp factor 1 - t/transitionTime stays below zero until t drops under
        // transitionTime, so volume holds at 1 before falling. With transitionTime 1, that is 2s
        // at 1 and then a 1s fade to 0.
        if( audioSource.volume > 0 ) {
            float t = transitionTime * 3f;
            while( t > 0f ) {
                audioSource.volume = Mathf.Lerp( 1, 0, 1 - t / transitionTime );
                t -= Time.deltaTime;
                yield return null;
            }
            audioSource.volume = 0;
        }
    }
}
