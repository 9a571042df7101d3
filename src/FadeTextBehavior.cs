/*
 * Fades a Text's alpha with a coroutine over fadeTime seconds while keeping its colour;
 * StartFadeIn swaps in the new string first. Awake must have cached the Text before either call.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades the labor's name text in with a new string, and out again.
/// </summary>
public class FadeTextBehavior : MonoBehaviour
{
    public float fadeTime = 1f;
    Text _text;

    void Awake()
    {
        _text = GetComponent<Text>();
    }

    public void StartFadeIn(string text)
    {
        _text.text = text;
        StartCoroutine(Fade(0f, 1f));
    }

    public void StartFadeOut()
    {
        StartCoroutine(Fade(1f, 0f));
    }

    IEnumerator Fade(float from, float to)
    {
        for (float t = 0; t < fadeTime; t += Time.deltaTime)
        {
            _text.color = new Color(_text.color.r, _text.color.g, _text.color.b, Mathf.Lerp(from, to, t / fadeTime));
            yield return null;
        }
        // The loop stops before t reaches fadeTime, so this step sets the exact end alpha: with
        // fadeTime 1 and 0.3-second frames, alpha goes 0, 0.3, 0.6, 0.9, then 1.
        _text.color = new Color(_text.color.r, _text.color.g, _text.color.b, to);
    }
}
