using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One message bubble; it fades its image and text out when the letter ends.
/// </summary>
public class PhoneMessageBehavior : MonoBehaviour
{
    public float fadeTime = 1f;

    public void StartFadeOut()
    {
        StartCoroutine(FadeOut(GetComponent<Image>(), GetComponentInChildren<Text>()));
    }

    IEnumerator FadeOut(Image _image, Text _text)
    {
        for (float t = 0; t < fadeTime; t += Time.deltaTime)
        {
            float _alpha = 1f - t / fadeTime;
            _image.color = new Color(_image.color.r, _image.color.g, _image.color.b, _alpha);
            _text.color = new Color(_text.color.r, _text.color.g, _text.color.b, _alpha);
            yield return null;
        }
        _image.enabled = false;
        _text.enabled = false;
    }
}
