/*
 * Moves a circular cutter with the mouse and, while the left button is held, trims the moss leaves
 * it overlaps. Each trim plays a pooled leaf sound and starts a delayed routine. That routine
 * drops the leaf under physics, slices it into shards, notifies the leaves below it and reports to
 * the managing MossBehavior. A coroutine started in Awake polls every 0.1 seconds and keeps the
 * cutter's audio in step with playTrimSound, which Trim sets and releasing the button clears.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MossLeafTrimmerBehavior : MonoBehaviour
{
    private CircleCollider2D _col;
    private AudioSource _audio;
    private bool playTrimSound = false;
    /// <summary>
    /// This is the size of the overlap buffer, so it caps how many leaves one frame can collect.
    /// </summary>
    public int leavesToTrim = 7;

    void Awake()
    {
        _col = GetComponent<CircleCollider2D>();
        _audio = GetComponent<AudioSource>();
        StartCoroutine(trimSound());
    }

    void CheatMode()
    {
        // The K key raises the per-frame cap and widens the cutter to radius 5.
        leavesToTrim = 65;
        _col.radius = 5;
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.K))
        {
            CheatMode();
        }
        Vector3 worldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // Replaces the camera depth that ScreenToWorldPoint returns with a fixed depth.
        worldPos.z = -5;
        transform.position = worldPos;

        if (Input.GetMouseButton(0))
        {
            ContactFilter2D filter = new ContactFilter2D();
            filter.useTriggers = true;
            // Only colliders on layer 30 are reported, triggers included.
            filter.SetLayerMask(1 << 30);

            Collider2D[] results = new Collider2D[leavesToTrim];
            List<GameObject> _leaves = new List<GameObject>();

            // Unused slots in the buffer stay null and are filtered out below.
            Physics2D.OverlapCollider (_col, filter, results);
            foreach(Collider2D result in results)
            {
                if(result != null && result.gameObject != null)
                {
                    _leaves.Add(result.gameObject);
                }
            }
            foreach(GameObject leaf in _leaves)
            {
                Trim(leaf);
            }
            
        }
        if (Input.GetMouseButtonUp(0))
        {
            // The sound loop sees the cleared flag within 0.1 seconds and stops the audio.
            playTrimSound = false;
            // StopCoroutine is given a new enumerator here, so the loop started in Awake runs on
            // and stops the sound itself.
            StopCoroutine(trimSound());

        }
    }

    public void Trim(GameObject _leaf)
    {
        // While this flag stays true, the sound loop starts or keeps the audio playing.
        playTrimSound = true;
        if(_leaf.GetComponent<MossLeafBehavior>() != null)
        {
            _leaf.GetComponent<MossLeafBehavior>().trimSound();
        }
        StartCoroutine(Trim_Routine(_leaf));
    }

    IEnumerator Trim_Routine(GameObject _leaf)
    {
        yield return new WaitForSeconds(0.1f);
        if(_leaf != null)
        {
            MossLeafBehavior leafScript = _leaf.GetComponent<MossLeafBehavior>();
            if(leafScript.IsTrimmed == false)
            {
                leafScript.IsTrimmed = true;
                Rigidbody2D rigidbody = _leaf.gameObject.AddComponent<Rigidbody2D>();
                rigidbody.bodyType = RigidbodyType2D.Dynamic;

                float randomNumber = Random.Range(0.5f, 1.2f);

                rigidbody.gravityScale = randomNumber;

                if(leafScript.IsAnchor) // an object has an underneath floater so it's never removed. time to check that
                {
                    // The ray starts at the cutter's position, not the leaf's, and reaches one
                    // unit down.
                    RaycastHit2D _hit = Physics2D.Raycast(transform.position, Vector2.down, 1f);
                    // A hit on the same layer as the leaf is trimmed as well.
                    if(_hit.collider != null && _hit.collider.gameObject.layer == _leaf.gameObject.layer)
                    {
                        Trim(_hit.collider.gameObject);
                    }
                }

                List<SpriteSlicer2DSliceInfo> m_SlicedSpriteInfo = new List<SpriteSlicer2DSliceInfo>();
                SpriteSlicer2D.ExplodeSprite(_leaf.gameObject, 1, -0.5f, true, ref m_SlicedSpriteInfo, -1, true);
                if(m_SlicedSpriteInfo.Count == 0)
                {
                    // No slices came back, so the trim is requested again.
                    Trim(_leaf);
                }
                else
                {
                    _leaf.GetComponent<MossLeafBehavior>().leafTrimmed();
                    foreach (SpriteSlicer2DSliceInfo slice in m_SlicedSpriteInfo)
                    {
                        foreach(GameObject sliceChild in slice.ChildObjects)
                        {
                            sliceChild.gameObject.layer = LayerMask.NameToLayer("_labor_moss_leaf_shard");
                        }
                    }
                }
                
                // Requires the leaf's _myManager, which is set when the phase activates.
                if(leafScript._myManager.GetComponent<MossBehavior>())
                {
                    leafScript._myManager.GetComponent<MossBehavior>().RemoveLeaf();
                }
            }
        }
    }
    IEnumerator trimSound()
    {
        while (true)
        {
            // Audio is played or stopped only on a change of state, so a playing clip is not
            // restarted on every tick.
            if( playTrimSound == true && _audio.isPlaying == false)
            {
                _audio.Play();
            }
            else if(playTrimSound == false && _audio.isPlaying == true)
            {
                _audio.Stop();
            }
            yield return new WaitForSeconds(0.1f);
        }
    }
}
