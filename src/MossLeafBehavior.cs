/*
 * Drives one moss leaf: its dim starting tint, its fade to full brightness when the phase starts,
 * and its removal. At generation time EstablishAnchor either marks the leaf as resting on the
 * statue art or subscribes it to the trim events of nearby leaves above it. Once half of those
 * have been trimmed, the leaf trims itself, so trimming cascades downward. A trim slices the
 * sprite into falling shards, fires this leaf's own event to the leaves below, and reports to the
 * managing MossBehavior. A leaf that drifts a unit from where it started is handed to a
 * PileTrimmer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Cinemachine;
using UnityEngine.Events;

public class MossLeafBehavior : MonoBehaviour
{
    public GameObject _trim;
    protected PolygonCollider2D _col;
    public bool IsAnchor;
    public bool IsTrimmed;
    public GameObject _myManager;
    protected bool _PhaseActive;

    private Color startColor;
    private Color endColor;
    /// <summary>
    /// With t at 1, Update does no lerping until StartFadeIn resets it.
    /// </summary>
    private float t = 1.0f;
    private float fadeTime = 0.7f;

    public List<GameObject> _anchors;

    public int myNeighbors;
    public int trimmedNeighbors;

    private Vector2 previousPosition = new Vector2(0, 0);
    float distance;
    Vector2 originalPosition = new Vector2(0, 0);

    /// <summary>
    /// Leaves below this one add listeners here in their EstablishAnchor; leafTrimmed invokes them.
    /// </summary>
    UnityEvent myTrimEvent = new UnityEvent();

    private void Awake()
    {
        _col = gameObject.GetComponent<PolygonCollider2D>();
        float randomnumber = Random.Range(0f, 1f);
        if (randomnumber >= 0.5)
        {
            Vector3 scale = gameObject.transform.localScale;
            // Sets the x scale to exactly -1 rather than negating it, mirroring about half of the
            // leaves.
            scale.x = -1;
            gameObject.transform.localScale = scale;
        }
        // Leaves start at 65% grey; StartFadeIn lerps from this colour to white.
        gameObject.GetComponent<SpriteRenderer>().material.color = new Color(0.65f, 0.65f, 0.65f, 1);
    }
    

    IEnumerator AddFade()
    {
        yield return new WaitForSeconds(3.0f);
        gameObject.AddComponent<FadeAndDestroyBasic>();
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
        // Resetting t to 0 lets Update run the lerp, and each leaf gets its own duration between
        // 0.7 and 1.5 seconds.
        t = 0.0f;
        startColor = GetComponent<SpriteRenderer>().material.color;
        endColor = new Color(1, 1, 1, 1);
        fadeTime = Random.Range(0.7f, 1.5f);
    }

    public void EstablishAnchor()
    {
        // if gameobject is touching an object of a different layer then it's considered an anchor
        LayerMask statueArt = LayerMask.GetMask("_labor_statueArt");
        // A zero direction makes the ray a point test at the leaf's position.
        RaycastHit2D _hitStatue = Physics2D.Raycast(gameObject.transform.position, Vector2.zero, Mathf.Infinity, statueArt);

        if(_hitStatue)
        {
            IsAnchor = true;
            // Anchors subscribe to no neighbours, so no neighbour's trim event reaches them.
            return;
        }

        LayerMask leafLayer = LayerMask.GetMask("_labor_moss_leaf");
        // The search uses the collider's local radius, without the transform's scale.
        float radius = gameObject.GetComponent<CircleCollider2D>().radius;
        Collider2D[] hits = Physics2D.OverlapCircleAll(transform.position, radius, leafLayer);

        foreach (Collider2D hit in hits)
        {
            if (Vector2.Distance(hit.transform.position, transform.position) < 1f)
            {
                // Only leaves strictly higher than this one count, which also excludes this leaf's
                // own collider.
                if(hit.gameObject.transform.position.y > gameObject.transform.position.y)
                {
                    _anchors.Add(hit.transform.gameObject);
                }
            }
        }
        myNeighbors = _anchors.Count;
        if(myNeighbors == 0)
            return;

        foreach (GameObject anchors in _anchors)
        {
            // Subscribing to each upper neighbour routes its trim to neighborWasTrimmed on this
            // leaf.
            anchors.GetComponent<MossLeafBehavior>().myTrimEvent.AddListener(() => { neighborWasTrimmed(); });
        }
    }

    void neighborWasTrimmed()
    {
        trimmedNeighbors += 1;
        // The threshold is half the neighbour count, truncated: 4 neighbours need 2 trims, 3 need
        // 1, and 1 needs 0, so the first trim above is enough.
        if(trimmedNeighbors >= (int)(myNeighbors * 0.5f))
        {
            // Events after the threshold call Trim again, and the IsTrimmed check in Trim_Routine
            // ignores these calls.
            allNeighborsTrimmed();
        }
    }

    void allNeighborsTrimmed()
    {
        if(gameObject != null)
            Trim();
    }

    public void Trim()
    {
        StartCoroutine(Trim_Routine());
    }

    IEnumerator Trim_Routine()
    {
        // The object is captured before the wait, so that if it is destroyed in the meantime,
        // Unity's null check below ends the routine.
        GameObject _leaf = gameObject;
        // The 0.1 second wait spaces out each step of the cascade.
        yield return new WaitForSeconds(0.1f);
        if(_leaf != null)
        {
            MossLeafBehavior leafScript = _leaf.GetComponent<MossLeafBehavior>();
            // Once the flag is set, later trims of the same leaf do nothing, so RemoveLeaf runs
            // once per leaf.
            if(leafScript.IsTrimmed == false)
            {
                leafScript.IsTrimmed = true;
                Rigidbody2D rigidbody = _leaf.gameObject.AddComponent<Rigidbody2D>();
                rigidbody.bodyType = RigidbodyType2D.Dynamic;

                float randomNumber = Random.Range(0.5f, 1.2f);

                // A random gravity between 0.5 and 1.2 makes the pieces fall at different speeds.
                rigidbody.gravityScale = randomNumber;

                List<SpriteSlicer2DSliceInfo> m_SlicedSpriteInfo = new List<SpriteSlicer2DSliceInfo>();
                SpriteSlicer2D.ExplodeSprite(_leaf.gameObject, 1, -0.5f, true, ref m_SlicedSpriteInfo, -1, true);
                // An empty slice list means the sprite was not split, so the trim is requested
                // again.
                if(m_SlicedSpriteInfo.Count == 0)
                {
                    Trim();
                }
                else
                {
                    // Notifies the leaves below, then moves the shards to the shard layer, which
                    // is not the leaf layer that EstablishAnchor queries.
                    leafTrimmed();
                    foreach (SpriteSlicer2DSliceInfo slice in m_SlicedSpriteInfo)
                    {
                        foreach(GameObject sliceChild in slice.ChildObjects)
                        {
                            sliceChild.gameObject.layer = LayerMask.NameToLayer("_labor_moss_leaf_shard");
                        }
                    }
                }
                
                // Requires _myManager, which SetPhaseActive assigns.
                if(leafScript._myManager.GetComponent<MossBehavior>())
                {
                    leafScript._myManager.GetComponent<MossBehavior>().RemoveLeaf();
                }
            }
        }
    }

    public void Update()
    {
        if(_PhaseActive)
        {
            if(t < 1)
            {
                t += Time.deltaTime / fadeTime;
                gameObject.GetComponent<SpriteRenderer>().material.color = Color.Lerp(startColor, endColor, t);
            }

            // A zero vector stands for a position not yet recorded, so the first active frame
            // stores where the leaf sits.
            if(originalPosition == new Vector2(0, 0))
            {
                originalPosition = gameObject.transform.position;
            }

            distance = Vector2.Distance(gameObject.transform.position, originalPosition);
            // Once the leaf is a full unit from that spot, for instance after falling, it is
            // passed to the object named PileLeafTrimmer on every frame this holds.
            if(distance >= 1.0f)
            {
                _trim = GameObject.Find("PileLeafTrimmer");
                if(_trim != null)
                {
                    _trim.GetComponent<PileTrimmer>().Trim(gameObject);
                }
            }
        }
    }

    public void trimSound()
    {
        // Activates a pooled sound object; if the pool returns null, no sound plays.
        GameObject sound = MossPoolBehavior.SharedInstance.GetPooledObject();
        if (sound != null) 
        {
            sound.SetActive(true);
        }
    }

    public void leafTrimmed()
    {
        myTrimEvent.Invoke();
    }
}
