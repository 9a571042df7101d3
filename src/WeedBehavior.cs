/*
 * Holds one weed's trimmed flag, its manager link and its colour fade; Update advances the fade
 * set up by whichever start method last reset t.
 */
using UnityEngine;

public class WeedBehavior : MonoBehaviour
{
    public GameObject _myManager;
    public bool _PhaseActive;
    protected PolygonCollider2D _col;

    public bool IsTrimmed;

    private float t;
    private Color startColor;
    private Color endColor;
    private float fadeTime = 0.7f;

    public void Awake()
    {
        _col = gameObject.GetComponent<PolygonCollider2D>();

        float randomNumber = Random.Range(0f, 1f);
        // About half of the weeds are mirrored by negating their x scale.
        if(randomNumber > 0.5)
        {
            transform.localScale = new Vector2(-transform.localScale.x, transform.localScale.y);
        }

        // Starting t at 1 keeps Update from lerping until a fade is started.
        t = 1;
    }
    public void TriggerListRemoval()
    {
        // Requires _myManager, which SetPhaseActive assigns.
        _myManager.GetComponent<WeedManagerBehavior>().RemoveWeed(gameObject);
    }

    public void StartFade()
    {
        t = 0.0f;
        startColor = GetComponent<SpriteRenderer>().material.color;
        // Every channel, alpha included, targets the start alpha plus 0.35: a start alpha of 0.5
        // fades towards (0.85, 0.85, 0.85, 0.85) over the current fadeTime.
        float i = startColor.a + 0.35f;
        endColor = new Color( i, i, i, i);
    }

    public void SetPhaseActive(bool Bool, GameObject Manager)
    {
        _PhaseActive = Bool;
        _myManager = Manager;
        if(_PhaseActive)
            StartFadeIn();
    }

    public void StartFadeIn()
    {
        t = 0.0f;
        startColor = GetComponent<SpriteRenderer>().material.color;
        // Fades to opaque white over a random 0.7 to 1.5 seconds.
        endColor = new Color(1, 1, 1, 1);
        fadeTime = Random.Range(0.7f, 1.5f);
    }

    public void Update()
    {
        if(t < 1)
        {
            // t rises by deltaTime/fadeTime, so the lerp ends after fadeTime seconds.
            t += Time.deltaTime / fadeTime;
            gameObject.GetComponent<SpriteRenderer>().material.color = Color.Lerp(startColor, endColor, t);
        }
    }
}
