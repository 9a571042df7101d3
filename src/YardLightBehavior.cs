using System.Collections;
using UnityEngine;

/// <summary>
/// A yard light: its sprite fades in when the labor is complete, and a brazier on the same object
/// lights up.
/// </summary>
public class YardLightBehavior : MonoBehaviour
{
    public float fadeTime = 1f;
    SpriteRenderer _light;

    void Awake()
    {
        _light = GetComponent<SpriteRenderer>();
    }

    public void StartTurnOn()
    {
        StartCoroutine(TurnOn());
        BrazierBehavior _brazier = GetComponent<BrazierBehavior>();
        if (_brazier != null)
        {
            _brazier.TurnOnLights();
        }
    }

    IEnumerator TurnOn()
    {
        for (float t = 0; t < fadeTime; t += Time.deltaTime)
        {
            _light.color = new Color(_light.color.r, _light.color.g, _light.color.b, t / fadeTime);
            yield return null;
        }
        _light.color = new Color(_light.color.r, _light.color.g, _light.color.b, 1f);
    }
}
