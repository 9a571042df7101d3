/*
 * A clickable examine marker that fades in, shows a question sprite on hover, and on click asks
 * the LaborBehavior to hide examines and passes the next text asset to the dialogue manager. Fades
 * run as coroutines scaled by t. Clicks only register once a fade-in has finished and no dialogue
 * is running. After every text has been shown, later fade-ins tint the sprite grey and clicks
 * replay the last text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ExamineObjScript : MonoBehaviour {
    public LaborBehavior _labor;
    public SceneDialogueManager _dialogue;
    public TextAsset[] _myText;
    protected int textCount;

    [Header("Examine Settings")]
    public bool ExamineActive;
    protected PolygonCollider2D _col;
    protected SpriteRenderer _art;

    [Header("Sprites")]
    public Sprite _blank;
    public Sprite _question;

    [Header("Audio")]
    public AudioClip _clip;
    private AudioSource _audio;

    protected bool MouseOver;
    protected bool HasBeenClicked;

    protected float t = 1f;

    private Color _color = new Color(1f, 1f, 1f);

    void Awake() {
        ExamineActive = false;

        _col = GetComponent<PolygonCollider2D>();
        _art = GetComponent<SpriteRenderer>();

        // Starts fully transparent so FadeIn raises alpha from zero.
        _art.color = new Color(1f, 1f, 1f, 0f);

        _audio = GetComponent<AudioSource>();
    }

    public void StartFadeIn() {
        t = 1f;
        StartCoroutine(FadeIn());
    }

    public IEnumerator FadeIn() {

        if (HasBeenClicked && textCount >= _myText.Length) {
            _color = new Color(0.6f, 0.6f, 0.6f);
        }

        while (_art.color.a < 1f) {
            // Alpha rises by deltaTime / t each frame, so with t = 1 the fade takes about one
            // second and can end slightly above 1.
            _art.color = new Color(_color.r, _color.g, _color.b, (_art.color.a + (Time.deltaTime / t)));
            yield return null;
        }

        ExamineActive = true;
    }

    public void StartFadeOut() {
        // Halving t doubles the alpha step, so fading out takes about half a second.
        t = 0.5f;
        StartCoroutine(FadeOut());
    }

    public IEnumerator FadeOut() {
        while (_art.color.a > 0f) {
            _art.color = new Color(_art.color.r, _art.color.g, _art.color.b, (_art.color.a - (Time.deltaTime / t)));
            yield return null;
        }

        ExamineActive = false;
    }

    void OnMouseOver() {
        _art.sprite = _question;
        MouseOver = true;
    }

    void OnMouseExit() {
        _art.sprite = _blank;
        MouseOver = false;
    }

    void Update() {
        if (ExamineActive && MouseOver && !_dialogue.DialogueIsActive) {
            if (Input.GetMouseButtonDown(0)) {

                if (!HasBeenClicked) {
                    HasBeenClicked = true;
                }

                _labor.TurnOffExamines();

                PlayStory();
        
                _art.material.color = new Color(0.8f, 0.8f, 0.8f, 1f);
            }
            else if (Input.GetMouseButton(0)) {
                _art.material.color = new Color(0.8f, 0.8f, 0.8f, 1f);
            }
            else {
                _art.material.color = new Color(1f, 1f, 1f, 1f);
            }
        }
    }

    void PlayStory() {
        if (_clip != null) {
            _audio.pitch = Random.Range(0.9f, 1.1f);
            _audio.PlayOneShot(_clip);
        }

        // textCount counts texts shown and is capped at the array length. With three texts, clicks
        // show indices 0, 1 and 2, then keep showing index 2.
        if (textCount >= _myText.Length) {
            textCount = _myText.Length;
        }
        else {
            textCount++;
        }

        _dialogue.StartNewStory(_myText[textCount-1]);
    }
}
