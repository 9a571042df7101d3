/*
 * Spawns a phase's weeds and tracks how many have been trimmed. Awake places a random weed prefab
 * under every child of each root marker. When the base class activates the phase, each weed learns
 * that this object is its manager and starts fading in, and a trimmer is spawned. A half-second
 * poll advances the phase once every spawned weed has been reported through RemoveWeed. ReTrim
 * lets the trimmer retry slicing a weed whose first cut produced nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Cinemachine;

public class WeedManagerBehavior : _ObstacleBehavior
{
    [Header("Weeds")]
    public float _fadeModifier = 0.35f;
    public GameObject[] _weedRoots;
    public GameObject[] _weedTypes;

    [Header("Weed Trimmer")]
    public GameObject mossTrimmer;
    GameObject _trim;

    int trimmedWeeds;
    int totalWeeds;

    List<GameObject> _myWeeds = new List<GameObject>();


    void Awake()
    {
        thisObstacle = "weed";

        GenerateWeeds();
    }

    public void GenerateWeeds()
    {
        if(Application.isPlaying)
        {
            if(_weedTypes.Length > 0 && _weedRoots.Length > 0)
            {
                foreach(GameObject point in _weedRoots)
                {
                    foreach(Transform child in point.transform)
                    {
                        GameObject prefab = _weedTypes[Random.Range(0, _weedTypes.Length)];
                        // The clone is parented to the marker child, so it takes that child's
                        // position and orientation.
                        GameObject clone = Instantiate(prefab, child.transform);
                        float randomNumber = Random.Range(0.65f, 0.85f);
                        // Weeds start at a random grey between 0.65 and 0.85, which the fade-in
                        // later lerps to white.
                        clone.GetComponent<SpriteRenderer>().material.color = new Color(randomNumber, randomNumber, randomNumber, 1);
                        _myWeeds.Add(clone);
                    }
                }
            }
            // The total is counted once, here; removing weeds from the list later does not change
            // it.
            totalWeeds = _myWeeds.Count;
        }
    }

    protected override void SetPhaseActive(bool phaseActive)
    {
        _PhaseActive = phaseActive;

        foreach(GameObject weed in _myWeeds)
        {
            // GetComponentInChildren also finds a WeedBehavior on the clone itself or on any of
            // its descendants.
            weed.gameObject.GetComponentInChildren<WeedBehavior>().enabled = true;
            weed.gameObject.GetComponentInChildren<WeedBehavior>().SetPhaseActive(_PhaseActive, gameObject);
        }

        // The trimmer prefab comes from the field named mossTrimmer.
        _trim = Instantiate(mossTrimmer);
        StartCoroutine(LoopCheck());
    }

    public void ReTrim(GameObject _weed)
    {
        StartCoroutine(ReTrim_Routine(_weed));
    }

    IEnumerator ReTrim_Routine(GameObject _weed)
    {

        // Send Shards Throughout World

        yield return new WaitForSeconds(0.1f);
        List<SpriteSlicer2DSliceInfo> m_SlicedSpriteInfo = new List<SpriteSlicer2DSliceInfo>();
	    SpriteSlicer2D.ExplodeSprite(_weed, 2, 100f, true, ref m_SlicedSpriteInfo, -1, true);
        // With no slices, the retry is queued again after another 0.1 seconds, until the sprite
        // splits.
        if(m_SlicedSpriteInfo.Count == 0)
        {
            ReTrim(_weed);
        }
        else
        {
            foreach (SpriteSlicer2DSliceInfo slice in m_SlicedSpriteInfo)
            {
                foreach(GameObject sliceChild in slice.ChildObjects)
                {
                    sliceChild.gameObject.layer = LayerMask.NameToLayer("_labor_moss_leaf_shard"); // layer name is moss_leaf_shard for the moss levels, but im just reusing these shards!
                }
            }
        }
    }

    protected override void myUpdate()
    {

    }

    private void FixedUpdate()
    {
        
    }

    IEnumerator LoopCheck()
    {
		yield return new WaitForSeconds(0.5f);
        CheckForCompletion();
    }

    public void CheckForCompletion()
    {
        // Needs an exact match: with 12 weeds, the phase advances on the first poll after the
        // twelfth RemoveWeed.
        if(trimmedWeeds == totalWeeds)
        {
            Destroy(_trim);
            _labor.AdvancePhase();
        }
        else
        {
            StartCoroutine(LoopCheck());
        }
    }

    public void RemoveWeed(GameObject thisWeed)
    {
        trimmedWeeds += 1;
        // The list shrinks but totalWeeds does not, so the counter alone decides completion.
        _myWeeds.Remove(thisWeed);
    }
}
