using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Follows the mouse and, while the left button is held, slices the leaves its circle collider
/// overlaps.
/// </summary>
public class PileTrimmer : MonoBehaviour {
    private CircleCollider2D _col;
    private PileManagerBehavior _myManager;

    //Leaf sounds
    [Header("Leaf Sounds")]
    public AudioSource[] _brushes; 
    private float myDelay;

    public int leavesToTrim = 7;
    private float sndDelay = 0.5f;

    void Awake() {
        _col = GetComponent<CircleCollider2D>();
    }

    public void AssignManager(GameObject _manager) {
        _myManager = _manager.GetComponent<PileManagerBehavior>();
    }

    void Update() {

        //Fading SFX from the leaves
        if (myDelay > 0) {
            // myDelay is the brush-sound cooldown. Starting at 0.5 and falling by 0.5 per second,
            // it blocks new sounds for about one second.
            myDelay -= sndDelay * Time.deltaTime;
        }
        else if (myDelay < 0) {
            // Overshoot is clamped to exactly zero, because the sound check tests myDelay == 0.
            myDelay = 0f;
        }


        //Follow the mouse
        var _mouse = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        _mouse.z = -5;
        transform.position = _mouse;

        //Set up click mechanic; if (user is left-clicking)...
        if (Input.GetMouseButton(0)) {

            ContactFilter2D _leafFilter = new ContactFilter2D();
            _leafFilter.useTriggers = true;
            _leafFilter.SetLayerMask(1 << 20);

            // The array length caps how many leaves are cut per frame, and extra overlaps are
            // dropped.
            Collider2D[] _leafArray = new Collider2D[leavesToTrim];
            List<GameObject> _leafList = new List<GameObject>();

            Physics2D.OverlapCollider(_col, _leafFilter, _leafArray);

            // Slots stay null when fewer leaves overlap than the array holds.
            foreach (Collider2D _leaf in _leafArray) {
                if (_leaf != null) {
                    if (_leaf.gameObject != null) {
                        _leafList.Add(_leaf.gameObject);
                    }
                }
            }

            foreach (GameObject _leaf in _leafList) {
                Trim(_leaf);
            }

        }
    }

    //Cuts the leaf piece specified and, for anchor leaves, the leaf below it in the layer stack.
    public void Trim(GameObject _leaf) {
        // The coroutine runs on the trimmer, so pending trims stop if it is destroyed.
        StartCoroutine(Trim_Routine(_leaf));
    }

    IEnumerator Trim_Routine(GameObject _leaf) {
        yield return new WaitForSeconds(0.1f); //This exists simply to add a bit of delay; looks better, more natural.

        if (_leaf != null) {
            MossLeafBehavior _lb = _leaf.GetComponent<MossLeafBehavior>(); 
            // IsTrimmed is set before any wait, so a leaf still overlapped on later frames is not
            // trimmed twice.
            if (!_lb.IsTrimmed) {

                _lb.IsTrimmed = true;

                Rigidbody2D _rig = _leaf.gameObject.GetComponent<Rigidbody2D>();

                if (_lb.IsAnchor) {
                    //Create a raycast down; if there's a leaf below, trim it as well.
                    RaycastHit2D _hit = Physics2D.Raycast(transform.position, Vector2.down, 1f);

                    //Will only run if the object is one of the leaves we're trimming.
                    if (_hit.collider != null && _hit.collider.gameObject.layer == _leaf.gameObject.layer) {
                        // Recursion ends because IsTrimmed lets each leaf through only once.
                        Trim(_hit.collider.gameObject);
                    }
                }
                
                //Change its layer to shard
                _rig.gameObject.layer = LayerMask.NameToLayer("_labor_leafpile_shard");

                //Add a bit of low force
                _rig.AddForce(Vector2.right * 0.01f, ForceMode2D.Impulse);

                yield return new WaitForSeconds(0.01f);

                //DESTROY THE THING!
                List<SpriteSlicer2DSliceInfo> m_SlicedSpriteInfo = new List<SpriteSlicer2DSliceInfo>();
                SpriteSlicer2D.ExplodeSprite(_leaf.gameObject, 1, -0.5f, true, ref m_SlicedSpriteInfo);

                //If slicing fails, reset the leaf and try again
                if (m_SlicedSpriteInfo.Count == 0) {
                    // Clearing IsTrimmed lets the retry pass the check above.
                    _leaf.GetComponent<MossLeafBehavior>().IsTrimmed = false;
                    Trim(_leaf);
                }
                //if success, move each smaller leaf object to the shard layer
                else {
                    foreach (SpriteSlicer2DSliceInfo _slice in m_SlicedSpriteInfo) {
                        foreach (GameObject _child in _slice.ChildObjects) {
                            _child.gameObject.layer = LayerMask.NameToLayer("_labor_moss_leaf_shard");
                        }
                    }
                    // Only successful slices count toward the pile's total.
                    _myManager.RemoveLeaf();
                }

                //Audio for player clicking
                //Moved here to avoid sounds from not-working leaves
                if (_brushes.Length > 0 && myDelay == 0) {
                    // If the first pick is already playing, one more random pick is made, which
                    // may be the same source.
                    AudioSource _brush = _brushes[Random.Range(0, _brushes.Length)];

                    if (_brush.isPlaying) {
                        _brush = _brushes[Random.Range(0, _brushes.Length)];
                    }

                    _brush.Play();

                    myDelay = sndDelay;
                }
            }
        }
    }
}
