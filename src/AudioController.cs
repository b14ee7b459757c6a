/*
 * Layers three music tracks by volume. The low track is never touched here, while coroutines fade
 * the medium and high tracks to 0.75 or 0 to raise or lower intensity.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioController : MonoBehaviour {

    public AudioSource musicLow;
    public AudioSource musicMed;
    public AudioSource musicHigh;
    public float transitionTime = 1f;

    /// <summary>
    /// Medium and high start silent, so only the low layer is heard at first.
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
        // Fades from 0 to 0.75 over transitionTime. A layer already at 0.75 is left as it is.
        if( audioSource.volume < 0.75f ) {
            float t = 0;
            while( t < transitionTime ) {
                // Example: with transitionTime 1, the volume is 0.375 after 0.5 s; the assignment
                // after the loop snaps it to 0.75.
                audioSource.volume = Mathf.Lerp( 0, 0.75f, t / transitionTime );
                t += Time.deltaTime;
                yield return null;
            }
            audioSource.volume = 0.75f;
        }
    }

    public IEnumerator FadeMusicDown( AudioSource audioSource ) {
        // Fades from 0.75 to 0 over transitionTime.
        if( audioSource.volume > 0 ) {
            float t = transitionTime;
            while( t > 0f ) {
                // 1 - t / transitionTime rises from 0 to 1 as t counts down, so the volume falls.
                // The loop can exit above 0, hence the final set to 0.
                audioSource.volume = Mathf.Lerp( 0.75f, 0, 1 - t / transitionTime );
                t -= Time.deltaTime;
                yield return null;
            }
            audioSource.volume = 0;
        }
    }
}
