/*
 * Fades a UI Image found on the same object, either by swapping its sprite through a cross-fade or
 * by moving its color between two values over a set time. The other methods rely on Start having
 * cached that Image. ChangeImage puts a temporary image holding the new sprite behind the main
 * one, fades the main image out to reveal it, then takes the sprite over and removes the copy. The
 * fade methods all run FadeImageCoroutine, where a shared flag drops any new fade asked for while
 * one is running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ImageFader : MonoBehaviour
{
    public float defaultDuration = 1f;
    public bool startFaded = false;

    private Image image;
    /// <summary>
    /// Set only while FadeImageCoroutine runs; ChangeImageCoroutine neither checks nor sets it, so
    /// a sprite change can overlap a fade.
    /// </summary>
    private bool isRunning = false;
    private Color fadeEndColor = Color.white;

    void Start()
    {
        image = GetComponent<Image>();

        if(startFaded)
        {
            // Fully transparent white, the same start color FadeInImage uses.
            image.color = new Color(1f, 1f, 1f, 0f);
        }
        
    }

    public void ChangeImage(Sprite sprite)
    {
        StartCoroutine(ChangeImageCoroutine(sprite, defaultDuration));
    }

    public void ChangeImage(Sprite sprite, int duration)
    {
        StartCoroutine(ChangeImageCoroutine(sprite, duration));
    }

    public void FadeInImage(Sprite sprite)
    {
        StartCoroutine(FadeImageCoroutine(defaultDuration, new Color(1f, 1f, 1f, 0f), Color.white));

    }
    public void FadeInImage(Sprite sprite, int duration)
    {
        StartCoroutine(FadeImageCoroutine(duration, new Color(1f, 1f, 1f, 0f), Color.white));
    }
    public void FadeOutImage(Sprite sprite)
    {
        StartCoroutine(FadeImageCoroutine(defaultDuration, Color.white, new Color(1f, 1f, 1f, 0f)));
    }

    public void FadeOutImage(Sprite sprite, int duration)
    {
        StartCoroutine(FadeImageCoroutine(duration, Color.white, new Color(1f, 1f, 1f, 0f)));
    }

    public void FadeImage(Sprite sprite, int duration, Color startColor, Color endColor)
    {
        StartCoroutine(FadeImageCoroutine(duration, startColor, endColor));
    }

    public void Fade(float alpha)
    {
        // Keeps the current RGB and changes only alpha; from alpha 1 to 0.5 over the default 1
        // second, the image is near 0.75 halfway through.
        Color endColor = image.color;
        endColor.a = alpha;
        StartCoroutine(FadeImageCoroutine(defaultDuration, image.color, endColor));
    }

    public IEnumerator ChangeImageCoroutine(Sprite sprite, float duration)
    {
        // create image to be behind main image - will be revealed when the main image fades 
        GameObject go = new GameObject();
        Image backImage = go.AddComponent<Image>();
        backImage.transform.SetParent(image.transform.parent);
        // The first sibling draws beneath the others under the same parent, so the main image
        // hides it until it fades.
        backImage.rectTransform.SetAsFirstSibling();

        // clone positions of parent, anchors, and offsets
        backImage.rectTransform.anchoredPosition = image.rectTransform.anchoredPosition;
        backImage.rectTransform.anchorMin = image.rectTransform.anchorMin;
        backImage.rectTransform.anchorMax = image.rectTransform.anchorMax;
        backImage.rectTransform.offsetMin = image.rectTransform.offsetMin;
        backImage.rectTransform.offsetMax = image.rectTransform.offsetMax;

        // apply the new sprite
        backImage.sprite = sprite;

        // fade main image
        float startTime = Time.time;
        float endTime = startTime + duration;
        while (Time.time < endTime)
        {
            // Elapsed time mapped to 0..1; with duration 2 started at time 10, time 11 gives 0.5,
            // so the main image is at half alpha.
            float t = Mathf.InverseLerp(startTime, endTime, Time.time);
            image.color = Color.Lerp(Color.white, new Color(1f, 1f, 1f, 0f), t);
            yield return null;
        }

        // replace the image so it's default and ready for the next fade
        image.sprite = sprite;
        // Restores full opacity now that the main image shows the new sprite, so the backer can go
        // without a visible change.
        image.color = Color.white;

        // destroy the backer
        Destroy(backImage.gameObject);
    }

    public IEnumerator FadeImageCoroutine(float duration, Color startColor, Color endColor)
    {
        if (isRunning)
        {
            // A fade asked for while another runs is dropped, not queued.
            yield break;
        }
        isRunning = true;

        float startTime = Time.time;
        float endTime = startTime + duration;
        while (Time.time < endTime)
        {
            float t = Mathf.InverseLerp(startTime, endTime, Time.time);
            image.color = Color.Lerp(startColor, endColor, t);
            yield return null;
        }
        isRunning = false;

    }

   
}
